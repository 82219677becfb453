using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DryIoc;
using LormeNex;
using Prism.Events;
using Syranex.Ata.Validator.AppStartup;
using Syranex.Ata.Validator.Framework.Navigation;
using Syranex.Ata.Validator.Licensing;
using Syranex.Ata.Validator.ViewModels;
using Syranex.Ata.Validator.Views;

namespace Syranex.Ata.Validator
{
    /// <summary>
    /// Builds the container, passes the licence gate, then shows the shell with the main page.
    /// </summary>
    public partial class App : Application
    {
        private Container _container;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Everything below is resolved from this container, including the licence service, so
            // it must exist before the gate.
            _container = ContainerConfiguration.CreateContainer(new ApplicationContext());

            // The gate comes before the shell: without an activated licence the wizard runs, and the
            // app shuts down unless it ends with one.
            var licenseService = _container.Resolve<ILicenseService>();
            if(!licenseService.CanRun && !licenseService.StartActivationWizard())
            {
                Shutdown();
                return;
            }

            // The pages and the shell's back command share this aggregator; PopPageEvent published
            // here reaches the navigator.
            var eventAggregator = _container.Resolve<IEventAggregator>();
            var shellViewModel = new ShellViewModel(eventAggregator);
            var shell = new Shell { DataContext = shellViewModel };
            MainWindow = shell;
            // From here on, closing the shell ends the application even if other windows are still
            // open.
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            // BrowseBack, from the back key or back mouse button, goes through the same event as
            // the back button.
            shell.CommandBindings.Add(new CommandBinding(NavigationCommands.BrowseBack,
                (sender, args) => eventAggregator.GetEvent<PopPageEvent>().Publish(new PopPageEventArgs())));

            // Each push builds a new view and resolves its view model again. Whether the view
            // model is fresh depends on its registration.
            var navigator = new PageNavigator((ContentControl)shell.FindName(Regions.MainContent), eventAggregator, new Dictionary<string, Func<FrameworkElement>>
            {
                ["MainPage"] = () => new MainPage { DataContext = _container.Resolve<MainPageViewModel>() },
                ["TagViewerPage"] = () => new TagViewerPage { DataContext = _container.Resolve<TagViewerPageViewModel>() },
                ["Configuration"] = () => new Configuration { DataContext = _container.Resolve<ConfigurationViewModel>() },
            }, canGoBack => shellViewModel.BackButtonVisibility = canGoBack ? Visibility.Visible : Visibility.Collapsed);
            shell.Show();
            navigator.Push("MainPage");
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // This also runs when the gate has shut the app down, because _container is built by
            // then. Resolve may create the scanner only to dispose it.
            _container?.Resolve<RfidScanner>().Dispose();
            base.OnExit(e);
        }
    }
}
