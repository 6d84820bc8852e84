/*
 * Converts the supported primitive types, Complex, decimal, char and string, alone or as arrays
 * and ICollection<T> sequences, to byte arrays and back. Fixed-width values are written in the
 * machine's own byte order. They are either copied from memory through a byte pointer into a
 * caller's buffer at an offset, or produced by BitConverter.GetBytes. Sequence encoders lay
 * elements end to end with no count or separator. Char and string elements carry their own
 * one-byte or four-byte length prefix, so a sequence can be walked back. Decoding dispatches on
 * the code TypeCodeTable assigns to typeof(T), and the sequence readers cut the input into
 * per-element slices before handing each one to ReadValue.
 */
using Persistence;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;

namespace Persistence
{
	// Tool class for converting basic types to bytes and back again. Includes Complex and Decimal.
	internal static class BinaryConverter
	{
		// Write to array.

		internal unsafe static void WriteBoolTo(bool value, byte[] buffer, int offset)
		{
			// Reads the single storage byte of the bool through its address, so whatever byte the
			// runtime holds for true is what lands in the buffer.
			byte* bytePointer = (byte*)&value;
			buffer[offset] = bytePointer[0];
		}

		/// <summary>
		/// Like the other pointer writers, this copies the value's bytes in memory order, the same
		/// order BitConverter uses on this machine, so ReadValue's BitConverter calls read it back.
		/// The buffer must have room from offset for all of them, or the indexer throws
		/// IndexOutOfRangeException.
		/// </summary>
		internal unsafe static void WriteInt16To(short value, byte[] buffer, int offset)
		{
			byte* bytePointer = (byte*)&value;
			for (int i = 0; i < 2; i++)
			{
				buffer[i + offset] = bytePointer[i];
			}
		}

		internal unsafe static void WriteUInt16To(ushort value, byte[] buffer, int offset)
		{
			byte* bytePointer = (byte*)&value;
			for (int i = 0; i < 2; i++)
			{
				buffer[i + offset] = bytePointer[i];
			}
		}

		internal unsafe static void WriteInt32To(int value, byte[] buffer, int offset)
		{
			byte* bytePointer = (byte*)&value;
			for (int i = 0; i < 4; i++)
			{
				buffer[i + offset] = bytePointer[i];
			}
		}

		internal unsafe static void WriteUInt32To(uint value, byte[] buffer, int offset)
		{
			byte* bytePointer = (byte*)&value;
			for (int i = 0; i < 4; i++)
			{
				buffer[i + offset] = bytePointer[i];
			}
		}

		internal unsafe static void WriteInt64To(long value, byte[] buffer, int offset)
		{
			byte* bytePointer = (byte*)&value;
			for (int i = 0; i < 8; i++)
			{
				buffer[i + offset] = bytePointer[i];
			}
		}

		internal unsafe static void WriteUInt64To(ulong value, byte[] buffer, int offset)
		{
			byte* bytePointer = (byte*)&value;
			for (int i = 0; i < 8; i++)
			{
				buffer[i + offset] = bytePointer[i];
			}
		}

		internal unsafe static void WriteSingleTo(float value, byte[] buffer, int offset)
		{
			byte* bytePointer = (byte*)&value;
			for (int i = 0; i < 4; i++)
			{
				buffer[i + offset] = bytePointer[i];
			}
		}

		internal unsafe static void WriteDoubleTo(double value, byte[] buffer, int offset)
		{
			byte* bytePointer = (byte*)&value;
			for (int i = 0; i < 8; i++)
			{
				buffer[i + offset] = bytePointer[i];
			}
		}

		internal unsafe static void WriteByteTo(byte value, byte[] buffer, int offset)
		{
			// A byte needs no cast; the one-pass loop keeps the same shape as the wider writers.
			byte* bytePointer = &value;
			for (int i = 0; i < 1; i++)
			{
				buffer[i + offset] = bytePointer[i];
			}
		}

		internal unsafe static void WriteSByteTo(sbyte value, byte[] buffer, int offset)
		{
			// The cast reinterprets the two's-complement bits, so -1 is written as 255; ReadValue
			// casts back to sbyte to undo it.
			byte* bytePointer = (byte*)&value;
			for (int i = 0; i < 1; i++)
			{
				buffer[i + offset] = bytePointer[i];
			}
		}

