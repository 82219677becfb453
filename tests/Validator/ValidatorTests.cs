using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Logging;
using Syranex.Ata.Spec.Operations;
using Syranex.Ata.Validator.AtaValidatorSettings;
using Syranex.Ata.Validator.Logging;
using Syranex.Ata.Validator.TagViewer;
using Xunit;

namespace Syranex.Tests.Validator
{
    /// <summary>
    /// The app's reading, validating, logging and settings paths, through its own classes on the simulated reader.
    /// </summary>
    public class ValidatorTests
    {
        [Fact]
        public void CommissionedTagReadsBackAndValidates_AndAMissingRequiredTeiIsReported()
        {
            using var reader = new SimulatedReader();
            var tag = reader.Commission();

            var read = reader.Read(tag);

            Assert.Equal("MonzaX8K", read.TagProfile.Id);
            // These match the MFR and SER values in the barcode used by StartAndBarcodeTests.
            Assert.Equal(("1SYR0", "S00042"), (read.TagData.Epc.ManagerNumber, read.TagData.Epc.SerialNumber));
            Assert.Equal(new[] { RecordType.Birth, RecordType.CurrentData, RecordType.UserScratchpad }, read.TagData.Records.Select(r => r.Type));
            Assert.False(reader.Spec.Validate(read.TagData).HasErrors);

            // Removing DMF from the Birth record must make validation report that TEI by name.
            read.TagData.Records[0].Content.RemoveAll(e => e.Tei == "DMF");
            var validation = reader.Spec.Validate(read.TagData);
            Assert.Contains("Required TEI [DMF] is not present in the Birth record.", validation.RecordValidationResults.SelectMany(r => r.TeisWithErrors.SelectMany(r.GetErrors)));
        }

