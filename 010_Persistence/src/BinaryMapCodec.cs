/*
 * Encodes and decodes dictionaries keyed by StorageKey as flat byte streams of key and value
 * entries laid end to end, with no count up front. Each key is written as the length-prefixed
 * UTF-8 string of its GetPath() and read back through StorageKey.Parse. Values are 8-byte longs,
 * length-prefixed strings, or byte blocks. The private readers share a ref long position that each
 * one advances past what it consumed. Reading stops only when the position reaches the end of the
 * data.
 */
using Persistence;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Persistence
{
	internal static class BinaryMapCodec
	{
		private readonly static UTF8Encoding utf8 = new UTF8Encoding();

		// Serialize Dictionary<StorageKey, T>

		internal static Dictionary<StorageKey, byte[]> ReadByteValueMap(byte[] data)
		{
			Dictionary<StorageKey, byte[]> dict = new Dictionary<StorageKey, byte[]>();
			long readerIndex = 0;
			while (readerIndex < data.Length)
			{
				// dict.Add throws ArgumentException if one key appears twice in the data. A
				// truncated last entry throws from Array.Copy or CheckLength.
				StorageKey tag = ReadKey(data, ref readerIndex);
				// Values here use a one-byte length prefix, so each is at most 255 bytes;
				// ReadIntValueMap reads a four-byte prefix instead.
				byte[] val = ReadShortBlock(data, ref readerIndex);
				dict.Add(tag, val);
			}
			return dict;
		}

		internal static Dictionary<StorageKey, byte[]> ReadIntValueMap(byte[] data)
		{
			Dictionary<StorageKey, byte[]> dict = new Dictionary<StorageKey, byte[]>();
			long readerIndex = 0;
			while (readerIndex < data.Length)
			{
				StorageKey tag = ReadKey(data, ref readerIndex);
				byte[] val = ReadBlock(data, ref readerIndex);
				dict.Add(tag, val);
			}
			return dict;
		}

		internal static Dictionary<StorageKey, string> ReadStringMap(byte[] data) {
			Dictionary<StorageKey, string> dict = new Dictionary<StorageKey, string>();
			long readerIndex = 0;
			while (readerIndex < data.Length) {
				StorageKey tag = ReadKey(data, ref readerIndex);
				string val = ReadString(data, ref readerIndex);
				dict.Add(tag, val);
			}
			return dict;
		}

		internal static Dictionary<StorageKey, long> ReadLongMap(byte[] data) {
			Dictionary<StorageKey, long> dict = new Dictionary<StorageKey, long>();
			long readerIndex = 0;
			while (readerIndex < data.Length) {
				StorageKey tag = ReadKey(data, ref readerIndex);
				long val = ReadLong(data, ref readerIndex);
				dict.Add(tag, val);
			}
			return dict;
		}

		internal static List<byte> WriteByteValueMap(Dictionary<StorageKey, byte[]> map)
		{
			List<byte> bytes = new List<byte>();
			foreach (KeyValuePair<StorageKey, byte[]> part in map)
			{
				bytes.AddRange(BinaryConverter.StringToBytes(part.Key.GetPath()).ToList());
				// The value bytes are appended unchanged; no length prefix is added here.
				bytes.AddRange(part.Value);
			}
			return bytes;
		}

		internal static List<byte> WriteLongMap(Dictionary<StorageKey, long> map)
		{
			List<byte> bytes = new List<byte>();
			foreach (KeyValuePair<StorageKey, long> part in map)
			{
				bytes.AddRange(BinaryConverter.StringToBytes(part.Key.GetPath()).ToList());
				// Eight bytes in machine order, matching ReadLong.
				bytes.AddRange(BinaryConverter.Int64ToBytes(part.Value).ToList());
			}
			return bytes;
		}

		internal static List<byte> WriteStringMap(Dictionary<StorageKey, string> map) {
			List<byte> bytes = new List<byte>();
			foreach (KeyValuePair<StorageKey, string> part in map) {
				bytes.AddRange(BinaryConverter.StringToBytes(part.Key.GetPath()).ToList());
				bytes.AddRange(BinaryConverter.StringToBytes(part.Value).ToList());
			}
			return bytes;
		}

		private static string ReadString(byte[] data, ref long position)
		{
			byte[] lenByte = new byte[4];
			// Array.Copy takes int, so position is cast. CheckLength takes long, so position + 4
			// cannot overflow there.
			Array.Copy(data, (int)position, lenByte, 0, 4);
			int strLen = BinaryConverter.ReadValue<int>(lenByte);
			// A corrupt negative or oversized length raises ArgumentException before the
			// allocation below.
			CheckLength(data, position + 4, strLen);
			byte[] bytes = new byte[strLen];
			position += 4;
			Array.Copy(data, (int)position, bytes, 0, strLen);
			position += strLen;
			return utf8.GetString(bytes);
		}

		private static StorageKey ReadKey(byte[] data, ref long position)
		{
			return StorageKey.Parse(ReadString(data, ref position));
		}

		// Reads a block prefixed by a one-byte length.
		private static byte[] ReadShortBlock(byte[] data, ref long position) {
			// Example: at position 10 with data[10] = 3, bytes 11 to 13 are returned and position
			// becomes 14.
			byte size = data[(int)position];
			position += 1;
			CheckLength(data, position, size);
			byte[] bytes = new byte[(int)size];
			Array.Copy(data, (int)position, bytes, 0, size);
			position += size;
			return bytes;
		}

		private static byte[] ReadBlock(byte[] data, ref long position)
		{
			byte[] sizeB4 = new byte[4];
			Array.Copy(data, (int)position, sizeB4, 0, 4);
			int size = BinaryConverter.ReadValue<int>(sizeB4);
			position += 4;
			CheckLength(data, position, size);
			byte[] bytes = new byte[size];
			Array.Copy(data, (int)position, bytes, 0, size);
			position += size;
			return bytes;
		}

		private static void CheckLength(byte[] data, long position, long length)
		{
			// Subtracting from data.Length, rather than adding position to length, keeps the
			// comparison free of overflow.
			if (length < 0 || length > data.Length - position)
				throw new ArgumentException("Length prefix exceeds the available data.");
		}

		private static long ReadLong(byte[] data, ref long position) {
			byte[] bytes = new byte[8];
			Array.Copy(data, (int)position, bytes, 0, 8);
			position += 8;
			return BinaryConverter.ReadValue<long>(bytes);
		}
	}
}
