using Syranex.Logging;

namespace Syranex.Logging.Basic
{
    /// <summary>
    /// Creates named <see cref="ILog"/> factory that writes messages to <see cref="System.Diagnostics.Debug"/> output.
    /// </summary>
    public class DebugLoggerFactory : CachingLoggerFactoryBase
    {
        /// <summary>
        /// Settings are copied into every logger this factory creates and cannot be changed
        /// afterwards.
        /// </summary>
        private readonly LogLevel _logLevel;
        private readonly bool _writeLevel;
        private readonly bool _writeLogName;
        private readonly bool _writeDateTime;
        private readonly string _dateTimeFormat;

        /// <summary>
        /// Creates and initializes a new instance of the  <see cref="DebugLoggerFactory"/> class.
        /// </summary>
        /// <param name="logLevel">The lowest <see cref="LogLevel"/> that will be processed by the loggers.</param>
        /// <param name="writeLevel">Whether to write the log level to the log.</param>
        /// <param name="writeLogName">Whether to write the name to the log.</param>
        /// <param name="writeDateTime">Whether to write the datetime to the log.</param>
        /// <param name="dateTimeFormat">datetime format string.</param>
        public DebugLoggerFactory(LogLevel logLevel, bool writeLevel, bool writeLogName, bool  writeDateTime, string dateTimeFormat = null )
        {
            _logLevel = logLevel;
            _writeLevel = writeLevel;
            _writeLogName = writeLogName;
            _writeDateTime = writeDateTime;
            _dateTimeFormat = dateTimeFormat;
        }

        /// <inheritdoc />
        protected override ILog CreateLogger(string name)
        {
            // Called once per new name, although concurrent first requests may call it more than
            // once; the cache keeps one result per name.
            return new DebugLogger(name, _logLevel, _writeLevel, _writeLogName, _writeDateTime, _dateTimeFormat);
        }
    }
}
