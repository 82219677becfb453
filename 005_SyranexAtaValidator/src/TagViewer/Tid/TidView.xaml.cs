/*
 * Markup-only WPF user control with no code-behind behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace Syranex.Ata.Validator.TagViewer.Tid
{
    /// <summary>Interaction logic for TidView.xaml</summary>
    public partial class TidView : UserControl
    {
        /// <summary>
        /// Loads and connects the XAML-defined visual tree for this control.
        /// </summary>
        public TidView() { InitializeComponent(); }
    }
}
