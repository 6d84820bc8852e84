/*
 * Stores 2D and 3D vectors, quaternions and their arrays and collections as flat, named primitive
 * entries. It also converts decimals to and from 16-byte arrays and builds the string keys that
 * name each stored value. VectorSerializer's writers split each value into components under
 * subkeys derived from a StorageKey, and its readers ask for the same subkeys through
 * ExchangePrimitive, so a read finds data only if it builds keys exactly as the matching write
 * did. StorageKey holds a list of KeyPart segments and a path string joined with the #K separator;
 * equality and hashing use only that path, which lets ValueStore's dictionaries find entries with
 * freshly built keys. Sequences store their count under a root-marked key and each element under
 * an index-marked key.
 */
using System;
using SyncResult = System.Object;
using System.Collections.Generic;
using System.Linq;

namespace Persistence
{
    using Key = StorageKey;
    using Node = SyncResult;
    using Nod = ValueCodecBase;
    using Vec2 = Core.Vector2;
    using Vec3 = Core.Vector3;
    using Quat = Core.Quaternion;

    /// <summary>
    /// Each reader mirrors the writer of the same shape, using the same suffix constants and the
    /// same WithRoot/WithIndex composition. Changing a suffix or the order of key parts on one side
    /// but not the other makes stored data unreadable.
    /// </summary>
    public static class VectorSerializer
    {
        /// <summary>
        /// These suffixes are appended as literal key parts and contain no '#', so they are stored
        /// unescaped. For example, key "pos" puts the X component at path "pos#K__Vector2_X__".
        /// </summary>
        private const string __VECTOR2_X__ = "__Vector2_X__";
        private const string __VECTOR2_Y__ = "__Vector2_Y__";
        private const string __VECTOR3_X__ = "__Vector3_X__";
        private const string __VECTOR3_Y__ = "__Vector3_Y__";
        private const string __VECTOR3_Z__ = "__Vector3_Z__";
        /// <summary>
        /// The imaginary part is nested: its three components hang under key + __QUATERN_I__,
        /// giving paths such as "q#K__Quaternion_Imag__#K__Vector3_X__".
        /// </summary>
        private const string __QUATERN_R__ = "__Quaternion_Real__";
        private const string __QUATERN_I__ = "__Quaternion_Imag__";
       
        /// <summary>
        /// Reads both components, passing 0 as the fallback value to ExchangePrimitive, then builds
        /// the vector from them.
        /// </summary>
        public static void ReadVector2(Nod nod, Key key, out Vec2 val)
        {
            nod.ExchangePrimitive(key + __VECTOR2_X__, out double vecX, 0d);
            nod.ExchangePrimitive(key + __VECTOR2_Y__, out double vecY, 0d);
            val = new Vec2(vecX, vecY);
        }

        /// <summary>
        /// The element count sits under the root-marked key, e.g. "pts#K#R" for key "pts". A
        /// fallback of -1 marks an absent count and yields an empty array instead of failing.
        /// Elements are then read from "pts#K#I0", "pts#K#I1" and so on.
        /// </summary>
        public static void ReadVector2Array(Nod nod, Key key, out Vec2[] val)
        {
            Key lenKey = key.WithRoot();
            nod.ExchangePrimitive(lenKey, out int len, -1);

            if (len < 0)
            {
                val = new Vec2[0];
                return;
            }

            val = new Vec2[len];
            
            for (int i = 0; i < len; i++)
            {
                ReadVector2(nod, key.WithIndex(i), out Vec2 vec);
                val[i] = vec;
            }
        }

        /// <summary>
        /// Unlike the array reader, an absent count leaves the caller's collection untouched. Only
        /// a stored count, including 0, clears the collection before refilling it, so the
        /// collection must be writable.
        /// </summary>
        public static void ReadQuaternionList(Nod nod, Key key, ICollection<Vec2> val)
        {
            Key lenKey = key.WithRoot();
            nod.ExchangePrimitive(lenKey, out int len, -1);

            if (len < 0)
            {
                return;
            }

            val.Clear();

            for (int i = 0; i < len; i++)
            {
                ReadVector2(nod, key.WithIndex(i), out Vec2 vec);
                val.Add(vec);
            }
        }

