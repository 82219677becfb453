using System;
using System.Linq;

namespace Syranex.Ata.Spec.Extensions
{
	/// <summary>
	/// Reads and writes big-endian integers at a byte offset, whatever the endianness of the host.
	/// </summary>
	internal static class ByteArrayExtensions
	{
		/// <summary>
		/// Big-endian, e.g. bytes 0x01 0x02 at index give 258.
		/// </summary>
		internal static ushort ParseUInt16(this byte[] data, int index)
		{
			var bytes = data.Skip(index).Take(2);

			// Technically we should always get 2 bytes, but just in case
			if (BitConverter.IsLittleEndian)
			{
				// The bytes are reversed on little-endian hosts so that the first byte is most
				// significant. If fewer bytes remain than needed, BitConverter throws
				// ArgumentException.
				bytes = bytes.Reverse();
			}

			return BitConverter.ToUInt16(bytes.ToArray(), 0);
		}

		internal static uint ParseUInt32(this byte[] data, int index)
		{
			var bytes = data.Skip(index).Take(4);

			// Technically we should always get 4 bytes, but just in case
			if (BitConverter.IsLittleEndian)
			{
				bytes = bytes.Reverse();
			}

			return BitConverter.ToUInt32(bytes.ToArray(), 0);
		}

		internal static int ParseInt32(this byte[] data, int index)
		{
			var bytes = data.Skip(index).Take(4);

			// Technically we should always get 4 bytes, but just in case
			if (BitConverter.IsLittleEndian)
			{
				bytes = bytes.Reverse();
			}

			return BitConverter.ToInt32(bytes.ToArray(), 0);
		}

		/// <summary>
		/// Writes big-endian. For example 258 is stored as 0x01 0x02. The index plus the width must
		/// fit inside data, or CopyTo throws.
		/// </summary>
		internal static void SetUInt16(this byte[] data, ushort value, int index)
		{
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
			{
				// Reverse because C# treats each consecutive byte as larger than the last
				bytes = bytes.Reverse().ToArray();
			}

			bytes.CopyTo(data, index);
		}

		internal static void SetUInt32(this byte[] data, uint value, int index)
		{
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
			{
				// Reverse because C# treats each consecutive byte as larger than the last
				bytes = bytes.Reverse().ToArray();
			}

			bytes.CopyTo(data, index);
		}

		internal static void SetInt32(this byte[] data, int value, int index)
		{
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
			{
				// Reverse because C# treats each consecutive byte as larger than the last
				bytes = bytes.Reverse().ToArray();
			}

			bytes.CopyTo(data, index);
		}
	}
}
