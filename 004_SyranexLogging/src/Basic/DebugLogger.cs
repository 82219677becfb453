using System;
using System.Diagnostics;
using System.Text;

namespace Syranex.Logging.Basic
{
    /// <summary>
    ///     Working <see cref="LoggerBase" /> using <see cref="System.Diagnostics.Debug" /> output.
    /// </summary>
    /// <remarks>
    ///     NOTE: this is also <see langword="public" /> so can be used an example to build your own specialized solution.
    /// </remarks>
    public sealed class DebugLogger : LoggerBase
    {
        private readonly string _name;
        private readonly LogLevel _logLevel;
        private readonly bool _writeLevel;
        private readonly bool _writeDateTime;
        private readonly bool _writeLogName;
        private readonly string _dateTimeFormat;

        /// <summary>
        ///     Creates and initializes a new instance of the  <see cref="DebugLogger" /> class.
        /// </summary>
        /// <param name="name"></param>
        public DebugLogger(string name)
            : this(name, LogLevel.All, true, true, true)
        {
        }

        /// <summary>
        ///     Creates and initializes a new instance of the  <see cref="DebugLogger" /> class.
        /// </summary>
        /// <param name="name">The name of the logger.</param>
        /// <param name="logLevel">The lowest level this logger will write to the log.</param>
        /// <param name="writeLevel">Whether to write the log level to the log.</param>
        /// <param name="writeLogName">Whether to write the name to the log.</param>
        /// <param name="writeDateTime">Whether to write the datetime to the log.</param>
        /// <param name="dateTimeFormat">datetime format string.</param>
        public DebugLogger(string name, LogLevel logLevel, bool writeLevel, bool writeLogName, bool writeDateTime, string dateTimeFormat = null)
        {
            _name = name;
            _logLevel = logLevel;
            _writeLevel = writeLevel;
            _writeLogName = writeLogName;
            _writeDateTime = writeDateTime;
            _dateTimeFormat = dateTimeFormat;
        }

        #region LoggerBase Members

        /// <inheritdoc />
        protected override void WriteInternal(LogLevel level, object message, Exception exception)
        {
            // Debug.WriteLine is conditional on DEBUG in the calling assembly, so a release build
            // of this library writes nothing.
            System.Diagnostics.Debug.WriteLine(FormatMessage(level, message, exception).ToString());
        }

        /// <inheritdoc />
        protected override bool IsEnabled(LogLevel level)
        {
            // Relies on LogLevel values rising with severity, so a message passes when its level
            // is at or above the configured one.
            return level >= _logLevel;
        }

        #endregion

        /// <summary>
        /// Output order is timestamp, level, name, message, then the exception chain on the
        /// following lines.
        /// </summary>
        private StringBuilder FormatMessage(LogLevel level, object message, Exception exception)
        {
            var builder = new StringBuilder();

            // A null or blank format uses DateTime's default string for the current culture.
            if(_writeDateTime)
                builder.AppendTimestamp(_dateTimeFormat).Append(" ");

            // Example: Warn becomes "[WARN]" padded to 8 characters, so the name column starts at
            // the same place for short level names.
            if(_writeLevel)
                builder.Append($"[{level}]".ToUpper().PadRight(8));

            if(_writeLogName)
                builder.Append(_name + " - ");

            // Append(object) calls ToString, and a null message adds nothing.
            builder.Append(message);

            // The chain starts on its own line, so the message line stays on one line.
            if(exception != null)
                builder.Append(Environment.NewLine).AppendExceptionStack(exception);

            return builder;
        }
    }
}
