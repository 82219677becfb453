/*
 * Packs an EPC identifier into a header byte followed by 6-bit text, and unpacks it again.
 * Serialize writes a NUL slot, the manager number (a five-character one gets a leading space), the
 * part number, and then the NUL-delimited serial number. Deserialize reverses this and returns
 * null for empty input, a header other than 59, or any parse failure.
 */
namespace Syranex.Ata.Spec.Serialization
{
    using System;
    using System.Linq;
    using System.Text;
    using Data;
    using Utilities;

    public class EpcSerializer
    {
        public byte[] Serialize(EpcData model)
        {
            var sb = new StringBuilder();
            sb.Append('\0');
            if (model.ManagerNumber.Length == 5)
            {
                sb.Append(' ');
            }
            sb.Append(model.ManagerNumber);
            sb.Append(model.PartNumber);
            sb.Append('\0');
            sb.Append(model.SerialNumber);
            sb.Append('\0');

            var payload = AsciiEncoder.Encode(sb.ToString());
            // The first 6-bit code is NUL, which is zero, so the filter shifted left by two fills
            // the top six bits of the first byte.
            payload[0] = (byte)(payload[0] | (model.Filter << 2));
            var resultLength = payload.Length + 1;
            // The header byte plus the payload is rounded up to an even length, so 9 bytes become
            // 10.
            var result = new byte[resultLength + resultLength % 2];
            result[0] = model.Header;
            payload.CopyTo(result, 1);
            return result;
        }

        public EpcData Deserialize(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (data.Length == 0)
            {
                return null;
            }
            var header = data[0];
            if (header != 59)
            {
                return null;
            }
            try
            {
                var result = new EpcData
                {
                    Header = header,
                    Filter = (byte) (data[1] >> 2)
                };
                // Decoding must not stop at the NUL codes that separate fields. The first
                // character is then dropped because it holds the filter bits.
                var payload = AsciiEncoder.Decode(data.Skip(1).ToArray(), false).TrimEnd('\0');
                payload = payload.Substring(1);
                result.ManagerNumber = payload.Substring(0, 6).Trim(' ');
                var parts = payload.Substring(6).Split('\0');
                result.PartNumber = parts[0];
                if (parts.Length > 1)
                {
                    result.SerialNumber = parts[1];
                }
                return result;
            }
            catch
            {
                return null;
            }
        }
    }
}
