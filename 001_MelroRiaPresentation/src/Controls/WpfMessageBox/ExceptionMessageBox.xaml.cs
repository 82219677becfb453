/*
 * A window type, derived from the customizable chrome window, whose layout comes entirely from its
 * XAML.
 */
namespace MelroRia.Presentation.Controls.WpfMessageBox {
    
    
    /// <summary>
    /// ExceptionMessageBox
    /// </summary>
    public partial class ExceptionMessageBox : MelroRia.Presentation.Controls.CustomizableChromeWindow.CustomizableChromeWindow {
        
        public ExceptionMessageBox() {
            // Loads the paired XAML markup; without this call the window's declared content never
            // appears.
            InitializeComponent();
        }
    }
}
