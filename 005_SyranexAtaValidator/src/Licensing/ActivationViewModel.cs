using System;
using Prism.Commands;
using Prism.Mvvm;
using Syranex.Licensing;
using Syranex.Licensing.Models;

namespace Syranex.Ata.Validator.Licensing
{
    /// <summary>
    /// Activation online (license ID and password) or by phone (session code and computer ID read out,
    /// activation code typed in); Message shows the outcome or the refusal.
    /// </summary>
    public class ActivationViewModel : BindableBase
    {
        private readonly IInternetActivationProvider _internetProvider;
        private readonly IPhoneActivationProvider _phoneProvider;
        private string _licenseId;
        private string _password;
        private string _activationCode;
        private string _message;
        private bool _isActivated;

        public ActivationViewModel(LicenseManager licenseManager)
        {
            // Both providers are fetched once. SessionCode and ComputerId are read from the phone
            // provider on every get.
            _internetProvider = licenseManager.GetProvider<IInternetActivationProvider>();
            _phoneProvider = licenseManager.GetProvider<IPhoneActivationProvider>();
            ActivateOnlineCommand = new DelegateCommand(ActivateOnline);
            ActivateByPhoneCommand = new DelegateCommand(ActivateByPhone);
            NewCodeCommand = new DelegateCommand(NewCode);
        }

        /// <summary>
        /// Raised once a license is activated, so the window can close.
        /// </summary>
        public event EventHandler Activated;

        public DelegateCommand ActivateOnlineCommand { get; }

        public DelegateCommand ActivateByPhoneCommand { get; }

        public DelegateCommand NewCodeCommand { get; }

        public string LicenseId
        {
            get => _licenseId;
            set => SetProperty(ref _licenseId, value);
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        public string ActivationCode
        {
            get => _activationCode;
            set => SetProperty(ref _activationCode, value);
        }

        /// <summary>
        /// Bindings see a new value only when NewCode raises the change.
        /// </summary>
        public int SessionCode => _phoneProvider.SessionCode;

        public int ComputerId => _phoneProvider.ComputerId;

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public bool IsActivated
        {
            get => _isActivated;
            private set
            {
                // SetProperty returns false when the value is unchanged, so Activated fires only
                // on the change from false to true. Setting true again raises nothing.
                if(SetProperty(ref _isActivated, value) && value)
                    Activated?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The method is async void, so any exception escaping it would go to the dispatcher. Only
        /// the parse runs outside the try, and TryParse does not throw.
        /// </summary>
        private async void ActivateOnline()
        {
            // int.TryParse uses the current culture and accepts surrounding spaces and a sign.
            // Anything else is refused before the server is contacted.
            if(!int.TryParse(LicenseId, out var licenseId))
            {
                Message = "Enter the license ID as a number.";
                return;
            }

            try
            {
                Message = "Contacting the license server...";
                // A null registration means the server rejected this ID and password pair, and
                // activation is not attempted.
                if(await _internetProvider.GetRegistrationAsync(licenseId, Password) == null)
                {
                    Message = "The license server did not accept this license ID and password.";
                    return;
                }

                // The password is sent a second time here. IsActivated stays false when the server
                // refuses.
                IsActivated = await _internetProvider.ActivateAsync(licenseId, Password);
                Message = IsActivated ? "The license is activated." : "The license server refused the activation.";
            }
            catch(Exception ex)
            {
                Message = "Activation failed: " + ex.Message;
            }
        }

        private void ActivateByPhone()
        {
            // As online, the code must parse as an int before the provider sees it.
            if(!int.TryParse(ActivationCode, out var activationCode))
            {
                Message = "Enter the activation code as a number.";
                return;
            }

            IsActivated = _phoneProvider.Activate(activationCode);
            Message = IsActivated ? "The license is activated." : "The activation code was not accepted.";
        }

        private void NewCode()
        {
            // Message is cleared so an outcome from the earlier code is not shown beside the new
            // one.
            _phoneProvider.ResetSessionCode();
            RaisePropertyChanged(nameof(SessionCode));
            Message = null;
        }
    }
}
