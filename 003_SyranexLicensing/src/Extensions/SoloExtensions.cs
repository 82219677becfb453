using System.Linq;

namespace Syranex.Licensing.Extensions
{
    internal static class SoloExtensions
    {
        /// <summary>
        /// True only for configuration, HTTP, SSL and server-validation failures, where a retry or
        /// a network check may help. Other codes mean the license or its data failed.
        /// </summary>
        internal static bool IsConnectionError(this com.softwarekey.Client.Licensing.LicenseError error)
        {
            var errorCodes = new[]
            {
                (int)SoftwareKeyErrorCode.WebserviceInvalidConfiguration,
                (int)SoftwareKeyErrorCode.WebserviceCallFailed,
                (int)SoftwareKeyErrorCode.RequiredServerValidationFailed,
                (int)SoftwareKeyErrorCode.HttpInitializationFailed,
                (int)SoftwareKeyErrorCode.HttpConnectionFailed,
                (int)SoftwareKeyErrorCode.HttpCouldNotResolveHost,
                (int)SoftwareKeyErrorCode.SslFailed
            };

            return errorCodes.Any(ec => ec == error.ErrorNumber);
        }
    }
}
