using System;

namespace Syranex.Logging.Basic
{
    /// <summary>
    /// Logger the Swallows and logging requests.
    /// </summary>
    public class NoOpLogger : ILog
    {
        /// <summary>
        /// Singleton instance of <see cref="NoOpLogger"/>.
        /// </summary>
        public static readonly NoOpLogger Default = new NoOpLogger();
        #region ILog Members

        /// <inheritdoc />
        public void Trace(object message)
        {
        }

        /// <inheritdoc />
        public void Trace(object message, Exception exception)
        {
        }

        /// <inheritdoc />
        public void TraceFormat(string format, params object[] args)
        {
        }

        /// <inheritdoc />
        public void TraceFormat(string format, Exception exception, params object[] args)
        {
        }

        /// <inheritdoc />
        public void TraceFormat(IFormatProvider provider, string format, params object[] args)
        {
        }

        /// <inheritdoc />
        public void TraceFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
        }

        /// <inheritdoc />
        public void Debug(object message)
        {
        }

        /// <inheritdoc />
        public void Debug(object message, Exception exception)
        {
        }

        /// <inheritdoc />
        public void DebugFormat(string format, params object[] args)
        {
        }

        /// <inheritdoc />
        public void DebugFormat(string format, Exception exception, params object[] args)
        {
        }

        /// <inheritdoc />
        public void DebugFormat(IFormatProvider provider, string format, params object[] args)
        {
        }

        /// <inheritdoc />
        public void DebugFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
        }

        /// <inheritdoc />
        public void Info(object message)
        {
        }

        /// <inheritdoc />
        public void Info(object message, Exception exception)
        {
        }

        /// <inheritdoc />
        public void InfoFormat(string format, params object[] args)
        {
        }

        /// <inheritdoc />
        public void InfoFormat(string format, Exception exception, params object[] args)
        {
        }

        /// <inheritdoc />
        public void InfoFormat(IFormatProvider provider, string format, params object[] args)
        {
        }

        /// <inheritdoc />
        public void InfoFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
        }

        /// <inheritdoc />
        public void Warn(object message)
        {
        }

        /// <inheritdoc />
        public void Warn(object message, Exception exception)
        {
        }

        /// <inheritdoc />
        public void WarnFormat(string format, params object[] args)
        {
        }

        /// <inheritdoc />
        public void WarnFormat(string format, Exception exception, params object[] args)
        {
        }

        /// <inheritdoc />
        public void WarnFormat(IFormatProvider provider, string format, params object[] args)
        {
        }

        /// <inheritdoc />
        public void WarnFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
        }

        /// <inheritdoc />
        public void Error(object message)
        {
        }

        /// <inheritdoc />
        public void Error(object message, Exception exception)
        {
        }

        /// <inheritdoc />
        public void ErrorFormat(string format, params object[] args)
        {
        }

        /// <inheritdoc />
        public void ErrorFormat(string format, Exception exception, params object[] args)
        {
        }

        /// <inheritdoc />
        public void ErrorFormat(IFormatProvider provider, string format, params object[] args)
        {
        }

        /// <inheritdoc />
        public void ErrorFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
        }

        /// <inheritdoc />
        public void Fatal(object message)
        {
        }

        /// <inheritdoc />
        public void Fatal(object message, Exception exception)
        {
        }

        /// <inheritdoc />
        public void FatalFormat(string format, params object[] args)
        {
        }

        /// <inheritdoc />
        public void FatalFormat(string format, Exception exception, params object[] args)
        {
        }

        /// <inheritdoc />
        public void FatalFormat(IFormatProvider provider, string format, params object[] args)
        {
        }

        /// <inheritdoc />
        public void FatalFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
        }

        #endregion
    }
}
