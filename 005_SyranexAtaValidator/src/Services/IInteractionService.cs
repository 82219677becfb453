/*
 * Opens a modal view for a view model and closes it again.
 */
namespace Syranex.Ata.Validator.Services
{
    public interface IInteractionService
    {
        void PushModal(object viewModel);
        void PopModal();
    }
}
