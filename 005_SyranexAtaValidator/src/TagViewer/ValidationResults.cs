/*
 * Collects the outcomes of one tag validation: the spec check, the optional user-bank lock test
 * (null when not run) and the EPC, TID and reserve bank lock states.
 */
using Syranex.Ata.Spec.Operations;
using Syranex.Ata.Spec.Validation;

namespace Syranex.Ata.Validator.TagViewer {

    public class ValidationResults {
        #region Properties

        public TagValidationResult SpecValidation { get; set; }

        public VerifyUserBankLockResult UserBankLockingValidation { get; set; }
        
        public bool IsEpcBankLocked { get; set; }

        public bool IsTidBankLocked { get; set; }

        public bool IsReserveBankLocked { get; set; }

        #endregion
    }
}