		internal unsafe static void WriteComplexTo(System.Numerics.Complex value, byte[] buffer, int offset)
		{
			// Copies the struct's 16 bytes as they lie in memory; the sequence encoders below
			// reserve 16 bytes per element for this.
			byte* bytePointer = (byte*)&value;
			for (int i = 0; i < 16; i++)
			{
				buffer[i + offset] = bytePointer[i];
			}
		}

		internal static void WriteDecimalTo(decimal value, byte[] buffer, int offset)
		{
			// The decimal array and collection encoders reserve and advance 16 bytes per call, so
			// they depend on this writing exactly that many.
			DecimalBytes.CopyBytes(value, buffer, offset);
		}

		// Conversion functions

		internal static byte[] BoolToBytes(bool value)
		{
			// Each of these returns a fresh array in machine byte order; a bool gives one byte,
			// matching what BoolArrayToBytes writes per element.
			return BitConverter.GetBytes(value);
		}

		internal static byte[] Int16ToBytes(short value)
		{
			return BitConverter.GetBytes(value);
		}

		internal static byte[] UInt16ToBytes(ushort value)
		{
			return BitConverter.GetBytes(value);
		}

		internal static byte[] Int32ToBytes(int value)
		{
			return BitConverter.GetBytes(value);
		}

		internal static byte[] UInt32ToBytes(uint value)
		{
			return BitConverter.GetBytes(value);
		}

		internal static byte[] Int64ToBytes(long value)
		{
			return BitConverter.GetBytes(value);
		}

		internal static byte[] UInt64ToBytes(ulong value)
		{
			return BitConverter.GetBytes(value);
		}

		internal static byte[] SingleToBytes(float value)
		{
			return BitConverter.GetBytes(value);
		}

		internal static byte[] DoubleToBytes(double value)
		{
			return BitConverter.GetBytes(value);
		}

		internal static byte[] ByteToBytes(byte value)
		{
			return new byte[] { value };
		}

		internal static byte[] SByteToBytes(sbyte value)
		{
			// Same bit reinterpretation as WriteSByteTo: (sbyte)-2 becomes byte 254.
			return new byte[] { (byte)value };
		}

		internal static byte[] DecimalToBytes(decimal value)
		{
			return DecimalBytes.ToBytes(value);
		}

		internal static byte[] CharToBytes(char value)
		{
			// A single UTF-16 char encodes to one to three UTF-8 bytes, so the count fits in the
			// one-byte prefix. Example: 'A' gives [1, 0x41], and 'é' gives [2, 0xC3, 0xA9].
			byte[] str = utf8.GetBytes(value.ToString());
			byte[] arr = new byte[str.Length + 1];
			arr[0] = (byte)str.Length;
			Array.Copy(str, 0, arr, 1, str.Length);
			return arr;
		}

		internal static byte[] StringToBytes(string value)
		{
			byte[] str = utf8.GetBytes(value);
			// The prefix counts encoded bytes, not chars. "hi" becomes four bytes holding 2 in
			// machine order, then 'h' and 'i', six bytes in all.
			byte[] len = BitConverter.GetBytes(str.Length);

			byte[] arr = new byte[len.Length + str.Length];
			Array.Copy(len, 0, arr, 0, len.Length);
			Array.Copy(str, 0, arr, len.Length, str.Length);

			return arr;
		}

		internal static byte[] ComplexToBytes(System.Numerics.Complex value)
		{
			// Real goes in bytes 0 to 7 and imaginary in 8 to 15, the split ReadValue expects for
			// TagComplex.
			byte[] output = new byte[16];
			byte[] realBytes = BitConverter.GetBytes(value.Real), imaginaryBytes = BitConverter.GetBytes(value.Imaginary);
			Array.Copy(realBytes, 0, output, 0, 8);
			Array.Copy(imaginaryBytes, 0, output, 8, 8);
			return output;
		}

		/// <summary>
		/// A default UTF8Encoding, shared by encoding and decoding here; it replaces invalid byte
		/// sequences rather than throwing.
		/// </summary>
		private readonly static UTF8Encoding utf8 = new UTF8Encoding();

