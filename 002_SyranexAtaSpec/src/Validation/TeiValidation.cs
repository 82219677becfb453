/*
 * Holds a set of error messages for one value. The shared Success instance carries none.
 */
using System.Collections.Generic;
using System.Linq;

namespace Syranex.Ata.Spec.Validation
{
    public class TeiValidation
    {
        private readonly ICollection<string> _errors;

        public static TeiValidation Success { get; } = new TeiValidation();

        /// <summary>
        /// A call with no arguments gives an empty list, while an explicit null array leaves the
        /// collection null; neither case has errors.
        /// </summary>
        public TeiValidation(params string[] errors) : this(errors?.AsEnumerable()) { }

        public TeiValidation(IEnumerable<string> errors)
        {
            _errors = errors?.ToList();
        }

        public bool HasErrors => _errors != null && _errors.Count > 0;

        /// <summary>
        /// This is null, not empty, when the instance was built from null.
        /// </summary>
        public IEnumerable<string> Errors => _errors;
    }
}
