/*
 * Presents the TID bank fields as label/value rows for display, and reports a single error when
 * the bank is not locked. The lock state is fixed at construction, so no change notifications are
 * raised.
 */
using System.Collections.Generic;
using Syranex.Ata.Validator.AtaValidatorSettings;
using Syranex.Ata.Spec.Data;
using Prism.Mvvm;

namespace Syranex.Ata.Validator.TagViewer.Tid
{
    public class TidViewModel : BindableBase
    {
        private readonly IValidatorSettings _settings;
        private readonly TidData _tid;

        public TidViewModel(IValidatorSettings settings, TidData tid, bool isBankLocked)
        {
            // Inverted from isBankLocked. The property is getter-only, so it cannot change after
            // construction.
            HasLockError = !isBankLocked;
            _settings = settings;
            _tid = tid;
        }

        /// <summary>
        /// Creates six new rows in a fixed order on every enumeration. _tid is only read here, so a
        /// null tid fails when the rows are enumerated, not in the constructor.
        /// </summary>
        public IEnumerable<TidItemViewModel> Entries
        {
            get
            {
                yield return new TidItemViewModel("Class ID", _tid.ClassId);
                yield return new TidItemViewModel("Mask Designer ID", _tid.MaskDesignerId);
                yield return new TidItemViewModel("Model Number", _tid.ModelNumber);
                yield return new TidItemViewModel("Chip Manufacturer", _tid.TagManufacturer);
                yield return new TidItemViewModel("Chip Type", _tid.TagType);
                yield return new TidItemViewModel("TID Header", _tid.TidHeader);
            }
        }

        public bool HasError => HasLockError;

        public bool HasLockError { get; }

        public IEnumerable<ErrorViewModel> Errors
        {
            get
            {
                if (HasLockError)
                {
                    yield return new ErrorViewModel(_settings, "TID bank is not locked.", null, null);
                }
            }
        }
    }

    /// <summary>
    /// Immutable label/value pair for one TID row.
    /// </summary>
    public class TidItemViewModel
    {
        public TidItemViewModel(string label, string value)
        {
            Label = label;
            Value = value;
        }

        public string Label { get; }

        public string Value { get; }
    }
}
