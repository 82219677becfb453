using System.Windows;
using System.Windows.Controls;

namespace Syranex.Ata.Validator.TagViewer
{
    /// <summary>
    /// Interaction logic for TagDataView.xaml
    /// </summary>
    public partial class TagDataView : UserControl
    {
        // Constructor
        public TagDataView()
        {
            // InitializeComponent loads the XAML layout and wires named elements; anything
            // touching child controls must come after this call.
            InitializeComponent();
        }
    }
}
