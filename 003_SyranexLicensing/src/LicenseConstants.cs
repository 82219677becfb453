using com.softwarekey.Client.Licensing;
using System.Collections.Generic;

namespace Syranex.Licensing
{
    /// <summary>
    /// Constant values used by the <see cref="Syranex.Licensing"/> namespace.
    /// </summary>
    internal static class LicenseConstants
    {
        /// <summary>
        /// System Identifier.
        /// </summary>
        internal static readonly List<SystemIdentifierAlgorithm> SystemIdentifierAlgorithms = new List<SystemIdentifierAlgorithm> {
            new BiosUuidIdentifierAlgorithm()
        };
    }
}
