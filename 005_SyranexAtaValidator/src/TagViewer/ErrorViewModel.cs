/*
 * Holds an error message for display, with an optional details action that the view can run
 * through the ShowDetails command, passing ShowDetailsParameter back as its argument.
 */
using System;
using System.Windows.Input;
using Syranex.Ata.Validator.AtaValidatorSettings;
using Prism.Commands;

namespace Syranex.Ata.Validator.TagViewer
{
    public class ErrorViewModel
    {
        private readonly bool _enableDetails;
        private readonly Action<object> _showDetailsDelegate;

        public ErrorViewModel(IValidatorSettings settings, string message, Action<object> showDetailsDelegate = null, object showDetailsParameter = null)
        {
            _enableDetails = settings.EnableDiagnosticDetails;
            _showDetailsDelegate = showDetailsDelegate;
            Message = message;
            ShowDetailsParameter = showDetailsParameter;
            ShowDetails = new DelegateCommand<object>(OnShowDetailsExecuted);
        }
        public string Message { get; }
        public object ShowDetailsParameter { get; }
        public ICommand ShowDetails { get; }
        /// <summary>
        /// Details are offered only when diagnostic details are enabled in settings and a delegate
        /// was supplied; the command itself does not check this.
        /// </summary>
        public bool HasDetails => _enableDetails && (_showDetailsDelegate != null);
        private void OnShowDetailsExecuted(object parameter)
        {
            _showDetailsDelegate?.Invoke(parameter);
        }
    }
}
