using DryIoc;
using LormeNex;
using Prism.Events;
using Syranex.Ata.Spec.Logging;
using Syranex.Ata.Validator.AtaValidatorSettings;
using Syranex.Ata.Validator.Licensing;
using Syranex.Ata.Validator.Logging;
using Syranex.Ata.Validator.Read;
using Syranex.Ata.Validator.Services;
using Syranex.Ata.Validator.ViewModels;
using Syranex.Licensing;
using Syranex.Logging;

namespace Syranex.Ata.Validator.AppStartup
{
    /// <summary>
    /// The app's registrations, all singletons but the configuration page's view model, made anew for each
    /// visit so that a cancelled visit's edits are dropped. Resolving IInteractionService reads the shell's
    /// view model, so it is first resolved after the shell is the main window.
    /// </summary>
    public static class ContainerConfiguration
    {
        public static Container CreateContainer(IApplicationContext applicationContext)
        {
            var container = new Container();
            container.RegisterInstance(applicationContext);

            // 002 and 003 log through LogManager.Default, so they write through NLog too.
            var logManager = new Syranex.Logging.LogManager(new NLogLoggerFactory());
            Syranex.Logging.LogManager.Default = logManager;
            container.RegisterInstance<ILogManager>(logManager);

            container.RegisterDelegate(LicenseConfiguration.ConstructLicenseManager, Reuse.Singleton);
            container.Register<ILicenseService, LicenseService>(Reuse.Singleton);
            container.RegisterInstance<IValidatorSettings>(XmlHelpers.ReadSettingsFromFile(applicationContext.SharedDataDirectory));
            container.Register<IAtaConfigService, AtaConfigService>(Reuse.Singleton);
            container.Register<IFileService, FileService>(Reuse.Singleton);
            container.Register<AtaLog>(Reuse.Singleton);
            container.Register<RfidScanner>(Reuse.Singleton);
            container.Register<ReaderService>(Reuse.Singleton);
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            container.Register<IInteractionService, InteractionService>(Reuse.Singleton);
            container.Register<MainPageViewModel>(Reuse.Singleton);
            container.Register<TagViewerPageViewModel>(Reuse.Singleton);
            container.Register<ConfigurationViewModel>();
            return container;
        }
    }
}
