/*
 * Collects error messages for one tag check, grouped by the object each message concerns, with a
 * separate primary source. AddError creates a key's list the first time that key is seen, and
 * GetErrors reads the list back.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syranex.Ata.Spec.Validation
{
    public class TagValidation : ITagValidation
    {
        private readonly IDictionary<object, List<string>> _errors;

        /// <summary>
        /// A key is only added together with a message, so any key means at least one error.
        /// </summary>
        public bool HasError => _errors.Any();
        public object PrimarySource { get; }
        public IEnumerable<object> ValidatedObjects => _errors.Keys.AsEnumerable();

        public TagValidation(object primarySource)
        {
            PrimarySource = primarySource;
            _errors = new Dictionary<object, List<string>>();
        }

        public IEnumerable<string> GetErrors(object source)
        {
            if (!_errors.ContainsKey(source))
            {
                // An object that never failed returns an empty sequence instead of throwing.
                return Enumerable.Empty<string>();
            }
            return _errors[source].AsEnumerable();
        }

        internal void AddError(object entry, string errorMessage)
        {
            if (!_errors.ContainsKey(entry))
            {
                _errors.Add(entry, new List<string>());
            }
            _errors[entry].Add(errorMessage);
        }
    }
}
