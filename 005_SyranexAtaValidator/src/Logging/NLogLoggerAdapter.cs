/*
 * Implements the ILog interface by forwarding every call to one NLog Logger, with one group of
 * methods per level from Trace up to Fatal. Each level has the same six shapes: a plain message, a
 * message with an exception, and four format variants with or without an exception and a format
 * provider. The adapter does no formatting or filtering itself. NLog decides from its
 * configuration whether a level is written, and it renders the format string with the arguments.
 */
using System;
using Syranex.Logging;
using NLog;

namespace Syranex.Ata.Validator.Logging
{
    public class NLogLoggerAdapter : ILog
    {
        /// <summary>
        /// The wrapped NLog logger comes from whoever creates the adapter, and its name and
        /// configured levels decide where and whether output goes.
        /// </summary>
        private readonly Logger _logger;

        public NLogLoggerAdapter(Logger logger)
        {
            _logger = logger;
        }

        public void Trace(object message)
        {
            _logger.Trace(message);
        }

        /// <summary>
        /// NLog's exception overloads take the exception first and a string message, so the object
        /// message is turned into text with ToString. A null message is passed on as null rather
        /// than throwing.
        /// </summary>
        public void Trace(object message, Exception exception)
        {
            _logger.Trace(exception, message?.ToString());
        }

        /// <summary>
        /// The format and arguments are handed on unformatted, so NLog builds the text with its own
        /// format rules, and only when the level is enabled.
        /// </summary>
        public void TraceFormat(string format, params object[] args)
        {
            _logger.Trace(format, args);
        }

        /// <summary>
        /// The arguments are reordered to fit NLog's exception-first overload, and the exception is
        /// attached to the log event rather than inserted into the format string.
        /// </summary>
        public void TraceFormat(string format, Exception exception, params object[] args)
        {
            _logger.Trace(exception, format, args);
        }

        /// <summary>
        /// The provider controls culture-dependent formatting of the arguments, for example the
        /// decimal separator in numbers.
        /// </summary>
        public void TraceFormat(IFormatProvider provider, string format, params object[] args)
        {
            _logger.Trace(provider, format, args);
        }

        /// <summary>
        /// Combines the exception-first form with the provider form. The levels below repeat these
        /// six patterns, and only the NLog level method changes.
        /// </summary>
        public void TraceFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
            _logger.Trace(exception, provider, format, args);
        }

        /// <summary>
        /// Debug is the level just above Trace in NLog's order Trace, Debug, Info, Warn, Error,
        /// Fatal.
        /// </summary>
        public void Debug(object message)
        {
            _logger.Debug(message);
        }

        public void Debug(object message, Exception exception)
        {
            // As with Trace, the message is converted to text here because NLog's exception
            // overloads take a string.
            _logger.Debug(exception, message?.ToString());
        }

        public void DebugFormat(string format, params object[] args)
        {
            _logger.Debug(format, args);
        }

        public void DebugFormat(string format, Exception exception, params object[] args)
        {
            _logger.Debug(exception, format, args);
        }

        public void DebugFormat(IFormatProvider provider, string format, params object[] args)
        {
            _logger.Debug(provider, format, args);
        }

        public void DebugFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
            _logger.Debug(exception, provider, format, args);
        }

        /// <summary>
        /// Info messages are written when the configured minimum level is Info or lower.
        /// </summary>
        public void Info(object message)
        {
            _logger.Info(message);
        }

        public void Info(object message, Exception exception)
        {
            _logger.Info(exception, message?.ToString());
        }

        public void InfoFormat(string format, params object[] args)
        {
            _logger.Info(format, args);
        }

        public void InfoFormat(string format, Exception exception, params object[] args)
        {
            _logger.Info(exception, format, args);
        }

        public void InfoFormat(IFormatProvider provider, string format, params object[] args)
        {
            _logger.Info(provider, format, args);
        }

        public void InfoFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
            _logger.Info(exception, provider, format, args);
        }

        public void Warn(object message)
        {
            _logger.Warn(message);
        }

        public void Warn(object message, Exception exception)
        {
            _logger.Warn(exception, message?.ToString());
        }

        public void WarnFormat(string format, params object[] args)
        {
            _logger.Warn(format, args);
        }

        public void WarnFormat(string format, Exception exception, params object[] args)
        {
            _logger.Warn(exception, format, args);
        }

        public void WarnFormat(IFormatProvider provider, string format, params object[] args)
        {
            _logger.Warn(provider, format, args);
        }

        public void WarnFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
            _logger.Warn(exception, provider, format, args);
        }

        /// <summary>
        /// Error and Fatal follow the same forwarding, and the exception overloads keep the
        /// exception and its stack trace on the NLog event for layouts that render it.
        /// </summary>
        public void Error(object message)
        {
            _logger.Error(message);
        }

        public void Error(object message, Exception exception)
        {
            _logger.Error(exception, message?.ToString());
        }

        public void ErrorFormat(string format, params object[] args)
        {
            _logger.Error(format, args);
        }

        public void ErrorFormat(string format, Exception exception, params object[] args)
        {
            _logger.Error(exception, format, args);
        }

        public void ErrorFormat(IFormatProvider provider, string format, params object[] args)
        {
            _logger.Error(provider, format, args);
        }

        public void ErrorFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
            _logger.Error(exception, provider, format, args);
        }

        public void Fatal(object message)
        {
            _logger.Fatal(message);
        }

        public void Fatal(object message, Exception exception)
        {
            _logger.Fatal(exception, message?.ToString());
        }

        public void FatalFormat(string format, params object[] args)
        {
            _logger.Fatal(format, args);
        }

        public void FatalFormat(string format, Exception exception, params object[] args)
        {
            _logger.Fatal(exception, format, args);
        }

        public void FatalFormat(IFormatProvider provider, string format, params object[] args)
        {
            _logger.Fatal(provider, format, args);
        }

        public void FatalFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
            _logger.Fatal(exception, provider, format, args);
        }
    }
}
