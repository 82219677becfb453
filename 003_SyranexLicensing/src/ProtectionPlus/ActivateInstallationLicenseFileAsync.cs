using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Syranex.Licensing.Extensions;
using Syranex.Logging;
using com.softwarekey.Client;
using com.softwarekey.Client.Utils;
using com.softwarekey.Client.Utils.Exceptions;
using com.softwarekey.Client.WebService.XmlActivationService;
using com.softwarekey.Client.WebService.XmlLicenseService;

namespace Syranex.Licensing.ProtectionPlus
{
    /// <summary>
    /// Performs webservice activations to Protection Plus
    /// </summary>
    internal class ActivateInstallationLicenseFileAsync : ActivateInstallationLicenseFile
    {
        /// <summary>
        /// Kept in addition to the base-class reference so the async method and the completed event
        /// can be reached here.
        /// </summary>
        private readonly XmlActivationService _client;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivateInstallationLicenseFileAsync"/> class.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="encryptionKey">The encryption key.</param>
        internal ActivateInstallationLicenseFileAsync(XmlActivationService client, AuthorEncryptionKey encryptionKey)
            : base(client, encryptionKey)
        {
            _client = client;
            // Subscribing in the constructor means every completion on this client reaches this
            // handler, so the UserState check below filters them.
            _client.ActivateInstallationLicenseFileCompleted += OnActivateInstallationLicenseFileCompleted;
        }

        /// <summary>
        /// Calls the web service.
        /// </summary>
        /// <returns>True if the file was successfully activated, False otherwise</returns>
        internal Task<bool> CallWebServiceAsync()
        {
            var taskSource = new TaskCompletionSource<bool>();

            // Unlike the information request, the encrypted request string is passed directly,
            // with no XmlDocument wrapping.
            _client.ActivateInstallationLicenseFileAsync(GenerateEncryptedRequest(), taskSource);
            return taskSource.Task;
        }

        private void OnActivateInstallationLicenseFileCompleted(object sender, ActivateInstallationLicenseFileCompletedEventArgs args)
        {
            var taskSource = args.UserState as TaskCompletionSource<bool>;
            // Completions without our task source belong to other callers of the shared client and
            // are skipped.
            if (taskSource == null)
                return;

            if (args.Error != null)
            {
                // Faults complete the task exceptionally and skip response processing.
                taskSource.SetException(args.Error);
                return;
            }
            System.Xml.XmlNode response = args.Result;

            // The boolean result reflects only ProcessResponse; details of a false result are held
            // in LastError.
            if (!ProcessResponse(ref response))
                taskSource.SetResult(false);
            else
                taskSource.SetResult(true);
        }
    }
}