		// Arrays

		internal static byte[] BoolArrayToBytes(bool[] values)
		{
			// Each fixed-width encoder sizes the output as element count times width and moves the
			// write index by that width. An empty input gives an empty array.
			byte[] arr = new byte[values.Length];
			int writerIndex = 0;
			foreach (bool elem in values)
			{
				WriteBoolTo(elem, arr, writerIndex);
				writerIndex++;
			}
			return arr;
		}

		internal static byte[] Int16ArrayToBytes(short[] values)
		{
			// Example: { 1, -1 } gives four bytes, the two bytes of 1 at offset 0 and those of -1
			// at offset 2.
			byte[] arr = new byte[values.Length * 2];
			int writerIndex = 0;
			foreach (short elem in values)
			{
				WriteInt16To(elem, arr, writerIndex);
				writerIndex += 2;
			}
			return arr;
		}

		internal static byte[] UInt16ArrayToBytes(ushort[] values)
		{
			byte[] arr = new byte[values.Length * 2];
			int writerIndex = 0;
			foreach (ushort elem in values)
			{
				WriteUInt16To(elem, arr, writerIndex);
				writerIndex += 2;
			}
			return arr;
		}

		internal static byte[] Int32ArrayToBytes(int[] values)
		{
			byte[] arr = new byte[values.Length * 4];
			int writerIndex = 0;
			foreach (int elem in values)
			{
				WriteInt32To(elem, arr, writerIndex);
				writerIndex += 4;
			}
			return arr;
		}

		internal static byte[] UInt32ArrayToBytes(uint[] values)
		{
			byte[] arr = new byte[values.Length * 4];
			int writerIndex = 0;
			foreach (uint elem in values)
			{
				WriteUInt32To(elem, arr, writerIndex);
				writerIndex += 4;
			}
			return arr;
		}

		internal static byte[] Int64ArrayToBytes(long[] values)
		{
			byte[] arr = new byte[values.Length * 8];
			int writerIndex = 0;
			foreach (long elem in values)
			{
				WriteInt64To(elem, arr, writerIndex);
				writerIndex += 8;
			}
			return arr;
		}

		internal static byte[] UInt64ArrayToBytes(ulong[] values)
		{
			byte[] arr = new byte[values.Length * 8];
			int writerIndex = 0;
			foreach (ulong elem in values)
			{
				WriteUInt64To(elem, arr, writerIndex);
				writerIndex += 8;
			}
			return arr;
		}

		internal static byte[] SingleArrayToBytes(float[] values)
		{
			byte[] arr = new byte[values.Length * 4];
			int writerIndex = 0;
			foreach (float elem in values)
			{
				WriteSingleTo(elem, arr, writerIndex);
				writerIndex += 4;
			}
			return arr;
		}

		internal static byte[] DoubleArrayToBytes(double[] values)
		{
			byte[] arr = new byte[values.Length * 8];
			int writerIndex = 0;
			foreach (double elem in values)
			{
				WriteDoubleTo(elem, arr, writerIndex);
				writerIndex += 8;
			}
			return arr;
		}

		internal static byte[] ByteArrayToBytes(byte[] values)
		{
			byte[] arr = new byte[values.Length];
			int writerIndex = 0;
			foreach (byte elem in values)
			{
				WriteByteTo(elem, arr, writerIndex);
				writerIndex++;
			}
			return arr;
		}

		internal static byte[] SByteArrayToBytes(sbyte[] values)
		{
			byte[] arr = new byte[values.Length];
			int writerIndex = 0;
			foreach (sbyte elem in values)
			{
				WriteSByteTo(elem, arr, writerIndex);
				writerIndex++;
			}
			return arr;
		}

		internal static byte[] DecimalArrayToBytes(decimal[] values)
		{
			// Decimal and Complex elements both take 16 bytes each, so three elements fill 48
			// bytes.
			byte[] arr = new byte[values.Length * 16];
			int writerIndex = 0;
			foreach (decimal elem in values)
			{
				WriteDecimalTo(elem, arr, writerIndex);
				writerIndex += 16;
			}
			return arr;
		}

