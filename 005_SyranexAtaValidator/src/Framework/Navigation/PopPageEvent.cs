using Prism.Events;

namespace Syranex.Ata.Validator.Framework.Navigation
{
    /// <summary>
    /// Asks the shell to go back one page.
    /// </summary>
    public class PopPageEvent : PubSubEvent<PopPageEventArgs>
    {
    }

    public class PopPageEventArgs
    {
    }
}
