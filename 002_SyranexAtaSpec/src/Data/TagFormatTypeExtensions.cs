/*
 * Maps each of the four tag format values to a display label with spaces between the words; any
 * other value, including a cast number outside the enum, gets "Unknown Tag Format".
 */
namespace Syranex.Ata.Spec.Data
{
	public static class TagFormatTypeExtensions
	{
		public static string ToFriendlyString(this TagFormatType type)
		{
			switch (type)
			{
				case TagFormatType.MultiRecord:
					return "Multi Record";
				case TagFormatType.DualRecord:
					return "Dual Record";
				case TagFormatType.SingleRecordBirth:
					return "Single Record Birth";
				case TagFormatType.SingleRecordUtility:
					return "Single Record Utility";

				default:
					return "Unknown Tag Format";
			}
		}
	}
}
