/*
 * Two levels of grouping for workflow TEIs. A GroupCategory holds named Groups in the order they
 * are added, and each Group holds IWorkflowTei items in the order they are added. Neither add
 * method checks for null or for duplicates.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syranex.Ata.Spec.Model
{
    public class GroupCategory
    {
        readonly ICollection<Group> _groups;

        public GroupCategory(string name, string delimiterKey)
        {
            Name = name;
            DelimiterKey = delimiterKey;
            _groups = new List<Group>();
        }

        public string Name { get; }

        /// <summary>
        /// Stored as given; nothing in these classes reads it.
        /// </summary>
        public string DelimiterKey { get; }

        public IEnumerable<Group> Groups => _groups.AsEnumerable();

        public void AddGroup(Group group)
        {
            _groups.Add(group);
        }
    }

    public class Group
    {
        readonly ICollection<IWorkflowTei> _teis;

        public Group(string name)
        {
            Name = name;
            _teis = new List<IWorkflowTei>();
        }

        public string Name { get; }

        public IEnumerable<IWorkflowTei> Teis => _teis.AsEnumerable();

        public void AddTei(IWorkflowTei tei)
        {
            _teis.Add(tei);
        }
    }
}
