/*
 * A key-value store that splits its data between an in-memory SerializedDataBuffer and a
 * BinaryArchive. Single values, strings, Complex values, single structs, null-array markers and
 * per-key metadata go to the buffer, while non-null arrays and collections are written straight to
 * the archive. Reads of arrays and collections look in the archive first, then fall back to a
 * buffer null marker or to the caller's defaults. In Inline mode the constructor loads the buffer
 * from the archive's root data. Flush hands the buffer's bytes back through Finish, while Close
 * only closes the archive, so buffered entries persist only if Flush runs before Close.
 */
using System;
using System.Numerics;
using System.Collections;
using System.Collections.Generic;

namespace Persistence {
	/// <summary>
	/// Implements each read and write overload of ValueCodecBase by sending a key either to the
	/// buffer or to the archive. The array readers throw when an array key has a non-null buffer
	/// entry, so an array and a scalar should not share a key.
	/// </summary>
	public class ArchiveStore : ValueCodecBase {

		/// <summary>
		/// Holds array and collection payloads, which are written and read by key directly. It also
		/// supplies the root data that seeds the buffer in Inline mode and receives the buffer's
		/// bytes on Flush.
		/// </summary>
		private BinaryArchive archive;

		/// <summary>
		/// Holds scalar values, null markers and metadata; its contents reach the archive only as
		/// the single byte block passed to Finish.
		/// </summary>
		private SerializedDataBuffer buffer;

		/// <summary>
		/// The buffer is created before the archive so it exists in both modes; path, mode and flag
		/// pass to the archive unchanged.
		/// </summary>
		public ArchiveStore(string path, StorageMode mode, bool flag): base() {
			this.buffer = new SerializedDataBuffer();
			this.archive = new BinaryArchive(path, mode, flag);
			// Only Inline mode reads existing root data into the buffer. In Referenced mode the
			// buffer starts empty, so scalar reads get their defaults until values are written in
			// this session.
			if (mode == StorageMode.Inline) {
				this.buffer.FromBytes(this.archive.GetRootData());
				return;
			}
			return;
		}

		/// <summary>
		/// Serializes the whole buffer in one call, so any scalar or metadata change made after the
		/// last Flush is not in the archive.
		/// </summary>
		public void Flush() {
			this.archive.Finish(this.buffer.ToBytes());
		}

		/// <summary>
		/// Leaves the buffer untouched, so call Flush first to keep buffered entries.
		/// </summary>
		public void Close() {
			this.archive.Close();
		}

		/// <summary>
		/// A single struct is kept in the buffer like a scalar, while struct arrays and collections
		/// further down go to the archive.
		/// </summary>
		public override void WriteSerializable2<T>(StorageKey key, T value) {
			this.buffer.SetStruct<T>(key, value);
		}

		/// <summary>
		/// Scalar reads consult only the buffer, never the archive, so a key that holds only an
		/// array or a collection is not seen here; defaultValue is handed to the buffer's typed
		/// lookup for the absent case.
		/// </summary>
		public override void ExchangePrimitive(StorageKey key, out bool result, bool defaultValue) {
			result = this.buffer.GetValue<bool>(key, defaultValue);
		}

		public override void ExchangePrimitive(StorageKey key, out byte result, byte defaultValue) {
			result = this.buffer.GetValue<byte>(key, defaultValue);
		}

		public override void ExchangePrimitive(StorageKey key, out sbyte result, sbyte defaultValue) {
			result = this.buffer.GetValue<sbyte>(key, defaultValue);
		}

		public override void ExchangePrimitive(StorageKey key, out short result, short defaultValue) {
			result = this.buffer.GetValue<short>(key, defaultValue);
		}

		public override void ExchangePrimitive(StorageKey key, out ushort result, ushort defaultValue) {
			result = this.buffer.GetValue<ushort>(key, defaultValue);
		}

		public override void ExchangePrimitive(StorageKey key, out int result, int defaultValue) {
			result = this.buffer.GetValue<int>(key, defaultValue);
		}

