/*
 * Appends a timestamp and formatted exception reports to a StringBuilder. AppendExceptionStack
 * builds the exception stack, pops it innermost first, and hands each exception to AppendException
 * with a running index, so the innermost block gets index 0 and its own delimiter line. Every
 * method returns the same builder, so the calls can be chained.
 */
using System;
using System.Globalization;
using System.Text;

namespace Syranex.Logging.Basic
{
    internal static class StringBuilderExtensions
    {
        private const string StandardDelimiter = "--------------------------------------------------------------------------------";

        /// <summary>
        /// Used only for index 0, which is the first block written.
        /// </summary>
        private const string InnermostDelimiter =
            "-------------------------------------------------------(inner most exception)---";

        /// <summary>
        ///     Append timestamp with optional format to <see cref="StringBuilder" />
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        internal static StringBuilder AppendTimestamp(this StringBuilder builder, string format)
        {
            if(builder == null)
                throw new ArgumentNullException(nameof(builder));

            // A null, empty or whitespace-only format falls back to the DateTime's default
            // ToString under the current culture.
            if(!string.IsNullOrWhiteSpace(format))
                builder.Append(DateTime.Now.ToString(format));
            else
                builder.Append(DateTime.Now);

            return builder;
        }

        /// <summary>
        ///     Append the exception and all of its inner exceptions, innermost first, to <see cref="StringBuilder" />
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="exception"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        internal static StringBuilder AppendExceptionStack(this StringBuilder builder, Exception exception, IFormatProvider provider = null)
        {
            if(builder == null)
                throw new ArgumentNullException(nameof(builder));

            // A null exception writes nothing rather than throwing, while GetExceptionStack itself
            // throws on null.
            if(exception == null)
                return builder;

            // Invariant culture is used when no provider is given, so the index and message text
            // do not depend on the machine's culture.
            provider = provider ?? CultureInfo.InvariantCulture;
            var exceptions = exception.GetExceptionStack();
            var index = 0;
            // For Outer wrapping Inner, the first pop gives Inner with index 0 and the second
            // gives Outer with index 1.
            while(exceptions.Count > 0)
            {
                var currentException = exceptions.Pop();
                builder.AppendException(currentException, index++, provider);
            }

            return builder;
        }

        /// <summary>
        ///     Append a single exception to <see cref="StringBuilder" />
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="exception"></param>
        /// <param name="index"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        internal static StringBuilder AppendException(this StringBuilder builder, Exception exception, int index = 0, IFormatProvider provider = null)
        {
            if(builder == null)
                throw new ArgumentNullException(nameof(builder));

            if(exception == null)
                return builder;

            // Each block holds a delimiter, the index with the full type name, a plain delimiter,
            // the id of the thread doing the logging, the message, a blank line and the stack
            // trace. The stack trace is null for an exception that was never thrown, and only a
            // line break is then appended.
            builder.AppendLine(index == 0 ? InnermostDelimiter : StandardDelimiter)
                   .AppendFormat(provider, " ({0}) {1}", index, exception.GetType().FullName)
                   .AppendLine()
                   .AppendLine(StandardDelimiter)
                   .AppendLine($"Thread ID: {Environment.CurrentManagedThreadId}")
                   .AppendFormat(provider, "Message: {0}", exception.Message)
                   .Append(Environment.NewLine + Environment.NewLine)
                   .AppendLine("Stack Trace:")
                   .AppendLine(exception.StackTrace);

            return builder;
        }
    }
}
