using Syranex.Licensing;
using Syranex.Logging;
using System.Text;

namespace Syranex.Licensing.Extensions
{
    public static class LogExtensions
    {
        /// <summary>
        /// Does nothing when the log is null, or when there is neither a message nor an error.
        /// Otherwise the message goes first, then the "[code] text" line.
        /// </summary>
        public static void DebugEx(this ILog log,
            LicenseError error = null,
            string message = null)
        {
            // && binds tighter than ||, so this reads as: log is null, or (no message and no
            // error).
            if (log == null || string.IsNullOrWhiteSpace(message) && error == null)
            {
                return;
            }

            var messageBuilder = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(message))
            {
                messageBuilder.AppendLine(message);
            }

            if (error != null)
            {
                messageBuilder.Append($"[{error.ErrorCode}] {error.Message}");
            }

            log.Debug(messageBuilder.ToString(), error?.Exception);
        }

        /// <summary>
        /// The same format, but for the library's error type, which uses different member names.
        /// </summary>
        internal static void DebugEx(this ILog log,
            com.softwarekey.Client.Licensing.LicenseError error = null,
            string message = null)
        {
            if (log == null || string.IsNullOrWhiteSpace(message) && error == null)
            {
                return;
            }

            var messageBuilder = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(message))
            {
                messageBuilder.AppendLine(message);
            }

            if (error != null)
            {
                messageBuilder.Append($"[{error.ErrorNumber}] {error.ErrorString}");
            }

            log.Debug(messageBuilder.ToString(), error?.ErrorException);
        }
    }
}