		public override void ExchangePrimitive(StorageKey key, out uint result, uint defaultValue) {
			result = this.buffer.GetValue<uint>(key, defaultValue);
		}

		public override void ExchangePrimitive(StorageKey key, out long result, long defaultValue) {
			result = this.buffer.GetValue<long>(key, defaultValue);
		}

		public override void ExchangePrimitive(StorageKey key, out ulong result, ulong defaultValue) {
			result = this.buffer.GetValue<ulong>(key, defaultValue);
		}

		public override void ExchangePrimitive(StorageKey key, out float result, float defaultValue) {
			result = this.buffer.GetValue<float>(key, defaultValue);
		}

		public override void ExchangePrimitive(StorageKey key, out double result, double defaultValue) {
			result = this.buffer.GetValue<double>(key, defaultValue);
		}

		public override void ExchangePrimitive(StorageKey key, out Complex result, Complex defaultValue) {
			result = this.buffer.GetValue<Complex>(key, defaultValue);
		}

		public override void ExchangePrimitive(StorageKey key, out decimal result, decimal defaultValue) {
			result = this.buffer.GetValue<decimal>(key, defaultValue);
		}

		public override void ExchangePrimitive(StorageKey key, out char result, char defaultValue) {
			result = this.buffer.GetValue<char>(key, defaultValue);
		}

		/// <summary>
		/// Strings count as scalars here and go through the buffer, while string arrays and string
		/// collections go through the archive.
		/// </summary>
		public override void ExchangePrimitive(StorageKey key, out string result, string defaultValue) {
			result = this.buffer.GetValue<string>(key, defaultValue);
		}

		/// <summary>
		/// A null array becomes a null marker in the buffer rather than an archive entry, so the
		/// matching read can return null instead of the default. A non-null array, including an
		/// empty one, is written to the archive.
		/// </summary>
		public override void WriteSerializable2<T>(StorageKey key, T[] value) {
			if (value == null) {
				this.buffer.SetNull(key);
				return;
			}
			this.archive.WriteStructArray<T>(key, value);
		}

		/// <summary>
		/// Collections, unlike arrays, get no null marker, so a null collection is rejected with an
		/// exception before anything is written.
		/// </summary>
		public override void WriteSerializable2<T>(StorageKey key, ICollection<T> value) {
			if (value == null) {
				throw new Exception("A collection to be saved must not be null.");
			}
			this.archive.WriteStructCollection<T>(key, value);
		}

		/// <summary>
		/// The typed groups below repeat one pattern per element type: a scalar goes to the buffer
		/// setter, an array goes to the archive or becomes a null marker, and a collection goes to
		/// the archive or throws on null.
		/// </summary>
		public override void WriteValue(StorageKey key, bool value) {
			this.buffer.SetBool(key, value);
		}

		public override void WriteValue(StorageKey key, bool[] value) {
			if (value == null) {
				this.buffer.SetNull(key);
				return;
			}
			this.archive.WriteBoolArray(key, value);
		}

		public override void WriteValue(StorageKey key, ICollection<bool> value) {
			if (value == null) {
				throw new Exception("A collection to be saved must not be null.");
			}
			this.archive.WriteBoolCollection(key, value);
		}

		public override void WriteValue(StorageKey key, short value) {
			this.buffer.SetShort(key, value);
		}

		public override void WriteValue(StorageKey key, short[] value) {
			if (value == null) {
				this.buffer.SetNull(key);
				return;
			}
			this.archive.WriteShortArray(key, value);
		}

		public override void WriteValue(StorageKey key, ICollection<short> value) {
			if (value == null) {
				throw new Exception("A collection to be saved must not be null.");
			}
			this.archive.WriteShortCollection(key, value);
		}

		public override void WriteValue(StorageKey key, ushort value) {
			this.buffer.SetUShort(key, value);
		}

		public override void WriteValue(StorageKey key, ushort[] value) {
			if (value == null) {
				this.buffer.SetNull(key);
				return;
			}
			this.archive.WriteUShortArray(key, value);
		}

