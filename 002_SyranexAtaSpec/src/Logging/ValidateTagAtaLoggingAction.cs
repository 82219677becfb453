/*
 * Builds the validation log row, the only action here that passes true to the base constructor and
 * so gets the longer header list with computer, scanner and verification columns. The row adds the
 * action name, those caller-supplied values, a pass/fail mark, the joined errors and each record
 * type's entries. Columns for record types the tag lacks stay empty, because the base class fills
 * any missing header with an empty string.
 */
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;

// ReSharper disable once CheckNamespace
namespace Syranex.Ata.Spec.Logging
{
	public class ValidateTagAtaLoggingAction : AtaLoggingActionBase
	{
		private readonly List<string> _errors;
		private readonly bool _userVerified;
		private readonly bool _userBankLockingWasVerified;
		private readonly string _computerName;
		private readonly string _scannerReadPower;
		private readonly string _scannerReadDistance;

		public ValidateTagAtaLoggingAction(TagData tagData, IEnumerable<string> errors, bool userVerified, bool userBankLockingWasVerified, string computerName, string scannerReadPower, string scannerReadDistance)
			  : base(tagData, true)
		{
			// The errors are enumerated once into a list, so the validity mark and the errors cell
			// read the same items.
			_errors = errors.ToList();
			_userVerified = userVerified;
			_userBankLockingWasVerified = userBankLockingWasVerified;
			_computerName = computerName;
			_scannerReadPower = scannerReadPower;
			_scannerReadDistance = scannerReadDistance;
		}

		/// <summary>
		/// Generates the logging dictionary.
		/// </summary>
		/// <returns></returns>
		protected override Dictionary<string, string> GenerateLoggingDictionary()
		{
			var logginDictionary = base.GenerateLoggingDictionary();

			var allRecords = TagData.Records;

			logginDictionary.Add(ActionHeader, "Validation");
			logginDictionary.Add(ComputerNameHeader, _computerName);
			logginDictionary.Add(ScannerReadPowerHeader, _scannerReadPower);
			logginDictionary.Add(ScannerTestingDistanceHeader, _scannerReadDistance);
			// bool.ToString writes "True" or "False" into this cell.
			logginDictionary.Add(UserVerificationHeader, _userVerified.ToString());
			logginDictionary.Add(ValidationHeader, DidTagPassValidation());
			logginDictionary.Add(ErrorsHeader, GenerateErrorsString());

			foreach (var record in allRecords)
			{
				switch (record.Type)
				{
					case RecordType.Birth:
						logginDictionary.Add(BirthRecordHeader, RecordToString(record));
						break;
					case RecordType.Lifecycle:
						logginDictionary.Add(LifecycleRecordHeader, RecordToString(record));
						break;
					case RecordType.CurrentData:
						logginDictionary.Add(CurrentDataRecordHeader, RecordToString(record));
						break;
					case RecordType.PartHistory:
						// Since there can be multiple part history records we have to append
						// the current record
						if (logginDictionary.ContainsKey(PartHistoryRecordHeader))
						{
							// RecordToString wraps each part history record in braces, so two
							// records end up in one cell as, e.g., "{A 1}{B 2}".
							logginDictionary[PartHistoryRecordHeader] = logginDictionary[PartHistoryRecordHeader] + RecordToString(record);
						}
						else
						{
							logginDictionary.Add(PartHistoryRecordHeader, RecordToString(record));
						}
						break;
					case RecordType.UserScratchpad:
						logginDictionary.Add(UserScratchpadRecordHeader, RecordToString(record));
						break;
				}
			}

			return logginDictionary;
		}

		/// <summary>
		/// Dids the tag pass validation.
		/// </summary>
		/// <returns></returns>
		private string DidTagPassValidation()
		{
			// ValidationHeader holds "Valid", so the cell reads "Valid" when there are no errors
			// and "Invalid" otherwise.
			if (_errors.Any())
			{
				return "Invalid";
			}

			return ValidationHeader;
		}

		/// <summary>
		/// Generates the errors.
		/// </summary>
		/// <returns></returns>
		private string GenerateErrorsString()
		{
			// Errors are joined with the TEI delimiter, "*" by default; an empty error list gives
			// an empty cell.
			return string.Join(TeiDelimiter, _errors);
		}
	}
}