		internal static byte[] ComplexArrayToBytes(System.Numerics.Complex[] values)
		{
			byte[] arr = new byte[values.Length * 16];
			int writerIndex = 0;
			foreach (System.Numerics.Complex elem in values)
			{
				WriteComplexTo(elem, arr, writerIndex);
				writerIndex += 16;
			}
			return arr;
		}

		internal static byte[] CharArrayToBytes(char[] values)
		{
			// Char and string elements vary in length, so they are gathered in a List rather than
			// a presized array. The result is each element's prefix and bytes in turn, readable
			// only by walking the prefixes.
			List<byte> list = new List<byte>();
			for (int i = 0; i < values.Length; i++)
			{
				list.AddRange(CharToBytes(values[i]));
			}
			return list.ToArray();
		}

		internal static byte[] StringArrayToBytes(string[] values)
		{
			List<byte> list = new List<byte>();
			for (int i = 0; i < values.Length; i++)
			{
				list.AddRange(StringToBytes(values[i]));
			}
			return list.ToArray();
		}

		internal static byte[] StructArrayToBytes<T>(T[] values)
			where T : struct, ISerializableValue
		{
			// The element width is taken from the first element's ToBytes, so every element must
			// produce the same length. A later element is copied only up to that length, and a
			// shorter one makes Array.Copy throw.
			if (values.Length > 0)
			{
				byte[] firstArr = values[0].ToBytes();
				byte[] arr = new byte[firstArr.Length * values.Length];
				Array.Copy(firstArr, 0, arr, 0, firstArr.Length);
				for (int i = 1; i < values.Length; i++)
				{
					// Element i starts at i times the width: with 5-byte elements, offsets are 0,
					// 5, 10.
					Array.Copy(values[i].ToBytes(), 0, arr, i * firstArr.Length, firstArr.Length);
				}
				return arr;
			}
			else
			{
				return new byte[0];
			}
		}

		// ICollection<T>

		internal static byte[] BoolCollectionToBytes(ICollection<bool> values)
		{
			// Sized from Count before enumerating, so the collection must not change while it is
			// encoded.
			byte[] arr = new byte[values.Count];
			int writerIndex = 0;
			foreach (bool elem in values)
			{
				WriteBoolTo(elem, arr, writerIndex);
				writerIndex++;
			}
			return arr;
		}

		internal static byte[] Int16CollectionToBytes(ICollection<short> values)
		{
			byte[] arr = new byte[values.Count * 2];
			int writerIndex = 0;
			foreach (short elem in values)
			{
				WriteInt16To(elem, arr, writerIndex);
				writerIndex += 2;
			}
			return arr;
		}

		internal static byte[] UInt16CollectionToBytes(ICollection<ushort> values)
		{
			byte[] arr = new byte[values.Count * 2];
			int writerIndex = 0;
			foreach (ushort elem in values)
			{
				WriteUInt16To(elem, arr, writerIndex);
				writerIndex += 2;
			}
			return arr;
		}

		internal static byte[] Int32CollectionToBytes(ICollection<int> values)
		{
			byte[] arr = new byte[values.Count * 4];
			int writerIndex = 0;
			foreach (int elem in values)
			{
				WriteInt32To(elem, arr, writerIndex);
				writerIndex += 4;
			}
			return arr;
		}

		internal static byte[] UInt32CollectionToBytes(ICollection<uint> values)
		{
			byte[] arr = new byte[values.Count * 4];
			int writerIndex = 0;
			foreach (uint elem in values)
			{
				WriteUInt32To(elem, arr, writerIndex);
				writerIndex += 4;
			}
			return arr;
		}

		internal static byte[] Int64CollectionToBytes(ICollection<long> values)
		{
			byte[] arr = new byte[values.Count * 8];
			int writerIndex = 0;
			foreach (long elem in values)
			{
				WriteInt64To(elem, arr, writerIndex);
				writerIndex += 8;
			}
			return arr;
		}

		internal static byte[] UInt64CollectionToBytes(ICollection<ulong> values)
		{
			byte[] arr = new byte[values.Count * 8];
			int writerIndex = 0;
			foreach (ulong elem in values)
			{
				WriteUInt64To(elem, arr, writerIndex);
				writerIndex += 8;
			}
			return arr;
		}

