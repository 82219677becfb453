/*
 * Presents one scanned tag's EPC: it keeps the raw hex, tries to deserialize it into ATA EPC
 * fields, and exposes those fields, a display name for the filter value and a list of errors. A
 * null parse result marks the tag as not ATA compliant. A lock error can be set later by whatever
 * checks the EPC bank, and either condition makes HasError true.
 */
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;
using Syranex.Ata.Spec.Model;
using Syranex.Ata.Spec.Serialization;
using Syranex.Ata.Validator.AtaValidatorSettings;
using Prism.Mvvm;

namespace Syranex.Ata.Validator.TagViewer.Epc
{
    public class EpcViewModel : BindableBase
    {
        private readonly IValidatorSettings _settings;
        private readonly AtaSpec _spec;
        private bool _hasLockError;
        public EpcData AtaEpc { get; }

        public EpcViewModel(IValidatorSettings settings, EpcTidData epcTidData, AtaSpec spec)
        {
            _settings = settings;
            _spec = spec;
            EpcTidData = epcTidData;
            Hex = epcTidData.Epc;
            AtaEpc = ParseEpc(epcTidData.Epc);
        }

        public string Hex { get; }

        public EpcTidData EpcTidData { get; }

        public bool IsAtaCompliant => AtaEpc != null;

        public string CageCode => AtaEpc?.ManagerNumber;

        public string PartNumber => AtaEpc?.PartNumber;

        public string SerialNumber => AtaEpc?.SerialNumber;

        public string Filter
        {
            get
            {
                if (AtaEpc == null)
                    return string.Empty;

                // Picks the spec filter option whose Value parses as a byte equal to the EPC's
                // filter. With filter 2 and no matching option, the result is "2".
                return _spec.EpcFilterOptions.FirstOrDefault(ops => byte.TryParse(ops.Value, out byte result) && result == AtaEpc.Filter)?.Display
                    ?? AtaEpc.Filter.ToString();
            }
        }

        public IEnumerable<ErrorViewModel> Errors
        {
            
            // This is an iterator, so the errors are rebuilt on each enumeration and reflect the
            // current lock state.
            get
            {
                if (!IsAtaCompliant)
                    yield return new ErrorViewModel(_settings, "EPC does not match ATA spec.");
                if (HasLockError)
                    yield return new ErrorViewModel(_settings, "EPC bank is not locked.");
            }
        }

        public bool HasError => !IsAtaCompliant || HasLockError;

        public bool HasLockError
        {
            get => _hasLockError;
            set
            {
                // Errors and HasError are computed from this flag, so their change notifications
                // are raised only when the flag actually changes.
                if (!SetProperty(ref _hasLockError, value)) return;
                RaisePropertyChanged(nameof(Errors));
                RaisePropertyChanged(nameof(HasError));
            }
        }

        public override string ToString()
        {
            return AtaEpc?.ToString() ?? Hex;
        }

        private static EpcData ParseEpc(string epc)
        {
            return new EpcSerializer().Deserialize(epc.AsBytes());
        }
    }
}
