using System;
using System.IO;
using System.Linq;
using LormeNex;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Operations;
using Syranex.Ata.Spec.Serialization;
using Syranex.Ata.Validator.AtaValidatorSettings;
using Syranex.Ata.Validator.Read;

namespace Syranex.Tests.Validator
{
    /// <summary>
    /// The app's ReaderService over RfidScanner, connected to a simulated reader whose file holds one blank
    /// Monza X-8K tag; Commission writes an ATA tag onto it through the service.
    /// </summary>
    internal sealed class SimulatedReader : IDisposable
    {
        internal const string BlankEpc = "300000000000000000000001";
        internal const string Tid = "E2801150200012345678ABCD";

        internal readonly string Folder = Directory.CreateTempSubdirectory("validator").FullName;
        internal readonly string Path;
        internal readonly RfidScanner Scanner = new RfidScanner();
        internal readonly ReaderService Service;
        internal readonly AtaModel Model = new AtaConfigService(new ValidatorSettings()).AtaModel;

        internal SimulatedReader(string locks = "")
        {
            Path = System.IO.Path.Combine(Folder, "reader.txt");
            File.WriteAllText(Path, $"serial SIM-5\ntag\n epc {BlankEpc}\n tid {Tid}\n user {new string('0', 2048)}\n reserved {new string('0', 16)}\n{locks}");
            Service = new ReaderService(Scanner);
            if(!Scanner.Connect(Path))
                throw new InvalidOperationException("The simulated reader did not connect.");
        }

        internal Ata.Spec.Model.AtaSpec Spec => Model.AtaSpecs["Ata2016"];

        internal TagProfile Profile => Model.TagProfiles["MonzaX8K"];

        /// <summary>
        /// Commissions a multi-record tag whose birth record holds the given entries ("TEI value" joined by '*'),
        /// with the part number in its current data record.
        /// </summary>
        internal EpcTidData Commission(string birth = "MFR 1SYR0*PNR AT-2000*SER S00042*DMF 20240131*PDT LIFE VEST")
        {
            var data = Spec.GetTag(TagFormatType.MultiRecord).CreateDataObject(Profile);
            foreach(var entry in birth.Split('*'))
                data.Records[0].Content.Add(entry.Substring(0, 3), entry.Substring(4));
            data.Records[1].Content.Add("PNR", data.Records[0].Content.Single(e => e.Tei == "PNR").Value);
            data.Epc = EpcData.ConstructEpc(data.Records[0].Content);
            data.Epc.Filter = 1;
            new CommissionTagOperation(Service, false).Invoke(new EpcTidData { Epc = BlankEpc, Tid = Tid }, data, Profile);
            return new EpcTidData { Epc = data.Epc.AsHexString(), Tid = Tid };
        }

        /// <summary>
        /// Reads the tag as RfidTagViewModel.ReadTag does.
        /// </summary>
        internal ReadAtaTagResult Read(EpcTidData tag) =>
            new ReadAtaTag(Service, Model.TagProfiles.Values).Invoke(tag, new EpcSerializer().Deserialize(tag.Epc.AsBytes()), feedback => { }, default, true);

        public void Dispose()
        {
            Scanner.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}