		public override void WriteValue(StorageKey key, ICollection<ushort> value) {
			if (value == null) {
				throw new Exception("A collection to be saved must not be null.");
			}
			this.archive.WriteUShortCollection(key, value);
		}

		public override void WriteValue(StorageKey key, int value) {
			this.buffer.SetInt(key, value);
		}

		public override void WriteValue(StorageKey key, int[] value) {
			if (value == null) {
				this.buffer.SetNull(key);
				return;
			}
			this.archive.WriteIntArray(key, value);
		}

		public override void WriteValue(StorageKey key, ICollection<int> value) {
			if (value == null) {
				throw new Exception("A collection to be saved must not be null.");
			}
			this.archive.WriteIntCollection(key, value);
		}

		public override void WriteValue(StorageKey key, uint value) {
			this.buffer.SetUInt(key, value);
		}

		public override void WriteValue(StorageKey key, uint[] value) {
			if (value == null) {
				this.buffer.SetNull(key);
				return;
			}
			this.archive.WriteUIntArray(key, value);
		}

		public override void WriteValue(StorageKey key, ICollection<uint> value) {
			if (value == null) {
				throw new Exception("A collection to be saved must not be null.");
			}
			this.archive.WriteUIntCollection(key, value);
		}

		public override void WriteValue(StorageKey key, long value) {
			this.buffer.SetLong(key, value);
		}

		public override void WriteValue(StorageKey key, long[] value) {
			if (value == null) {
				this.buffer.SetNull(key);
				return;
			}
			this.archive.WriteLongArray(key, value);
		}

		public override void WriteValue(StorageKey key, ICollection<long> value) {
			if (value == null) {
				throw new Exception("A collection to be saved must not be null.");
			}
			this.archive.WriteLongCollection(key, value);
		}

		public override void WriteValue(StorageKey key, ulong value) {
			this.buffer.SetULong(key, value);
		}

		public override void WriteValue(StorageKey key, ulong[] value) {
			if (value == null) {
				this.buffer.SetNull(key);
				return;
			}
			this.archive.WriteULongArray(key, value);
		}

		public override void WriteValue(StorageKey key, ICollection<ulong> value) {
			if (value == null) {
				throw new Exception("A collection to be saved must not be null.");
			}
			this.archive.WriteULongCollection(key, value);
		}

		public override void WriteValue(StorageKey key, float value) {
			this.buffer.SetFloat(key, value);
		}

		public override void WriteValue(StorageKey key, float[] value) {
			if (value == null) {
				this.buffer.SetNull(key);
				return;
			}
			this.archive.WriteFloatArray(key, value);
		}

		public override void WriteValue(StorageKey key, ICollection<float> value) {
			if (value == null) {
				throw new Exception("A collection to be saved must not be null.");
			}
			this.archive.WriteFloatCollection(key, value);
		}

		public override void WriteValue(StorageKey key, double value) {
			this.buffer.SetDouble(key, value);
		}

		public override void WriteValue(StorageKey key, double[] value) {
			if (value == null) {
				this.buffer.SetNull(key);
				return;
			}
			this.archive.WriteDoubleArray(key, value);
		}

		public override void WriteValue(StorageKey key, ICollection<double> value) {
			if (value == null) {
				throw new Exception("A collection to be saved must not be null.");
			}
			this.archive.WriteDoubleCollection(key, value);
		}

		public override void WriteValue(StorageKey key, byte value) {
			this.buffer.SetByte(key, value);
		}

		public override void WriteValue(StorageKey key, byte[] value) {
			if (value == null) {
				this.buffer.SetNull(key);
				return;
			}
			this.archive.WriteByteArray(key, value);
		}

		public override void WriteValue(StorageKey key, ICollection<byte> value) {
			if (value == null) {
				throw new Exception("A collection to be saved must not be null.");
			}
			this.archive.WriteByteCollection(key, value);
		}

		public override void WriteValue(StorageKey key, sbyte value) {
			this.buffer.SetSByte(key, value);
		}

		public override void WriteValue(StorageKey key, sbyte[] value) {
			if (value == null) {
				this.buffer.SetNull(key);
				return;
			}
			this.archive.WriteSByteArray(key, value);
		}

