/*
 * Requires that a UIC element and a serial-type element (SER, SEQ or UCN) appear together or not
 * at all. It then checks the UIC value against the serial elements it permits. A value of "1"
 * rules out SEQ, "2" rules out SER and UCN, and any other value passes once the pairing holds.
 */
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Properties;

namespace Syranex.Ata.Spec.Validation.RecordRules
{
	public class UidConstructRule : AbstractRecordValidationRule
	{
		public UidConstructRule(IEnumerable<RecordValidationScope> scopes = null) : base(scopes)
		{
		}

	    protected override RecordValidation Validate(RecordData recordData, IEnumerable<RecordEntry> entries)
	    {
	        var uicExists = entries.Any(e => e.Tei == "UIC");
	        var teisExists = new Dictionary<string, bool>
	                             {
	                                 {"SER", entries.Any(e => e.Tei == "SER")},
	                                 {"SEQ", entries.Any(e => e.Tei == "SEQ")},
	                                 {"UCN", entries.Any(e => e.Tei == "UCN")}
	                             };

	        var serOrUcnExists = teisExists.Any(p => p.Value);

	        // Because && binds tighter than ||, this fails exactly when one side is present
	        // without the other.
	        if (uicExists && !serOrUcnExists || !uicExists && serOrUcnExists)
	        {
	            return new RecordValidation(recordData, new[] { new RecordEntry { Tei = "SER" }, new RecordEntry { Tei = "SEQ" }, new RecordEntry { Tei = "UCN" }, new RecordEntry { Tei = "UIC" } }, Resources.Validation_Record_UidConstructRule_SnRequiredWithUic);
	        }

	        if (!uicExists)
	        {
	            return RecordValidation.Success(recordData);
	        }

	        // Only the value of the first UIC entry is used, compared by exact string equality.
	        var uic = entries.First(x => x.Tei == "UIC").Value;

	        // For example, UIC "1" with SER and SEQ fails here, while UIC "2" with SEQ alone
	        // passes.
	        if (uic.Equals("1") && teisExists["SEQ"])
	        {
	            return new RecordValidation(recordData, new[] { new RecordEntry { Tei = "UIC" }, new RecordEntry { Tei = "SEQ" } }, Resources.Validation_Record_UidConstructRule_SeqCannotExist);
	        }

	        if (uic.Equals("2") && (teisExists["SER"] || teisExists["UCN"]))
	        {
	            return new RecordValidation(recordData, new[] { new RecordEntry { Tei = "UIC" }, new RecordEntry { Tei = "SER" }, new RecordEntry { Tei = "UCN" } }, Resources.Validation_Record_UidConstructRule_SerUcnCannotExist);
	        }

	        return RecordValidation.Success(recordData);
	    }

	    public override IRecordValidationRule Clone()
		{
			return this;
		}
	}
}
