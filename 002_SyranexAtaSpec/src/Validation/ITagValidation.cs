/*
 * Tag validation outcome: an error flag, a primary source, the validated objects, and error text
 * looked up for each source object.
 */
using System.Collections.Generic;

namespace Syranex.Ata.Spec.Validation
{
    public interface ITagValidation
    {
        bool HasError { get; }
        object PrimarySource { get; }
        IEnumerable<object> ValidatedObjects { get; }

        IEnumerable<string> GetErrors(object source);
    }
}
