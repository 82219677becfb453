/*
 * Exposes the shared data directory, where the license files live.
 */
using System.Windows;

namespace Syranex.Ata.Validator
{
    public interface IApplicationContext
    {
        string SharedDataDirectory { get; }
    }
}
