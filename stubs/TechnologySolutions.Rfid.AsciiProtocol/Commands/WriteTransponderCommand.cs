// Stand-in (stubs/): the write command of the stand-in for the reader vendor's ASCII-protocol SDK: writes the
// words to each selected tag of the simulated reader's file, or answers the tag's error, and saves the file.
namespace TechnologySolutions.Rfid.AsciiProtocol.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Writes words to a bank of the selected transponders.
    /// </summary>
    public class WriteTransponderCommand : SelectCommandBase
    {
        private readonly List<TransponderData> _transponders = new List<TransponderData>();

        /// <summary>
        /// Gets or sets the bank to write.
        /// </summary>
        public Databank Bank { get; set; }

        /// <summary>
        /// Gets or sets the words to write as hex.
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// Gets or sets the number of words to write.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// Gets or sets the first word to write.
        /// </summary>
        public int Offset { get; set; }

        /// <summary>
        /// Gets or sets whether write extensions are used; the simulated tags write word by word either way.
        /// </summary>
        public TriState? WriteExtensions { get; set; }

        /// <summary>
        /// Gets or sets whether block writes are used; the simulated tags write word by word either way.
        /// </summary>
        public TriState? WriteMode { get; set; }

        /// <summary>
        /// Gets the transponders of the last reply, each with the error it answered, if any.
        /// </summary>
        public IEnumerable<TransponderData> Transponders => _transponders;

        internal override void Execute(ReaderFile reader, List<string> reply)
        {
            var data = SimulatedTag.ParseHex(Data ?? "", false);
            if (Length < 1 || data.Length < Length * 2)
            {
                reply.Add("ER: data shorter than length");
                return;
            }

            ForEachTag(Selected(reader), reply, tag =>
            {
                var error = tag.Write(Bank, Offset, data.Take(Length * 2).ToArray());
                if (error != null)
                {
                    return "EB: " + error;
                }

                reader.Save(tag);
                return null;
            });
        }

        protected override void OnReplyStarted()
        {
            _transponders.Clear();
        }

        protected override void OnLine(AsciiResponseLine line, bool moreAvailable)
        {
            if (line.Header == "EP")
            {
                _transponders.Add(new TransponderData { Epc = line.Value });
            }
            else if (line.Header == "EB")
            {
                _transponders.Last().TransponderBackscatterErrorCode =
                    (TransponderBackscatterErrorCode)Enum.Parse(typeof(TransponderBackscatterErrorCode), line.Value);
            }
        }
    }
}
