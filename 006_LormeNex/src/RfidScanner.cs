using TechnologySolutions.Rfid.AsciiProtocol;
using System;
using System.Collections.Generic;
using System.Linq;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;
using ReadTransponderCommand = TechnologySolutions.Rfid.AsciiProtocol.Commands.ReadTransponderCommand;
using TriState = TechnologySolutions.Rfid.AsciiProtocol.TriState;
using System.IO.Ports;
using System.IO;
using System.Text;
using System.Globalization;

namespace LormeNex
{
    /// <summary>
    /// Provides a serial connection to a CYNENIA RFID Scanner that is maintained until the object is disposed. 
    /// </summary>
    public class RfidScanner : IRfidScanner, IDisposable
    {
        private AsciiCommander _commander;

        private readonly InventoryCommand _inventoryCommand;

        private readonly BarcodeCommand _barcodeCommand;

        private const int MaxEpcMaskLength = 64;

        /// <summary>
        /// The EPC inventory power.
        /// </summary>
        public int InventoryPower
        {
            // When no power has been set this reports 29 but does not store it. Setting it changes
            // the shared inventory command used for asynchronous reads, and GetInventory copies it
            // into each new command.
            get => _inventoryCommand.OutputPower ?? 29;
            set => _inventoryCommand.OutputPower = value;
        }

        /// <summary>
        /// Constructor. Initialises the ASCII commander and commands. Registers the asynchronous handlers with the inventory and barcode commands. 
        /// </summary>
        public RfidScanner()
        {
            _commander = new AsciiCommander();
            // The synchronous responder lets ExecuteCommand wait for a command's reply. The two
            // command responders added below route asynchronous tag and barcode lines to the
            // events.
            _commander.AddSynchronousResponder();

            // Instantiate commands
            _inventoryCommand = new InventoryCommand();
            _barcodeCommand = new BarcodeCommand();

            // Register asynchronous event handlers
            _inventoryCommand.TransponderReceived += OnAsyncTransponderReceived;
            _barcodeCommand.BarcodeReceived += OnAsyncBarcodeReceived;

            // Register responders
            _commander.AddResponder(_inventoryCommand.Responder);
            _commander.AddResponder(_barcodeCommand.Responder);
        }

        /// <summary>
        /// Called when the asynchronous message is received. Raises the <see cref="BarcodeReceived"/> event.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnAsyncBarcodeReceived(object sender, BarcodeEventArgs e)
        {
            BarcodeReceived?.Invoke(e.Barcode);
        }

        /// <summary>
        /// Called when the asynchronous message is received. Raises the <see cref="TransponderReceived"/> event.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="args">Event arguments.</param>
        private void OnAsyncTransponderReceived(object sender, TransponderDataEventArgs args)
        {
            TransponderReceived?.Invoke(args.Transponder.Epc, args.MoreAvailable);
        }

        /// <summary>
        /// Raised asynchronously when a transponder is read by the scanner.
        /// </summary>
        public event EpcInventoryDelegate TransponderReceived;

        /// <summary>
        /// Raised when a barcode is received by the connected scanner or attached barcode reader. 
        /// </summary>
        public event BarcodeScannedDelegate BarcodeReceived;

        /// <summary>
        /// True when the scanner is connected
        /// </summary>
        public bool IsConnected => _commander.IsConnected;

        /// <summary>
        /// Gets a list of available communications ports that could be connected to.
        /// </summary>
        public IEnumerable<string> GetPortNames()
        {
            return SerialPort.GetPortNames();
        }

        /// <summary>
        /// Returns version information for the scanner.
        /// </summary>
        /// <returns>The scanners version information</returns>
        public string GetScannerVersionInformation()
        {
            // Never throws. Any communication failure or unsuccessful reply gives "Unknown".
            try
            {
                var command = new VersionInformationCommand();
                _commander.ExecuteCommand(command, command.Responder);

                return command.Response.IsSuccessful
                    ? $"Serial Number [{command.SerialNumber}]"
                    : "Unknown";
            }
            catch (Exception)
            {
                return "Unknown";
            }
        }

