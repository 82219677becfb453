using System.Diagnostics;
using System.IO;
using Syranex.Logging;
using Syranex.Logging.Basic;
using Xunit;

namespace Syranex.Tests.Logging
{
    public class DebugLoggerTests
    {
        [Fact]
        public void LevelFilterDropsMessagesBelowTheConfiguredLevel()
        {
            var writer = new StringWriter();
            var listener = new TextWriterTraceListener(writer);
            // Trace.Listeners is process-wide, so the listener is removed in finally and no other
            // test can write into this writer.
            Trace.Listeners.Add(listener);
            try
            {
                ILog log = new LogManager(new DebugLoggerFactory(LogLevel.Warn, true, true, false)).GetLogger("Filter");
                log.Info("quiet");
                log.WarnFormat("loud {0}", 1);
                // Flush before reading the writer, or buffered output may be missing.
                listener.Flush();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            var text = writer.ToString();
            Assert.DoesNotContain("quiet", text);
            Assert.Contains("[WARN]  Filter - loud 1", text);
        }
    }
}
