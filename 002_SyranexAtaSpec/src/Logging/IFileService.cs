/*
 * File access abstraction covering config loading, stream opening, whole-file write or append by
 * name, an existence check and a data directory.
 */
using System.IO;

namespace Syranex.Ata.Spec.Logging
{
    public interface IFileService
    {
        string DataDirectory { get; }
        string LoadConfig(string fileName);
        Stream Open(string fileName);

        void WriteToFile(string fileName, string data);
        void AppendToFile(string fileName, string data);

        bool Exists(string fileName);
    }
}