		public override void WriteValue(StorageKey key, ICollection<sbyte> value) {
			if (value == null) {
				throw new Exception("A collection to be saved must not be null.");
			}
			this.archive.WriteSByteCollection(key, value);
		}

		public override void WriteValue(StorageKey key, decimal value) {
			this.buffer.SetDecimal(key, value);
		}

		public override void WriteValue(StorageKey key, decimal[] value) {
			if (value == null) {
				this.buffer.SetNull(key);
				return;
			}
			this.archive.WriteDecimalArray(key, value);
		}

		public override void WriteValue(StorageKey key, ICollection<decimal> value) {
			if (value == null) {
				throw new Exception("A collection to be saved must not be null.");
			}
			this.archive.WriteDecimalCollection(key, value);
		}

		public override void WriteValue(StorageKey key, char value) {
			this.buffer.SetChar(key, value);
		}

		public override void WriteValue(StorageKey key, char[] value) {
			if (value == null) {
				this.buffer.SetNull(key);
				return;
			}
			this.archive.WriteCharArray(key, value);
		}

		public override void WriteValue(StorageKey key, ICollection<char> value) {
			if (value == null) {
				throw new Exception("A collection to be saved must not be null.");
			}
			this.archive.WriteCharCollection(key, value);
		}

		/// <summary>
		/// A null string is passed to SetString as it is; only arrays get the separate SetNull
		/// path.
		/// </summary>
		public override void WriteValue(StorageKey key, string value) {
			this.buffer.SetString(key, value);
		}

		public override void WriteValue(StorageKey key, string[] value) {
			if (value == null) {
				this.buffer.SetNull(key);
				return;
			}
			this.archive.WriteStringArray(key, value);
		}

		public override void WriteValue(StorageKey key, ICollection<string> value) {
			if (value == null) {
				throw new Exception("A collection to be saved must not be null.");
			}
			this.archive.WriteStringCollection(key, value);
		}

		/// <summary>
		/// A single Complex goes to the buffer, while Complex arrays and collections go to the
		/// archive.
		/// </summary>
		public override void WriteValue(StorageKey key, Complex value) {
			this.buffer.SetComplex(key, value);
		}

		public override void WriteValue(StorageKey key, Complex[] value) {
			if (value == null) {
				this.buffer.SetNull(key);
				return;
			}
			this.archive.WriteComplexArray(key, value);
		}

		public override void WriteValue(StorageKey key, ICollection<Complex> value) {
			if (value == null) {
				throw new Exception("A collection to be saved must not be null.");
			}
			this.archive.WriteComplexCollection(key, value);
		}

		/// <summary>
		/// Mirrors the single-value WriteSerializable2 by reading the struct back from the buffer.
		/// </summary>
		public override void ExchangeSerializable2<T>(StorageKey key, out T result, T defaultValue) {
			this.buffer.GetStruct<T>(key, out result, defaultValue);
		}

		/// <summary>
		/// An archive entry wins, so an older null marker under the same key is ignored once the
		/// archive holds data. With no entry anywhere, defaultValue is returned; a buffer null
		/// marker yields null.
		/// </summary>
		public override void ExchangeSerializable2<T>(StorageKey key, out T[] result, T[] defaultValue) {
			if (this.archive.Contains(key)) {
				result = this.archive.ReadStructArray<T>(key);
				return;
			}
			if (!this.buffer.HasValue(key)) {
				result = defaultValue;
				return;
			}
			if (this.buffer.IsNull(key)) {
				result = null;
				return;
			}
			// Reached when the buffer holds something other than a null marker under this key, for
			// example a single struct written under the same key as the array.
			throw new Exception("Struct array entry in memory dictionary which does not refer to null. This should not happen...");
		}