        /// <summary>
        /// Works like ReadVector2 with a third, Z component under its own suffix.
        /// </summary>
        public static void ReadVector3(Nod nod, Key key, out Vec3 val)
        {
            nod.ExchangePrimitive(key + __VECTOR3_X__, out double vecX, 0d);
            nod.ExchangePrimitive(key + __VECTOR3_Y__, out double vecY, 0d);
            nod.ExchangePrimitive(key + __VECTOR3_Z__, out double vecZ, 0d);
            val = new Vec3(vecX, vecY, vecZ);
        }

        public static void ReadVector3Array(Nod nod, Key key, out Vec3[] val)
        {
            Key lenKey = key.WithRoot();
            nod.ExchangePrimitive(lenKey, out int len, -1);

            if(len < 0)
            {
                val = new Vec3[0];
                return;
            }

            val = new Vec3[len];

            for(int i = 0; i < len; i++)
            {
                ReadVector3(nod, key.WithIndex(i), out Vec3 vec);
                val[i] = vec;
            }
        }

        /// <summary>
        /// Follows the same rule as the Vec2 overload: an absent count keeps the collection's
        /// contents, while a stored count replaces them.
        /// </summary>
        public static void ReadQuaternionList(Nod nod, Key key, ICollection<Vec3> val)
        {
            Key lenKey = key.WithRoot();
            nod.ExchangePrimitive(lenKey, out int len, -1);

            if (len < 0)
            {
                return;
            }

            val.Clear();

            for (int i = 0; i < len; i++)
            {
                ReadVector3(nod, key.WithIndex(i), out Vec3 vec);
                val.Add(vec);
            }
        }

        /// <summary>
        /// Reads the real part first, then the imaginary vector through ReadVector3 under the
        /// nested key, matching WriteQuaternion.
        /// </summary>
        public static void ReadQuaternion(Nod nod, Key key, out Quat val)
        {
            nod.ExchangePrimitive(key + __QUATERN_R__, out double real, 0d);
            ReadVector3(nod, key + __QUATERN_I__, out Vec3 imag);
            val = new Quat(real, imag);
        }

        /// <summary>
        /// The count and index layout match ReadVector2Array, with each element read through
        /// ReadQuaternion.
        /// </summary>
        public static void ReadQuaternionArray(Nod nod, Key key, out Quat[] val)
        {
            Key lenKey = key.WithRoot();
            nod.ExchangePrimitive(lenKey, out int len, -1);

            if(len < 0)
            {
                val = new Quat[0];
                return;
            }

            val = new Quat[len];

            for(int i = 0; i < len; i++)
            {
                ReadQuaternion(nod, key.WithIndex(i), out Quat quat);
                val[i] = quat;
            }
        }

        public static void ReadQuaternionList(Nod nod, Key key, ICollection<Quat> val)
        {
            Key lenKey = key.WithRoot();
            nod.ExchangePrimitive(lenKey, out int len, -1);

            if (len < 0)
            {
                return;
            }

            val.Clear();

            for (int i = 0; i < len; i++)
            {
                ReadQuaternion(nod, key.WithIndex(i), out Quat quat);
                val.Add(quat);
            }
        }


        /// <summary>
        /// Writes X and Y as separate entries and nothing under key itself, so readers must use the
        /// same suffixed keys.
        /// </summary>
        public static void WriteVector2(Nod nod, Key key, Vec2 val)
        {
            nod.WriteValue(key + __VECTOR2_X__, val.X);
            nod.WriteValue(key + __VECTOR2_Y__, val.Y);
        }

        /// <summary>
        /// Writes the count first under the root-marked key, then each element under
        /// key.WithIndex(i). A null array throws at val.Length before anything is written.
        /// </summary>
        public static void WriteVector2Array(Nod nod, Key key, Vec2[] val)
        {
            Key lenKey = key.WithRoot();
            nod.WriteValue(lenKey, val.Length);

            for(int i = 0; i < val.Length; i++)
            {
                WriteVector2(nod, key.WithIndex(i), val[i]);
            }
        }
        
        /// <summary>
        /// Indices come from a counter over the enumeration order, so the stored order is whatever
        /// the collection yields. Reading back adds elements in index order 0 to Count-1.
        /// </summary>
        public static void WriteQuaternionList(Nod nod, Key key, ICollection<Vec2> val)
        {
            Key lenKey = key.WithRoot();
            nod.WriteValue(lenKey, val.Count);
            
            int i = 0;
            
            foreach(Vec2 vec in val)
            {
                WriteVector2(nod, key.WithIndex(i), vec);
                ++i;
            }
        }

