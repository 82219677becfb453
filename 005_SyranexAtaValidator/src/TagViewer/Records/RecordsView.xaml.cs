/*
 * WPF user control code-behind that holds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Syranex.Ata.Validator.TagViewer.Records
{
    /// <summary>Interaction logic for RecordsView.xaml</summary>
    public partial class RecordsView : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the control's content from its XAML markup.
        /// </summary>
        public RecordsView() { InitializeComponent(); }
    }
}
