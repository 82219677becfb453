using Prism.Events;

namespace Syranex.Ata.Validator.Framework.Navigation
{
    /// <summary>
    /// Asks the shell to show the page named by <see cref="PushPageEventArgs.Target"/> on top of the current one.
    /// </summary>
    public class PushPageEvent : PubSubEvent<PushPageEventArgs>
    {
    }

    public class PushPageEventArgs
    {
        public PushPageEventArgs(string target)
        {
            Target = target;
        }

        public string Target { get; }
    }
}