        public static void WriteVector3(Nod nod, Key key, Vec3 val)
        {
            nod.WriteValue(key + __VECTOR3_X__, val.X);
            nod.WriteValue(key + __VECTOR3_Y__, val.Y);
            nod.WriteValue(key + __VECTOR3_Z__, val.Z);
        }

        public static void WriteVector3Array(Nod nod, Key key, Vec3[] val)
        {
            Key lenKey = key.WithRoot();
            nod.WriteValue(lenKey, val.Length);

            for(int i = 0; i < val.Length; i++)
            {
                WriteVector3(nod, key.WithIndex(i), val[i]);
            }
        }
        
        public static void WriteQuaternionList(Nod nod, Key key, ICollection<Vec3> val)
        {
            Key lenKey = key.WithRoot();
            nod.WriteValue(lenKey, val.Count);
            
            int i = 0;
            
            foreach(Vec3 vec in val)
            {
                WriteVector3(nod, key.WithIndex(i), vec);
                ++i;
            }
        }

        /// <summary>
        /// Writes the real part, then the imaginary vector through WriteVector3 under the nested
        /// suffix, mirroring ReadQuaternion.
        /// </summary>
        public static void WriteQuaternion(Nod nod, Key key, Quat val)
        {
            nod.WriteValue(key + __QUATERN_R__, val.Real);
            WriteVector3(nod, key + __QUATERN_I__, val.Imaginary);
        }

        public static void WriteQuaternionArray(Nod nod, Key key, Quat[] val)
        {
            Key lenKey = key.WithRoot();
            nod.WriteValue(lenKey, val.Length);

            for(int i = 0; i < val.Length; i++)
            {
                WriteQuaternion(nod, key.WithIndex(i), val[i]);
            }
        }

        public static void WriteQuaternionList(Nod nod, Key key, ICollection<Quat> val)
        {
            Key lenKey = key.WithRoot();
            nod.WriteValue(lenKey, val.Count);
            
            int i = 0;
            
            foreach(Quat quat in val)
            {
                WriteQuaternion(nod, key.WithIndex(i), quat);
                ++i;
            }
        }
    }


    /// <summary>
    /// Converts between decimal and a 16-byte layout of the four ints returned by Decimal.GetBits,
    /// each int stored lowest byte first. Bytes 0-11 hold the 96-bit integer from low to high, and
    /// bytes 12-15 hold the flags word carrying scale and sign.
    /// </summary>
    internal static class DecimalBytes
    {
        /// <summary>
        /// Rebuilds each int from four bytes, lowest first, and passes them to the decimal(int[])
        /// constructor, which throws on a flags word it does not accept. The array must hold at
        /// least 16 bytes; only the first 16 are read.
        /// </summary>
        internal static decimal ToDecimal(byte [] bytes)
        {
            return new decimal(new int[4]{bytes[0]|(bytes[1]<<8)|(bytes[2]<<16)|(bytes[3]<<24),
                                          bytes[4]|(bytes[5]<<8)|(bytes[6]<<16)|(bytes[7]<<24),
                                          bytes[8]|(bytes[9]<<8)|(bytes[10]<<16)|(bytes[11]<<24),
                                          bytes[12]|(bytes[13]<<8)|(bytes[14]<<16)|(bytes[15]<<24) });
        }

        /// <summary>
        /// Example: 1.5m is 15 with scale 1, so GetBits gives {15, 0, 0, 0x00010000}. Then
        /// result[0] is 15, result[14] is 1 and every other byte is 0. Each cast to byte keeps only
        /// the low 8 bits of the shifted int, so sign bits pulled in by the shift never reach the
        /// output.
        /// </summary>
        internal static byte[] ToBytes(decimal value)
        {
            byte[] result = new byte[16];
            int[] bits = Decimal.GetBits(value);
            int b0 = bits[0];
            int b1 = bits[1];
            int b2 = bits[2];
            int b3 = bits[3];

            result[0] = (byte)(b0);
            result[1] = (byte)(b0>>8);
            result[2] = (byte)(b0>>16);
            result[3] = (byte)(b0>>24);

            result[4] = (byte)(b1);
            result[5] = (byte)(b1 >> 8);
            result[6] = (byte)(b1 >> 16);
            result[7] = (byte)(b1 >> 24);

            result[8] = (byte)(b2);
            result[9] = (byte)(b2 >> 8);
            result[10] = (byte)(b2 >> 16);
            result[11] = (byte)(b2 >> 24);

            result[12] = (byte)(b3);
            result[13] = (byte)(b3 >> 8);
            result[14] = (byte)(b3 >> 16);
            result[15] = (byte)(b3 >> 24);

            return result;
        }

