/*
 * Shows one modal at a time by setting ShellViewModel.ModalContent. Any displaced modals are kept
 * on a stack, so closing the current one brings back the one before it, or clears the modal area
 * when none is left.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Syranex.Ata.Validator.ViewModels;

namespace Syranex.Ata.Validator.Services
{
    public class InteractionService : IInteractionService
    {
        private readonly Stack<object> _modalViewModels;

        public InteractionService()
        {
            _modalViewModels = new Stack<object>();

            // The main window must already be a Shell with its DataContext set when this runs.
            // Otherwise ShellViewModel stays null, and PushModal or PopModal throw
            // NullReferenceException.
            var shell = Application.Current.MainWindow as Shell;
            ShellViewModel = shell?.DataContext as ShellViewModel;
        }

        private ShellViewModel ShellViewModel { get; }

        public void PushModal(object viewModel)
        {
            var existingModal = ShellViewModel.ModalContent;
            ShellViewModel.ModalContent = viewModel ?? throw new ArgumentNullException(nameof(viewModel));

            if (existingModal != null) _modalViewModels.Push(existingModal);
        }

        public void PopModal()
        {
            ShellViewModel.ModalContent = _modalViewModels.Count > 0 ? _modalViewModels.Pop() : null;
        }
    }
}
