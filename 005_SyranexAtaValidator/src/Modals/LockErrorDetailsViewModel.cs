/*
 * Holds lock test results for a modal details view. It offers a hex display toggle that the view
 * binds to, and a close command that removes the modal through the interaction service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using static Syranex.Ata.Spec.Operations.VerifyUserBankLock;
using Syranex.Ata.Validator.Services;
using Prism.Commands;
using Prism.Mvvm;

namespace Syranex.Ata.Validator.Modals
{
    public class LockErrorDetailsViewModel : BindableBase
    {
        private readonly IInteractionService _interactionService;
        private readonly IList<LockTestResult> _testResults;
        private bool _shouldShowHex;

        public LockErrorDetailsViewModel(IInteractionService interactionService, IEnumerable<LockTestResult> testResults)
        {
            _interactionService = interactionService;
            // ToList copies the sequence once, so later enumeration sees a fixed snapshot. A null
            // input leaves TestResults null.
            _testResults = testResults?.ToList();
            CloseCommand = new DelegateCommand(OnCloseExecuted);
        }

        public bool ShouldShowHex
        {
            get => _shouldShowHex;
            // SetProperty raises the change notification only when the value differs.
            set => SetProperty(ref _shouldShowHex, value);
        }

        public IEnumerable<LockTestResult> TestResults => _testResults?.AsEnumerable();

        public ICommand CloseCommand { get; }

        private void OnCloseExecuted()
        {
            _interactionService.PopModal();
        }
    }
}