		internal static byte[] SingleCollectionToBytes(ICollection<float> values)
		{
			byte[] arr = new byte[values.Count * 4];
			int writerIndex = 0;
			foreach (float elem in values)
			{
				WriteSingleTo(elem, arr, writerIndex);
				writerIndex += 4;
			}
			return arr;
		}

		internal static byte[] DoubleCollectionToBytes(ICollection<double> values)
		{
			byte[] arr = new byte[values.Count * 8];
			int writerIndex = 0;
			foreach (double elem in values)
			{
				WriteDoubleTo(elem, arr, writerIndex);
				writerIndex += 8;
			}
			return arr;
		}

		internal static byte[] ByteCollectionToBytes(ICollection<byte> values)
		{
			byte[] arr = new byte[values.Count];
			int writerIndex = 0;
			foreach (byte elem in values)
			{
				WriteByteTo(elem, arr, writerIndex);
				writerIndex++;
			}
			return arr;
		}

		internal static byte[] SByteCollectionToBytes(ICollection<sbyte> values)
		{
			byte[] arr = new byte[values.Count];
			int writerIndex = 0;
			foreach (sbyte elem in values)
			{
				WriteSByteTo(elem, arr, writerIndex);
				writerIndex++;
			}
			return arr;
		}

		internal static byte[] DecimalCollectionToBytes(ICollection<decimal> values)
		{
			byte[] arr = new byte[values.Count * 16];
			int writerIndex = 0;
			foreach (decimal elem in values)
			{
				WriteDecimalTo(elem, arr, writerIndex);
				writerIndex += 16;
			}
			return arr;
		}

		internal static byte[] ComplexCollectionToBytes(ICollection<System.Numerics.Complex> values)
		{
			byte[] arr = new byte[values.Count * 16];
			int writerIndex = 0;
			foreach (System.Numerics.Complex elem in values)
			{
				WriteComplexTo(elem, arr, writerIndex);
				writerIndex += 16;
			}
			return arr;
		}

		internal static byte[] CharCollectionToBytes(ICollection<char> values)
		{
			List<byte> list = new List<byte>();
			foreach (char elem in values)
			{
				list.AddRange(CharToBytes(elem));
			}
			return list.ToArray();
		}

		internal static byte[] StringCollectionToBytes(ICollection<string> values)
		{
			List<byte> list = new List<byte>();
			foreach (string elem in values)
			{
				list.AddRange(StringToBytes(elem));
			}
			return list.ToArray();
		}

		internal static byte[] StructCollectionToBytes<T>(ICollection<T> values) where T : struct, ISerializableValue
		{
			if (values.Count > 0)
			{
				// ICollection has no indexer, so the first element comes from ElementAt; its bytes
				// fix the width for all elements.
				byte[] firstArr = values.ElementAt(0).ToBytes();
				byte[] arr = new byte[firstArr.Length * values.Count];
				int i = 0;
				foreach (T item in values)
				{
					byte[] iArr;
					// The first element's bytes are reused instead of calling ToBytes on it a
					// second time.
					if (i == 0)
					{
						iArr = firstArr;
					}
					else
					{
						iArr = item.ToBytes();
					}
					// Here i is a byte offset, not an element index; it grows by the width each
					// pass.
					Array.Copy(iArr, 0, arr, i, firstArr.Length);
					i += firstArr.Length;
				}
				return arr;
			}
			else
			{
				return new byte[0];
			}
		}

		// Conversion from bytes back to one type or the other

		// One