		/// <summary>
		/// With no archive entry the target is refilled from defaultValues, so its earlier contents
		/// are lost and defaultValues must not be null. Null markers are not checked here because
		/// collection writes never create them.
		/// </summary>
		public override void ExchangeSerializable<T>(StorageKey key, ICollection<T> target, ICollection<T> defaultValues) {
			if (this.archive.Contains(key)) {
				this.archive.ReadStructCollection<T>(key, target);
				return;
			}
			// Clear runs before the copy, so passing the same instance as both target and
			// defaultValues leaves it empty.
			target.Clear();
			foreach (T item in defaultValues) {
				target.Add(item);
			}
		}

		/// <summary>
		/// Follows the same order as the struct array read, but the null check goes through
		/// IsLocked, which forwards to the buffer's IsNull.
		/// </summary>
		public override void ExchangePrimitive(StorageKey key, out bool[] result, bool[] defaultValue) {
			if (this.archive.Contains(key)) {
				// The second argument follows the element's byte width: 1 here for bool, 2 for
				// short and ushort, 4 for int, uint and float, 8 for long, ulong and double, and
				// 16 for decimal and Complex.
				result = this.archive.ReadArray<bool>(key, 1);
				return;
			}
			if (!this.buffer.HasValue(key)) {
				result = defaultValue;
				return;
			}
			// Example: after WriteValue(key, (bool[])null) the archive has no entry and the buffer
			// holds a null marker, so this branch returns null. After WriteValue(key, true) the
			// buffer holds a non-null bool, and the read throws below.
			if (this.IsLocked(key)) {
				result = null;
				return;
			}
			throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
		}

		/// <summary>
		/// Fills the caller's collection through ReadIntoCollection with the same width as the
		/// array reader, 1 for bool.
		/// </summary>
		public override void ExchangePrimitive(StorageKey key, ICollection<bool> target, ICollection<bool> defaultValues) {
			if (this.archive.Contains(key)) {
				this.archive.ReadIntoCollection<bool>(key, target, 1);
				return;
			}
			target.Clear();
			foreach (bool item in defaultValues) {
				target.Add(item);
			}
		}

		/// <summary>
		/// short and ushort both pass width 2 to the archive readers.
		/// </summary>
		public override void ExchangePrimitive(StorageKey key, out short[] result, short[] defaultValue) {
			if (this.archive.Contains(key)) {
				result = this.archive.ReadArray<short>(key, 2);
				return;
			}
			if (!this.buffer.HasValue(key)) {
				result = defaultValue;
				return;
			}
			if (this.IsLocked(key)) {
				result = null;
				return;
			}
			throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
		}

		public override void ExchangePrimitive(StorageKey key, ICollection<short> target, ICollection<short> defaultValues) {
			if (this.archive.Contains(key)) {
				this.archive.ReadIntoCollection<short>(key, target, 2);
				return;
			}
			target.Clear();
			foreach (short item in defaultValues) {
				target.Add(item);
			}
		}

		public override void ExchangePrimitive(StorageKey key, out ushort[] result, ushort[] defaultValue) {
			if (this.archive.Contains(key)) {
				result = this.archive.ReadArray<ushort>(key, 2);
				return;
			}
			if (!this.buffer.HasValue(key)) {
				result = defaultValue;
				return;
			}
			if (this.IsLocked(key)) {
				result = null;
				return;
			}
			throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
		}

		public override void ExchangePrimitive(StorageKey key, ICollection<ushort> target, ICollection<ushort> defaultValues) {
			if (this.archive.Contains(key)) {
				this.archive.ReadIntoCollection<ushort>(key, target, 2);
				return;
			}
			target.Clear();
			foreach (ushort item in defaultValues) {
				target.Add(item);
			}
		}

		public override void ExchangePrimitive(StorageKey key, out int[] result, int[] defaultValue) {
			if (this.archive.Contains(key)) {
				// Example: an int[] of three elements written with WriteIntArray is found by
				// Contains and read back with width 4. A key found in neither store yields
				// defaultValue as given, even when that default is null.
				result = this.archive.ReadArray<int>(key, 4);
				return;
			}
			if (!this.buffer.HasValue(key)) {
				result = defaultValue;
				return;
			}
			if (this.IsLocked(key)) {
				result = null;
				return;
			}
			throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
		}

