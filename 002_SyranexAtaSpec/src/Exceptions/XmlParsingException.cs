using System;

namespace Syranex.Ata.Spec.Exceptions
{
	/// <summary>
	/// Represents an exception thrown when an XML file has an error.
	/// </summary>
	public class XmlParsingException : Exception
	{
		public XmlParsingException(string message, int lineNumber)
			: base(message)
		{
			// The line number is -1 when the source XML carried no line info.
			LineNumber = lineNumber;
		}

		public XmlParsingException(string message, int lineNumber, Exception innerException)
			: base(message, innerException)
		{
			LineNumber = lineNumber;
		}

		/// <summary>
		/// Gets the XML line number (1-based).
		/// </summary>
		/// <value>
		/// The line number.
		/// </value>
		public int LineNumber { get; }
	}
}
