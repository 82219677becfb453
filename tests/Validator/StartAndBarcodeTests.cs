using System;
using System.IO;
using System.Threading;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Validator;
using Syranex.Ata.Validator.AppStartup;
using Syranex.Ata.Validator.AtaValidatorSettings;
using Syranex.Ata.Validator.BarcodeVerification;
using Syranex.Ata.Validator.Licensing;
using Syranex.Ata.Validator.Services;
using Syranex.Ata.Validator.TagViewer;
using Syranex.Ata.Validator.TagViewer.Epc;
using Syranex.Ata.Validator.ViewModels;
using DryIoc;
using Xunit;

namespace Syranex.Tests.Validator
{
    public class StartAndBarcodeTests
    {
        [Fact]
        public void Registrations_CloseTheLicenceGateWithoutALicence_AndResolveTheMainPage()
        {
            // Without a licence the gate is closed, yet the main page view model still resolves.
            var container = ContainerConfiguration.CreateContainer(new ApplicationContext());

            Assert.False(container.Resolve<ILicenseService>().CanRun);
            Assert.NotNull(container.Resolve<MainPageViewModel>());
        }

        [Theory]
        [InlineData("AT-2000", VerificationState.Verified)]
        [InlineData("AT-2999", VerificationState.Rejected)]
        public void ScannedBarcode_IsComparedWithTheReadTag(string partNumber, VerificationState expected)
        {
            using var reader = new SimulatedReader();
            var tag = reader.Commission();
            var read = reader.Read(tag);
            var settings = new ValidatorSettings();
            var modals = new Modals();
            var results = new ValidationResults { SpecValidation = reader.Spec.Validate(read.TagData) };
            var modal = new BarcodeVerificationModalViewModel(modals, settings, reader.Scanner, new EpcViewModel(settings, tag, reader.Spec),
                new TagDataViewModel(modals, settings, read, results), reader.Model.ApplicationConfiguration);

            // Only PNR varies. The commissioned tag's part number is AT-2000, so that value
            // verifies and AT-2999 is rejected.
            File.AppendAllText(reader.Path, $"barcode [)>\u001e12\u001dMFR 1SYR0\u001dPNR {partNumber}\u001dSER S00042\u001dDMF 20240131\u001e\u0004\n");
            // The barcode arrives on another thread, so this polls up to 50 × 50 ms, 2.5 s, for
            // the state to leave None.
            for(var i = 0; i < 50 && modal.State == VerificationState.None; i++)
                Thread.Sleep(50);

            Assert.Equal(expected, modal.State);
            // The entry count is the same whether the barcode verifies or is rejected.
            Assert.Equal(6, modal.Entries.Count);
            modal.CloseCommand.Execute(null);
            Assert.Equal(1, modals.Pops);
        }

        /// <summary>
        /// Counts pops only, so the test can check that CloseCommand pops the modal exactly once.
        /// </summary>
        private class Modals : IInteractionService
        {
            public int Pops { get; private set; }

            public void PushModal(object viewModel)
            {
            }

            public void PopModal() => Pops++;
        }
    }
}
