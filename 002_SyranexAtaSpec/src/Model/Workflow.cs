/*
 * Model for a tree of workflows. A Workflow holds its TEIs and child workflows, looks up its Tag
 * in AtaSpec by TagFormat, and filters tag profiles by format. WorkflowTei wraps a spec Tei and
 * forwards key, name, description, rules and validation to it, while holding its own display and
 * input settings for the workflow. WorkflowTeiCondition pairs a non-null value with the workflow
 * TEIs that it brings in.
 */
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Validation;

namespace Syranex.Ata.Spec.Model
{
    public class Workflow
    {
        readonly IList<IWorkflowTei> _teis;
        readonly IList<Workflow> _children;

        readonly IList<TagProfile> _allTagProfiles;

        public Workflow(WorkflowType type, string display, string id, OptionCollection epcFilterOptions, IEnumerable<TagProfile> tagProfiles)
        {
            _teis = new List<IWorkflowTei>();
            _children = new List<Workflow>();
            // Tag profiles are copied once; a null sequence throws here.
            _allTagProfiles = tagProfiles.ToList();
            Type = type;
            Display = display;
            Id = id;

            // EpcFilterOptions has only a getter, so it stays null when no options are given.
            if (epcFilterOptions != null)
            {
                EpcFilterOptions = epcFilterOptions;
            }
        }

        public WorkflowType Type { get; }
        public string Display { get; }
        public string Id { get; }
        public TagFormatType TagFormat { get; internal set; }
        public AtaSpec AtaSpec { get; internal set; }
        public EpcSettings EpcSettings { get; internal set; }
        public GroupCategory GroupCategory { get; internal set; }
        public OptionCollection EpcFilterOptions { get; }
        public IEnumerable<IWorkflowTei> Teis => _teis.AsEnumerable();
        public IEnumerable<Workflow> Children => _children.AsEnumerable();
        /// <summary>
        /// Null until AtaSpec is set. The lookup runs on each read and uses the TagFormat in force
        /// at that moment.
        /// </summary>
        public Tag Tag => AtaSpec?.GetTag(TagFormat);

        public IEnumerable<TagProfile> SupportedTags
        {
            get
            {
                // Duplicate and Read workflows offer every profile. Other types offer only the
                // profiles whose SupportedFormats contain this workflow's TagFormat.
                switch (Type)
                {
                    case WorkflowType.Duplicate:
                    case WorkflowType.Read:
                        return _allTagProfiles.AsEnumerable();

                    default:
                        return _allTagProfiles.Where(p => p.SupportedFormats.Contains(TagFormat));
                }
            }
        }

        internal void AddChild(Workflow child)
        {
            if (child == null) throw new System.ArgumentNullException(nameof(child));
            _children.Add(child);
        }

        internal void AddTei(IWorkflowTei tei)
        {
            if (tei == null) throw new System.ArgumentNullException(nameof(tei));
            _teis.Add(tei);
        }
    }

    public class WorkflowTei : IWorkflowTei
    {
        readonly Tei _parent;

        public WorkflowTei(Tei parent)
        {
            // Key, Name, Description and ValidationRules are read from the parent each time, so
            // later changes to the parent's Name or Description show through.
            _parent = parent ?? throw new System.ArgumentNullException(nameof(parent));
        }

        public string Key => _parent.Key;
        public string Name => _parent.Name;
        public string Description => _parent.Description;
        public IEnumerable<ITeiValidationRule> ValidationRules => _parent.ValidationRules;
        public bool IsEnabled { get; internal set; }
        public bool IsVisible { get; internal set; }
        public string DefaultValue { get; internal set; }
        public bool CanOverrideDefaultValue { get; internal set; }
        public InputType InputType { get; internal set; }
        public OptionCollection Options { get; internal set; }
        public RecordType RecordType { get; internal set; }
        public TeiValidationResult Validate(RecordEntry record) => _parent.Validate(record);
        public int DateOffset { get; internal set; }
    }
    public class WorkflowTeiCondition
    {
        readonly List<WorkflowTei> _teis;

        public WorkflowTeiCondition(string value, string description, IEnumerable<WorkflowTei> teis)
        {
            Value = value ?? throw new System.ArgumentNullException(nameof(value));
            Description = description;
            // The TEIs are copied into a list here, so a null sequence throws.
            _teis = teis.ToList();
        }

        public string Value { get; }
        public string Description { get; }
        public IEnumerable<WorkflowTei> Teis => _teis.AsEnumerable();
    }    
}
