using System;
using System.IO;
using System.Linq;
using System.Threading;
using LormeNex;
using Xunit;

namespace Syranex.Tests.Reader
{
    /// <summary>
    /// RfidScanner against the simulated reader of stubs/, on reader files written to a temp folder.
    /// </summary>
    public class RfidScannerTests : IDisposable
    {
        private const string EpcA = "3B0011223344";
        private const string EpcB = "3B0099887766";
        /// <summary>
        /// Only the first 24 hex characters, 12 bytes, go into the reader file, and the TID test
        /// expects that prefix.
        /// </summary>
        private const string TidA = "E2801105200000010203040506";

        private readonly string _folder = Directory.CreateTempSubdirectory("reader").FullName;
        private readonly string _path;

        // Tag A: USER word i holds i, 300 words, word 5 permalocked. Tag B: a short USER bank.
        private static readonly byte[] UserA = Enumerable.Range(0, 300).SelectMany(i => new[] { (byte)(i >> 8), (byte)i }).ToArray();

        public RfidScannerTests()
        {
            _path = Path.Combine(_folder, "reader.txt");
            // Hex fields may be split by spaces, as in tag B's tid and user lines.
            File.WriteAllText(_path, "serial SIM-7\n"
                + $"tag\n epc {EpcA}\n tid {TidA.Substring(0, 24)}\n user {Convert.ToHexString(UserA)}\n userlocked 5\n"
                + $"tag\n epc {EpcB}\n tid E2003412 0000 0002\n user FFFF FFFF\n");
        }

        public void Dispose() => Directory.Delete(_folder, true);

        private RfidScanner Connected()
        {
            var scanner = new RfidScanner();
            Assert.True(scanner.Connect(_path));
            return scanner;
        }

        [Fact]
        public void Connect_OpensTheReaderFile_AndFailsForAMissingFile()
        {
            using var scanner = Connected();
            using var other = new RfidScanner();

            Assert.True(scanner.IsConnected);
            // A missing reader file makes Connect return false instead of throwing.
            Assert.False(other.Connect(Path.Combine(_folder, "missing.txt")));
            Assert.False(other.IsConnected);
        }

        [Fact]
        public void GetScannerVersionInformation_GivesTheSerialNumber()
        {
            using var scanner = Connected();

            Assert.Equal("Serial Number [SIM-7]", scanner.GetScannerVersionInformation());
        }

        [Fact]
        public void GetInventory_ReportsEveryTag()
        {
            using var scanner = Connected();

            Assert.Equal(new[] { EpcA, EpcB }, scanner.GetInventory().ToArray());
        }

        [Fact]
        public void GetUserBank_JoinsChunksOfTheSelectedTag()
        {
            using var scanner = Connected();

            // Word 10 starts at byte 20, so 290 words from there run to the end of the 300-word
            // bank: 580 bytes.
            Assert.Equal(UserA.Skip(20).ToArray(), scanner.GetUserBank(EpcA, 10, 290));
        }

        [Fact]
        public void GetTidBank_ReadsTheSelectedTag()
        {
            using var scanner = Connected();

            Assert.Equal(Convert.FromHexString(TidA.Substring(0, 24)), scanner.GetTidBank(EpcA, 0, 6));
        }

        [Fact]
        public void WriteToUserBank_ThrowsForAPermalockedWordOrNoMatchingTag()
        {
            using var scanner = Connected();

            var ex = Assert.Throws<Exception>(() => scanner.WriteToUserBank(EpcA, 4, new byte[] { 1, 2, 3, 4 }));
            Assert.Equal("Failed to write to User Bank, User bank was permalocked", ex.Message);
            // Bytes 8 to 11 are words 4 and 5. Both keep their original values, so a write that
            // touches the permalocked word 5 leaves word 4 unwritten as well.
            Assert.Equal(UserA.Skip(8).Take(4).ToArray(), scanner.GetUserBank(EpcA, 4, 2));
            // An EPC that matches no tag gives the shorter message, without the permalock reason.
            Assert.Equal("Failed to write to User Bank", Assert.Throws<Exception>(() => scanner.WriteToUserBank("3B00FFFF", 0, new byte[] { 1, 2 })).Message);
        }

        [Fact]
        public void SetEpc_ChangesWhatInventoryReports_InTheNextRunToo()
        {
            // The change must be in the reader file, because the second scanner re-reads it from
            // scratch.
            using (var scanner = Connected())
            {
                scanner.SetEpc(EpcA, "3B00ABCD");
            }

            using var next = Connected();
            Assert.Equal(new[] { "3B00ABCD", EpcB }, next.GetInventory().ToArray());
        }

        [Fact]
        public void LockEpcBank_MakesALaterSetEpcOfThatTagFail()
        {
            using var scanner = Connected();
            scanner.LockEpcBank(EpcA);

            var ex = Assert.Throws<Exception>(() => scanner.SetEpc(EpcA, "3B00ABCD"));
            Assert.Equal("Failed to write EPC, EPC bank was permalocked", ex.Message);
            // The lock applies per tag: tag B can still take the new EPC, and inventory keeps file
            // order.
            scanner.SetEpc(EpcB, "3B00ABCD");
            Assert.Equal(new[] { EpcA, "3B00ABCD" }, scanner.GetInventory().ToArray());
        }

        [Fact]
        public void BarcodeReceived_IsRaisedOnceForAnAddedBarcodeLine()
        {
            using var scanner = Connected();
            var barcodes = new System.Collections.Concurrent.ConcurrentQueue<string>();
            using var received = new ManualResetEventSlim();
            scanner.BarcodeReceived += data => { barcodes.Enqueue(data); received.Set(); };

            // Appending a line to the connected reader file is how the simulated reader raises
            // events.
            File.AppendAllText(_path, "barcode AT-2000 S00042\n");

            Assert.True(received.Wait(TimeSpan.FromSeconds(5)));
            // The extra wait lets a duplicate event arrive before the count is checked.
            Thread.Sleep(300);
            Assert.Equal(new[] { "AT-2000 S00042" }, barcodes.ToArray());
        }

        [Fact]
        public void TransponderReceived_IsRaisedForEveryTagWhenATriggerLineIsAdded()
        {
            using var scanner = Connected();
            var epcs = new System.Collections.Concurrent.ConcurrentQueue<(string, bool)>();
            using var received = new ManualResetEventSlim();
            // hasMore is false only for the last tag, which marks the end of the run.
            scanner.TransponderReceived += (code, hasMore) => { epcs.Enqueue((code, hasMore)); if(!hasMore) received.Set(); };

            File.AppendAllText(_path, "trigger\n");

            Assert.True(received.Wait(TimeSpan.FromSeconds(5)));
            Thread.Sleep(300);
            Assert.Equal(new[] { (EpcA, true), (EpcB, false) }, epcs.ToArray());
        }
    }
}
