namespace MelroRia.Presentation.Controls.AutomatedImage
{
    /// <summary>
    /// Handler of AutomatedImage.GetAutomationPeer; it may set e.AutomationPeer.
    /// </summary>
    public delegate void GetAutomationPeerRoutedEventHandler(object sender, GetAutomationPeerEventArgs e);
}
