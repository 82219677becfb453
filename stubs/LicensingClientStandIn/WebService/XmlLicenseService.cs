// Stand-in for the licensing client's licence web service proxy (stubs/LicensingClientStandIn): it
// reaches no server; every call completes at once with the caller's state and a refusal error.
using System;
using System.ComponentModel;
using System.Xml;
using com.softwarekey.Client.Utils.Exceptions;

namespace com.softwarekey.Client.WebService.XmlLicenseService
{
    /// <summary>
    /// The licence service.
    /// </summary>
    public class XmlLicenseService : IDisposable
    {
        /// <summary>Raised when an information call completes.</summary>
        public event EventHandler<InfoCheckCompletedEventArgs> InfoCheckCompleted;

        /// <summary>Raised when a registration update completes.</summary>
        public event EventHandler<UpdateRegistrationCompletedEventArgs> UpdateRegistrationCompleted;

        /// <summary>Gets or sets the address of the service.</summary>
        public string Url { get; set; }

        /// <summary>
        /// Starts an information call; it completes refused, as no server is reached.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="userState">Handed back in the completion.</param>
        public void InfoCheckAsync(XmlNode request, object userState)
        {
            InfoCheckCompleted?.Invoke(this, new InfoCheckCompletedEventArgs(new LicenseServerUnavailableException(Url), userState));
        }

        /// <summary>
        /// Starts a registration update; it completes refused, as no server is reached.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="userState">Handed back in the completion.</param>
        public void UpdateRegistrationAsync(XmlNode request, object userState)
        {
            UpdateRegistrationCompleted?.Invoke(this, new UpdateRegistrationCompletedEventArgs(new LicenseServerUnavailableException(Url), userState));
        }

        /// <summary>Detaches the completion handlers.</summary>
        public void Dispose()
        {
            InfoCheckCompleted = null;
            UpdateRegistrationCompleted = null;
        }
    }

    /// <summary>
    /// The completion of an information call.
    /// </summary>
    public class InfoCheckCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal InfoCheckCompletedEventArgs(Exception error, object userState)
            : base(error, false, userState)
        {
        }

        /// <summary>Gets the response; null when the call failed.</summary>
        public XmlNode Result { get; internal set; }
    }

    /// <summary>
    /// The completion of a registration update.
    /// </summary>
    public class UpdateRegistrationCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal UpdateRegistrationCompletedEventArgs(Exception error, object userState)
            : base(error, false, userState)
        {
        }

        /// <summary>Gets the response; null when the call failed.</summary>
        public XmlNode Result { get; internal set; }
    }
}
