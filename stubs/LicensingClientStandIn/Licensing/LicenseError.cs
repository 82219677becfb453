// Stand-in for the licensing client's error record (stubs/LicensingClientStandIn).
using System;

namespace com.softwarekey.Client.Licensing
{
    /// <summary>
    /// The number, text and exception of the last failure of a licence, validation or web call.
    /// </summary>
    public class LicenseError
    {
        internal const int InvalidData = 9001;
        internal const int WebServiceReturnedFailure = 9102;
        internal const int CouldNotLoadLicense = 9200;
        internal const int LicenseNotEffectiveYet = 9202;
        internal const int LicenseExpired = 9203;
        internal const int LicenseAliasValidationFailed = 9204;
        internal const int CouldNotReadFile = 9215;
        internal const int CouldNotWriteFile = 9216;
        internal const int SystemIdentifiersDontMatch = 9400;

        internal LicenseError(int errorNumber, string errorString, Exception errorException = null)
        {
            ErrorNumber = errorNumber;
            ErrorString = errorString;
            ErrorException = errorException;
        }

        /// <summary>
        /// Gets the error number.
        /// </summary>
        public int ErrorNumber { get; }

        /// <summary>
        /// Gets the error text.
        /// </summary>
        public string ErrorString { get; }

        /// <summary>
        /// Gets the exception behind the error, if any.
        /// </summary>
        public Exception ErrorException { get; }
    }
}
