using System.Windows.Controls;

namespace Syranex.Ata.Validator.Views
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            // App sets the DataContext when it creates this view for a push.
            InitializeComponent();
        }
    }
}
