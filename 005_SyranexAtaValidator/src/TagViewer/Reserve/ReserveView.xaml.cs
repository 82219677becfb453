/*
 * Code-behind for a WPF user control whose layout lives entirely in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Syranex.Ata.Validator.TagViewer.Reserve
{
    /// <summary>Interaction logic for ReserveView.xaml</summary>
    public partial class ReserveView : UserControl
    {
        /// <summary>
        /// Named XAML elements exist only after InitializeComponent has run.
        /// </summary>
        public ReserveView() { InitializeComponent(); }
    }
}
