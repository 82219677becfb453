namespace Syranex.Ata.Spec.Exceptions
{
    using System;

    /// <summary>
    ///     The rfid exception.
    /// </summary>
    public class RfidException : Exception
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="RfidException" /> class.
        /// </summary>
        public RfidException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RfidException" /> class.
        /// </summary>
        /// <param name="message">
        ///     The message.
        /// </param>
        /// <param name="innerException">
        ///     The inner exception.
        /// </param>
        public RfidException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RfidException" /> class.
        /// </summary>
        /// <param name="message">
        ///     The message.
        /// </param>
        public RfidException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is fatal.
        /// </summary>
        public virtual bool IsFatal => false;
    }
}
