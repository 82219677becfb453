// Stand-in exception of the licensing client (stubs/LicensingClientStandIn): the error every remote call
// of the stand-in completes with, because no licence server is reached.
using System;

namespace com.softwarekey.Client.Utils.Exceptions
{
    /// <summary>
    /// Raised as the error of a web service call that the stand-in does not send.
    /// </summary>
    public class LicenseServerUnavailableException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseServerUnavailableException"/> class.
        /// </summary>
        /// <param name="url">The address the call was meant for.</param>
        public LicenseServerUnavailableException(string url)
            : base($"No licence server is reached from this build; the call to '{url}' is refused.")
        {
        }
    }
}
