/*
 * Reports activation status and whether the app may run, and starts activation.
 */
namespace Syranex.Ata.Validator.Licensing
{
    public interface ILicenseService
    {
        bool HasActivatedLicense { get; }
        bool CanRun { get; }

        bool StartActivationWizard();
    }
}
