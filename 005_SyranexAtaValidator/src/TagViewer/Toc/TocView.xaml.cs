using System.Windows;
using System.Windows.Controls;

namespace Syranex.Ata.Validator.TagViewer.Toc
{
    /// <summary>
    /// Interaction logic for TocView.xaml
    /// </summary>
    public partial class TocView : UserControl
    {
        // Constructor
        public TocView()
        {
            // InitializeComponent loads the XAML layout and wires named elements; anything
            // touching child controls must come after this call.
            InitializeComponent();
        }
    }
}
