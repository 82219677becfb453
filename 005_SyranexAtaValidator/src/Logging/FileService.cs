/*
 * Stores validator output as text files in the folder given by the settings' print-to-file path,
 * and creates that folder if it is missing before each write or append. File names are combined
 * with that folder, so they are relative to it. Loading config and opening streams are not
 * supported and throw NotSupportedException.
 */
using System;
using System.IO;
using Syranex.Ata.Spec.Logging;
using Syranex.Ata.Validator.AtaValidatorSettings;

namespace Syranex.Ata.Validator.Logging
{
    public class FileService : IFileService
    {
        private readonly IValidatorSettings _validatorSettings;

        public FileService(IValidatorSettings validatorSettings)
        {
            _validatorSettings = validatorSettings;
        }

        /// <summary>
        /// The path is read from the settings on every access, so a changed folder path takes
        /// effect on the next call.
        /// </summary>
        public string DataDirectory => _validatorSettings.PrintToFileFolderPath;

        public string LoadConfig(string fileName)
        {
            throw new NotSupportedException();
        }

        public Stream Open(string fileName)
        {
            throw new NotSupportedException();
        }

        public void WriteToFile(string fileName, string data)
        {
            if(!Directory.Exists(DataDirectory))
                Directory.CreateDirectory(DataDirectory);

            File.WriteAllText(Path.Combine(DataDirectory, fileName), data);
        }

        public void AppendToFile(string fileName, string data)
        {
            if(!Directory.Exists(DataDirectory))
                Directory.CreateDirectory(DataDirectory);

            File.AppendAllText(Path.Combine(DataDirectory, fileName), data);
        }

        public bool Exists(string fileName)
        {
            return File.Exists(Path.Combine(DataDirectory, fileName));
        }
    }
}
