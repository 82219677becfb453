/*
 * Read-only list of Option values backed by a private copy of the input sequence, so later changes
 * to the caller's sequence do not show through.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syranex.Ata.Spec.Model
{
    public class OptionCollection : IReadOnlyList<Option>
    {
        private readonly List<Option> _options;

        public OptionCollection(IEnumerable<Option> options)
        {
            // A null sequence throws ArgumentNullException with no parameter name.
            _options = options?.ToList() ?? throw new ArgumentNullException();
        }

        public IEnumerator<Option> GetEnumerator()
        {
            return _options.GetEnumerator();
        }
        /// <summary>
        /// The non-generic enumerator forwards to the generic one, so both walk the same list.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count => _options.Count;
        public Option this[int index] => _options[index];
    }
}