        /// <summary>
        /// Writes the same 16 bytes as ToBytes into buffer starting at offset, without allocating a
        /// new array. The buffer needs at least offset + 16 bytes; otherwise indexing throws,
        /// possibly after the lower bytes were already written.
        /// </summary>
        internal static void CopyBytes(decimal value, byte [] buffer, int offset)
        {
            int[] bits = Decimal.GetBits(value);
            int b0 = bits[0];
            int b1 = bits[1];
            int b2 = bits[2];
            int b3 = bits[3];

            buffer[0 + offset] = (byte)(b0);
            buffer[1 + offset] = (byte)(b0>>8);
            buffer[2 + offset] = (byte)(b0>>16);
            buffer[3 + offset] = (byte)(b0>>24);

            buffer[4 + offset] = (byte)(b1);
            buffer[5 + offset] = (byte)(b1 >> 8);
            buffer[6 + offset] = (byte)(b1 >> 16);
            buffer[7 + offset] = (byte)(b1 >> 24);

            buffer[8 + offset] = (byte)(b2);
            buffer[9 + offset] = (byte)(b2 >> 8);
            buffer[10 + offset] = (byte)(b2 >> 16);
            buffer[11 + offset] = (byte)(b2 >> 24);

            buffer[12 + offset] = (byte)(b3);
            buffer[13 + offset] = (byte)(b3 >> 8);
            buffer[14 + offset] = (byte)(b3 >> 16);
            buffer[15 + offset] = (byte)(b3 >> 24);
        }
    }

}


namespace Persistence
{
    /// <summary>
    /// A key is an ordered list of KeyPart segments plus the cached path of their encoded forms
    /// joined by "#K". Every mutation goes through AddPart, so path and parts stay in step. The
    /// With* methods and operator+ copy before appending, while the Add* methods change this
    /// instance in place.
    /// </summary>
    public class StorageKey
    {
        private readonly List<KeyPart> parts = new List<KeyPart>();
        /// <summary>
        /// Always equals the Serialized forms of parts joined by "#K"; it stays empty only while no
        /// part has been added.
        /// </summary>
        private          string        path = "";

        /// <summary>
        /// Splits an encoded path back into parts at each "#K"; the bool only separates this
        /// overload from the public string constructor. Example: "a##K#Kb" gives the parts "a##K"
        /// and "b", because the escaped pair "##" is stepped over and its K is not taken as a
        /// separator.
        /// </summary>
        private StorageKey(string val, bool dummy)
        {
            int start = 0;

            for (int i = 0; i < val.Length; ++i)
            {
                if (val[i] == KeyPart.hashChar)
                {
                    if (val[i + 1] == KeyPart.keySeparatorCode)
                    {
                        AddPart(new KeyPart(val.Substring(start, i - start)));
                        start = i + 2;
                        i++;// because we already read the next character anyway and dont want the KeyPart constructor to see it
                    }
                    else
                    {
                        ++i; // to make sure that an escaped # won't start the control part of a new character.
                    }
                }
            }

            // The text after the last separator always forms the final part, so a path with no
            // separator yields one part.
            AddPart(new KeyPart(val.Substring(start, val.Length - start)));
        }

        /// <summary>
        /// Treats val as one already-encoded part, so a '#' in val is read as a control sequence.
        /// AddLiteral and operator+ are the paths that escape plain names.
        /// </summary>
        public StorageKey(string val)
        {
            AddPart(new KeyPart(val));
        }

        /// <summary>
        /// Copies the list so the new key can be extended without changing copy. KeyPart objects
        /// are shared, which works because all their fields are readonly.
        /// </summary>
        public StorageKey(StorageKey copy)
        {
            parts = new List<KeyPart>(copy.parts);
            path = copy.path;
        }

        internal  StorageKey() { }

        /// <summary>
        /// Returns a new list on every call, so callers cannot add parts that bypass AddPart and
        /// break the link between parts and path.
        /// </summary>
        internal  System.Collections.Generic.IList<KeyPart> Parts { get { return new System.Collections.Generic.List<KeyPart>(parts); } }
        /// <summary>
        /// Throws IndexOutOfRangeException for any index outside 0 to PartCount-1.
        /// </summary>
        internal KeyPart this[int index] { get { if (index >= 0 && index < PartCount) return parts[index]; else throw new System.IndexOutOfRangeException(); } }
        internal  int PartCount { get { return parts.Count; } }