		internal static T ReadValue<T>(byte[] bytes)
		{
			Type elType = typeof(T);
			// The dictionary indexer throws KeyNotFoundException for a type absent from TypeCodes.
			// Array and collection types are present, but their flagged codes match no case below
			// and reach the default.
			switch (TypeCodeTable.TypeCodes[elType])
			{
				case TypeCodeTable.TagBool:
					// The (T)(object) pair boxes the decoded value and unboxes it as T, which
					// succeeds because the case was picked from T's own code.
					return (T)(object)BitConverter.ToBoolean(bytes, 0);
				case TypeCodeTable.TagInt16:
					return (T)(object)BitConverter.ToInt16(bytes, 0);
				case TypeCodeTable.TagUInt16:
					return (T)(object)BitConverter.ToUInt16(bytes, 0);
				case TypeCodeTable.TagInt32:
					return (T)(object)BitConverter.ToInt32(bytes, 0);
				case TypeCodeTable.TagUInt32:
					return (T)(object)BitConverter.ToUInt32(bytes, 0);
				case TypeCodeTable.TagInt64:
					return (T)(object)BitConverter.ToInt64(bytes, 0);
				case TypeCodeTable.TagUInt64:
					return (T)(object)BitConverter.ToUInt64(bytes, 0);
				case TypeCodeTable.TagSingle:
					return (T)(object)BitConverter.ToSingle(bytes, 0);
				case TypeCodeTable.TagDouble:
					return (T)(object)BitConverter.ToDouble(bytes, 0);
				case TypeCodeTable.TagByte:
					return (T)(object)bytes[0];
				case TypeCodeTable.TagSByte:
					return (T)(object)(sbyte)(bytes[0]);
				case TypeCodeTable.TagDecimal:
					return (T)(object)DecimalBytes.ToDecimal(bytes);
				case TypeCodeTable.TagChar: // Meaning, it's a character.
					// Layout from CharToBytes: one count byte, then that many UTF-8 bytes. Only
					// the first decoded char is returned.
					int strLen = bytes[0];
					byte[] charBytes = new byte[strLen];
					Array.Copy(bytes, 1, charBytes, 0, strLen);
					return (T)(object)utf8.GetString(charBytes).ToCharArray(0, 1)[0];
				case TypeCodeTable.TagString:
					// The first four bytes are the length in machine order; CheckLength rejects a
					// negative or oversized length before any allocation.
					byte[] lengthBytes = new byte[4];
					Array.Copy(bytes, 0, lengthBytes, 0, 4);
					int strLen2 = ReadValue<int>(lengthBytes);
					CheckLength(bytes, 4, strLen2);
					byte[] stringBytes = new byte[strLen2];
					Array.Copy(bytes, 4, stringBytes, 0, strLen2);
					return (T)(object)utf8.GetString(stringBytes);
				case TypeCodeTable.TagComplex:
					byte[] realBytes = new byte[8];
					byte[] imaginaryBytes = new byte[8];
					// This overload copies from index 0, so the first 8 bytes are the real part;
					// the next 8 are the imaginary part.
					Array.Copy(bytes, realBytes, 8);
					Array.Copy(bytes, 8, imaginaryBytes, 0, 8);
					return (T)(object)new System.Numerics.Complex(BitConverter.ToDouble(realBytes, 0), BitConverter.ToDouble(imaginaryBytes, 0));
				default:
					// Reached for flagged array or collection codes and any tag not handled above.
					throw new Exception("Unknown type to be read.");
			}
		}

		// Array

		internal static T[] ReadValues<T>(byte[] bytes, int elementSize)
		{
			List<T> list = new List<T>();
			Type elType = typeof(T);
			// Chars and strings are length-prefixed, so they are sliced by reading each prefix;
			// all other types use the fixed elementSize.
			if (elType == typeof(char))
			{
				int readerIndex = 0;
				while (readerIndex < bytes.Length)
				{
					byte num = bytes[readerIndex];
					// One is added so the slice includes the count byte itself, which ReadValue
					// expects. Example: [1, 0x41, 2, 0xC3, 0xA9] yields slices of 2 and 3 bytes,
					// giving 'A' and 'é'.
					num++;
					byte[] elementBytes = new byte[(int)num];
					Array.Copy(bytes, readerIndex, elementBytes, 0, num);
					list.Add(ReadValue<T>(elementBytes));
					readerIndex += num;
				}
			}
			else if (elType == typeof(string))
			{
				int readerIndex = 0;
				while (readerIndex < bytes.Length)
				{
					byte[] lenByte = new byte[4];
					Array.Copy(bytes, readerIndex, lenByte, 0, 4);
					int strLen = ReadValue<int>(lenByte);
					// Checked before the copy so that a corrupt prefix raises ArgumentException
					// instead of reading past the data.
					CheckLength(bytes, readerIndex + 4, strLen);
					// The slice keeps the four prefix bytes because ReadValue<string> reads its
					// own length from them.
					int num = strLen + 4;
					byte[] elementBytes = new byte[num];
					Array.Copy(bytes, readerIndex, elementBytes, 0, num);
					list.Add(ReadValue<T>(elementBytes));
					readerIndex += num;
				}
			}
			else
			{
				// elementSize must be positive, and bytes.Length must be a multiple of it;
				// otherwise the last Array.Copy throws. For int, elementSize 4 and 12 bytes give
				// three values.
				for (int readerIndex = 0; readerIndex < bytes.Length; readerIndex += elementSize)
				{
					byte[] elementBytes = new byte[elementSize];
					Array.Copy(bytes, readerIndex, elementBytes, 0, elementSize);
					list.Add(ReadValue<T>(elementBytes));
				}
			}
			return list.ToArray();
		}

