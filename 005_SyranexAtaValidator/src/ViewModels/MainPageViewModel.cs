/*
 * Start page view model whose NavigateCommand publishes a PushPageEvent carrying the target string
 * given by the view.
 */
using System.Windows;
using System.Windows.Input;
using Syranex.Ata.Validator.Framework.Navigation;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

namespace Syranex.Ata.Validator.ViewModels
{
    public class MainPageViewModel : BindableBase, INavigationAware
    {
        private readonly PushPageEvent _pushPageEvent;

        public MainPageViewModel(IEventAggregator eventAggregator)
        {
            _pushPageEvent = eventAggregator.GetEvent<PushPageEvent>();

            NavigateCommand = new DelegateCommand<string>(Navigate);
        }

        private void Navigate(string target)
        {
            _pushPageEvent.Publish(new PushPageEventArgs(target));
        }

        public ICommand NavigateCommand { get; }

        #region INavigationAware

        /// <summary>
        /// No state to set up or release on entering or leaving the page.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance for any navigation request to the page
        /// instead of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion
    }
}
