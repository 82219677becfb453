using System.Windows;

namespace MelroRia.Presentation.Controls.CustomizableChromeWindow
{
    /// <summary>
    /// Base window of the library's dialogs (WpfMessageBox, ExceptionMessageBox). It adds nothing
    /// to Window yet, so the dialogs show the standard window frame.
    /// </summary>
    public class CustomizableChromeWindow : Window
    {
    }
}