        #region Key Composition Methods
        /// <summary>
        /// Appends the encoded form to path, with "#K" before it unless this is the first part. For
        /// example, "pos" followed by a root part gives "pos#K#R".
        /// </summary>
        private void AddPart(KeyPart enc)
        {
            if (parts.Count == 0)
            {
                path = enc.Serialized;
            }
            else
            {
                path = path + KeyPart.keySeparator + enc.Serialized;
            }

            parts.Add(enc);
        }

        internal static StorageKey Parse(string code)
        {
            return new StorageKey(code, false);
        }

        public void AddLiteral(string name)
        {
            AddPart(new KeyPart(SyncState.Idle, name, 0));
        }

        /// <summary>
        /// Returns a new key and leaves the left operand unchanged. The subkey is escaped, so "a#b"
        /// becomes the segment "a##b".
        /// </summary>
        public static StorageKey operator+(StorageKey key, string subkey)
        {
            StorageKey result = new StorageKey(key);
            result.AddLiteral(subkey);
            return result;
        }

        /// <summary>
        /// Two keys are equal when their encoded paths match, whatever the instances; ValueStore
        /// lookups rely on this through Equals and GetHashCode.
        /// </summary>
        public static bool operator==(StorageKey key1, StorageKey key2)
        {
            return key1.path == key2.path;
        }

        public static bool operator!=(StorageKey key1, StorageKey key2)
        {
            return key1.path != key2.path;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is StorageKey)) return false;

