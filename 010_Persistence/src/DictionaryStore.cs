/*
 * Keeps a flat in-memory dictionary from key paths to boxed primitives, arrays, collections and
 * marker strings, and converts it to a tagged binary layout and back. The WriteValue and
 * WriteSerializable2 overloads put values in through SetEntry, and the Exchange overloads read
 * them back through GetEntry, falling back to a caller default when a path is absent. Labels,
 * references and type texts are kept as ordinary entries under the key path extended by a suffix,
 * and a null value is kept as the NullMarker string. SerializeToBytes writes an entry count, then
 * each key followed by a one-byte type tag and its payload, and LoadFromByteSegment reads that
 * layout back, replacing the dictionary contents. SaveToFile and LoadFromFile wrap these calls
 * around a file, optionally gzip-compressed, and both pass true for useUtf8.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Numerics;
using System.Collections.Generic;

namespace Persistence
{
    /// <summary>
    /// Implements the ValueCodecBase storage operations over a single dictionary that holds every
    /// value, type text, label, reference and null marker. It reports IsTracked as false, and its
    /// count and index members throw instead of storing anything.
    /// </summary>
    public class DictionaryStore : ValueCodecBase
    {
        /// Marks value as type information.
        const string TypeSuffix = "__STI__";

        /// <summary>
        /// Suffix appended to a key for the entry that holds that key's label; SetLabel writes this
        /// entry, HasChanged tests whether it exists and GetLabel reads it.
        /// </summary>
        const string LabelSuffix = "__RT__";

        /// Marks value as cross reference.
        const string ReferenceSuffix = "__CR__";

        /// Marks value as null data.
        const string NullMarker = "__NULL__";

        /// Dictionary containing data.
        Dictionary<string, object> entries = new Dictionary<string, object>();

        //                              *** PUBLIC SAVE FUNCTIONS ***

        public byte[] SerializeToBytes(bool useUtf8)
        {
            // ASCIIEncoding replaces each non-ASCII character with '?', so only UTF-8 round-trips
            // all text. The bytes record no encoding, so a reader must pass the same useUtf8 flag
            // the writer used.
            Encoding encoding = new ASCIIEncoding();
            if (useUtf8)
                encoding = new UTF8Encoding();

            MemoryStream stream = new MemoryStream();
            // Layout example on a little-endian machine: one entry with key "a" and int value 7
            // gives 4 bytes of count (1), 4 bytes of key length (1), the byte for 'a', tag byte 5,
            // then 4 bytes holding 7, which is 14 bytes in total.
            WriteScalar(stream, encoding, entries.Count);
            foreach (KeyValuePair<string, object> entry in entries)
            {
                WriteScalar(stream, encoding, entry.Key);
                // Every stored value is non-null, because SetEntry replaces null with NullMarker,
                // so WriteTagged can call GetType on it. A value of an unsupported type makes
                // WriteTagged throw, and no bytes are returned.
                WriteTagged(stream, encoding, entry.Value);
            }

            // ToArray copies only the bytes written so far, not the stream's whole internal
            // buffer.
            return stream.ToArray();
        }

        /// <summary>
        /// Reads the whole array as one serialized dictionary; the same layout can also be read
        /// from part of a larger buffer through LoadFromByteSegment.
        /// </summary>
        public void LoadFromBytes(byte[] data, bool useUtf8)
        {
            LoadFromByteSegment(data, 0, data.Length, useUtf8);
        }

        public void LoadFromByteSegment(byte[] data, int offset, int count, bool useUtf8)
        {
            Encoding encoding = new ASCIIEncoding();
            if (useUtf8)
                encoding = new UTF8Encoding();

            // This MemoryStream starts at data[offset] and has Length equal to count, so
            // CheckLength measures lengths against the segment and never against the rest of the
            // array.
            MemoryStream stream = new MemoryStream(data, offset, count);
            int entryCount = ReadScalar<int>(stream, encoding);
            // The old entries are cleared only after the count has been read. An exception while
            // reading the count therefore keeps the previous contents, while one thrown later
            // leaves only the entries read up to that point.
            entries.Clear();
            for (int i = 0; i < entryCount; i++)
            {
                string entryKey = ReadScalar<string>(stream, encoding);
                // Dictionary.Add throws ArgumentException if the data holds the same key twice.
                // Reading the key before the value matters, because both calls advance the same
                // stream position.
                entries.Add(entryKey, ReadTagged(stream, encoding));
            }
        }

        /// <summary>
        /// Loads a file produced by SaveToFile with the same compressed flag; the compressed branch
        /// must get gzip data and the other branch the raw SerializeToBytes output.
        /// </summary>
        public void LoadFromFile(string path, bool compressed)
        {
            using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                if (compressed)
                {
                    // leaveOpen is true, so closing the GZipStream does not dispose the
                    // FileStream; the file is then closed explicitly and disposed once more by the
                    // using block.
                    System.IO.Compression.GZipStream zip = new System.IO.Compression.GZipStream(file, System.IO.Compression.CompressionMode.Decompress, true);

                    List<byte> bytes = new List<byte>();
                    int current = 0;
                    // Decompressed length is not known in advance, so bytes are read one at a time
                    // until ReadByte returns -1 to signal the end.
                    while (current != -1)
                    {
                        current = zip.ReadByte();
                        bytes.Add((byte)current);
                    }

                    zip.Close();
                    file.Close();

                    // Always decodes as UTF-8, matching SaveToFile, which serializes with useUtf8
                    // set to true.
                    LoadFromBytes(bytes.ToArray(), true);
                } else
                {
                    BinaryReader reader = new BinaryReader(file);
                    // Reads file.Length bytes in one call; the file holds exactly the
                    // SerializeToBytes output, with no header or length prefix of its own.
                    byte[] data = reader.ReadBytes((int)file.Length);
                    reader.Close();
                    file.Close();

                    LoadFromBytes(data, true);
                }
            }
        }

        public void SaveToFile(string path, bool compressed)
        {
            // FileMode.Create creates the file or truncates an existing one, so no bytes from an
            // earlier, longer save remain after the new data.
            using (FileStream file = new FileStream(path, System.IO.FileMode.Create))
            {
                if (compressed)
                {
                    // leaveOpen is true here too, so the file stays open until the compressed
                    // stream has been closed.
                    System.IO.Compression.GZipStream zip = new System.IO.Compression.GZipStream(file, System.IO.Compression.CompressionMode.Compress, true);
                    byte[] data = SerializeToBytes(true);
                    zip.Write(data, 0, data.Length);
                    // Closing the GZipStream writes the final compressed block; it has to happen
                    // before file.Close, or the file ends with an incomplete gzip stream.
                    zip.Close();
                    file.Close();
                } else
                {
                    BinaryWriter writer = new BinaryWriter(file);
                    // BinaryWriter.Write(byte[]) writes the raw bytes with no length prefix, so
                    // the file content is exactly the serialized dictionary that LoadFromFile
                    // reads back.
                    writer.Write(SerializeToBytes(true));
                    writer.Close();
                    file.Close();
                }
            }
        }

        //                              *** SAVEABLE FUNCTIONS ***

        public override void WriteSerializable2<T>(StorageKey key, T value)
        {
            // Stores the object's byte form under the key and its type text under the key plus
            // TypeSuffix. ExchangeSerializable2 later compares that text with a fresh T's ToText
            // before decoding the bytes.
            WriteValue(key, value.ToBytes());
            WriteValue(key + TypeSuffix, value.ToText());
        }

        /// <summary>
        /// Concatenates the byte forms of all items into one byte array. Reading them back splits
        /// the array into pieces of the size of a fresh T's ToBytes, so every item must produce
        /// that same number of bytes.
        /// </summary>
        public override void WriteSerializable2<T>(StorageKey key, T[] values)
        {
            // A null array is kept as a null marker on the key with no type entry;
            // ExchangeSerializable2 for arrays checks IsLocked first, so it returns null before
            // looking for the type text.
            if (values == null)
            {
                Reset(key);
                return;
            }
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < values.Length; i++)
            {
                byte[] itemBytes = values[i].ToBytes();
                bytes.AddRange(new List<byte>(itemBytes));
            }

            // The concatenated bytes go straight to SetEntry rather than through WriteValue. For
            // an empty array the stored byte array has length zero, which reads back as zero
            // items.
            SetEntry(key.GetPath(), bytes.ToArray());
            // An empty array has no item to ask for its type text, so a freshly constructed T
            // supplies it; otherwise the first item's text is used.
            if (values.Length < 1)
                WriteValue(key + TypeSuffix, (new T()).ToText());
            else
                WriteValue(key + TypeSuffix, values[0].ToText());
        }

        /// <summary>
        /// Same byte layout as the array overload, but a null collection throws instead of being
        /// stored as a null marker. The type text always comes from a fresh T.
        /// </summary>
        public override void WriteSerializable2<T>(StorageKey key, ICollection<T> values)
        {
            // Throws a plain Exception before any entry is written, so a failed call leaves the
            // dictionary unchanged.
            if (values == null)
                throw new Exception("A collection to be saved must not be null.");

            List<byte> bytes = new List<byte>();
            int count = 0;
            foreach (T item in values)
            {
                byte[] itemBytes = item.ToBytes();
                bytes.AddRange(new List<byte>(itemBytes));
                count++;
            }

            SetEntry(key.GetPath(), bytes.ToArray());
            WriteValue(key + TypeSuffix, (new T()).ToText());
        }

        /// <summary>
        /// Each primitive WriteValue overload forwards the value to SetEntry under the key's path;
        /// the boxed value is kept as it is and is only encoded when SerializeToBytes runs.
        /// </summary>
        public override void WriteValue(StorageKey key, bool value)
        {
            SetEntry(key.GetPath(), value);
        }

        /// <summary>
        /// A null array reaches SetEntry and is turned into a null marker, so a later
        /// ExchangePrimitive for this key returns null instead of the default.
        /// </summary>
        public override void WriteValue(StorageKey key, bool[] value)
        {
            SetEntry(key.GetPath(), value);
        }

        /// <summary>
        /// Unlike the array overloads, a null collection throws. A non-null collection is stored as
        /// the caller's own object, so changes made to it before SerializeToBytes appear in the
        /// output.
        /// </summary>
        public override void WriteValue(StorageKey key, ICollection<bool> value)
        {
            if (value == null)
                throw new Exception("A collection to be saved must not be null.");
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, short value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, short[] value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ICollection<short> value)
        {
            if (value == null)
                throw new Exception("A collection to be saved must not be null.");
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ushort value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ushort[] value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ICollection<ushort> value)
        {
            if (value == null)
                throw new Exception("A collection to be saved must not be null.");
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, int value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, int[] value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ICollection<int> value)
        {
            if (value == null)
                throw new Exception("A collection to be saved must not be null.");
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, uint value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, uint[] value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ICollection<uint> value)
        {
            if (value == null)
                throw new Exception("A collection to be saved must not be null.");
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, long value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, long[] value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ICollection<long> value)
        {
            if (value == null)
                throw new Exception("A collection to be saved must not be null.");
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ulong value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ulong[] value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ICollection<ulong> value)
        {
            if (value == null)
                throw new Exception("A collection to be saved must not be null.");
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, float value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, float[] value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ICollection<float> value)
        {
            if (value == null)
                throw new Exception("A collection to be saved must not be null.");
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, double value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, double[] value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ICollection<double> value)
        {
            if (value == null)
                throw new Exception("A collection to be saved must not be null.");
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, byte value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, byte[] value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ICollection<byte> value)
        {
            if (value == null)
                throw new Exception("A collection to be saved must not be null.");
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, sbyte value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, sbyte[] value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ICollection<sbyte> value)
        {
            if (value == null)
                throw new Exception("A collection to be saved must not be null.");
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, decimal value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, decimal[] value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ICollection<decimal> value)
        {
            if (value == null)
                throw new Exception("A collection to be saved must not be null.");
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, char value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, char[] value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ICollection<char> value)
        {
            if (value == null)
                throw new Exception("A collection to be saved must not be null.");
            SetEntry(key.GetPath(), value);
        }

        /// <summary>
        /// A null string becomes a null marker. A non-null string whose text equals NullMarker is
        /// stored with exactly the same value and reads back as null as well.
        /// </summary>
        public override void WriteValue(StorageKey key, string value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, string[] value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ICollection<string> value)
        {
            if (value == null)
                throw new Exception("A collection to be saved must not be null.");
            SetEntry(key.GetPath(), value);
        }

        /// <summary>
        /// Complex is stored boxed and later written as two doubles, real part first, then
        /// imaginary part.
        /// </summary>
        public override void WriteValue(StorageKey key, Complex value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, Complex[] value)
        {
            SetEntry(key.GetPath(), value);
        }

        public override void WriteValue(StorageKey key, ICollection<Complex> value)
        {
            if (value == null)
                throw new Exception("A collection to be saved must not be null.");
            SetEntry(key.GetPath(), value);
        }

        //                              *** LOADABLE FUNCTIONS ***

        public override bool Validate(StorageKey key)
        {
            // Only tests whether the path exists, so a key holding a null marker also counts as
            // present.
            return entries.ContainsKey(key.GetPath());
        }

        /// <summary>
        /// Reads back an object stored by the single-object WriteSerializable2; if the key is
        /// absent, the caller's default is returned unchanged.
        /// </summary>
        public override void ExchangeSerializable2<T>(StorageKey key, out T value, T defaultValue)
        {
            if (entries.ContainsKey(key.GetPath()))
            {
                string typeText = GetEntry((key + TypeSuffix).GetPath(), "");
                // Throws ArgumentException when the stored type text differs from a fresh T's
                // ToText, for example when the key was written from another type.
                if ((new T()).ToText() != typeText)
                    throw new ArgumentException("Requested type does not match with type stored in dictionary.");
                byte[] bytes;
                // Reads the raw bytes stored under the key itself; the type entry lives at a
                // different path and is not touched here.
                ExchangePrimitive(key, out bytes, null);
                value = (T)(new T()).LoadBytes(bytes);
            }
            else
                value = defaultValue;
        }

        /// <summary>
        /// Splits the stored byte run back into items of equal size. A key that holds a null marker
        /// yields a null array, and an absent key yields the caller's default array.
        /// </summary>
        public override void ExchangeSerializable2<T>(StorageKey key, out T[] values, T[] defaultValues)
        {
            if (entries.ContainsKey(key.GetPath()))
            {
                // Must come before the type check, because a null array was stored with no type
                // entry and the comparison would otherwise throw.
                if (IsLocked(key))
                {
                    values = null;
                    return;
                }

                string typeText = GetEntry((key + TypeSuffix).GetPath(), "");

                if ((new T()).ToText() != typeText)
                    throw new ArgumentException("Requested type does not match with type stored in dictionary.");
                byte[] bytes;
                ExchangePrimitive(key, out bytes, null);
                int itemSize = (new T()).ToBytes().Length;
                // Integer division sets the item count: with 12 stored bytes and a 4-byte item
                // size there are 3 items, and with 14 bytes there are still 3 because the last 2
                // bytes are ignored. A zero item size makes this division throw
                // DivideByZeroException.
                int itemCount = bytes.Length / itemSize;
                T[] result = new T[itemCount];
                for (int i = 0; i < itemCount; i++)
                {
                    // Each item gets its own slice of exactly itemSize bytes, starting at i *
                    // itemSize, and is decoded through a fresh T's LoadBytes.
                    result[i] = (T)(new T()).LoadBytes(bytes.Skip(i * itemSize).Take(itemSize).ToArray());
                }

                values = result;
                return;
            }
            
            values = defaultValues;
        }

        /// <summary>
        /// Fills the caller's collection in place rather than returning a new one. When the key is
        /// present, the stored bytes replace the contents; otherwise the contents are replaced by
        /// the items of the default collection.
        /// </summary>
        public override void ExchangeSerializable<T>(StorageKey key, ICollection<T> values, ICollection<T> defaultValues)
        {
            if (entries.ContainsKey(key.GetPath()))
            {
                string typeText = GetEntry((key + TypeSuffix).GetPath(), "");
                if ((new T()).ToText() != typeText)
                    throw new ArgumentException("Requested type does not match with type stored in dictionary.");
                byte[] bytes;
                ExchangePrimitive(key, out bytes, null);
                // Cleared only after the type check has passed, so a type mismatch leaves the
                // caller's collection as it was.
                values.Clear();
                int itemSize = (new T()).ToBytes().Length;
                int itemCount = bytes.Length / itemSize;
                for (int i = 0; i < itemCount; i++)
                {
                    values.Add((T)(new T()).LoadBytes(bytes.Skip(i * itemSize).Take(itemSize).ToArray()));
                }

                return;
            }

            // The missing-key path also clears first, so after the call values holds exactly the
            // default items in their enumeration order.
            values.Clear();
            foreach (T item in defaultValues)
            {
                values.Add(item);
            }
        }

        /// <summary>
        /// Each scalar ExchangePrimitive overload returns the stored value, or the default when the
        /// path is absent, or default(T) (false, 0 or null) when the path holds a null marker.
        /// </summary>
        public override void ExchangePrimitive(StorageKey key, out bool value, bool defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        /// <summary>
        /// Returns the stored array object itself rather than a copy. After LoadFromBytes that
        /// array is the zero-based one built by ReadArray.
        /// </summary>
        public override void ExchangePrimitive(StorageKey key, out bool[] value, bool[] defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        /// <summary>
        /// Copies items into the caller's collection after clearing it. A value loaded from bytes
        /// is a List&lt;T&gt;, which passes the cast to ICollection&lt;T&gt; made inside GetEntry.
        /// </summary>
        public override void ExchangePrimitive(StorageKey key, ICollection<bool> values, ICollection<bool> defaultValues)
        {
            values.Clear();
            foreach (bool item in GetEntry<ICollection<bool>>(key.GetPath(), defaultValues))
            {
                values.Add(item);
            }
        }

        public override void ExchangePrimitive(StorageKey key, out short value, short defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, out short[] value, short[] defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, ICollection<short> values, ICollection<short> defaultValues)
        {
            values.Clear();
            foreach (short item in GetEntry<ICollection<short>>(key.GetPath(), defaultValues))
            {
                values.Add(item);
            }
        }

        public override void ExchangePrimitive(StorageKey key, out ushort value, ushort defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, out ushort[] value, ushort[] defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, ICollection<ushort> values, ICollection<ushort> defaultValues)
        {
            values.Clear();
            foreach (ushort item in GetEntry<ICollection<ushort>>(key.GetPath(), defaultValues))
            {
                values.Add(item);
            }
        }

        /// <summary>
        /// The unboxing cast in GetEntry needs the exact stored type: an entry written as short and
        /// read here as int throws InvalidCastException instead of converting.
        /// </summary>
        public override void ExchangePrimitive(StorageKey key, out int value, int defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, out int[] value, int[] defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, ICollection<int> values, ICollection<int> defaultValues)
        {
            values.Clear();
            foreach (int item in GetEntry<ICollection<int>>(key.GetPath(), defaultValues))
            {
                values.Add(item);
            }
        }

        public override void ExchangePrimitive(StorageKey key, out uint value, uint defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, out uint[] value, uint[] defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, ICollection<uint> values, ICollection<uint> defaultValues)
        {
            values.Clear();
            foreach (uint item in GetEntry<ICollection<uint>>(key.GetPath(), defaultValues))
            {
                values.Add(item);
            }
        }

        public override void ExchangePrimitive(StorageKey key, out long value, long defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, out long[] value, long[] defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, ICollection<long> values, ICollection<long> defaultValues)
        {
            values.Clear();
            foreach (long item in GetEntry<ICollection<long>>(key.GetPath(), defaultValues))
            {
                values.Add(item);
            }
        }

        public override void ExchangePrimitive(StorageKey key, out ulong value, ulong defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, out ulong[] value, ulong[] defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, ICollection<ulong> values, ICollection<ulong> defaultValues)
        {
            values.Clear();
            foreach (ulong item in GetEntry<ICollection<ulong>>(key.GetPath(), defaultValues))
            {
                values.Add(item);
            }
        }

        public override void ExchangePrimitive(StorageKey key, out float value, float defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, out float[] value, float[] defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, ICollection<float> values, ICollection<float> defaultValues)
        {
            values.Clear();
            foreach (float item in GetEntry<ICollection<float>>(key.GetPath(), defaultValues))
            {
                values.Add(item);
            }
        }

        public override void ExchangePrimitive(StorageKey key, out double value, double defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, out double[] value, double[] defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, ICollection<double> values, ICollection<double> defaultValues)
        {
            values.Clear();
            foreach (double item in GetEntry<ICollection<double>>(key.GetPath(), defaultValues))
            {
                values.Add(item);
            }
        }

        public override void ExchangePrimitive(StorageKey key, out byte value, byte defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, out byte[] value, byte[] defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, ICollection<byte> values, ICollection<byte> defaultValues)
        {
            values.Clear();
            foreach (byte item in GetEntry<ICollection<byte>>(key.GetPath(), defaultValues))
            {
                values.Add(item);
            }
        }

        public override void ExchangePrimitive(StorageKey key, out sbyte value, sbyte defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, out sbyte[] value, sbyte[] defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, ICollection<sbyte> values, ICollection<sbyte> defaultValues)
        {
            values.Clear();
            foreach (sbyte item in GetEntry<ICollection<sbyte>>(key.GetPath(), defaultValues))
            {
                values.Add(item);
            }
        }

        public override void ExchangePrimitive(StorageKey key, out decimal value, decimal defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, out decimal[] value, decimal[] defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, ICollection<decimal> values, ICollection<decimal> defaultValues)
        {
            values.Clear();
            foreach (decimal item in GetEntry<ICollection<decimal>>(key.GetPath(), defaultValues))
            {
                values.Add(item);
            }
        }

        public override void ExchangePrimitive(StorageKey key, out char value, char defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, out char[] value, char[] defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, ICollection<char> values, ICollection<char> defaultValues)
        {
            values.Clear();
            foreach (char item in GetEntry<ICollection<char>>(key.GetPath(), defaultValues))
            {
                values.Add(item);
            }
        }

        /// <summary>
        /// A string stored with the same text as NullMarker comes back as null here, because
        /// GetEntry cannot tell it apart from a real null marker.
        /// </summary>
        public override void ExchangePrimitive(StorageKey key, out string value, string defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, out string[] value, string[] defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, ICollection<string> values, ICollection<string> defaultValues)
        {
            values.Clear();
            foreach (string item in GetEntry<ICollection<string>>(key.GetPath(), defaultValues))
            {
                values.Add(item);
            }
        }

        public override void ExchangePrimitive(StorageKey key, out Complex value, Complex defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, out Complex[] value, Complex[] defaultValue)
        {
            value = GetEntry(key.GetPath(), defaultValue);
        }

        public override void ExchangePrimitive(StorageKey key, ICollection<Complex> values, ICollection<Complex> defaultValues)
        {
            values.Clear();
            foreach (Complex item in GetEntry<ICollection<Complex>>(key.GetPath(), defaultValues))
            {
                values.Add(item);
            }
        }

        //                              *** I/O FUNCTIONS ***

        /// Adds value to internal dictionary or
        /// marks entry as null data if value is null.
        private void SetEntry<T>(string path, T value)
        {
            if (value == null)
            {
                // Reset calls SetEntry again with NullMarker, which is non-null, so this recursion
                // ends after one more step.
                Reset(new StorageKey(path));
                return;
            }

            // Dictionary.Add throws ArgumentException if the path already has an entry, so each
            // path can be written only once until the dictionary is cleared by a load.
            entries.Add(path, value);
        }

        /// <summary>
        /// Resolves a read in three cases: an absent path gives defaultValue, a null marker gives
        /// default(T), and any other stored object is cast to T.
        /// </summary>
        private T GetEntry<T>(string path, T defaultValue)
        {
            object stored;
            if (entries.TryGetValue(path, out stored))
            {
                // A null marker is checked before the cast, because casting the marker string to a
                // value type such as int would throw.
                if (IsNullMarker(stored))
                    return default(T);
                
                // The cast must match the stored object's runtime type, so asking for long when an
                // int was stored throws InvalidCastException.
                return (T)stored;
            }
            
            return defaultValue;
        }

        //--------------------------------------- stream writing -----------------------------------

        /// Writes value to current position in file
        /// - stream : File stream.
        /// - encoding : Text encoding for 'string' and 'char'.
        /// - value : Either bool, sbyte, byte, short, ushort, int, uint, long, ulong, float, double, decimal, char, string or Complex.
        private void WriteScalar<T>(Stream stream, Encoding encoding, T value)
        {
            // The runtime type of value, not T, selects the encoding, so a null value throws
            // NullReferenceException here.
            Type type = value.GetType();

            byte[] bytes;
            byte[] lengthBytes;
            // TypeCodeTable maps the type to the code whose case below picks the layout. A code
            // with no case writes nothing and raises no error.
            switch(TypeCodeTable.TypeCodes[type])
            {
                // A bool takes one byte, as produced by BitConverter.
                case 0: bytes = BitConverter.GetBytes((bool)(object)value);
                        stream.Write(bytes, 0, bytes.Length);
                        break;
                // The sbyte bits are kept in one byte, so -1 is written as 255 and ReadScalar
                // turns it back into -1.
                case 1: bytes = new byte[1] { (byte)(sbyte)(object)value };
                        stream.Write(bytes, 0, bytes.Length);
                        break;
                case 2: bytes = new byte[1] { (byte)(object)value };
                        stream.Write(bytes, 0, bytes.Length);
                        break;
                // BitConverter uses the platform's byte order, so data is portable only between
                // machines with the same endianness.
                case 3: bytes = BitConverter.GetBytes((short)(object)value);
                        stream.Write(bytes, 0, bytes.Length);
                        break;
                case 4: bytes = BitConverter.GetBytes((ushort)(object)value);
                        stream.Write(bytes, 0, bytes.Length);
                        break;
                case 5: bytes = BitConverter.GetBytes((int)(object)value);
                        stream.Write(bytes, 0, bytes.Length);
                        break;
                case 6: bytes = BitConverter.GetBytes((uint)(object)value);
                        stream.Write(bytes, 0, bytes.Length);
                        break;
                case 7: bytes = BitConverter.GetBytes((long)(object)value);
                        stream.Write(bytes, 0, bytes.Length);
                        break;
                case 8: bytes = BitConverter.GetBytes((ulong)(object)value);
                        stream.Write(bytes, 0, bytes.Length);
                        break;
                case 9: bytes = BitConverter.GetBytes((float)(object)value);
                        stream.Write(bytes, 0, bytes.Length);
                        break;
                case 10: bytes = BitConverter.GetBytes((double)(object)value);
                        stream.Write(bytes, 0, bytes.Length);
                        break;
                // The decimal layout comes from DecimalBytes; ReadScalar reads exactly 16 bytes
                // for this case, so ToBytes must produce 16.
                case 11: bytes = DecimalBytes.ToBytes((decimal)(object)value);
                        stream.Write(bytes, 0, bytes.Length);
                        break;
                // A char is written as its encoded bytes behind a 2-byte short length. For
                // example, 'A' gives a length of 1 followed by the single byte 0x41, and 'é' in
                // UTF-8 gives a length of 2 followed by 2 bytes.
                case 12:bytes = encoding.GetBytes(value.ToString());
                        lengthBytes = BitConverter.GetBytes((short)bytes.Length);
                        stream.Write(lengthBytes, 0, lengthBytes.Length);
                        stream.Write(bytes, 0, bytes.Length);
                        break;
                // A string carries a 4-byte int prefix holding its encoded byte count, not its
                // character count; in UTF-8, "hé" has a prefix of 3.
                case 13: bytes = encoding.GetBytes((string)(object)value);
                        lengthBytes = BitConverter.GetBytes(bytes.Length);
                        stream.Write(lengthBytes, 0, lengthBytes.Length);
                        stream.Write(bytes, 0, bytes.Length);
                        break;
                // A Complex takes 16 bytes: 8 for the real part, then 8 for the imaginary part.
                case 14: byte[] realBytes = BitConverter.GetBytes(((Complex)(object)value).Real);
                        byte[] imaginaryBytes = BitConverter.GetBytes(((Complex)(object)value).Imaginary);
                        stream.Write(realBytes, 0, realBytes.Length);
                        stream.Write(imaginaryBytes, 0, imaginaryBytes.Length);
                        break;
            }
        }

        /// <summary>
        /// Writes the element count, then the lower bound, then each element in index order without
        /// a tag; the element type is known from the tag WriteTagged wrote before.
        /// </summary>
        private void WriteArray<T>(Stream stream, Encoding encoding, T[] values)
        {

            int length = values.Length;
            WriteScalar(stream, encoding, length);
            // A C# T[] always has lower bound 0, so the loop runs from 0 to length - 1; the bound
            // is still written so that ReadArray can read the same layout.
            int lowerBound = values.GetLowerBound(0);
            WriteScalar(stream, encoding, lowerBound);
            for (int i = lowerBound; i < lowerBound + length; i++)
                WriteScalar(stream, encoding, values[i]);
        }


        /// <summary>
        /// Writes the count, then each item in the collection's enumeration order, with no lower
        /// bound, unlike WriteArray.
        /// </summary>
        private void WriteCollection<T>(Stream stream, Encoding encoding, ICollection<T> values)
        {
            int count = values.Count;
            WriteScalar(stream, encoding, count);
            foreach (T item in values)
                WriteScalar(stream, encoding, item);
        }

        /// <summary>
        /// Writes a tag byte and then the payload. The tag equals the type code for a scalar, the
        /// code plus 32 for an array and the code plus 64 for a collection: int gives 5, int[]
        /// gives 37 and ICollection&lt;int&gt; gives 69.
        /// </summary>
        private void WriteTagged(Stream stream, Encoding encoding, object value)
        {
            Type type = value.GetType();
            // The always-true filter returns every interface the runtime type implements, so any
            // class that implements ICollection<T> matches the collection checks.
            List<Type> interfaces = type.FindInterfaces((candidate, criteria) => true, null).ToList();

            if (type == typeof(bool))
            {
                stream.WriteByte(0);
                WriteScalar(stream, encoding, (bool)value);
                return;
            }

            // Arrays implement ICollection<T>, so each exact array check must come before its
            // collection check; otherwise a bool[] would get tag 64 and read back as a List<bool>.
            if (type == typeof(bool[]))
            {
                stream.WriteByte(32);
                WriteArray(stream, encoding, (bool[])value);
                return;
            }

            if (interfaces.Contains(typeof(ICollection<bool>)))
            {
                stream.WriteByte(64);
                WriteCollection(stream, encoding, (ICollection<bool>)value);
                return;
            }

            if (type == typeof(short))
            {
                stream.WriteByte(3);
                WriteScalar(stream, encoding, (short)value);
                return;
            }

            if (type == typeof(short[]))
            {
                stream.WriteByte(35);
                WriteArray(stream, encoding, (short[])value);
                return;
            }

            if (interfaces.Contains(typeof(ICollection<short>)))
            {
                stream.WriteByte(67);
                WriteCollection(stream, encoding, (ICollection<short>)value);
                return;
            }

            if (type == typeof(ushort))
            {
                stream.WriteByte(4);
                WriteScalar(stream, encoding, (ushort)value);
                return;
            }

            if (type == typeof(ushort[]))
            {
                stream.WriteByte(36);
                WriteArray(stream, encoding, (ushort[])value);
                return;
            }

            if (interfaces.Contains(typeof(ICollection<ushort>)))
            {
                stream.WriteByte(68);
                WriteCollection(stream, encoding, (ICollection<ushort>)value);
                return;
            }

            if (type == typeof(int))
            {
                stream.WriteByte(5);
                WriteScalar(stream, encoding, (int)value);
                return;
            }

            if (type == typeof(int[]))
            {
                stream.WriteByte(37);
                WriteArray(stream, encoding, (int[])value);
                return;
            }

            if (interfaces.Contains(typeof(ICollection<int>)))
            {
                stream.WriteByte(69);
                WriteCollection(stream, encoding, (ICollection<int>)value);
                return;
            }

            if (type == typeof(uint))
            {
                stream.WriteByte(6);
                WriteScalar(stream, encoding, (uint)value);
                return;
            }

            if (type == typeof(uint[]))
            {
                stream.WriteByte(38);
                WriteArray(stream, encoding, (uint[])value);
                return;
            }

            if (interfaces.Contains(typeof(ICollection<uint>)))
            {
                stream.WriteByte(70);
                WriteCollection(stream, encoding, (ICollection<uint>)value);
                return;
            }

            if (type == typeof(long))
            {
                stream.WriteByte(7);
                WriteScalar(stream, encoding, (long)value);
                return;
            }

            if (type == typeof(long[]))
            {
                stream.WriteByte(39);
                WriteArray(stream, encoding, (long[])value);
                return;
            }

            if (interfaces.Contains(typeof(ICollection<long>)))
            {
                stream.WriteByte(71);
                WriteCollection(stream, encoding, (ICollection<long>)value);
                return;
            }

            if (type == typeof(ulong))
            {
                stream.WriteByte(8);
                WriteScalar(stream, encoding, (ulong)value);
                return;
            }

            if (type == typeof(ulong[]))
            {
                stream.WriteByte(40);
                WriteArray(stream, encoding, (ulong[])value);
                return;
            }

            if (interfaces.Contains(typeof(ICollection<ulong>)))
            {
                stream.WriteByte(72);
                WriteCollection(stream, encoding, (ICollection<ulong>)value);
                return;
            }


            if (type == typeof(float))
            {
                stream.WriteByte(9);
                WriteScalar(stream, encoding, (float)value);
                return;
            }

            if (type == typeof(float[]))
            {
                stream.WriteByte(41);
                WriteArray(stream, encoding, (float[])value);
                return;
            }

            if (interfaces.Contains(typeof(ICollection<float>)))
            {
                stream.WriteByte(73);
                WriteCollection(stream, encoding, (ICollection<float>)value);
                return;
            }

            if (type == typeof(double))
            {
                stream.WriteByte(10);
                WriteScalar(stream, encoding, (double)value);
                return;
            }

            if (type == typeof(double[]))
            {
                stream.WriteByte(42);
                WriteArray(stream, encoding, (double[])value);
                return;
            }

            if (interfaces.Contains(typeof(ICollection<double>)))
            {
                stream.WriteByte(74);
                WriteCollection(stream, encoding, (ICollection<double>)value);
                return;
            }


            // Checks for distinct types do not depend on their order, so byte and sbyte coming
            // after double changes no tag.
            if (type == typeof(byte))
            {
                stream.WriteByte(2);
                WriteScalar(stream, encoding, (byte)value);
                return;
            }

            if (type == typeof(byte[]))
            {
                stream.WriteByte(34);
                WriteArray(stream, encoding, (byte[])value);
                return;
            }

            if (interfaces.Contains(typeof(ICollection<byte>)))
            {
                stream.WriteByte(66);
                WriteCollection(stream, encoding, (ICollection<byte>)value);
                return;
            }

            if (type == typeof(sbyte))
            {
                stream.WriteByte(1);
                WriteScalar(stream, encoding, (sbyte)value);
                return;
            }

            if (type == typeof(sbyte[]))
            {
                stream.WriteByte(33);
                WriteArray(stream, encoding, (sbyte[])value);
                return;
            }

            if (interfaces.Contains(typeof(ICollection<sbyte>)))
            {
                stream.WriteByte(65);
                WriteCollection(stream, encoding, (ICollection<sbyte>)value);
                return;
            }


            if (type == typeof(decimal))
            {
                stream.WriteByte(11);
                WriteScalar(stream, encoding, (decimal)value);
                return;
            }

            if (type == typeof(decimal[]))
            {
                stream.WriteByte(43);
                WriteArray(stream, encoding, (decimal[])value);
                return;
            }

            if (interfaces.Contains(typeof(ICollection<decimal>)))
            {
                stream.WriteByte(75);
                WriteCollection(stream, encoding, (ICollection<decimal>)value);
                return;
            }

            if (type == typeof(char))
            {
                stream.WriteByte(12);
                WriteScalar(stream, encoding, (char)value);
                return;
            }

            if (type == typeof(char[]))
            {
                stream.WriteByte(44);
                WriteArray(stream, encoding, (char[])value);
                return;
            }

            if (interfaces.Contains(typeof(ICollection<char>)))
            {
                stream.WriteByte(76);
                WriteCollection(stream, encoding, (ICollection<char>)value);
                return;
            }

            // String is checked by exact type. It does not implement ICollection<char>, so it
            // never reaches the char collection check.
            if (type == typeof(string))
            {
                stream.WriteByte(13);
                WriteScalar(stream, encoding, (string)value);
                return;
            }

            if (type == typeof(string[]))
            {
                stream.WriteByte(45);
                WriteArray(stream, encoding, (string[])value);
                return;
            }

            if (interfaces.Contains(typeof(ICollection<string>)))
            {
                stream.WriteByte(77);
                WriteCollection(stream, encoding, (ICollection<string>)value);
                return;
            }

            if (type == typeof(Complex))
            {
                stream.WriteByte(14);
                WriteScalar(stream, encoding, (Complex)value);
                return;
            }

            if (type == typeof(Complex[]))
            {
                stream.WriteByte(46);
                WriteArray(stream, encoding, (Complex[])value);
                return;
            }

            if (interfaces.Contains(typeof(ICollection<Complex>)))
            {
                stream.WriteByte(78);
                WriteCollection(stream, encoding, (ICollection<Complex>)value);
                return;
            }

            // Reached only by types with no check above, such as a List of a type other than the
            // fifteen handled here.
            throw new InvalidOperationException("Type cannot be written to stream!");
        }


        //--------------------------------------- stream reading -----------------------------------

        /// Reads value from current position in file
        /// - stream : File stream.
        /// - encoding : Text encoding for 'string' and 'char'.
        /// - T : Either bool, sbyte, byte, short, ushort, int, uint, long, ulong, float, double, decimal, char, string or Complex.
        private T ReadScalar<T>(Stream stream, Encoding encoding)
        {
            // Reads the layout WriteScalar produced for code T; the caller must ask for the same
            // type that was written, since the bytes carry no type of their own.
            Type type = typeof(T);

            byte[] bytes;
            switch (TypeCodeTable.TypeCodes[type])
            {
                // The single byte is decoded by BitConverter.ToBoolean, which treats any nonzero
                // value as true.
                case 0: bytes = new byte[1];
                        stream.Read(bytes, 0, 1);
                        return (T)(object)BitConverter.ToBoolean(bytes, 0);
                // ReadByte returns an int from 0 to 255, and the unchecked cast turns 255 back
                // into sbyte -1.
                case 1: return (T)(object)(sbyte)stream.ReadByte();
                case 2: return (T)(object)(byte)stream.ReadByte();
                case 3: bytes = new byte[2];
                        stream.Read(bytes, 0, 2);
                        return (T)(object)BitConverter.ToInt16(bytes, 0);
                case 4: bytes = new byte[2];
                        stream.Read(bytes, 0, 2);
                        return (T)(object)BitConverter.ToUInt16(bytes, 0);
                case 5: bytes = new byte[4];
                        stream.Read(bytes, 0, 4);
                        return (T)(object)BitConverter.ToInt32(bytes, 0);
                case 6: bytes = new byte[4];
                        stream.Read(bytes, 0, 4);
                        return (T)(object)BitConverter.ToUInt32(bytes, 0);
                case 7: bytes = new byte[8];
                        stream.Read(bytes, 0, 8);
                        return (T)(object)BitConverter.ToInt64(bytes, 0);
                case 8: bytes = new byte[8];
                        stream.Read(bytes, 0, 8);
                        return (T)(object)BitConverter.ToUInt64(bytes, 0);
                case 9: bytes = new byte[4];
                        stream.Read(bytes, 0, 4);
                        return (T)(object)BitConverter.ToSingle(bytes, 0);
                case 10: bytes = new byte[8];
                        stream.Read(bytes, 0, 8);
                        return (T)(object)BitConverter.ToDouble(bytes, 0);
                // Reads exactly 16 bytes before DecimalBytes turns them back into a decimal.
                case 11: bytes = new byte[16];
                        stream.Read(bytes, 0, 16);
                        return (T)(object)DecimalBytes.ToDecimal(bytes);
                // The short length is checked against the bytes left before the buffer is made.
                // Only the first character of the decoded text is returned.
                case 12:short charLength = (short)CheckLength(stream, ReadScalar<short>(stream, encoding));
                        bytes = new byte[charLength];
                        stream.Read(bytes, 0, charLength);
                        return (T)(object)encoding.GetString(bytes).ToCharArray(0, 1)[0];
                // A stored length greater than the bytes left, or below zero, throws
                // InvalidDataException before a buffer of that size is allocated.
                case 13:int stringLength = CheckLength(stream, ReadScalar<int>(stream, encoding));
                        bytes = new byte[stringLength];
                        stream.Read(bytes, 0, stringLength);
                        return (T)(object)encoding.GetString(bytes);
                // Reads the real part first, then the imaginary part, matching the order
                // WriteScalar used.
                case 14:byte[] realBytes = new byte[8];
                        byte[] imaginaryBytes = new byte[8];
                        stream.Read(realBytes, 0, 8);
                        stream.Read(imaginaryBytes, 0, 8);
                        return (T)(object)new Complex(BitConverter.ToDouble(realBytes, 0), BitConverter.ToDouble(imaginaryBytes, 0));
                // Covers type codes that have no case; unlike WriteScalar, the reader fails
                // instead of skipping.
                default: throw new Exception("Unknown type to be read from stream.");
            }
        }


        /// Returns length if it is not negative and does not exceed the bytes left in stream.
        private static int CheckLength(Stream stream, int length)
        {
            // Example: in a 100-byte stream at position 96, a stored length of 10 is more than the
            // 4 bytes left and throws, while 4 passes.
            if (length < 0 || length > stream.Length - stream.Position)
                throw new InvalidDataException("Stored length exceeds the available data.");
            return length;
        }

        private T[] ReadArray<T>(Stream stream, Encoding encoding)
        {
            int length = ReadScalar<int>(stream, encoding);
            // The lower bound is read so the stream position moves past it; the returned array is
            // zero-based whatever value was stored.
            int lowerBound = ReadScalar<int>(stream, encoding);
            // Each element takes at least one byte, so a valid count never exceeds the bytes left;
            // the check rejects a corrupt count before the array is allocated.
            CheckLength(stream, length);

            T[] result = new T[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = ReadScalar<T>(stream, encoding);
            }

            return result;
        }


        private ICollection<T> ReadCollection<T> (Stream stream, Encoding encoding)
        {
            // The count is checked against the bytes left, for the same reason as in ReadArray.
            int count = CheckLength(stream, ReadScalar<int>(stream, encoding));

            // Collections always come back as List<T>, whatever collection class was written.
            ICollection<T> result = new List<T>(count);

            for (int i = 0; i < count; i++)
            {
                result.Add(ReadScalar<T>(stream, encoding));
            }

            return result;
        }

        private object ReadTagged(Stream stream, Encoding encoding)
        {
            // The tag is the first byte of every value; it picks both the element type and whether
            // a scalar, an array or a collection follows.
            byte tag = ReadScalar<byte>(stream, encoding);

            // A tag that matches no case leaves result null; no payload is read, and
            // LoadFromByteSegment then stores null for that key.
            object result = null;
            switch(tag)
            {
                case 0:
                    result = ReadScalar<bool>(stream, encoding);
                    break;
                case 32:
                    result = ReadArray<bool>(stream, encoding);
                    break;
                case 64:
                    result = ReadCollection<bool>(stream, encoding);
                    break;
                case 3:
                    result = ReadScalar<short>(stream, encoding);
                    break;
                case 35:
                    result = ReadArray<short>(stream, encoding);
                    break;
                case 67:
                    result = ReadCollection<short>(stream, encoding);
                    break;
                case 4:
                    result = ReadScalar<ushort>(stream, encoding);
                    break;
                case 36:
                    result = ReadArray<ushort>(stream, encoding);
                    break;
                case 68:
                    result = ReadCollection<ushort>(stream, encoding);
                    break;
                case 5:
                    result = ReadScalar<int>(stream, encoding);
                    break;
                case 37:
                    result = ReadArray<int>(stream, encoding);
                    break;
                case 69:
                    result = ReadCollection<int>(stream, encoding);
                    break;
                case 6:
                    result = ReadScalar<uint>(stream, encoding);
                    break;
                case 38:
                    result = ReadArray<uint>(stream, encoding);
                    break;
                case 70:
                    result = ReadCollection<uint>(stream, encoding);
                    break;
                case 7:
                    result = ReadScalar<long>(stream, encoding);
                    break;
                case 39:
                    result = ReadArray<long>(stream, encoding);
                    break;
                case 71:
                    result = ReadCollection<long>(stream, encoding);
                    break;
                case 8:
                    result = ReadScalar<ulong>(stream, encoding);
                    break;
                case 40:
                    result = ReadArray<ulong>(stream, encoding);
                    break;
                case 72:
                    result = ReadCollection<ulong>(stream, encoding);
                    break;
                case 9:
                    result = ReadScalar<float>(stream, encoding);
                    break;
                case 41:
                    result = ReadArray<float>(stream, encoding);
                    break;
                case 73:
                    result = ReadCollection<float>(stream, encoding);
                    break;
                case 10:
                    result = ReadScalar<double>(stream, encoding);
                    break;
                case 42:
                    result = ReadArray<double>(stream, encoding);
                    break;
                case 74:
                    result = ReadCollection<double>(stream, encoding);
                    break;
                case 2:
                    result = ReadScalar<byte>(stream, encoding);
                    break;
                case 34:
                    result = ReadArray<byte>(stream, encoding);
                    break;
                case 66:
                    result = ReadCollection<byte>(stream, encoding);
                    break;
                case 1:
                    result = ReadScalar<sbyte>(stream, encoding);
                    break;
                case 33:
                    result = ReadArray<sbyte>(stream, encoding);
                    break;
                case 65:
                    result = ReadCollection<sbyte>(stream, encoding);
                    break;
                case 11:
                    result = ReadScalar<decimal>(stream, encoding);
                    break;
                case 43:
                    result = ReadArray<decimal>(stream, encoding);
                    break;
                case 75:
                    result = ReadCollection<decimal>(stream, encoding);
                    break;
                case 12:
                    result = ReadScalar<char>(stream, encoding);
                    break;
                case 44:
                    result = ReadArray<char>(stream, encoding);
                    break;
                case 76:
                    result = ReadCollection<char>(stream, encoding);
                    break;
                case 13:
                    result = ReadScalar<string>(stream, encoding);
                    break;
                case 45:
                    result = ReadArray<string>(stream, encoding);
                    break;
                case 77:
                    result = ReadCollection<string>(stream, encoding);
                    break;
                case 14:
                    result = ReadScalar<Complex>(stream, encoding);
                    break;
                case 46:
                    result = ReadArray<Complex>(stream, encoding);
                    break;
                case 78:
                    result = ReadCollection<Complex>(stream, encoding);
                    break;
            }

            return result;
        }

        //                              *** I/O FUNCTIONS FOR SPECIAL SIGNALS ***

        internal override bool HasChanged(StorageKey key)
        {
            // True as soon as any label entry exists for the key, even one holding a null marker.
            return entries.ContainsKey((key + LabelSuffix).GetPath());
        }

        internal override string GetLabel(StorageKey key)
        {
            // Returns the label text; an absent label gives the empty string, and a null-marked
            // label gives null.
            return GetEntry((key + LabelSuffix).GetPath(), "");
        }

        internal override int GetCount(StorageKey key)
        {
            // Counts are not stored by this class, so this call always throws.
            throw new Exception("not supported");
        }

        internal override int GetIndex(StorageKey key)
        {
            throw new Exception("not supported");
        }

        /// <summary>
        /// True when a reference entry exists for the key, which is also the condition for Fork to
        /// succeed.
        /// </summary>
        internal override bool IsEmpty(StorageKey key)
        {
            return entries.ContainsKey((key + ReferenceSuffix).GetPath());
        }

        internal override StorageKey Fork(StorageKey key)
        {
            // The dictionary indexer throws KeyNotFoundException when no reference was stored, and
            // the cast throws if the entry is not a string.
            return StorageKey.Parse((string)entries[(key + ReferenceSuffix).GetPath()]);
        }

        internal override bool IsLocked(StorageKey key)
        {
            // True only when the path exists and holds the NullMarker string; an absent path gives
            // false.
            bool isNull = false;
            object stored;
            if (entries.TryGetValue(key.GetPath(), out stored))
            {
                isNull = IsNullMarker(stored);
            }

            return isNull;
        }

        private bool IsNullMarker(object stored)
        {
            bool isNull = false;

            // Matches by string value, so any stored string equal to NullMarker is treated as a
            // null marker.
            if (stored is string && (string)stored == NullMarker)
                isNull = true;

            return isNull;
        }

        internal override void SetLabel(StorageKey key, string label)
        {
            // A null label goes through SetEntry and becomes a null-marked label entry, which
            // still makes HasChanged return true.
            SetEntry((key + LabelSuffix).GetPath(), label);
        }

        internal override void SetCount(StorageKey key, int count)
        {
            throw new Exception("not supported");
        }

        internal override void SetIndex(StorageKey key, int index)
        {
            throw new Exception("not supported");
        }

        internal override void SetName(StorageKey key, string name)
        {
            // Stores the name as the key's reference entry, which IsEmpty tests and Fork parses
            // back into a StorageKey.
            SetEntry((key + ReferenceSuffix).GetPath(), name);
        }

        internal override void Reset(StorageKey key)
        {
            // Because SetEntry uses Add, a key that already has a value cannot be reset, and a
            // second Reset of the same key throws.
            SetEntry(key.GetPath(), NullMarker);
        }

        internal override bool IsTracked
        {
            get
            {
                // Always false, so no changes to entries are tracked.
                return false;
            }
        }
    }
}
