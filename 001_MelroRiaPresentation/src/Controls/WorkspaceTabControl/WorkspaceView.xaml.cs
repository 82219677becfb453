/*
 * Exposes the WPF control's own DataContext and IsLoaded through the IView interface, forwarding
 * each read and write directly to them.
 */
using System.Windows.Controls;
using MelroRia.Presentation.ViewModels;

namespace MelroRia.Presentation.Controls.WorkspaceTabControl
{
    public partial class WorkspaceView : IView
    {
        public WorkspaceView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            get
            {
                return DataContext;
            }

            set
            {
                DataContext = value;
            }
        }

        bool IView.IsLoaded
        {
            get
            {
                return IsLoaded;
            }
        }
    }
}
