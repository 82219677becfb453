namespace Syranex.Ata.Spec.Exceptions
{
    using System;

    /// <summary>
    ///     The rfid timeout exception.
    /// </summary>
    public class RfidTimeoutException : RfidException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="RfidTimeoutException" /> class.
        /// </summary>
        /// <param name="message">
        ///     The message.
        /// </param>
        /// <param name="innerException">
        ///     The inner exception.
        /// </param>
        public RfidTimeoutException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is fatal.
        /// </summary>
        public override bool IsFatal => true;
    }
}
