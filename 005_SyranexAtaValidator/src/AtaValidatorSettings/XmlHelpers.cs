/*
 * Reads and writes ValidatorSettings with XmlSerializer, using the file name
 * SyranexTagValidatorConfig.xml. Reading looks in the directory the caller gives. Writing always
 * targets a fixed folder under common application data. The two meet only when the caller reads
 * from that folder.
 */
using NLog;
using System;
using System.IO;
using System.Xml.Serialization;

namespace Syranex.Ata.Validator.AtaValidatorSettings
{
    public static class XmlHelpers
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Read Application level settings.
        /// </summary>
        public static ValidatorSettings ReadSettingsFromFile(string dataDirectory)
        {
            try
            {
                var settingsPath = Path.Combine(dataDirectory,
                "SyranexTagValidatorConfig.xml");
                System.Xml.Serialization.XmlSerializer serializer = new XmlSerializer(typeof(ValidatorSettings));
                using (StreamReader reader = new StreamReader(settingsPath))
                {
                    return serializer.Deserialize(reader) as ValidatorSettings;
                }
            } catch (Exception ex)
            {
                // A missing file on first run, malformed XML or a bad path is logged as a warning,
                // and defaults come back instead of an exception.
                Logger.Warn(ex, "App failed to load settings file.");
                return new ValidatorSettings();
            }
        }

        /// <summary>
        /// Write Application level settings to file.
        /// </summary>
        public static void WriteSettingsToFile(ValidatorSettings settings)
        {
            var program_data = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var settingsPath = Path.Combine(program_data, "Syranex Corp", "ATA Tag Assistant", "SyranexTagValidatorConfig.xml");

            XmlSerializer serializer = new XmlSerializer(typeof(ValidatorSettings));
            // StreamWriter overwrites any existing file. It throws if the folder does not exist,
            // and nothing here catches that.
            using (TextWriter writer = new StreamWriter(settingsPath))
            {
                serializer.Serialize(writer, settings);
            }
        }

    }
}