            return (obj as StorageKey).path == this.path;
        }

        /// <summary>
        /// The hash follows path, so a key stored in a dictionary must not later be extended in
        /// place with AddLiteral or the Add* methods. Otherwise the entry can no longer be found
        /// with that key.
        /// </summary>
        public override int GetHashCode()
        {
            return this.path.GetHashCode();
        }

        public override string ToString()
        {
            return path;
        }

        internal string GetPath()
        {
            return path;
        }
        #endregion Key Composition Methods

        #region Key Destruction Methods
        /// <summary>
        /// The Add* methods map marker kinds to SyncState members: root is Syncing, index is
        /// Conflicted, tail is Synced and element is Failed. KeyPart encodes them as #R,
        /// #I&lt;n&gt;, #D and #E&lt;n&gt;.
        /// </summary>
        internal void AddRoot()
        {
            AddPart(new KeyPart(SyncState.Syncing, null, 0));
        }

        internal void AddIndex(int idx)
        {
            AddPart(new KeyPart(SyncState.Conflicted, null, idx));
        }

        internal void AddTail()
        {
            AddPart(new KeyPart(SyncState.Synced, null, 0));
        }

        internal void AddElement(int idx)
        {
            AddPart(new KeyPart(SyncState.Failed, null, idx));
        }

        /// <summary>
        /// Adds a root part only if the last part is not one already, so repeated calls give the
        /// same key: "pts" and "pts#K#R" both yield "pts#K#R". The key needs at least one part, or
        /// reading the last part throws.
        /// </summary>
        internal StorageKey WithRoot()
        {
            StorageKey result = new StorageKey(this);

            if (result.parts[result.parts.Count - 1].Type != SyncState.Syncing)
            {
                result.AddRoot();
            }

            return result;
        }

        /// <summary>
        /// Follows the same idempotent rule as WithRoot, using the tail marker.
        /// </summary>
        internal StorageKey WithTail()
        {
            StorageKey result = new StorageKey(this);

            if (result.parts[result.parts.Count - 1].Type != SyncState.Synced)
            {
                result.AddTail();
            }

            return result;
        }

        /// <summary>
        /// Always appends, so calling it twice nests indices, e.g. "pts#K#I0#K#I1".
        /// </summary>
        internal StorageKey WithIndex(int idx)
        {
            StorageKey result = new StorageKey(this);
            result.AddIndex(idx);
            return result;
        }

        internal StorageKey WithElement(int idx)
        {
            StorageKey result = new StorageKey(this);
            result.AddElement(idx);
            return result;
        }
        #endregion Key Destruction Methods

        /// <summary>
        /// True for root and tail parts, the two kinds that carry neither a name nor an index.
        /// </summary>
        private bool IsTerminal(SyncState type)
        {
            return type == SyncState.Syncing || type == SyncState.Synced;
        }
    }

    /// <summary>
    /// Represents one segment of a key, kept both decoded (type, name, index) and as encoded text.
    /// A plain name escapes each '#' as "##", while every marker starts with a single '#' and a
    /// code letter, which is how the decoding constructor tells them apart.
    /// </summary>
    internal class KeyPart
    {
        #region Control Sequences
        private const string hashString = @"#";
        internal const char hashChar = '#';

        private const string escapedHash = @"##";

        private const char rootCode = 'R';
        private const string rootSequence = "#R";

        private const char indexCode = 'I';
        private const string indexSequence = "#I";

        private const char tailCode = 'D';
        private const string tailSequence = "#D";

        private const char elementCode = 'E';
        private const string elementSequence = "#E";

        // Combined Key Part Separator
        internal const char keySeparatorCode = 'K';
        internal const string keySeparator = "#K";
        #endregion Control Sequences

        private readonly SyncState type;
        private readonly int index;
        private readonly string value;
        private readonly string encoded;

        /// <summary>
        /// Builds the encoded form from the decoded fields: val is used only for Idle parts, and
        /// idx only for Conflicted and Failed. For example, Conflicted with 3 encodes as "#I3", and
        /// Idle "a#b" as "a##b".
        /// </summary>
        internal KeyPart(SyncState type, string val, int idx)
        {
            value = val;

            this.type = type;

            switch (type)
            {
                case SyncState.Idle:
                    encoded = val.Replace(KeyPart.hashChar.ToString(), KeyPart.escapedHash);
                    index = 0;
                    break;
                case SyncState.Syncing:
                    encoded = rootSequence;
                    index = 0;
                    break;
                case SyncState.Conflicted:
                    encoded = indexSequence + idx.ToString();
                    index = idx;
                    break;
                case SyncState.Synced:
                    encoded = tailSequence;
                    index = 0;
                    break;
                case SyncState.Failed:
                    encoded = elementSequence + idx.ToString();
                    index = idx;
                    break;
                default:
                    throw new System.Exception("Unknown key part type.");
            }
        }

        internal KeyPart(string encoded)
        {
            this.encoded = encoded;

            if (encoded[0] == KeyPart.hashChar)
            {
                switch (encoded[1])
                {
                    case rootCode:
                        type = SyncState.Syncing;
                        break;
                    case indexCode:
                        index = System.Convert.ToInt32(encoded.Substring(2));
                        type = SyncState.Conflicted;
                        break;
                    case tailCode:
                        value = encoded.Substring(2).Replace(escapedHash, KeyPart.hashChar.ToString());
                        type = SyncState.Synced;
                        break;
                    case elementCode:
                        index = System.Convert.ToInt32(encoded.Substring(2));
                        type = SyncState.Failed;
                        break;
                    default:
                        throw new System.Exception("Error in load/save: unknown control sequence: #" + encoded[1]);
                }
            }
            else
            {
                value = encoded.Replace(escapedHash, KeyPart.hashChar.ToString());
                type = SyncState.Idle;
            }
        }

        internal SyncState Type      { get { return type; } }
        private int  Index           { get { return index; } }
        private string Value         { get { return value; } }
        internal string Serialized   { get { return encoded; } }
    }
}


namespace Persistence
{
    /// <summary>
    /// Holds two maps keyed by StorageKey, one for values and one for handlers; both hold object
    /// values, since SyncResult is an alias of System.Object here. A lookup succeeds with any key
    /// whose path matches, not only the instance used to insert the entry.
    /// </summary>
    public class ValueStore
    {
        private readonly System.Collections.Generic.Dictionary<StorageKey, System.Object> values;
        private readonly System.Collections.Generic.Dictionary<StorageKey, SyncResult> handlers;

        public ValueStore()
        {
            handlers = new System.Collections.Generic.Dictionary<StorageKey, SyncResult>();
            values = new System.Collections.Generic.Dictionary<StorageKey, System.Object>();
        }

        /// <summary>
        /// Exposes the dictionaries themselves rather than copies, so internal callers add and
        /// remove entries directly.
        /// </summary>
        internal System.Collections.Generic.Dictionary<StorageKey, SyncResult> Handlers => handlers;
        internal System.Collections.Generic.Dictionary<StorageKey, System.Object> Values => values;
    }
}