        /// <summary>
        /// Connect to the scanner using the port number supplied. Only one scanner can be connected at any one time.
        /// </summary>
        /// <param name="portName">The COM Port Name to connect to.</param>
        /// <returns>Flag indicating successful connection.</returns>
        public bool Connect(string portName)
        {
            try
            {
                // An existing connection is left untouched and reported as failure. Any exception,
                // such as a bad port name, also yields false rather than propagating.
                if (IsConnected)
                {
                    return false;
                }

                var serialPort = new SerialPortWrapper(portName);
                return _commander.Connect(serialPort);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Disconnect from the scanner.
        /// </summary>
        public void Disconnect()
        {
            _commander.Disconnect();
        }

        /// <summary>
        /// Performs a EPC inventory.
        /// </summary>
        /// <returns>Returns a list of EPC tags read during the inventory.</returns>
        public IEnumerable<string> GetInventory()
        {
            var command = new InventoryCommand
            {
                OutputPower = InventoryPower
            };

            try
            {
                _commander.ExecuteCommand(command, command.Responder);

                // Only EP lines are kept, so other response lines never appear. The query is lazy
                // over the command's response lines.
                return command.Response.Response.Where(r => r.Header == "EP")
                    .Select(r => r.Value);
            }
            catch (Exception)
            {
                throw new Exception("Failed to communicate with scanner.");
            }
        }

        /// <summary>
        /// Read the user bank for a tag with a matching EPC. 
        /// </summary>
        /// <param name="epcMask">The EPC to match. Limited to 64 characters.</param>
        /// <param name="start">Start address inside the bank.</param>
        /// <param name="length">Length to read</param>
        /// <returns>The data read from the bank.</returns>
        public byte[] GetUserBank(string epcMask, int start, int length)
        {
            return ReadDataBank(Databank.User, epcMask, start, length);
        }

        /// <summary>
        /// Read the TID bank for a tag with a matching EPC. 
        /// </summary>
        /// <param name="epcMask">The EPC to match. Limited to 64 characters.</param>
        /// <param name="start">Start address inside the bank.</param>
        /// <param name="length">Length to read</param>
        /// <returns>The data read from the bank.</returns>
        public byte[] GetTidBank(string epcMask, int start, int length)
        {
            return ReadDataBank(Databank.Tid, epcMask, start, length);
        }

        /// <summary>
        /// Read the reserved bank (kill and access passwords) for a tag with a matching EPC.
        /// </summary>
        /// <param name="epcMask">The EPC to match. Limited to 64 characters.</param>
        /// <param name="start">Start address inside the bank.</param>
        /// <param name="length">Length to read</param>
        /// <returns>The data read from the bank.</returns>
        public byte[] GetReservedBank(string epcMask, int start, int length)
        {
            return ReadDataBank(Databank.Reserved, epcMask, start, length);
        }

        /// <summary>
        /// Locks the EPC bank on the specified epc
        /// </summary>
        /// <param name="epcMask">The EPC to match.</param>
        /// <returns>The EPCs returned by the scanner.</returns>
        public IEnumerable<string> LockEpcBank(string epcMask)
        {
            var command = new LockCommand()
            {
                OutputPower = InventoryPower,
                SelectBank = Databank.Epc,
                SelectData = new DataBlock(epcMask).Base16,
                SelectLength = new DataBlock(epcMask).LengthBits,
                SelectOffset = 32
            };

            try
            {
                _commander.ExecuteCommand(command, command.Responder);

                // Only EP lines from the reply are returned.
                return command.Response.Response.Where(r => r.Header == "EP")
                    .Select(r => r.Value);
            }
            catch (Exception)
            {
                throw new Exception("Failed to communicate with scanner.");
            }
        }

        /// <summary>
        /// Sets the EPC of the currently connected tag to the provided EPC.
        /// </summary>
        /// <param name="targetEpc">Currently connected Epc.</param>
        /// <param name="newEpc">EPC to write to the EPC bank.</param>
        public void SetEpc(string targetEpc, string newEpc)
        {
            var dataBlock = new DataBlock(newEpc);
            var selectBlock = new DataBlock(targetEpc);
            var command = new WriteTransponderCommand()
            {
                Bank = Databank.Epc,
                Data = dataBlock.Base16,
                Length = dataBlock.LengthWords,
                Offset = 2,
                WriteExtensions = null,
                WriteMode = null,
                SelectBank = Databank.Epc,
                SelectData = selectBlock.Base16,
                SelectLength = selectBlock.LengthBits,
                SelectOffset = 32
            };
            _commander.ExecuteCommand(command, command.Responder);

            // Check if we were successful
            var response = command.Transponders.FirstOrDefault();
            if (response?.TransponderBackscatterErrorCode == TransponderBackscatterErrorCode.PermaLocked)
            {
                throw new Exception("Failed to write EPC, EPC bank was permalocked");
            }

            if (!command.Response.IsSuccessful)
            {
                throw new Exception("Failed to write EPC");
            }
        }

        /// <summary>
        /// Writes data to the reserved bank
        /// </summary>
        /// <param name="epcMask">The EPC to match.</param>
        /// <param name="start">The start address.</param>
        /// <param name="dataBytes">The data.</param>
        public void WriteToReservedBank(string epcMask, int start, byte[] dataBytes)
        {
            var dataBlock = new DataBlock(dataBytes);
            var command = new WriteTransponderCommand
            {
                Bank = Databank.Reserved,
                Data = dataBlock.Base16,
                Length = dataBlock.LengthWords,
                Offset = start,
                WriteExtensions = null,
                WriteMode = null,
                SelectBank = Databank.Epc,
                SelectData = new DataBlock(epcMask).Base16,
                SelectLength = new DataBlock(epcMask).LengthBits,
                SelectOffset = 32
            };
            _commander.ExecuteCommand(command, command.Responder);

            // Check if we were successful
            var response = command.Transponders.FirstOrDefault();
            if (response?.TransponderBackscatterErrorCode == TransponderBackscatterErrorCode.PermaLocked)
            {
                throw new Exception("Failed to write to Reserved Bank, Reserved bank was permalocked");
            }

            if (!command.Response.IsSuccessful)
            {
                throw new Exception("Failed to write to Reserved Bank");
            }
        }

        /// <summary>
        /// Writes data to the user bank
        /// </summary>
        /// <param name="epcMask">The EPC to match.</param>
        /// <param name="start">The start address.</param>
        /// <param name="dataBytes">The data.</param>
        public void WriteToUserBank(string epcMask, int start, byte[] dataBytes)
        {
            var dataBlock = new DataBlock(dataBytes);
            var command = new WriteTransponderCommand
            {
                Bank = Databank.User,
                Data = dataBlock.Base16,
                Length = dataBlock.LengthWords,
                Offset = start,
                WriteExtensions = null,
                WriteMode = null,
                SelectBank = Databank.Epc,
                SelectData = new DataBlock(epcMask).Base16,
                SelectLength = new DataBlock(epcMask).LengthBits,
                SelectOffset = 32
            };
            _commander.ExecuteCommand(command, command.Responder);

            // Check if we were successful
            var response = command.Transponders.FirstOrDefault();
            if (response?.TransponderBackscatterErrorCode == TransponderBackscatterErrorCode.PermaLocked)
            {
                throw new Exception("Failed to write to User Bank, User bank was permalocked");
            }

            if (!command.Response.IsSuccessful)
            {
                throw new Exception("Failed to write to User Bank");
            }
        }

        /// <summary>
        /// Writes data to the tid bank
        /// </summary>
        /// <param name="epcMask">The EPC to match.</param>
        /// <param name="start">The start address.</param>
        /// <param name="dataBytes">The data.</param>
        public void WriteToTidBank(string epcMask, int start, byte[] dataBytes)
        {
            var dataBlock = new DataBlock(dataBytes);
            var command = new WriteTransponderCommand
            {
                Bank = Databank.Tid,
                Data = dataBlock.Base16,
                Length = dataBlock.LengthWords,
                Offset = start,
                WriteExtensions = null,
                WriteMode = null,
                SelectBank = Databank.Epc,
                SelectData = new DataBlock(epcMask).Base16,
                SelectLength = new DataBlock(epcMask).LengthBits,
                SelectOffset = 32
            };
            _commander.ExecuteCommand(command, command.Responder);

            // Check if we were successful
            var response = command.Transponders.FirstOrDefault();
            if (response?.TransponderBackscatterErrorCode == TransponderBackscatterErrorCode.PermaLocked)
            {
                throw new Exception("Failed to write to TID Bank, TID bank was permalocked");
            }

            if (!command.Response.IsSuccessful)
            {
                throw new Exception("Failed to write to TID Bank");
            }
        }

        /// <summary>
        /// Gets the data bytes from the given bank.
        /// </summary>
        /// <param name="bank">The bank.</param>
        /// <param name="epcMask">The EPC to match. Limited to 64 characters.</param>
        /// <param name="start">Start address inside the bank.</param>
        /// <param name="length">Length to read</param>
        /// <returns>The data read from the bank.</returns>
        private byte[] ReadDataBank(Databank bank, string epcMask, int start, int length)
        {
            const int maxBytesReadPerCycle = 250;
            const int maximumFailures = 20;

            // A null mask throws here. Masks longer than 64 characters are cut to their first 64,
            // and an empty or whitespace mask reads from whichever tag answers, with no EPC
            // select.
            epcMask = (epcMask.Length <= MaxEpcMaskLength) ? epcMask : epcMask.Substring(0, MaxEpcMaskLength);
            var epcMaskDataBlock = !string.IsNullOrWhiteSpace(epcMask) ? new DataBlock(epcMask) : null;

            var sb = new StringBuilder();
            var end = start + length;
            var offset = start;
            var failures = 0;

            while ( offset < end )
            {
                // The range is split into chunks of at most 250. For example, start 0 and length
                // 600 read 250 at 0, 250 at 250 and 100 at 500. offset then reaches 750, which ends the
                // loop.
                var len = offset + maxBytesReadPerCycle > end ? end - offset : maxBytesReadPerCycle;

                var command = new ReadTransponderCommand
                {
                    AccessPassword = "",
                    Bank = bank,
                    Length = len,
                    Offset = offset
                };

                if (epcMaskDataBlock != null)
                {
                    command.InventoryOnly = TriState.Yes;
                    command.SelectBank = Databank.Epc;
                    command.SelectData = epcMaskDataBlock.Base16;
                    command.SelectLength = epcMaskDataBlock.LengthBits;
                    // In the EPC bank the EPC itself follows the 16-bit CRC and 16-bit PC, so
                    // matching starts at bit 32.
                    command.SelectOffset = 32;
                }

                _commander.ExecuteCommand(command, command.Responder);

                // Failures count across the whole read and are never reset, so the 21st
                // unsuccessful chunk, or chunk with no RD line, throws and discards what was already
                // gathered. A failed chunk is retried at the same offset.
                if (!command.Response.IsSuccessful || command.Response.Response.All(r => r.Header != "RD"))
                {
                    failures++;
                    if (failures > maximumFailures) {
                        throw new Exception("Maximum of " + maximumFailures + " failures reached");
                    }
                    continue;
                }
                
                var responseLine = command.Response.Response.FirstOrDefault(r => r.Header == "RD");

                // offset only moves on when an RD line arrives, so the chunks are appended in address
                // order with no gaps.
                if (responseLine != null)
                {
                    sb.Append(responseLine.Value);
                    offset = offset + maxBytesReadPerCycle;
                }
            }

            // The hex text from all chunks is joined first and converted once, so the total hex
            // length must be even.
            return ConvertToBytes(sb.ToString());
        }

        /// <summary>
        /// Allow the object be disposed etc.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            _commander?.Dispose();
            _commander = null;
        }

        private static byte[] ConvertToBytes(string hexData)
        {
            // Two hex characters make one byte, so "0A1F" gives { 0x0A, 0x1F }. An empty string
            // gives an empty array, and a non-hex pair throws FormatException from Byte.Parse.
            if (hexData.Length % 2 != 0)
            {
                throw new InvalidDataException("Hex string contained an odd number of characters. Cannot convert unless the length is even.");
            }

            var bytes = new byte[hexData.Length / 2];

            for (var i = 0; i < hexData.Length / 2; i++)
            {
                var currentByte = hexData.Substring(i * 2, 2);
                bytes[i] = Byte.Parse(currentByte, NumberStyles.HexNumber);
            }

            return bytes;
        }
    }
}
