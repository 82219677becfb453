/*
 * Backs a validation progress modal. StatusMessage is bindable text, and CancelCommand signals the
 * caller's cancellation token source so the running validation can see the request and stop.
 */
using System.Threading;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;

namespace Syranex.Ata.Validator.Modals
{
    public class ValidationProgressViewModel : BindableBase
    {
        private readonly CancellationTokenSource _cancellationTokenSource;
        private string _statusMessage;

        public ValidationProgressViewModel(CancellationTokenSource cancellationTokenSource)
        {
            _cancellationTokenSource = cancellationTokenSource;
            CancelCommand = new DelegateCommand(OnCancelExecuted);
        }

        private void OnCancelExecuted()
        {
            // Cancel only signals. Stopping depends on the running work checking a token from this
            // same source.
            _cancellationTokenSource.Cancel();
        }

        public string StatusMessage
        {
            get => _statusMessage;
            set => SetProperty(ref _statusMessage, value);
        }

        public ICommand CancelCommand { get; }
    }
}
