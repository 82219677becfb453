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
    /// Performs a license information request to the Protection Plus webservice.
    /// </summary>
	internal class InfoCheckAsync : InfoCheck
	{
        /// <summary>
        /// The same client instance is shared with the base class, which builds the request and
        /// parses the response.
        /// </summary>
        private readonly XmlLicenseService _client;

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoCheckAsync"/> class.
        /// </summary>
        /// <param name="client">The web service client to use.</param>
        internal InfoCheckAsync(XmlLicenseService client)
            : base(client)
        {
            _client = client;
            // The handler is attached once per instance; each call is matched to its result
            // through the UserState task source rather than through instance state.
            _client.InfoCheckCompleted += OnInfoCheckCompleted;
        }

        /// <summary>
        /// Calls the license information request to the SWA Web Service.
        /// The result is determined by ProcessResponse. If the server returns an 
        /// error instead of a result, it can be examined through the LastError
        /// property of the call.
        /// </summary>
        /// <returns><c>True</c> if the request was processed, and the license was properly loaded.</returns>
        internal Task<bool> CallWebServiceAsync()
        {
            var taskSource = new TaskCompletionSource<bool>();

            var request = new System.Xml.XmlDocument();
            // The encrypted request is produced as text and parsed into an XmlDocument because the
            // async service method takes XML; a malformed request throws here, synchronously,
            // before any web call.
            request.LoadXml(GenerateEncryptedRequest());

            // The task source travels as UserState so the completion handler can find the task
            // belonging to this exact call.
            this._client.InfoCheckAsync(request, taskSource);
            return taskSource.Task;
        }

        private void OnInfoCheckCompleted(object sender, InfoCheckCompletedEventArgs args)
        {
            var taskSource = args.UserState as TaskCompletionSource<bool>;
            // A completion raised for a call started elsewhere on the shared client carries no
            // task source of ours and is ignored.
            if (taskSource == null)
                return;

            if (args.Error != null)
            {
                // Transport or service faults surface as a faulted task, so awaiting callers see
                // the exception instead of false.
                taskSource.SetException(args.Error);
                return;
            }
            System.Xml.XmlNode response = args.Result;

            // False means the response arrived but did not pass the base class's processing;
            // LastError then explains why.
            if (!ProcessResponse(ref response))
                taskSource.SetResult(false);
            else
                taskSource.SetResult(true);
        }
    }
}