		public override void ExchangePrimitive(StorageKey key, ICollection<int> target, ICollection<int> defaultValues) {
			if (this.archive.Contains(key)) {
				this.archive.ReadIntoCollection<int>(key, target, 4);
				return;
			}
			target.Clear();
			foreach (int item in defaultValues) {
				target.Add(item);
			}
		}

		public override void ExchangePrimitive(StorageKey key, out uint[] result, uint[] defaultValue) {
			if (this.archive.Contains(key)) {
				result = this.archive.ReadArray<uint>(key, 4);
				return;
			}
			if (!this.buffer.HasValue(key)) {
				result = defaultValue;
				return;
			}
			if (this.IsLocked(key)) {
				result = null;
				return;
			}
			throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
		}

		public override void ExchangePrimitive(StorageKey key, ICollection<uint> target, ICollection<uint> defaultValues) {
			if (this.archive.Contains(key)) {
				this.archive.ReadIntoCollection<uint>(key, target, 4);
				return;
			}
			target.Clear();
			foreach (uint item in defaultValues) {
				target.Add(item);
			}
		}

		public override void ExchangePrimitive(StorageKey key, out long[] result, long[] defaultValue) {
			if (this.archive.Contains(key)) {
				result = this.archive.ReadArray<long>(key, 8);
				return;
			}
			if (!this.buffer.HasValue(key)) {
				result = defaultValue;
				return;
			}
			if (this.IsLocked(key)) {
				result = null;
				return;
			}
			throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
		}

		public override void ExchangePrimitive(StorageKey key, ICollection<long> target, ICollection<long> defaultValues) {
			if (this.archive.Contains(key)) {
				this.archive.ReadIntoCollection<long>(key, target, 8);
				return;
			}
			target.Clear();
			foreach (long item in defaultValues) {
				target.Add(item);
			}
		}

		public override void ExchangePrimitive(StorageKey key, out ulong[] result, ulong[] defaultValue) {
			if (this.archive.Contains(key)) {
				result = this.archive.ReadArray<ulong>(key, 8);
				return;
			}
			if (!this.buffer.HasValue(key)) {
				result = defaultValue;
				return;
			}
			if (this.IsLocked(key)) {
				result = null;
				return;
			}
			throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
		}

		public override void ExchangePrimitive(StorageKey key, ICollection<ulong> target, ICollection<ulong> defaultValues) {
			if (this.archive.Contains(key)) {
				this.archive.ReadIntoCollection<ulong>(key, target, 8);
				return;
			}
			target.Clear();
			foreach (ulong item in defaultValues) {
				target.Add(item);
			}
		}

		/// <summary>
		/// float shares width 4 with int and uint.
		/// </summary>
		public override void ExchangePrimitive(StorageKey key, out float[] result, float[] defaultValue) {
			if (this.archive.Contains(key)) {
				result = this.archive.ReadArray<float>(key, 4);
				return;
			}
			if (!this.buffer.HasValue(key)) {
				result = defaultValue;
				return;
			}
			if (this.IsLocked(key)) {
				result = null;
				return;
			}
			throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
		}

		public override void ExchangePrimitive(StorageKey key, ICollection<float> target, ICollection<float> defaultValues) {
			if (this.archive.Contains(key)) {
				this.archive.ReadIntoCollection<float>(key, target, 4);
				return;
			}
			target.Clear();
			foreach (float item in defaultValues) {
				target.Add(item);
			}
		}

		/// <summary>
		/// double shares width 8 with long and ulong.
		/// </summary>
		public override void ExchangePrimitive(StorageKey key, out double[] result, double[] defaultValue) {
			if (this.archive.Contains(key)) {
				result = this.archive.ReadArray<double>(key, 8);
				return;
			}
			if (!this.buffer.HasValue(key)) {
				result = defaultValue;
				return;
			}
			if (this.IsLocked(key)) {
				result = null;
				return;
			}
			throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
		}

