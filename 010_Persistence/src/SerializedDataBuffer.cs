/*
 * Holds serialized values in three key-indexed maps and turns them into one byte array and back.
 * Primitives go into values as a length byte followed by the BinaryConverter encoding.
 * ISerializableValue structs go into structs with a four-byte length prefix, and their type text
 * is kept in texts under a suffixed key. Runtime type, version numbers and custom registrations
 * are ordinary values under suffixed keys. ToBytes writes the maps as length-prefixed blocks in a
 * fixed order, and FromBytes reads them back in that order, replacing the current maps.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

namespace Persistence
{
    internal class SerializedDataBuffer
    {
        /// <summary>
        /// Appended to a struct's key to find its type text in texts, written by SetStruct and
        /// checked by GetStruct.
        /// </summary>
        private const string TypeInfoSuffix = "__STI__";
        private const string RuntimeTypeSuffix = "__RT__";
        private const string RuntimeMajorSuffix = "__RMAJ__";
        private const string RuntimeMinorSuffix = "__RMIN__";
        private const string CustomRegistrationSuffix = "__CR__";
        private const string NullSuffix = "__NULL__";
        /// <summary>
        /// Each array holds the payload length in byte 0 and the encoded payload after it; a
        /// zero-length array counts as an empty entry.
        /// </summary>
        private Dictionary<StorageKey, byte[]> values = new Dictionary<StorageKey, byte[]>();
        /// <summary>
        /// Each array is a four-byte payload length followed by the struct's own ToBytes output.
        /// </summary>
        private Dictionary<StorageKey, byte[]> structs = new Dictionary<StorageKey, byte[]>();
        private Dictionary<StorageKey, string> texts = new Dictionary<StorageKey, string>();

        /// <summary>
        /// Example: true under key k becomes a two-byte array, 1 followed by the encoded bool at
        /// index 1. Dictionary.Add throws if k already holds a value, so each setter can write a
        /// given key only once per buffer.
        /// </summary>
        internal void SetBool(StorageKey key, bool value)
        {
            byte[] bytes = new byte[2];
            bytes[0] = 1;
            BinaryConverter.WriteBoolTo(value, bytes, 1);
            this.values.Add(key, bytes);
        }

        internal void SetShort(StorageKey key, short value)
        {
            byte[] bytes = new byte[3];
            // Signed and unsigned setters store the same length marker 2, so the array does not
            // record which of the two types wrote it.
            bytes[0] = 2;
            BinaryConverter.WriteInt16To(value, bytes, 1);
            this.values.Add(key, bytes);
        }

        internal void SetUShort(StorageKey key, ushort value)
        {
            byte[] bytes = new byte[3];
            bytes[0] = 2;
            BinaryConverter.WriteUInt16To(value, bytes, 1);
            this.values.Add(key, bytes);
        }

        internal void SetInt(StorageKey key, int value)
        {
            byte[] bytes = new byte[5];
            bytes[0] = 4;
            BinaryConverter.WriteInt32To(value, bytes, 1);
            this.values.Add(key, bytes);
        }

        internal void SetUInt(StorageKey key, uint value)
        {
            byte[] bytes = new byte[5];
            bytes[0] = 4;
            BinaryConverter.WriteUInt32To(value, bytes, 1);
            this.values.Add(key, bytes);
        }

        internal void SetLong(StorageKey key, long value)
        {
            byte[] bytes = new byte[9];
            bytes[0] = 8;
            BinaryConverter.WriteInt64To(value, bytes, 1);
            this.values.Add(key, bytes);
        }

        internal void SetULong(StorageKey key, ulong value)
        {
            byte[] bytes = new byte[9];
            bytes[0] = 8;
            BinaryConverter.WriteUInt64To(value, bytes, 1);
            this.values.Add(key, bytes);
        }

        internal void SetFloat(StorageKey key, float value)
        {
            byte[] bytes = new byte[5];
            bytes[0] = 4;
            BinaryConverter.WriteSingleTo(value, bytes, 1);
            this.values.Add(key, bytes);
        }

        internal void SetDouble(StorageKey key, double value)
        {
            byte[] bytes = new byte[9];
            bytes[0] = 8;
            BinaryConverter.WriteDoubleTo(value, bytes, 1);
            this.values.Add(key, bytes);
        }

        internal void SetByte(StorageKey key, byte value)
        {
            byte[] bytes = new byte[2];
            bytes[0] = 1;
            BinaryConverter.WriteByteTo(value, bytes, 1);
            this.values.Add(key, bytes);
        }

        internal void SetSByte(StorageKey key, sbyte value)
        {
            byte[] bytes = new byte[2];
            bytes[0] = 1;
            BinaryConverter.WriteSByteTo(value, bytes, 1);
            this.values.Add(key, bytes);
        }

        internal void SetDecimal(StorageKey key, decimal value)
        {
            byte[] bytes = new byte[17];
            bytes[0] = 16;
            BinaryConverter.WriteDecimalTo(value, bytes, 1);
            this.values.Add(key, bytes);
        }

        /// <summary>
        /// The 16-byte payload holds the two doubles of a Complex.
        /// </summary>
        internal void SetComplex(StorageKey key, Complex value)
        {
            byte[] bytes = new byte[17];
            bytes[0] = 16;
            BinaryConverter.WriteComplexTo(value, bytes, 1);
            this.values.Add(key, bytes);
        }

        /// <summary>
        /// The payload length comes from the encoder rather than a fixed size, so the prefix is the
        /// byte-cast length of the encoded bytes; for example, five encoded bytes give [5, b0..b4].
        /// </summary>
        internal void SetChar(StorageKey key, char value)
        {
            List<byte> buffer = new List<byte>();
            byte[] bytes = BinaryConverter.CharToBytes(value);
            buffer.Add((byte)bytes.Length);
            buffer.AddRange(bytes);
            this.values.Add(key, buffer.ToArray());
        }

        internal void SetString(StorageKey key, string value)
        {
            // A null string is stored as a null entry rather than as encoded text.
            if (value == null)
            {
                this.SetNull(key);
                return;
            }
            List<byte> buffer = new List<byte>();
            byte[] bytes = BinaryConverter.StringToBytes(value);
            buffer.Add((byte)bytes.Length);
            buffer.AddRange(bytes);
            this.values.Add(key, buffer.ToArray());
        }

        /// <summary>
        /// A missing key yields defaultValue, and a zero-length entry yields default(T). Any other
        /// entry is passed whole, length byte included, to ReadValue. Example:
        /// GetValue&lt;int&gt;(k, 7) with k unset returns 7.
        /// </summary>
        internal T GetValue<T>(StorageKey key, T defaultValue)
        {
            if (this.values.TryGetValue(key, out byte[] bytes))
            {
                if (this.IsEmptyEntry(bytes))
                {
                    return default(T);
                }
                return BinaryConverter.ReadValue<T>(bytes);
            }
            return defaultValue;
        }

        /// <summary>
        /// Layout example: if ToBytes returns 12 bytes, the stored buffer is 16 bytes, with the
        /// 4-byte length 12 first. Both Add calls throw if the key or its type-info key already
        /// exists.
        /// </summary>
        internal void SetStruct<T>(StorageKey key, T value) where T : struct, ISerializableValue
        {
            byte[] bytes = value.ToBytes();
            byte[] buffer = new byte[4 + bytes.Length];
            BinaryConverter.WriteInt32To(bytes.Length, buffer, 0);
            Array.Copy(bytes, 0, buffer, 4, bytes.Length);
            this.structs.Add(key, buffer);
            this.texts.Add(key + SerializedDataBuffer.TypeInfoSuffix, value.ToText());
        }

        /// <summary>
        /// A default instance is created only to call ToText and compare the result with the stored
        /// type text; a mismatch throws. LoadBytes receives the full buffer, including the
        /// four-byte prefix. A struct entry without its texts entry makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        internal void GetStruct<T>(StorageKey key, out T value, T defaultValue) where T : struct, ISerializableValue
        {
            if (this.structs.TryGetValue(key, out byte[] bytes))
            {
                T instance = Activator.CreateInstance<T>();
                string storedType = this.texts[key + SerializedDataBuffer.TypeInfoSuffix];
                if (instance.ToText() != storedType)
                {
                    throw new Exception("Requested type does not match with type stored in dictionary.");
                }
                value = (T)instance.LoadBytes(bytes);
                return;
            }
            value = defaultValue;
        }

        /// <summary>
        /// The block order here (values, structs, texts) is the order FromBytes reads back.
        /// Example: if the values map serializes to 10 bytes, the output starts with the four-byte
        /// encoding of 10 and then those 10 bytes.
        /// </summary>
        internal byte[] ToBytes()
        {
            List<byte> result = new List<byte>();
            // Storage for value dictionary.
            List<byte> valueBytes = BinaryMapCodec.WriteByteValueMap(this.values);
            result.AddRange(BinaryConverter.Int32ToBytes(valueBytes.Count));
            result.AddRange(valueBytes);
            // Storage for complex dictionary.
            List<byte> structBytes = BinaryMapCodec.WriteByteValueMap(this.structs);
            result.AddRange(BinaryConverter.Int32ToBytes(structBytes.Count));
            result.AddRange(structBytes);
            // Storage for string dictionary.
            List<byte> textBytes = BinaryMapCodec.WriteStringMap(this.texts);
            result.AddRange(BinaryConverter.Int32ToBytes(textBytes.Count));
            result.AddRange(textBytes);
            return result.ToArray();
        }

        /// <summary>
        /// Replaces all three maps, discarding earlier contents. ReadBlock advances offset past
        /// each block, and any bytes after the third block are ignored.
        /// </summary>
        internal void FromBytes(byte[] data)
        {
            long offset = 0;
            this.values = BinaryMapCodec.ReadByteValueMap(this.ReadBlock(data, ref offset));
            this.structs = BinaryMapCodec.ReadIntValueMap(this.ReadBlock(data, ref offset));
            this.texts = BinaryMapCodec.ReadStringMap(this.ReadBlock(data, ref offset));
        }

        /// <summary>
        /// Runtime metadata goes through the normal setters under suffixed keys, so it follows the
        /// one-write-per-key rule and is serialized within the values block.
        /// </summary>
        internal void SetRuntimeType(StorageKey key, string value)
        {
            this.SetString(key + SerializedDataBuffer.RuntimeTypeSuffix, value);
        }

        internal void SetRuntimeMajor(StorageKey key, int value)
        {
            this.SetInt(key + SerializedDataBuffer.RuntimeMajorSuffix, value);
        }

        internal void SetRuntimeMinor(StorageKey key, int value)
        {
            this.SetInt(key + SerializedDataBuffer.RuntimeMinorSuffix, value);
        }

        internal void SetCustomRegistration(StorageKey key, string value)
        {
            this.SetString(key + SerializedDataBuffer.CustomRegistrationSuffix, value);
        }

        /// <summary>
        /// These getters return "" or 0 when the suffixed entry was never written.
        /// </summary>
        internal string GetRuntimeType(StorageKey key)
        {
            return this.GetValue<string>(key + SerializedDataBuffer.RuntimeTypeSuffix, "");
        }

        internal int GetRuntimeMajor(StorageKey key)
        {
            return this.GetValue<int>(key + SerializedDataBuffer.RuntimeMajorSuffix, 0);
        }

        internal int GetRuntimeMinor(StorageKey key)
        {
            return this.GetValue<int>(key + SerializedDataBuffer.RuntimeMinorSuffix, 0);
        }

        internal StorageKey GetCustomRegistration(StorageKey key)
        {
            return StorageKey.Parse(this.GetValue<string>(key + SerializedDataBuffer.CustomRegistrationSuffix, ""));
        }

        internal void SetNull(StorageKey key)
        {
            this.values.Add(key, new byte[1]);
        }

        /// <summary>
        /// Looks only at values and structs; a struct's type-text entry in texts does not count.
        /// </summary>
        internal bool HasValue(StorageKey key)
        {
            return this.values.ContainsKey(key) || this.structs.ContainsKey(key);
        }

        /// <summary>
        /// Tests only whether the suffixed key exists, so a runtime type stored as null still
        /// counts as present.
        /// </summary>
        internal bool HasRuntimeType(StorageKey key)
        {
            if (this.values.ContainsKey(key + SerializedDataBuffer.RuntimeTypeSuffix))
            {
                return true;
            }
            return false;
        }

        internal bool HasCustomRegistration(StorageKey key)
        {
            if (this.values.ContainsKey(key + SerializedDataBuffer.CustomRegistrationSuffix))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only for an existing entry whose array has zero length; an absent key gives false.
        /// </summary>
        internal bool IsNull(StorageKey key)
        {
            bool result = false;
            if (this.values.TryGetValue(key, out byte[] bytes))
            {
                result = this.IsEmptyEntry(bytes);
            }
            return result;
        }

        /// <summary>
        /// Reads a four-byte length at offset, checks that it is non-negative and fits in the
        /// remaining data, copies that many bytes and advances offset by 4 plus the length.
        /// Example: at offset 0 with length 10, bytes 4 to 13 are returned and offset becomes 14.
        /// </summary>
        private byte[] ReadBlock(byte[] data, ref long offset)
        {
            if (offset < 0 || data.Length - offset < 4)
            {
                throw new Exception("The serialized data is too short to contain a block length.");
            }
            byte[] lengthBytes = new byte[4];
            Array.Copy(data, offset, lengthBytes, 0, 4);
            int length = BinaryConverter.ReadValue<int>(lengthBytes);
            offset += 4;
            if (length < 0 || length > data.Length - offset)
            {
                throw new Exception("The serialized data contains an invalid block length.");
            }
            byte[] block = new byte[length];
            Array.Copy(data, offset, block, 0, length);
            offset += length;
            return block;
        }

        private bool IsEmptyEntry(byte[] bytes)
        {
            return bytes.Length == 0;
        }
    }
}