		// ICollection<T>

		internal static void FillCollection<T>(byte[] bytes, ICollection<T> collection, int elementSize)
		{
			// The caller's collection is emptied first. If decoding throws partway, it holds only
			// the elements added before the failure.
			collection.Clear();
			Type elType = typeof(T);
			if (elType == typeof(char))
			{
				int readerIndex = 0;
				while (readerIndex < bytes.Length)
				{
					byte num = bytes[readerIndex];
					num++;
					byte[] elementBytes = new byte[(int)num];
					Array.Copy(bytes, readerIndex, elementBytes, 0, num);
					collection.Add(ReadValue<T>(elementBytes));
					readerIndex += num;
				}
			}
			else if (elType == typeof(string))
			{
				int readerIndex = 0;
				while (readerIndex < bytes.Length)
				{
					byte[] lenByte = new byte[4];
					Array.Copy(bytes, readerIndex, lenByte, 0, 4);
					int strLen = ReadValue<int>(lenByte);
					CheckLength(bytes, readerIndex + 4, strLen);
					int num = strLen + 4;
					byte[] elementBytes = new byte[num];
					Array.Copy(bytes, readerIndex, elementBytes, 0, num);
					collection.Add(ReadValue<T>(elementBytes));
					readerIndex += num;
				}
			}
			else
			{
				for (int readerIndex = 0; readerIndex < bytes.Length; readerIndex += elementSize)
				{
					byte[] elementBytes = new byte[elementSize];
					Array.Copy(bytes, readerIndex, elementBytes, 0, elementSize);
					collection.Add(ReadValue<T>(elementBytes));
				}
			}
		}

		private static void CheckLength(byte[] bytes, int offset, int length)
		{
			// Comparing against bytes.Length - offset, rather than adding offset and length, keeps
			// a huge prefix from overflowing int and slipping past the check.
			if (length < 0 || length > bytes.Length - offset)
				throw new ArgumentException("Length prefix exceeds the available data.");
		}

		internal static T[] ReadStructArray<T>(byte[] bytes) where T : struct, ISerializableValue
		{
			// A default instance fixes the per-element width, so every encoded element must have
			// the same length as new T().ToBytes().
			T test = new T();
			int bytePerElem = test.ToBytes().Length;
			List<T> list = new List<T>();

			int readerIndex = 0;
			while (readerIndex < bytes.Length)
			{
				byte[] elementBytes = new byte[bytePerElem];
				Array.Copy(bytes, readerIndex, elementBytes, 0, bytePerElem);
				// LoadBytes is called on the same default instance each time; its result is cast
				// to T and stored.
				list.Add((T)test.LoadBytes(elementBytes));
				readerIndex += bytePerElem;
			}

			return list.ToArray();
		}

		internal static void FillStructCollection<T>(byte[] bytes, ICollection<T> collection) where T : struct, ISerializableValue
		{
			// The collection is cleared first, then filled with the same fixed-width slicing used
			// by ReadStructArray.
			collection.Clear();
			T test = new T();
			int bytePerElem = test.ToBytes().Length;

			int readerIndex = 0;
			while (readerIndex < bytes.Length)
			{
				byte[] elementBytes = new byte[bytePerElem];
				Array.Copy(bytes, readerIndex, elementBytes, 0, bytePerElem);
				collection.Add((T)test.LoadBytes(elementBytes));
				readerIndex += bytePerElem;
			}
		}
	}
}
