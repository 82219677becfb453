using System.Windows;

namespace Syranex.Ata.Validator
{
    /// <summary>
    /// The main window; its DataContext is the ShellViewModel, which InteractionService reads for modals.
    /// </summary>
    public partial class Shell : Window
    {
        public Shell()
        {
            InitializeComponent();
        }
    }
}
