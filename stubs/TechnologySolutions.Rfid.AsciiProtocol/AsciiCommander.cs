// Stand-in (stubs/): the commander of the stand-in for the reader vendor's ASCII-protocol SDK. It "connects"
// to a simulated reader described by the text file that the port name names (format: see ReaderFile.cs),
// runs commands against that file and watches it for added barcode and trigger lines while connected.
namespace TechnologySolutions.Rfid.AsciiProtocol
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using TechnologySolutions.Rfid.AsciiProtocol.Commands;

    /// <summary>
    /// Receives the lines the reader sends.
    /// </summary>
    public interface IAsciiCommandResponder
    {
        /// <summary>
        /// Offers a received line to the responder.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="moreAvailable">True when more lines of the same reply follow before its final line.</param>
        /// <returns>True when the responder took the line.</returns>
        bool ProcessReceivedLine(AsciiResponseLine line, bool moreAvailable);
    }

    /// <summary>
    /// One line from the reader: a two-letter header, a colon and a value, such as "EP: 3B00".
    /// </summary>
    public class AsciiResponseLine
    {
        /// <summary>
        /// Parses a line of the form "HH: value".
        /// </summary>
        /// <param name="line">The line.</param>
        public AsciiResponseLine(string line)
        {
            var colon = line.IndexOf(':');
            Header = colon < 0 ? line : line.Substring(0, colon);
            Value = colon < 0 ? "" : line.Substring(colon + 1).Trim();
        }

        /// <summary>
        /// Gets the header.
        /// </summary>
        public string Header { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public string Value { get; }
    }

    /// <summary>
    /// The serial port a reader is reached through; for the simulated reader the port name is the path of its file.
    /// </summary>
    public class SerialPortWrapper
    {
        /// <summary>
        /// Creates the port for the given name.
        /// </summary>
        /// <param name="portName">The port name.</param>
        public SerialPortWrapper(string portName)
        {
            PortName = portName ?? throw new ArgumentNullException(nameof(portName));
        }

        internal string PortName { get; }
    }

    /// <summary>
    /// Sends commands to the reader and hands the reply lines to responders.
    /// </summary>
    public class AsciiCommander : IDisposable
    {
        private const int PollMilliseconds = 100;

        private readonly object _sync = new object();
        private readonly List<IAsciiCommandResponder> _responders = new List<IAsciiCommandResponder>();
        private bool _synchronous;
        private string _path;
        private Timer _pollTimer;
        private int _barcodesSeen;
        private int _triggersSeen;

        /// <summary>
        /// Gets whether a reader is connected.
        /// </summary>
        public bool IsConnected => _path != null;

        /// <summary>
        /// Lets ExecuteCommand wait for a command's reply; without it ExecuteCommand throws.
        /// </summary>
        public void AddSynchronousResponder()
        {
            _synchronous = true;
        }

        /// <summary>
        /// Adds a responder for lines the reader sends on its own, such as barcode scans and trigger inventories.
        /// </summary>
        /// <param name="responder">The responder.</param>
        public void AddResponder(IAsciiCommandResponder responder)
        {
            lock (_sync)
            {
                _responders.Add(responder);
            }
        }

        /// <summary>
        /// Connects to the reader whose file the port names. False when the file is missing, unreadable or malformed.
        /// </summary>
        /// <param name="port">The port.</param>
        public bool Connect(SerialPortWrapper port)
        {
            lock (_sync)
            {
                try
                {
                    var reader = ReaderFile.Load(port.PortName);
                    _barcodesSeen = reader.Barcodes.Count;
                    _triggersSeen = reader.Triggers;
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is FormatException || ex is ArgumentException || ex is NotSupportedException)
                {
                    return false;
                }

                _path = port.PortName;
                _pollTimer = new Timer(_ => PollReaderFile(), null, PollMilliseconds, PollMilliseconds);
                return true;
            }
        }

        /// <summary>
        /// Disconnects from the reader.
        /// </summary>
        public void Disconnect()
        {
            lock (_sync)
            {
                _pollTimer?.Dispose();
                _pollTimer = null;
                _path = null;
            }
        }

        /// <summary>
        /// Runs the command on the reader and returns when its reply is complete. The reply lines go to <paramref name="responder"/>.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="responder">The responder of the command.</param>
        public void ExecuteCommand(AsciiCommandBase command, IAsciiCommandResponder responder)
        {
            if (!_synchronous)
            {
                throw new InvalidOperationException("Synchronous commands need AddSynchronousResponder.");
            }

            lock (_sync)
            {
                if (!IsConnected)
                {
                    throw new InvalidOperationException("The reader is not connected.");
                }

                var reply = new List<string> { "CS: " + command.GetType().Name };
                command.Execute(ReaderFile.Load(_path), reply);
                Send(reply, responder.ProcessReceivedLine);
            }
        }

        /// <summary>
        /// Disconnects.
        /// </summary>
        public void Dispose()
        {
            Disconnect();
        }

        /// <summary>
        /// Sends each barcode line added to the reader file as a BC line, and for each added trigger line
        /// an inventory of every tag in the field (the EP lines and OK line of an inventory reply).
        /// </summary>
        private void PollReaderFile()
        {
            lock (_sync)
            {
                if (!IsConnected)
                {
                    return;
                }

                ReaderFile reader;
                try
                {
                    reader = ReaderFile.Load(_path);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is FormatException)
                {
                    // Being written or being edited; looked at again on the next tick.
                    return;
                }

                var added = reader.Barcodes.Skip(_barcodesSeen).ToList();
                _barcodesSeen = reader.Barcodes.Count;
                foreach (var barcode in added)
                {
                    SendUnasked(new AsciiResponseLine("BC: " + barcode), false);
                }

                for (; _triggersSeen < reader.Triggers; _triggersSeen++)
                {
                    var reply = new List<string>();
                    new InventoryCommand().Execute(reader, reply);
                    Send(reply, SendUnasked);
                }
            }
        }

        /// <summary>
        /// Hands each line of a reply on, saying whether more lines follow before the reply's final line.
        /// </summary>
        private static void Send(List<string> reply, Func<AsciiResponseLine, bool, bool> process)
        {
            for (var i = 0; i < reply.Count; i++)
            {
                process(new AsciiResponseLine(reply[i]), i < reply.Count - 2);
            }
        }

        /// <summary>
        /// Offers a line the reader sends on its own to the responders until one takes it.
        /// </summary>
        private bool SendUnasked(AsciiResponseLine line, bool moreAvailable)
        {
            return _responders.Any(r => r.ProcessReceivedLine(line, moreAvailable));
        }
    }
}
