using System;

namespace Syranex.Logging
{
    /// <summary>
    ///     A named logger with one set of methods for each <see cref="LogLevel" />.
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// Each level has the same six shapes: a plain message, a message with an exception, and
        /// four Format forms. An overload added to one level belongs in all of them.
        /// </summary>
        void Trace(object message);
        void Trace(object message, Exception exception);
        /// <summary>
        /// The exception comes before the params array, so it is passed separately and never
        /// becomes one of the format arguments.
        /// </summary>
        void TraceFormat(string format, params object[] args);
        void TraceFormat(string format, Exception exception, params object[] args);
        /// <summary>
        /// The provider fixes the culture used to format the arguments, such as decimal marks and
        /// dates. The overloads without one leave that choice to the implementation.
        /// </summary>
        void TraceFormat(IFormatProvider provider, string format, params object[] args);
        void TraceFormat(IFormatProvider provider, string format, Exception exception, params object[] args);

        void Debug(object message);
        void Debug(object message, Exception exception);
        void DebugFormat(string format, params object[] args);
        void DebugFormat(string format, Exception exception, params object[] args);
        void DebugFormat(IFormatProvider provider, string format, params object[] args);
        void DebugFormat(IFormatProvider provider, string format, Exception exception, params object[] args);

        void Info(object message);
        void Info(object message, Exception exception);
        void InfoFormat(string format, params object[] args);
        void InfoFormat(string format, Exception exception, params object[] args);
        void InfoFormat(IFormatProvider provider, string format, params object[] args);
        void InfoFormat(IFormatProvider provider, string format, Exception exception, params object[] args);

        void Warn(object message);
        void Warn(object message, Exception exception);
        void WarnFormat(string format, params object[] args);
        void WarnFormat(string format, Exception exception, params object[] args);
        void WarnFormat(IFormatProvider provider, string format, params object[] args);
        void WarnFormat(IFormatProvider provider, string format, Exception exception, params object[] args);

        void Error(object message);
        void Error(object message, Exception exception);
        void ErrorFormat(string format, params object[] args);
        void ErrorFormat(string format, Exception exception, params object[] args);
        void ErrorFormat(IFormatProvider provider, string format, params object[] args);
        void ErrorFormat(IFormatProvider provider, string format, Exception exception, params object[] args);

        void Fatal(object message);
        void Fatal(object message, Exception exception);
        void FatalFormat(string format, params object[] args);
        void FatalFormat(string format, Exception exception, params object[] args);
        void FatalFormat(IFormatProvider provider, string format, params object[] args);
        void FatalFormat(IFormatProvider provider, string format, Exception exception, params object[] args);
    }
}
