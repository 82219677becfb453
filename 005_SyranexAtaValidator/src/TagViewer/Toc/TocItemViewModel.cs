/*
 * Holds one label and value row of the table-of-contents display, with an error list created only
 * when the first error is added.
 */
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Validator.AtaValidatorSettings;

namespace Syranex.Ata.Validator.TagViewer.Toc {

    public class TocItemViewModel {

        #region Fields

        private List<ErrorViewModel> _errors;

        private readonly IValidatorSettings _settings;

        #endregion

        #region Ctor

        public TocItemViewModel(IValidatorSettings settings, string label, string value) {
            _settings = settings;
            Label = label;
            Value = value;
        }

        #endregion

        #region Properties

        public string Label { get; }

        public string Value { get; }

        /// <summary>
        /// While no error has been added the list stays null, so HasError is false and Errors
        /// returns an empty sequence rather than null.
        /// </summary>
        public bool HasError => _errors?.Any() == true;

        public IEnumerable<ErrorViewModel> Errors {
            get => _errors?.AsEnumerable() ?? Enumerable.Empty<ErrorViewModel>();
        }

        #endregion

        public void AddError(string message) {
            if (_errors == null) {
                _errors = new List<ErrorViewModel>();
            }
            // Both trailing arguments are null here, whereas the ToC lock errors pass a details
            // handler and the lock results.
            _errors.Add(new ErrorViewModel(_settings, message, null, null));
        }
    }
}
