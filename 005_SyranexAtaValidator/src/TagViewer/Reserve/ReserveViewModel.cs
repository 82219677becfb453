/*
 * Shows the reserve bank's lock state. Setting HasLockError to a new value also raises change
 * notifications for HasError and Errors, so bound views re-read the at most single lock error.
 */
using System.Collections.Generic;
using Syranex.Ata.Validator.AtaValidatorSettings;
using Prism.Mvvm;

namespace Syranex.Ata.Validator.TagViewer.Reserve
{
    public class ReserveViewModel : BindableBase
    {
        private readonly IValidatorSettings _settings;
        private bool _hasLockError;

        public ReserveViewModel(IValidatorSettings settings, bool hasLockError)
        {
            _settings = settings;
            _hasLockError = hasLockError;
        }

        public bool HasError => HasLockError;

        public IEnumerable<ErrorViewModel> Errors
        {
            get
            {
                if(HasLockError)
                {
                    yield return new ErrorViewModel(_settings, "Reserve bank is not locked.", null, null);
                }
            }
        }

        public bool HasLockError
        {
            get => _hasLockError;
            set
            {
                // SetProperty returns true only when the value actually changed, so the dependent
                // properties are notified only then.
                if(SetProperty(ref _hasLockError, value))
                {
                    RaisePropertyChanged(nameof(HasError));
                    RaisePropertyChanged(nameof(Errors));
                }
            }
        }
    }
}