		public override void ExchangePrimitive(StorageKey key, ICollection<double> target, ICollection<double> defaultValues) {
			if (this.archive.Contains(key)) {
				this.archive.ReadIntoCollection<double>(key, target, 8);
				return;
			}
			target.Clear();
			foreach (double item in defaultValues) {
				target.Add(item);
			}
		}

		public override void ExchangePrimitive(StorageKey key, out byte[] result, byte[] defaultValue) {
			if (this.archive.Contains(key)) {
				result = this.archive.ReadArray<byte>(key, 1);
				return;
			}
			if (!this.buffer.HasValue(key)) {
				result = defaultValue;
				return;
			}
			if (this.IsLocked(key)) {
				result = null;
				return;
			}
			throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
		}

		public override void ExchangePrimitive(StorageKey key, ICollection<byte> target, ICollection<byte> defaultValues) {
			if (this.archive.Contains(key)) {
				this.archive.ReadIntoCollection<byte>(key, target, 1);
				return;
			}
			target.Clear();
			foreach (byte item in defaultValues) {
				target.Add(item);
			}
		}

		public override void ExchangePrimitive(StorageKey key, out sbyte[] result, sbyte[] defaultValue) {
			if (this.archive.Contains(key)) {
				result = this.archive.ReadArray<sbyte>(key, 1);
				return;
			}
			if (!this.buffer.HasValue(key)) {
				result = defaultValue;
				return;
			}
			if (this.IsLocked(key)) {
				result = null;
				return;
			}
			throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
		}

		public override void ExchangePrimitive(StorageKey key, ICollection<sbyte> target, ICollection<sbyte> defaultValues) {
			if (this.archive.Contains(key)) {
				this.archive.ReadIntoCollection<sbyte>(key, target, 1);
				return;
			}
			target.Clear();
			foreach (sbyte item in defaultValues) {
				target.Add(item);
			}
		}

		public override void ExchangePrimitive(StorageKey key, out decimal[] result, decimal[] defaultValue) {
			if (this.archive.Contains(key)) {
				// decimal passes width 16, which is the size of System.Decimal.
				result = this.archive.ReadArray<decimal>(key, 16);
				return;
			}
			if (!this.buffer.HasValue(key)) {
				result = defaultValue;
				return;
			}
			if (this.IsLocked(key)) {
				result = null;
				return;
			}
			throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
		}

		public override void ExchangePrimitive(StorageKey key, ICollection<decimal> target, ICollection<decimal> defaultValues) {
			if (this.archive.Contains(key)) {
				this.archive.ReadIntoCollection<decimal>(key, target, 16);
				return;
			}
			target.Clear();
			foreach (decimal item in defaultValues) {
				target.Add(item);
			}
		}

		public override void ExchangePrimitive(StorageKey key, out char[] result, char[] defaultValue) {
			if (this.archive.Contains(key)) {
				result = this.archive.ReadArray<char>(key, 16);
				return;
			}
			if (!this.buffer.HasValue(key)) {
				result = defaultValue;
				return;
			}
			if (this.IsLocked(key)) {
				result = null;
				return;
			}
			throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
		}

		public override void ExchangePrimitive(StorageKey key, ICollection<char> target, ICollection<char> defaultValues) {
			if (this.archive.Contains(key)) {
				this.archive.ReadIntoCollection<char>(key, target, 16);
				return;
			}
			target.Clear();
			foreach (char item in defaultValues) {
				target.Add(item);
			}
		}

		public override void ExchangePrimitive(StorageKey key, out string[] result, string[] defaultValue) {
			if (this.archive.Contains(key)) {
				result = this.archive.ReadArray<string>(key, 16);
				return;
			}
			if (!this.buffer.HasValue(key)) {
				result = defaultValue;
				return;
			}
			if (this.IsLocked(key)) {
				result = null;
				return;
			}
			throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
		}

		public override void ExchangePrimitive(StorageKey key, ICollection<string> target, ICollection<string> defaultValues) {
			if (this.archive.Contains(key)) {
				this.archive.ReadIntoCollection<string>(key, target, 16);
				return;
			}
			target.Clear();
			foreach (string item in defaultValues) {
				target.Add(item);
			}
		}

