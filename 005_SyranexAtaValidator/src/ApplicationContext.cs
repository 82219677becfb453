using System;
using System.IO;

namespace Syranex.Ata.Validator
{
    /// <summary>
    /// The shared data folder is the common application data folder's "Syranex Corp/ATA Tag Assistant",
    /// where XmlHelpers.WriteSettingsToFile writes the settings; it is created when absent.
    /// </summary>
    public class ApplicationContext : IApplicationContext
    {
        public ApplicationContext()
        {
            var programData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            SharedDataDirectory = Path.Combine(programData, "Syranex Corp", "ATA Tag Assistant");
            Directory.CreateDirectory(SharedDataDirectory);
        }

        public string SharedDataDirectory { get; }
    }
}
