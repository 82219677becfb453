/*
 * Serializes an EPC with a new EpcSerializer and returns the resulting bytes as an uppercase hex
 * string.
 */
using Syranex.Ata.Spec.Data;
using Syranex.Ata.Spec.Serialization;

namespace Syranex.Ata.Spec.Extensions
{
	public static class EpcDataExtensions
	{
		public static string AsHexString(this EpcData epc)
		{
			var epcSerializer = new EpcSerializer();

			var rawEpc = epcSerializer.Serialize(epc);
			return rawEpc.AsHexString();
		}
	}
}