		public override void ExchangePrimitive(StorageKey key, out Complex[] result, Complex[] defaultValue) {
			if (this.archive.Contains(key)) {
				// Complex holds two doubles, hence width 16.
				result = this.archive.ReadArray<Complex>(key, 16);
				return;
			}
			if (!this.buffer.HasValue(key)) {
				result = defaultValue;
				return;
			}
			if (this.IsLocked(key)) {
				result = null;
				return;
			}
			throw new Exception("Array entry in memory dictionary which does not refer to null. This should not happen...");
		}

		public override void ExchangePrimitive(StorageKey key, ICollection<Complex> target, ICollection<Complex> defaultValues) {
			if (this.archive.Contains(key)) {
				this.archive.ReadIntoCollection<Complex>(key, target, 16);
				return;
			}
			target.Clear();
			foreach (Complex item in defaultValues) {
				target.Add(item);
			}
		}

		/// <summary>
		/// True when either store holds the key, including a buffer null marker, so a key written
		/// as a null array passes even though its read returns null.
		/// </summary>
		public override bool Validate(StorageKey key) {
			return this.buffer.HasValue(key) || this.archive.Contains(key);
		}

		/// <summary>
		/// These internal members keep per-key metadata in the buffer, not in the archive, so it
		/// reaches storage only through Flush and is reloaded only in Inline mode. HasChanged
		/// reports whether a runtime type entry exists for the key.
		/// </summary>
		internal override bool HasChanged(StorageKey key) {
			return this.buffer.HasRuntimeType(key);
		}

		internal override string GetLabel(StorageKey key) {
			return this.buffer.GetRuntimeType(key);
		}

		/// <summary>
		/// GetCount and GetIndex return the buffer's runtime major and minor numbers, which
		/// SetCount and SetIndex below write.
		/// </summary>
		internal override int GetCount(StorageKey key) {
			return this.buffer.GetRuntimeMajor(key);
		}

		internal override int GetIndex(StorageKey key) {
			return this.buffer.GetRuntimeMinor(key);
		}

		/// <summary>
		/// Reports whether a custom registration exists for the key; Fork below returns that
		/// registration as a StorageKey.
		/// </summary>
		internal override bool IsEmpty(StorageKey key) {
			return this.buffer.HasCustomRegistration(key);
		}

		internal override StorageKey Fork(StorageKey key) {
			return this.buffer.GetCustomRegistration(key);
		}

		/// <summary>
		/// Uses the same buffer null marker as the null-array writes and Reset, so a key cleared by
		/// Reset reads back as null from the array readers when the archive has no entry for it.
		/// </summary>
		internal override bool IsLocked(StorageKey key) {
			return this.buffer.IsNull(key);
		}

		/// <summary>
		/// SetLabel, SetCount, SetIndex and SetName write the same buffer entries that the getters
		/// above read.
		/// </summary>
		internal override void SetLabel(StorageKey key, string value) {
			this.buffer.SetRuntimeType(key, value);
		}

		internal override void SetCount(StorageKey key, int value) {
			this.buffer.SetRuntimeMajor(key, value);
		}

		internal override void SetIndex(StorageKey key, int value) {
			this.buffer.SetRuntimeMinor(key, value);
		}

		internal override void SetName(StorageKey key, string value) {
			this.buffer.SetCustomRegistration(key, value);
		}

		/// <summary>
		/// Writes the same null marker as a null-array write. Archive entries for the key stay in
		/// place, and array reads prefer them.
		/// </summary>
		internal override void Reset(StorageKey key) {
			this.buffer.SetNull(key);
		}

		/// <summary>
		/// Constant true for this store.
		/// </summary>
		internal override bool IsTracked {
			get {
				return true;
			}
		}

		/// <summary>
		/// Chooses whether the constructor loads existing root data into the buffer (Inline) or
		/// starts with an empty buffer (Referenced). The value is also passed on to the archive.
		/// </summary>
		public enum StorageMode {

			Inline = 0,

			Referenced = 1,
		}
	}
}
