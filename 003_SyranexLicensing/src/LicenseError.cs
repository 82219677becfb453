using System;


namespace Syranex.Licensing
{
    /// <summary>
    /// An error associated with a license.
    /// </summary>
	public class LicenseError
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseError"/> class.
        /// </summary>
        /// <param name="errorCode">The code of the error.</param>
        /// <param name="message">The message of the error.</param>
        /// <param name="exception">The exception.</param>
        public LicenseError(int errorCode, string message, Exception exception = null)
        {
            // The error code is kept as given; validation failures pass the SDK's error number
            // through here unchanged.
            ErrorCode = errorCode;
            Message = message;
            // The exception is optional and stays null when the failure produced only a code and
            // message.
            Exception = exception;
        }
        
        /// <summary>
        /// The code identifying the type of error.
        /// </summary>
        public int ErrorCode { get; }

        /// <summary>
        /// Gets the message describing the error.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// Gets the exception associated with license validation failure.
        /// </summary>
        public Exception Exception { get; }
    }
}
