/*
 * Loads the ATA model once, in the constructor, from the configured XML file or, if that fails,
 * from the copy embedded in the assembly. The setter and SetAtaModel both replace it.
 */
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Model.Serialization;
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Syranex.Ata.Validator.AtaValidatorSettings
{
    public class AtaConfigService : IAtaConfigService
    {
        private readonly IValidatorSettings _validatorSettings;
        public AtaConfigService(IValidatorSettings settings)
        {
            _validatorSettings = settings;
            LoadAtaModel();
        }

        public AtaModel AtaModel { get; set; }

        public void SetAtaModel(AtaModel model)
        {
            AtaModel = model;
        }

        private void LoadAtaModel()
        {
            var serializer = new AtaModelSerializer();
            // A blank ConfigurationFile falls back to the relative path Files/AtaModel.xml, which
            // resolves against the process's current directory.
            var modelFile = string.IsNullOrWhiteSpace(_validatorSettings.ConfigurationFile) ? @"Files/AtaModel.xml" : _validatorSettings.ConfigurationFile;
            try
            {
                using (var fs = new FileStream(modelFile, FileMode.Open, FileAccess.Read))
                {
                    var document = XDocument.Load(fs);
                    AtaModel = serializer.Deserialize(document);
                }
            }
            catch(Exception)
            {
                // Any failure above lands here, including a missing file, bad XML or a
                // deserializer exception. An exception thrown here leaves the constructor.
                using (var stream = Assembly.GetExecutingAssembly()
                    .GetManifestResourceStream("Syranex.Ata.Validator.Files.AtaModel.xml"))
                {
                    XDocument document = XDocument.Load(stream);
                    AtaModel = serializer.Deserialize(document);
                }
            }

        }

    }
}
