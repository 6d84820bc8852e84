/*
 * Assigns each supported element type a one-byte tag. It builds once, in the static constructor, a
 * dictionary from Type to the byte code stored with data. An array type gets its element tag OR'd
 * with ArrayFlag, and an ICollection<T> type gets it OR'd with CollectionFlag.
 * BinaryConverter.ReadValue looks up typeof(T) in TypeCodes to choose how to decode.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

namespace Persistence
{
	// Type identifiers used when storing basic types as bytes.
	internal static class TypeCodeTable
	{
		internal const byte TagBool = 0;
		internal const byte TagSByte = 1;
		internal const byte TagByte = 2;
		internal const byte TagInt16 = 3;
		internal const byte TagUInt16 = 4;
		internal const byte TagInt32 = 5;
		internal const byte TagUInt32 = 6;
		internal const byte TagInt64 = 7;
		internal const byte TagUInt64 = 8;
		internal const byte TagSingle = 9;
		internal const byte TagDouble = 10;
		internal const byte TagDecimal = 11;
		internal const byte TagChar = 12;
		internal const byte TagString = 13;
		internal const byte TagComplex = 14;
		/// <summary>
		/// Both flags lie above every base tag, which ends at 14, so the base tag stays in the low
		/// five bits. Example: int[] is 32 | 5 = 37, and 37 &amp; 31 = 5; ICollection&lt;string&gt;
		/// is 64 | 13 = 77.
		/// </summary>
		internal const byte ArrayFlag = 32;
		internal const byte CollectionFlag = 64;

		static TypeCodeTable()
		{
			// The static constructor fills the table before TypeCodes is first read, so lookups
			// never see it empty.
			BuildTable();
		}

		// Hold type identifiers. The type byte is stored to disk,
		// so changing these values makes existing data unreadable.

		private static Dictionary<Type, byte> typeCodes;
		/// <summary>
		/// Returns the dictionary field itself, so a change made through it affects every later
		/// lookup.
		/// </summary>
		internal static Dictionary<Type, byte> TypeCodes { get { return typeCodes; } }

		private static void BuildTable()
		{
			typeCodes = new Dictionary<Type, byte>();

			typeCodes[typeof(bool)] = TagBool;
			// TagBool is 0, so bool[] gets plain 32 and ICollection<bool> plain 64; a bare flag
			// value means bool.
			typeCodes[typeof(bool[])] = ArrayFlag;
			// Keys are exact types, so typeof(List<bool>) finds no entry; only the
			// ICollection<bool> interface type itself is present.
			typeCodes[typeof(System.Collections.Generic.ICollection<bool>)] = CollectionFlag;

			typeCodes[typeof(sbyte)] = TagSByte;
			typeCodes[typeof(sbyte[])] = ArrayFlag | TagSByte;
			typeCodes[typeof(System.Collections.Generic.ICollection<sbyte>)] = CollectionFlag | TagSByte;

			typeCodes[typeof(byte)] = TagByte;
			typeCodes[typeof(byte[])] = ArrayFlag | TagByte;
			typeCodes[typeof(System.Collections.Generic.ICollection<byte>)] = CollectionFlag | TagByte;

			typeCodes[typeof(short)] = TagInt16;
			typeCodes[typeof(short[])] = ArrayFlag | TagInt16;
			typeCodes[typeof(System.Collections.Generic.ICollection<short>)] = CollectionFlag | TagInt16;

			typeCodes[typeof(ushort)] = TagUInt16;
			typeCodes[typeof(ushort[])] = ArrayFlag | TagUInt16;
			typeCodes[typeof(System.Collections.Generic.ICollection<ushort>)] = CollectionFlag | TagUInt16;

			typeCodes[typeof(int)] = TagInt32;
			typeCodes[typeof(int[])] = ArrayFlag | TagInt32;
			typeCodes[typeof(System.Collections.Generic.ICollection<int>)] = CollectionFlag | TagInt32;

			typeCodes[typeof(uint)] = TagUInt32;
			typeCodes[typeof(uint[])] = ArrayFlag | TagUInt32;
			typeCodes[typeof(System.Collections.Generic.ICollection<uint>)] = CollectionFlag | TagUInt32;

			typeCodes[typeof(long)] = TagInt64;
			typeCodes[typeof(long[])] = ArrayFlag | TagInt64;
			typeCodes[typeof(System.Collections.Generic.ICollection<long>)] = CollectionFlag | TagInt64;

			typeCodes[typeof(ulong)] = TagUInt64;
			typeCodes[typeof(ulong[])] = ArrayFlag | TagUInt64;
			typeCodes[typeof(System.Collections.Generic.ICollection<ulong>)] = CollectionFlag | TagUInt64;

			typeCodes[typeof(float)] = TagSingle;
			typeCodes[typeof(float[])] = ArrayFlag | TagSingle;
			typeCodes[typeof(System.Collections.Generic.ICollection<float>)] = CollectionFlag | TagSingle;

			typeCodes[typeof(double)] = TagDouble;
			typeCodes[typeof(double[])] = ArrayFlag | TagDouble;
			typeCodes[typeof(System.Collections.Generic.ICollection<double>)] = CollectionFlag | TagDouble;

			typeCodes[typeof(decimal)] = TagDecimal;
			typeCodes[typeof(decimal[])] = ArrayFlag | TagDecimal;
			typeCodes[typeof(System.Collections.Generic.ICollection<decimal>)] = CollectionFlag | TagDecimal;

			typeCodes[typeof(char)] = TagChar;
			typeCodes[typeof(char[])] = ArrayFlag | TagChar;
			typeCodes[typeof(System.Collections.Generic.ICollection<char>)] = CollectionFlag | TagChar;

			typeCodes[typeof(string)] = TagString;
			typeCodes[typeof(string[])] = ArrayFlag | TagString;
			typeCodes[typeof(System.Collections.Generic.ICollection<string>)] = CollectionFlag | TagString;

			typeCodes[typeof(Complex)] = TagComplex;
			typeCodes[typeof(Complex[])] = ArrayFlag | TagComplex;
			typeCodes[typeof(System.Collections.Generic.ICollection<Complex>)] = CollectionFlag | TagComplex;
		}
	}
}
