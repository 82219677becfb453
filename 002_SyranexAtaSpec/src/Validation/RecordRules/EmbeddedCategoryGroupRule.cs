/*
 * Holds the TEI lists that one embedded category number allows in an ELP section: entries that
 * must appear, entries that may appear, and a set of which at least one must appear. The
 * constructor rejects a non-positive category or any null list and copies each list into a
 * read-only collection, so later changes to the caller's sequences do not reach it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syranex.Ata.Spec.Validation.RecordRules
{
    public class EmbeddedCategoryGroupRule
    {
        public int Category { get; }
        public IReadOnlyList<string> Mandatory { get; }
        public IReadOnlyList<string> Optional { get; }
        public IReadOnlyList<string> AtLeastOne { get; }

        public EmbeddedCategoryGroupRule(int category, IEnumerable<string> mandatory, IEnumerable<string> optional, IEnumerable<string> atLeastOne)
        {
            if (category <= 0)
            {
                throw new IndexOutOfRangeException("Category");
            }
            if (mandatory == null)
            {
                throw new ArgumentNullException("Mandatory");
            }
            if (optional == null)
            {
                throw new ArgumentNullException("Optional");
            }
            if (atLeastOne == null)
            {
                throw new ArgumentNullException("AtLeastOne");
            }

            Category = category;
            Mandatory = new ReadOnlyCollection<string>(mandatory.ToList());
            Optional = new ReadOnlyCollection<string>(optional.ToList());
            AtLeastOne = new ReadOnlyCollection<string>(atLeastOne.ToList());
        }
    }
}
