namespace Syranex.Ata.Spec.Exceptions
{
    /// <summary>
    /// Invalid state exceptions are encountered when performing RFID operations.
    /// </summary>
    public class RfidInvalidStateException : RfidException
    {
        /// <summary>
        /// Invalid state errors are always fatal.
        /// </summary>
        public RfidInvalidStateException(string message) 
            : base(message)
        {
        }

        /// <summary>
        /// Gets a value indicating whether this instance is fatal.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is fatal; otherwise, <c>false</c>.
        /// </value>
        public override bool IsFatal => true;
    }
}
