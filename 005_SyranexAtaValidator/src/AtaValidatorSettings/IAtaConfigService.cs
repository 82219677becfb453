/*
 * Holds the current ATA model; either member replaces it.
 */
using Syranex.Ata.Spec.Model;

namespace Syranex.Ata.Validator.AtaValidatorSettings
{
    public interface IAtaConfigService
    {
        AtaModel AtaModel { get; set; }

        void SetAtaModel(AtaModel model);

    }
}
