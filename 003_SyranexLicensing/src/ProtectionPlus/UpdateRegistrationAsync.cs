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
    /// Performs Registration Update requests to the Protection Plus SDK.
    /// </summary>
	internal class UpdateRegistrationAsync : UpdateRegistration
    {
        /// <summary>
        /// The same client is given to the base class so request generation and response handling
        /// share its configuration.
        /// </summary>
        private readonly XmlLicenseService _client;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateRegistrationAsync"/> class.
        /// </summary>
        /// <param name="client">The client.</param>
        internal UpdateRegistrationAsync(XmlLicenseService client)
            : base(client)
        {
            _client = client;
            // One subscription per instance; results are routed to the right caller by the task
            // source in UserState.
            _client.UpdateRegistrationCompleted += OnUpdateRegistrationCompleted;
        }

        /// <summary>
        /// Calls the web service.
        /// </summary>
        /// <returns></returns>
        internal Task<bool> CallWebServiceAsync()
        {
            var taskSource = new TaskCompletionSource<bool>();

            var request = new System.Xml.XmlDocument();
            // Parsing happens before the call, so an invalid request document throws to the caller
            // instead of faulting the task.
            request.LoadXml(GenerateEncryptedRequest());

            _client.UpdateRegistrationAsync(request, taskSource);
            return taskSource.Task;
        }

        private void OnUpdateRegistrationCompleted(object sender, UpdateRegistrationCompletedEventArgs args)
        {
            var taskSource = args.UserState as TaskCompletionSource<bool>;
            // Events for calls that did not pass a task source are ignored.
            if (taskSource == null)
                return;

            if (args.Error != null)
            {
                // The error is propagated through the task so awaiting code receives the original
                // exception.
                taskSource.SetException(args.Error);
                return; 
            }

            System.Xml.XmlNode response = args.Result;

            // A false result means the response was received but rejected during processing.
            if (!ProcessResponse(ref response))
                taskSource.SetResult(false);
            else
                taskSource.SetResult(true);
        }
    }
}
