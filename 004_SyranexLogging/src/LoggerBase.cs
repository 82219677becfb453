/*
 * Routes each level-specific ILog call to one of three private helpers, which check IsEnabled
 * before any work and then pass the level, message and exception to WriteInternal. Subclasses
 * supply only IsEnabled and WriteInternal, and every public method is virtual so a single entry
 * can be overridden. Overloads without an exception forward a null exception to their sibling.
 * Format overloads call String.Format only after the level check, so disabled levels cost no
 * formatting; without a provider the current culture is used.
 */
using System;

namespace Syranex.Logging
{
    /// <summary>
    /// Base class for concrete logger implementations.
    /// </summary>
    public abstract class LoggerBase : ILog
    {
        /// <summary>
        /// Inherit class must provide the actual logging logic for the specified <paramref name="level"/>.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        protected abstract void WriteInternal(LogLevel level, object message, Exception exception);

        /// <summary>
        /// Inherit class must provide enabled logic for the specified log <paramref name="level"/>.
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        protected abstract bool IsEnabled(LogLevel level);

        #region ILog Members

        /// <inheritdoc />
        public virtual void Trace(object message)
        {
            // Whether this reaches WriteInternal depends only on the subclass's IsEnabled answer
            // for Trace.
            Write(LogLevel.Trace, message);
        }

        /// <inheritdoc />
        public virtual void Trace(object message, Exception exception)
        {
            // The exception goes into Write's optional parameter; the one-argument overload above
            // leaves it null.
            Write(LogLevel.Trace, message, exception: exception);
        }

        /// <inheritdoc />
        public virtual void TraceFormat(string format, params object[] args)
        {
            // Forwards with a null exception to the overload below. The three-argument call binds
            // there rather than to this params overload, because a normal-form match is preferred
            // over an expanded one, so args stay the format arguments.
            TraceFormat(format, null, args);
        }

        /// <inheritdoc />
        public virtual void TraceFormat(string format, Exception exception, params object[] args)
        {
            // Uses the provider-less WriteFormat, so args are formatted with the current culture.
            WriteFormat(LogLevel.Trace, format, exception, args);
        }

        /// <inheritdoc />
        public virtual void TraceFormat(IFormatProvider provider, string format, params object[] args)
        {
            // Same forwarding as the provider-less variant, carrying the provider through to the
            // final String.Format.
            TraceFormat(provider, format, null, args);
        }

        /// <inheritdoc />
        public virtual void TraceFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
            // The provider decides how arguments such as numbers and dates are rendered, for
            // example which decimal separator appears.
            WriteFormat(LogLevel.Trace, provider, format, exception, args);
        }

        /// <inheritdoc />
        public virtual void Debug(object message)
        {
            // Debug and every higher level repeat the Trace pattern; only the LogLevel value
            // passed on changes.
            Write(LogLevel.Debug, message);
        }

        /// <inheritdoc />
        public virtual void Debug(object message, Exception exception)
        {
            Write(LogLevel.Debug, message, exception: exception);
        }

        /// <inheritdoc />
        public virtual void DebugFormat(string format, params object[] args)
        {
            DebugFormat(format, null, args);
        }

        /// <inheritdoc />
        public virtual void DebugFormat(string format, Exception exception, params object[] args)
        {
            WriteFormat(LogLevel.Debug, format, exception, args);
        }

        /// <inheritdoc />
        public virtual void DebugFormat(IFormatProvider provider, string format, params object[] args)
        {
            DebugFormat(provider, format, null, args);
        }

