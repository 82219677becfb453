using System.Xml.Linq;

namespace Syranex.Ata.Spec.Xml
{
    /// <summary>
    /// Shares its name with Model.IInputTransformer; qualify it when both are imported.
    /// </summary>
    public interface IInputTransformer
    {
        XElement Serialize();
    }
}
