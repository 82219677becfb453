/*
 * Backs the application shell: it exposes the product version, a navigation command that publishes
 * PushPageEvent, button visibilities changed by navigation, and a modal content slot whose
 * presence drives IsModalDisplayed.
 */
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Syranex.Ata.Validator.Framework.Navigation;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace Syranex.Ata.Validator.ViewModels
{
    /// <summary>
    /// Shell state: the configuration button is hidden while a pushed page is shown and comes back
    /// on any pop; the page navigator shows the back button while a page lies below the current one.
    /// </summary>
    public class ShellViewModel : BindableBase
    {
        private readonly PushPageEvent _pushPageEvent;

        private Visibility _backButtonVisibility;
        public Visibility BackButtonVisibility
        {
            get => _backButtonVisibility;
            set => SetProperty(ref _backButtonVisibility, value);
        }

        private Visibility _configurationButtonVisibility;
        public Visibility ConfigurationButtonVisibility
        {
            get => _configurationButtonVisibility;
            set => SetProperty(ref _configurationButtonVisibility, value);
        }

        public string ProductVersion
        {
            get
            {
                // Read from the executing assembly's file version info each time the property is
                // read.
                var productVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;

                // Drops everything from the first plus sign on, so a value like A+B is shown as A.
                if(productVersion.Contains("+"))
                {
                    productVersion = productVersion.Split('+')[0];
                }
                return productVersion ?? "";
            }
        }

        public ShellViewModel(IEventAggregator eventAggregator)
        {
            _pushPageEvent = eventAggregator.GetEvent<PushPageEvent>();
            eventAggregator.GetEvent<PopPageEvent>().Subscribe(PagePoppedEventHandler);
            NavigateCommand = new DelegateCommand<string>(Navigate);
            // Initial state: no back button, and the configuration button shown.
            BackButtonVisibility = Visibility.Collapsed;
            ConfigurationButtonVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Runs for every PopPageEvent, whichever page published it, such as Save and Cancel on the
        /// configuration page.
        /// </summary>
        private void PagePoppedEventHandler(PopPageEventArgs args)
        {
            ConfigurationButtonVisibility = Visibility.Visible;
        }


        private void Navigate(string target)
        {
            _pushPageEvent.Publish(new PushPageEventArgs(target));
            // Hidden rather than Collapsed, so the button keeps its layout space while invisible.
            ConfigurationButtonVisibility = Visibility.Hidden;
        }


        #region Modal Callout

        private object _modalContent;
        public object ModalContent
        {
            get => _modalContent;
            set
            {
                // IsModalDisplayed is re-announced only when the content actually changes; setting
                // null hides the modal.
                if(SetProperty(ref _modalContent, value))
                {
                    RaisePropertyChanged(nameof(IsModalDisplayed));
                }
            }
        }

        public bool IsModalDisplayed => ModalContent != null;
        #endregion

        public ICommand NavigateCommand { get; }
    }
}
