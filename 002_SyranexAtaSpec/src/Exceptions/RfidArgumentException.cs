namespace Syranex.Ata.Spec.Exceptions
{
    /// <summary>
    /// Argument exceptions are encountered when performing RFID operations.
    /// </summary>
    public class RfidArgumentException : RfidException
    {
        public RfidArgumentException(string paramName, string message)
            : base(message)
        {
            // Argument errors are always fatal. The parameter name is kept so callers can report
            // which input failed.
            ParameterName = paramName;
        }

        public RfidArgumentException(string paramName)
            : this(paramName, $"There was a problem with the parameter: {paramName}.")
        {
        }

        /// <summary>
        /// Gets a value indicating whether this instance is fatal.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is fatal; otherwise, <c>false</c>.
        /// </value>
        public override bool IsFatal => true;

        /// <summary>
        /// Gets the name of the parameter.
        /// </summary>
        /// <value>
        /// The name of the parameter.
        /// </value>
        public string ParameterName { get; }
    }
}
