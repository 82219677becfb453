// Stand-in (stubs/): the command base of the stand-in for the reader vendor's ASCII-protocol SDK. Each command
// computes the simulated reader's reply lines from its parameters and the reader file, and parses them back
// as the responder of its own reply.
namespace TechnologySolutions.Rfid.AsciiProtocol.Commands
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A command's reply: its lines and whether it ended with OK.
    /// </summary>
    public class CommandResponse
    {
        /// <summary>
        /// Gets whether the reply ended with an OK line.
        /// </summary>
        public bool IsSuccessful { get; internal set; }

        /// <summary>
        /// Gets the reply lines.
        /// </summary>
        public List<AsciiResponseLine> Response { get; } = new List<AsciiResponseLine>();
    }

    /// <summary>
    /// A command for the reader that is also the responder for its reply.
    /// </summary>
    public abstract class AsciiCommandBase : IAsciiCommandResponder
    {
        private bool _replying;

        /// <summary>
        /// Gets the responder to pass to ExecuteCommand or AddResponder.
        /// </summary>
        public IAsciiCommandResponder Responder => this;

        /// <summary>
        /// Gets the reply of the last run.
        /// </summary>
        public CommandResponse Response { get; private set; } = new CommandResponse();

        /// <summary>
        /// Takes every line of the command's own reply (from its CS line to its OK or ER line), and otherwise
        /// only the lines the command reports on its own.
        /// </summary>
        public bool ProcessReceivedLine(AsciiResponseLine line, bool moreAvailable)
        {
            if (line.Header == "CS")
            {
                _replying = true;
                Response = new CommandResponse();
                OnReplyStarted();
                return true;
            }

            if (!_replying && !ReportsUnasked(line.Header))
            {
                return false;
            }

            Response.Response.Add(line);
            if (line.Header == "OK" || line.Header == "ER")
            {
                Response.IsSuccessful = line.Header == "OK";
                _replying = false;
            }

            OnLine(line, moreAvailable);
            return true;
        }

        /// <summary>
        /// Computes the simulated reader's reply lines after the CS line; the last is "OK:" or "ER: reason".
        /// </summary>
        internal virtual void Execute(ReaderFile reader, List<string> reply)
        {
            reply.Add("ER: not supported by the simulated reader");
        }

        /// <summary>
        /// Whether the command takes lines of this header that come without being asked for.
        /// </summary>
        protected virtual bool ReportsUnasked(string header)
        {
            return false;
        }

        /// <summary>
        /// Called when a reply starts.
        /// </summary>
        protected virtual void OnReplyStarted()
        {
        }

        /// <summary>
        /// Called for each line taken.
        /// </summary>
        protected virtual void OnLine(AsciiResponseLine line, bool moreAvailable)
        {
        }

        /// <summary>
        /// Adds an EP line per selected tag, then the tag's lines from <paramref name="act"/> (null when it
        /// succeeded, else the error line), and the final line: ER when no tag was selected or a tag failed.
        /// </summary>
        internal static void ForEachTag(IEnumerable<SimulatedTag> tags, List<string> reply, System.Func<SimulatedTag, string> act)
        {
            var list = tags.ToList();
            var failed = false;
            foreach (var tag in list)
            {
                reply.Add("EP: " + tag.EpcHex);
                var error = act(tag);
                if (error != null)
                {
                    reply.Add(error);
                    failed = true;
                }
            }

            reply.Add(list.Count == 0 ? "ER: no transponder" : failed ? "ER: transponder error" : "OK:");
        }
    }

    /// <summary>
    /// A transponder as a reply reports it.
    /// </summary>
    public class TransponderData
    {
        /// <summary>
        /// Gets the EPC as hex.
        /// </summary>
        public string Epc { get; internal set; }

        /// <summary>
        /// Gets the error the transponder answered with, or null.
        /// </summary>
        public TransponderBackscatterErrorCode? TransponderBackscatterErrorCode { get; internal set; }
    }
}
