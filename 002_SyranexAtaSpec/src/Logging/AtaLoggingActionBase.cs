using System;
using System.Collections.Generic;
using System.Linq;
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Extensions;

namespace Syranex.Ata.Spec.Logging
{
	/// <summary>
	/// Builds one CSV row. Columns come from either the validation or the mobile header list, and
	/// values are looked up by header name.
	/// </summary>
	public class AtaLoggingActionBase
	{
		protected readonly TagData TagData;

		protected const string DateTimeHeader = "Date Time";
		protected const string ComputerNameHeader = "Computer Name";
		protected const string ScannerReadPowerHeader = "Scanner Read Power (dBm)";
		protected const string ScannerTestingDistanceHeader = "Scanner Testing Distance";
		protected const string UserVerificationHeader = "User Verification";
		protected const string ValidationHeader = "Valid";
		protected const string ErrorsHeader = "Errors";
		protected const string EpcHeader = "EPC";
		protected const string HexEpcHeader = "EPC Hex";
		protected const string MaskDesignerIdHeader = "Mask Designer ID";
		protected const string ModelNumberHeader = "Model Number";
		protected const string ActionHeader = "Action";
		protected const string BirthRecordHeader = "Birth Record";
		protected const string LifecycleRecordHeader = "Lifecycle Record";
		protected const string CurrentDataRecordHeader = "Current Data Record";
		protected const string PartHistoryRecordHeader = "Part History Record";
		protected const string UserScratchpadRecordHeader = "User Scratchpad Record";

		private readonly IReadOnlyList<string> _logFileHeaders;
		
		/// <summary>
		/// Column order here is the order written to the file. Changing it changes the layout of
		/// rows in existing logs.
		/// </summary>
		private static IReadOnlyList<string> ValidationLogFileHeaders { get; } = new List<string>
		{
			DateTimeHeader,
			ComputerNameHeader,
			ScannerReadPowerHeader,
			ScannerTestingDistanceHeader,
			UserVerificationHeader,
			ValidationHeader,
			ErrorsHeader,
			EpcHeader,
			HexEpcHeader,
			MaskDesignerIdHeader,
			ModelNumberHeader,
			ActionHeader,
			BirthRecordHeader,
			LifecycleRecordHeader,
			CurrentDataRecordHeader,
			PartHistoryRecordHeader,
			UserScratchpadRecordHeader
		};

		/// <summary>
		/// The mobile layout leaves out the computer, scanner, verification, validity and error
		/// columns, so any values set for them are dropped.
		/// </summary>
		private static IReadOnlyList<string> MobileLogFileHeaders { get; } = new List<string>
		{
			DateTimeHeader,
			EpcHeader,
			HexEpcHeader,
			MaskDesignerIdHeader,
			ModelNumberHeader,
			ActionHeader,
			BirthRecordHeader,
			LifecycleRecordHeader,
			CurrentDataRecordHeader,
			PartHistoryRecordHeader,
			UserScratchpadRecordHeader
		};

		/// <summary>
		/// Gets or sets the csv delimiter.
		/// </summary>
		/// <value>
		/// The csv delimiter.
		/// </value>
		public static string CsvDelimiter { get; set; } = ";";

		/// <summary>
		/// Gets or sets the TEI delimiter.
		/// </summary>
		/// <value>
		/// The TEI delimiter.
		/// </value>
		public static string TeiDelimiter { get; set; } = "*";

		/// <summary>
		/// Gets the header string.
		/// </summary>
		/// <value>
		/// The header string.
		/// </value>
		public string HeaderString
		{
			get
			{
				// Ends in a newline so the first data row that is appended starts on its own line.
				return string.Join(CsvDelimiter, _logFileHeaders) + Environment.NewLine;
			}
		}

		public AtaLoggingActionBase(TagData tagData, bool isValidationAction = false)
		{
			TagData = tagData;

			// Validation actions get the longer header list. Every other action uses the mobile
			// list.
			_logFileHeaders = isValidationAction
				  ? ValidationLogFileHeaders
				  : MobileLogFileHeaders;
		}

		/// <summary>
		/// Generates the logging dictionary.
		/// </summary>
		/// <returns></returns>
		protected virtual Dictionary<string, string> GenerateLoggingDictionary()
		{
			// Subclasses Add to this dictionary, so each header can be added only once. Adding a
			// key a second time throws ArgumentException.
			var logginDictionary = new Dictionary<string, string>
				  {
						{ DateTimeHeader, DateTime.Now.ToString() },
						{ EpcHeader, TagData.Epc.ToString() },
						{ HexEpcHeader, TagData.Epc.AsHexString() },
						{ MaskDesignerIdHeader, TagData.Tid.MaskDesignerId },
						{ ModelNumberHeader, TagData.Tid.ModelNumber }
				  };

			return logginDictionary;
		}

		/// <summary>
		/// Converts the record to a string.
		/// </summary>
		/// <param name="record">The record.</param>
		/// <returns></returns>
		protected string RecordToString(RecordData record)
		{
			// Takes TEI entries, each "Tei Value", and joins them with TeiDelimiter. Only part
			// history records are wrapped in braces, so records concatenated in one cell stay
			// apart, e.g. "{A 1*B 2}{A 3}". No record (null) gives an empty cell.
			if (record == null)
			{
				return string.Empty;
			}

			if (record.Type != RecordType.PartHistory)
			{
				return string.Join(TeiDelimiter, record.Content.Select(teiData => teiData.Tei + " " + teiData.Value));
			}

			var content = string.Join(TeiDelimiter, record.Content.Select(tei => tei.Tei + " " + tei.Value));
			return "{" + content + "}";
		}

		/// <summary>
		/// Converts the scratchpad record to a string.
		/// </summary>
		/// <param name="record">The record.</param>
		/// <returns></returns>
		protected string ScratchpadRecordToString(RecordData record)
		{
			// This will only make sense if there are records, otherwise this method shouldn't even be called
			var entryCount = record.Content.Count;
			// With three or fewer entries all of them are joined. An empty Content gives an empty
			// string.
			if (entryCount <= 3)
			{
				// This is the standard string of the record data
				return string.Join(TeiDelimiter, record.Content.Select(GenerateRecordEntryString));
			}

			// here we grab the latest 3 entries
			var entry1 = record.Content[entryCount - 3];
			var entry2 = record.Content[entryCount - 2];
			var entry3 = record.Content[entryCount - 1];

			return GenerateRecordEntryString(entry1) + TeiDelimiter + GenerateRecordEntryString(entry2) + TeiDelimiter + GenerateRecordEntryString(entry3);
		}

		/// <summary>
		/// Gets the record entry string.
		/// </summary>
		/// <param name="entry">The entry.</param>
		/// <returns></returns>
		private static string GenerateRecordEntryString(RecordEntry entry)
		{
			return entry.Tei + " " + entry.Value;
		}

		/// <summary>
		/// Returns a <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
		/// </returns>
		public override string ToString()
		{
			var loggingDictionary = GenerateLoggingDictionary();

			// Headers with no value in the dictionary give an empty cell, so every row has the
			// same column count as the header row.
			var rowValues = _logFileHeaders.Select(header =>
			{
				return loggingDictionary.ContainsKey(header)
					  ? loggingDictionary[header]
						   : string.Empty;
			});

			// Values are not escaped. A value that contains CsvDelimiter or a newline shifts or
			// breaks the columns.
			return string.Join(CsvDelimiter, rowValues) + Environment.NewLine;
		}
	}
}