        /// <inheritdoc />
        public virtual void DebugFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
            WriteFormat(LogLevel.Debug, provider, format, exception, args);
        }

        /// <inheritdoc />
        public virtual void Info(object message)
        {
            // Info follows the same gate, so a subclass threshold above Info drops this call
            // before any output work.
            Write(LogLevel.Info, message);
        }

        /// <inheritdoc />
        public virtual void Info(object message, Exception exception)
        {
            Write(LogLevel.Info, message, exception: exception);
        }

        /// <inheritdoc />
        public virtual void InfoFormat(string format, params object[] args)
        {
            InfoFormat(format, null, args);
        }

        /// <inheritdoc />
        public virtual void InfoFormat(string format, Exception exception, params object[] args)
        {
            WriteFormat(LogLevel.Info, format, exception, args);
        }

        /// <inheritdoc />
        public virtual void InfoFormat(IFormatProvider provider, string format, params object[] args)
        {
            InfoFormat(provider, format, null, args);
        }

        /// <inheritdoc />
        public virtual void InfoFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
            WriteFormat(LogLevel.Info, provider, format, exception, args);
        }

        /// <inheritdoc />
        public virtual void Warn(object message)
        {
            Write(LogLevel.Warn, message);
        }

        /// <inheritdoc />
        public virtual void Warn(object message, Exception exception)
        {
            Write(LogLevel.Warn, message, exception: exception);
        }

        /// <inheritdoc />
        public virtual void WarnFormat(string format, params object[] args)
        {
            WarnFormat(format, null, args);
        }

        /// <inheritdoc />
        public virtual void WarnFormat(string format, Exception exception, params object[] args)
        {
            WriteFormat(LogLevel.Warn, format, exception, args);
        }

        /// <inheritdoc />
        public virtual void WarnFormat(IFormatProvider provider, string format, params object[] args)
        {
            WarnFormat(provider, format, null, args);
        }

        /// <inheritdoc />
        public virtual void WarnFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
            WriteFormat(LogLevel.Warn, provider, format, exception, args);
        }

        /// <inheritdoc />
        public virtual void Error(object message)
        {
            // Error calls are filtered exactly like lower levels; nothing here forces them out
            // when IsEnabled returns false.
            Write(LogLevel.Error, message);
        }

        /// <inheritdoc />
        public virtual void Error(object message, Exception exception)
        {
            Write(LogLevel.Error, message, exception: exception);
        }

        /// <inheritdoc />
        public virtual void ErrorFormat(string format, params object[] args)
        {
            ErrorFormat(format, null, args);
        }

        /// <inheritdoc />
        public virtual void ErrorFormat(string format, Exception exception, params object[] args)
        {
            WriteFormat(LogLevel.Error, format, exception, args);
        }

        /// <inheritdoc />
        public virtual void ErrorFormat(IFormatProvider provider, string format, params object[] args)
        {
            ErrorFormat(provider, format, null, args);
        }

        /// <inheritdoc />
        public virtual void ErrorFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
            WriteFormat(LogLevel.Error, provider, format, exception, args);
        }

        /// <inheritdoc />
        public virtual void Fatal(object message)
        {
            // Fatal has no special path either and is written only if IsEnabled(LogLevel.Fatal) is
            // true.
            Write(LogLevel.Fatal, message);
        }

        /// <inheritdoc />
        public virtual void Fatal(object message, Exception exception)
        {
            Write(LogLevel.Fatal, message, exception: exception);
        }

        /// <inheritdoc />
        public virtual void FatalFormat(string format, params object[] args)
        {
            // Passing null keeps args intact as the format arguments instead of spreading them
            // into a params array.
            FatalFormat(format, null, args);
        }

        /// <inheritdoc />
        public virtual void FatalFormat(string format, Exception exception, params object[] args)
        {
            WriteFormat(LogLevel.Fatal, format, exception, args);
        }

        /// <inheritdoc />
        public virtual void FatalFormat(IFormatProvider provider, string format, params object[] args)
        {
            FatalFormat(provider, format, null, args);
        }

        /// <inheritdoc />
        public virtual void FatalFormat(IFormatProvider provider, string format, Exception exception, params object[] args)
        {
            WriteFormat(LogLevel.Fatal, provider, format, exception, args);
        }

        #endregion

        /// <summary>
        /// Shared gate for the plain overloads: the message object reaches WriteInternal unchanged,
        /// so turning it into text is left to the subclass.
        /// </summary>
        private void Write(LogLevel level, object message, Exception exception = null)
        {
            // Checking first means a disabled level never calls WriteInternal, so nothing is
            // formatted or written.
            if(!IsEnabled(level))
                return;
            WriteInternal(level, message, exception);
        }

        private void WriteFormat(LogLevel level, string format, Exception exception, params object[] args)
        {
            if(!IsEnabled(level))
                return;
            // Runs only for enabled levels. A format with more placeholders than args, such as
            // "{0} {1}" with one argument, throws FormatException here and nothing is written.
            var message = String.Format(format, args);
            WriteInternal(level, message, exception);
        }

        private void WriteFormat(LogLevel level, IFormatProvider provider, string format, Exception exception, params object[] args)
        {
            if(!IsEnabled(level))
                return;
            // The result of String.Format is a string, so on the Format paths WriteInternal
            // receives a formatted string rather than the original objects.
            var message = String.Format(provider, format, args);
            WriteInternal(level, message, exception);
        }
    }
}
