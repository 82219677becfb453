/*
 * Lets code higher in the element tree choose the automation peer for an image.
 * OnCreateAutomationPeer raises a bubbling routed event that carries a shared args object. Any
 * handler on the route can set its AutomationPeer. If no handler sets it, the stock Image peer is
 * created.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace MelroRia.Presentation.Controls.AutomatedImage
{
    public class AutomatedImage : Image
    {
        public static readonly RoutedEvent GetAutomationPeerEvent = EventManager.RegisterRoutedEvent("GetAutomationPeer", RoutingStrategy.Bubble, typeof(GetAutomationPeerRoutedEventHandler), typeof(AutomatedImage));

        /// <summary>
        /// Raised from OnCreateAutomationPeer so that handlers
        /// can supply the AutomationPeer to use
        /// </summary>
        public event GetAutomationPeerRoutedEventHandler GetAutomationPeer
        {
            add
            {
                AddHandler(GetAutomationPeerEvent, value);
            }
            remove
            {
                RemoveHandler(GetAutomationPeerEvent, value);
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            GetAutomationPeerEventArgs eventArguments = new GetAutomationPeerEventArgs(this, GetAutomationPeerEvent);
            RaiseEvent(eventArguments);
            // A null peer after the event has bubbled means no handler supplied one, so the base
            // Image peer is returned instead.
            return eventArguments.AutomationPeer ?? base.OnCreateAutomationPeer();
        }
    }

    /// <summary>
    /// Event arguments of the GetAutomationPeer event, used to override
    /// OnCreateAutomationPeer
    /// </summary>
    public class GetAutomationPeerEventArgs : RoutedEventArgs
    {
        public GetAutomationPeerEventArgs(Image image, RoutedEvent routedEvent) :
            base(routedEvent)

        {
            // Image holds the element that raised the event, so a handler can build a peer for
            // that exact instance.
            Image = image;
        }

        public Image Image { get; private set; }


        public AutomationPeer AutomationPeer { get; set; }
    }
}
