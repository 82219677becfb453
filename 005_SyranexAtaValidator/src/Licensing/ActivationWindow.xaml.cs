using System;
using System.Windows;

namespace Syranex.Ata.Validator.Licensing
{
    /// <summary>
    /// Closes itself once its ActivationViewModel reports an activated license.
    /// </summary>
    public partial class ActivationWindow : Window
    {
        public ActivationWindow()
        {
            InitializeComponent();
            DataContextChanged += (sender, args) =>
            {
                if(args.NewValue is ActivationViewModel viewModel)
                    viewModel.Activated += (s, e) => Dispatcher.BeginInvoke(new Action(Close));
            };
        }
    }
}
