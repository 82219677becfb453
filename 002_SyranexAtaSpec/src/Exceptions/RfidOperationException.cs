using System;

namespace Syranex.Ata.Spec.Exceptions
{
    /// <summary>
    /// Operation exceptions are encountered when performing RFID operations.
    /// </summary>
    public class RfidOperationException : RfidException
    {
        /// <summary>
        /// Whether the failure is fatal is decided by whoever throws it, and defaults to non-fatal.
        /// </summary>
        public RfidOperationException(string message, Exception innerException, bool isFatal = false)
            : base(message, innerException)
        {
            IsFatal = isFatal;
        }

        public RfidOperationException(string message, bool isFatal = false)
            : this(message, null, isFatal)
        {
        }

        /// <summary>
        /// Gets a value indicating whether this instance is fatal.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is fatal; otherwise, <c>false</c>.
        /// </value>
        public override bool IsFatal { get; }
    }
}
