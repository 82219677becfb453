// Stand-in for the licensing client's activation web service proxy (stubs/LicensingClientStandIn): it
// reaches no server; every call completes at once with the caller's state and a refusal error.
using System;
using System.ComponentModel;
using System.Xml;
using com.softwarekey.Client.Utils.Exceptions;

namespace com.softwarekey.Client.WebService.XmlActivationService
{
    /// <summary>
    /// The activation service.
    /// </summary>
    public class XmlActivationService : IDisposable
    {
        /// <summary>Raised when an activation call completes.</summary>
        public event EventHandler<ActivateInstallationLicenseFileCompletedEventArgs> ActivateInstallationLicenseFileCompleted;

        /// <summary>Gets or sets the address of the service.</summary>
        public string Url { get; set; }

        /// <summary>
        /// Starts an activation; it completes refused, as no server is reached.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="userState">Handed back in the completion.</param>
        public void ActivateInstallationLicenseFileAsync(string request, object userState)
        {
            ActivateInstallationLicenseFileCompleted?.Invoke(this,
                new ActivateInstallationLicenseFileCompletedEventArgs(new LicenseServerUnavailableException(Url), userState));
        }

        /// <summary>Detaches the completion handlers.</summary>
        public void Dispose()
        {
            ActivateInstallationLicenseFileCompleted = null;
        }
    }

    /// <summary>
    /// The completion of an activation call.
    /// </summary>
    public class ActivateInstallationLicenseFileCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal ActivateInstallationLicenseFileCompletedEventArgs(Exception error, object userState)
            : base(error, false, userState)
        {
        }

        /// <summary>Gets the response; null when the call failed.</summary>
        public XmlNode Result { get; internal set; }
    }
}
