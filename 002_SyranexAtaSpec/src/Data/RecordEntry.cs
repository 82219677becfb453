/*
 * Holds one Tei/Value string pair with value equality, plus a list type for such pairs that can
 * also carry the text it was built from. Equality and hashing both use only Tei and Value, so
 * entries with the same pair match in sets and dictionaries. Cloning the list clones each entry as
 * well as the list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Syranex.Ata.Spec.Data
{
    [DebuggerDisplay("Tei:{Tei};Value:{Value}")]
    public class RecordEntry
    {
        public RecordEntry()
        {
        }

        public RecordEntry(string tei, string value)
        {
            Tei = tei;
            Value = value;
        }

        public string Tei { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// This is a shallow copy, but both fields are immutable strings, so the copy can be
        /// changed without touching the source.
        /// </summary>
        public RecordEntry Clone()
        {
            return (RecordEntry) MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as RecordEntry);
        }

        /// <summary>
        /// Null on both sides counts as equal, and a null left side against a non-null right side
        /// is unequal. Otherwise the typed Equals decides, and it returns false for a null right
        /// side.
        /// </summary>
        public static bool operator ==(RecordEntry r1, RecordEntry r2)
        {
            if (Equals(r1, null) && Equals(r2, null)) return true;
            if (Equals(r1, null)) return false;
            return r1.Equals(r2);
        }

        public static bool operator !=(RecordEntry r1, RecordEntry r2)
        {
            return !(r1 == r2);
        }

        protected bool Equals(RecordEntry other)
        {
            if (other == null) return false;
            return string.Equals(Tei, other.Tei) && string.Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            // Worked example: a null Tei and a null Value each contribute 0, so the hash is
            // (0*397)^0 = 0.
            var hashCode = Tei?.GetHashCode() ?? 0;
            hashCode = (hashCode*397) ^ (Value?.GetHashCode() ?? 0);
            return hashCode;
        }
    }

    public class RecordEntryList : List<RecordEntry>
    {
        public RecordEntryList(IEnumerable<RecordEntry> collection)
            : base(collection)
        {   
        }

        public RecordEntryList()
        {   
        }

        /// <summary>
        /// Only code in this assembly can set OriginalText; the public constructors leave it null.
        /// </summary>
        internal RecordEntryList(string originalText, IEnumerable<RecordEntry> collection)
            : this(collection)
        {
            OriginalText = originalText;
        }

        public string OriginalText { get; }

        public void Add(string tei, string value)
        {
            Add(new RecordEntry(tei, value));
        }

        public RecordEntryList Clone()
        {
            return new RecordEntryList(OriginalText, this.Select(e => e.Clone()));
        }
    }
}