        [Fact]
        public void BankLockTesterAndUserBankLockVerification_SeeThePermalocks()
        {
            // The extra line permalocks the TID when the file is set up. The EPC bank is locked
            // through the scanner, and the reserved bank is only written.
            using var reader = new SimulatedReader(" permalocked tid\n");
            var tag = reader.Commission();
            reader.Scanner.LockEpcBank(tag.Epc);
            reader.Scanner.WriteToReservedBank(tag.Epc, 0, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
            var tester = new BankLockTester(reader.Service);

            // Writing the reserved bank does not lock it, so only TID and EPC report as locked.
            Assert.Equal((true, true, false), (tester.IsTidLocked(tag), tester.IsEpcLocked(tag), tester.IsReserveLocked(tag)));
            // The write lands in the reader file as four space-separated hex words.
            Assert.Contains("reserved 0102 0304 0506 0708", File.ReadAllText(reader.Path));

            // Commissioned without locks, so every part that should be locked is reported.
            var read = reader.Read(tag);
            // The block size comes from the profile read back, and the progress callback is
            // ignored.
            var locks = new VerifyUserBankLock(reader.Service).Invoke(tag, read.TagData, read.TagProfile.BlockSize, action => { }, CancellationToken.None);
            Assert.True(locks.HasErrors);
            Assert.NotEmpty(locks.GetErrors(read.TagData.TableOfContents.Header));
        }

        [Fact]
        public void AcceptOrReject_IsLoggedAsCsvInTheSettingsLogFolder()
        {
            using var reader = new SimulatedReader();
            var data = reader.Read(reader.Commission()).TagData;
            var settings = new ValidatorSettings { PrintToFileFolderPath = Path.Combine(reader.Folder, "Logs") };
            var log = new AtaLog(new FileService(settings));

            log.Write(new ValidateTagAtaLoggingAction(data, new[] { "EPC bank is not locked." }, true, false, "PC-1", "29", "10 cm"));
            log.Write(new ValidateTagAtaLoggingAction(data, Array.Empty<string>(), false, false, "PC-1", "29", "10 cm"));

            var lines = File.ReadAllLines(Path.Combine(settings.PrintToFileFolderPath, "AtaLogFile.csv"));
            // One header line, then one line for each Write call.
            Assert.Equal(3, lines.Length);
            // Columns are separated by semicolons.
            Assert.StartsWith("Date Time;Computer Name;Scanner Read Power (dBm)", lines[0]);
            Assert.Contains(";PC-1;29;10 cm;True;", lines[1]);
            Assert.Contains("EPC bank is not locked.", lines[1]);
            Assert.Contains("PNR AT-2000", lines[1]);
            Assert.Contains(";PC-1;29;10 cm;False;", lines[2]);
        }

        [Fact]
        public void ConnectScanner_ShowsTheSerialNumber_AndBringsAnOutOfRangePowerBackTo29()
        {
            using var reader = new SimulatedReader();
            // Disconnect first so that ConnectCommand does the connecting. SelectedComPort takes
            // the reader file path in place of a port.
            reader.Scanner.Disconnect();
            // 5 is outside the accepted power range, so connecting resets both the setting and the
            // scanner to 29.
            var settings = new ValidatorSettings { CurrentInventoryPower = 5 };
            var connect = new ConnectScannerViewModel(reader.Service, settings) { SelectedComPort = reader.Path };

            connect.ConnectCommand.Execute();

            Assert.True(connect.IsConnected);
            Assert.Equal("Serial Number [SIM-5]", connect.ScannerVersion);
            Assert.Equal(29, settings.CurrentInventoryPower);
            Assert.Equal(29, reader.Scanner.InventoryPower);
        }

        [Fact]
        public void Settings_RoundTripThroughTheSharedFolder_AndDefaultWhenMissing()
        {
            // A folder that does not exist yields the defaults instead of an error.
            var defaults = XmlHelpers.ReadSettingsFromFile(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
            Assert.Equal("Ata2016", defaults.SelectedAtaSpecKey);
            Assert.EndsWith(Path.Combine("Files", "AtaModel.xml"), defaults.ConfigurationFile);

            // Save writes to this fixed folder under common application data, so the folder is
            // created first and the settings are read back from it.
            var shared = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Syranex Corp", "ATA Tag Assistant");
            Directory.CreateDirectory(shared);
            var settings = new ValidatorSettings { ScanningTestingDistance = "25 cm", CurrentInventoryPower = 17, FindOnlyAtaTags = true };
            settings.Save();

            var back = XmlHelpers.ReadSettingsFromFile(shared);
            Assert.Equal(("25 cm", 17, true), (back.ScanningTestingDistance, back.CurrentInventoryPower, back.FindOnlyAtaTags));
        }

        [Fact]
        public async Task PartHistoryRecordIsAdded_AndTheScratchpadUpdated_ThroughTheReaderService()
        {
            using var reader = new SimulatedReader();
            var tag = reader.Commission();
            var data = reader.Read(tag).TagData;

            var history = reader.Spec.GetTag(TagFormatType.MultiRecord).Records.Single(r => r.Type == RecordType.PartHistory).CreateDataObject();
            history.Content.Add("ACT", "MOD");
            history.Content.Add("SPL", "0A1B2");
            history.Content.Add("PNR", "AT-2001");
            data.Records.Add(history);
            // The single CurrentData entry is the part number, updated to match the new history
            // record.
            data.Records.Single(r => r.Type == RecordType.CurrentData).Content.Single().Value = "AT-2001";
            await new AddPartHistoryRecord(reader.Service, false).InvokeAsync(data, reader.Profile, null, CancellationToken.None);

            var scratchpad = data.Records.Single(r => r.Type == RecordType.UserScratchpad);
            scratchpad.Content.Add("NOT", "CHECKED");
            await new UpdateScratchpadRecord(reader.Service).InvokeAsync(data, scratchpad, null, CancellationToken.None);

            // Reading the tag again shows that both writes reached the reader file, with the new
            // record last.
            var back = reader.Read(tag).TagData;
            Assert.Equal(new[] { RecordType.Birth, RecordType.CurrentData, RecordType.UserScratchpad, RecordType.PartHistory }, back.Records.Select(r => r.Type));
            Assert.Equal("AT-2001", back.Records[3].Content.Single(e => e.Tei == "PNR").Value);
            Assert.Equal("CHECKED", back.Records[2].Content.Single(e => e.Tei == "NOT").Value);
            Assert.False(reader.Spec.Validate(back).HasErrors);

            // A part-history record without its action code is reported, not a crash.
            back.Records[3].Content.RemoveAll(e => e.Tei == "ACT");
            Assert.Contains("Required TEI [ACT] is not present in the PartHistory record.",
                reader.Spec.Validate(back).RecordValidationResults.SelectMany(r => r.TeisWithErrors.SelectMany(r.GetErrors)));

            // Logged from a tag without a current data record, that cell stays empty.
            back.Records.Remove(back.Records.Single(r => r.Type == RecordType.CurrentData));
            // The cells between the action name and the braces stay empty, and content entries are
            // joined by '*'.
            Assert.Contains(";Add History Record;;;;{SPL 0A1B2*PNR AT-2001};", new AddPartHistoryRecordLoggingAction(back, back.Tid).ToString());
        }
    }
}
