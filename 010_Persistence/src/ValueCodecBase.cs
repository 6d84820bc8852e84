using ObjectId = Core.UniqueId;
using SyncResult = Persistence.IReplicaWriter;
using System;
using System.Collections.Generic;
using System.Numerics;

namespace Persistence
{
    public abstract class ValueCodecBase
    {
        /// <summary>
        /// Attempts to read the object of the specified type that begins at the given location in this <see cref="ValueCodecBase"/>.
        /// </summary>
        /// <typeparam name="T">The type of object to be read.  Must be a struct that implements <see cref="ISerializableValue"/>.</typeparam>
        /// <param name="pos">The location at which the object begins.</param>
        /// <param name="val">the object that was read.</param>
        /// <param name="def">The object to be returned if the read fails.</param>
        public abstract void ExchangeSerializable2<T>(StorageKey pos, out T val, T def) where T : struct, ISerializableValue;

        /// <summary>
        /// Attempts to read an array composed of the specified type of object that begins at the given location in this <see cref="ValueCodecBase"/>.
        /// </summary>
        /// <typeparam name="T"><inheritdoc cref="ExchangeSerializable2{T}(StorageKey, out T, T)" path="/typeparam[@name='T']"/></typeparam>
        /// <param name="pos">The location at which the array begins.</param>
        /// <param name="val">The array that was read.</param>
        /// <param name="def">The array to be returned if the read fails.</param>
        public abstract void ExchangeSerializable2<T>(StorageKey pos, out T[] val, T[] def) where T : struct, ISerializableValue;

        /// <summary>
        /// Attempts to read an <see cref="ICollection{T}"/> composed of the specified type of object that begins at the given location in this <see cref="ValueCodecBase"/>.
        /// </summary>
        /// <typeparam name="T"><inheritdoc cref="ExchangeSerializable2{T}(StorageKey, out T, T)" path="/typeparam[@name='T']"/></typeparam>
        /// <param name="pos">The location at which the <see cref="ICollection{T}"/> begins.</param>
        /// <param name="val">The <see cref="ICollection{T}"/> into which the objects are read.</param>
        /// <param name="def">The <see cref="ICollection{T}"/> to be used if the read fails.</param>
        public abstract void ExchangeSerializable<T>(StorageKey pos, ICollection<T> val, ICollection<T> def) where T : struct, ISerializableValue;

        /// <summary>
        /// Attempts to read the object of type <see cref="bool"/> that begins at the given location in this <see cref="ValueCodecBase"/>.
        /// </summary>
        /// <param name="pos">The location at which the object begins.</param>
        /// <param name="val">The object that was read.</param>
        /// <param name="def">The object to be returned if the read fails.</param>
        public abstract void ExchangePrimitive(StorageKey pos, out bool val, bool def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out bool[] val, bool[] def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, ICollection<bool> val, ICollection<bool> def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out byte val, byte def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out byte[] val, byte[] def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, ICollection<byte> val, ICollection<byte> def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out sbyte val, sbyte def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out sbyte[] val, sbyte[] def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, ICollection<sbyte> val, ICollection<sbyte> def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out short val, short def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out short[] val, short[] def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, ICollection<short> val, ICollection<short> def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out ushort val, ushort def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out ushort[] val, ushort[] def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, ICollection<ushort> val, ICollection<ushort> def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out int val, int def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out int[] val, int[] def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, ICollection<int> val, ICollection<int> def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out uint val, uint def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out uint[] val, uint[] def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, ICollection<uint> val, ICollection<uint> def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out long val, long def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out long[] val, long[] def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, ICollection<long> val, ICollection<long> def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out ulong val, ulong def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out ulong[] val, ulong[] def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, ICollection<ulong> val, ICollection<ulong> def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out float val, float def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out float[] val, float[] def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, ICollection<float> val, ICollection<float> def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out double val, double def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out double[] val, double[] def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, ICollection<double> val, ICollection<double> def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out Complex val, Complex def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out Complex[] val, Complex[] def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, ICollection<Complex> val, ICollection<Complex> def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out decimal val, decimal def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out decimal[] val, decimal[] def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, ICollection<decimal> val, ICollection<decimal> def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out char val, char def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out char[] val, char[] def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, ICollection<char> val, ICollection<char> def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out string val, string def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, out string[] val, string[] def);

        /// <inheritdoc cref="ExchangePrimitive(StorageKey, out bool, bool)"/>
        public abstract void ExchangePrimitive(StorageKey pos, ICollection<string> val, ICollection<string> def);

        /// <summary>
        /// Checks whether the specified range of bytes could be read from this <see cref="ValueCodecBase"/>.
        /// </summary>
        public abstract bool Validate(StorageKey pos);

        /// <summary>
        /// Adds an object to the end of this <see cref="ValueCodecBase"/>.
        /// </summary>
        /// <typeparam name="T">The type of object to add.  Must be a value type that implements <see cref="ISerializableValue"/>.</typeparam>
        /// <param name="pos">Indicates the type of space that will accept the new bytes.</param>
        /// <param name="val">The object to add to this <see cref="ValueCodecBase"/>.</param>
        public abstract void WriteSerializable2<T>(StorageKey pos, T val) where T : struct, ISerializableValue;

        /// <summary>
        /// Adds an array of objects to the end of this <see cref="ValueCodecBase"/>.
        /// </summary>
        /// <typeparam name="T"><inheritdoc cref="WriteSerializable2{T}(StorageKey, T)" path="/typeparam[@name='T']"/></typeparam>
        /// <param name="pos"><inheritdoc cref="WriteSerializable2{T}(StorageKey, T)" path="/param[@name='pos']"/></param>
        /// <param name="val">The array of objects to add to this <see cref="ValueCodecBase"/>.</param>
        public abstract void WriteSerializable2<T>(StorageKey pos, T[] val) where T : struct, ISerializableValue;

        /// <summary>
        /// Adds an <see cref="ICollection{T}"/> of objects to the end of this <see cref="ValueCodecBase"/>.
        /// </summary>
        /// <typeparam name="T"><inheritdoc cref="WriteSerializable2{T}(StorageKey, T)" path="/typeparam[@name='T']"/></typeparam>
        /// <param name="pos"><inheritdoc cref="WriteSerializable2{T}(StorageKey, T)" path="/param[@name='pos']"/></param>
        /// <param name="val">The <see cref="ICollection{T}"/> of objects to add to this <see cref="ValueCodecBase"/>.</param>
        public abstract void WriteSerializable2<T>(StorageKey pos, ICollection<T> val) where T : struct, ISerializableValue;

        /// <summary>
        /// Adds an object of type <see cref="bool"/> to the end of this <see cref="ValueCodecBase"/>.
        /// </summary>
        /// <param name="pos"><inheritdoc cref="WriteSerializable2{T}(StorageKey, T)" path="/param[@name='pos']"/></param>
        /// <param name="val">The object to add to this <see cref="ValueCodecBase"/>.</param>
        public abstract void WriteValue(StorageKey pos, bool val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, bool[] val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ICollection<bool> val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, byte val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, byte[] val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ICollection<byte> val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, sbyte val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, sbyte[] val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ICollection<sbyte> val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, short val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, short[] val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ICollection<short> val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ushort val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ushort[] val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ICollection<ushort> val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, int val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, int[] val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ICollection<int> val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, uint val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, uint[] val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ICollection<uint> val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, long val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, long[] val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ICollection<long> val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ulong val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ulong[] val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ICollection<ulong> val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, float val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, float[] val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ICollection<float> val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, double val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, double[] val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ICollection<double> val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, Complex val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, Complex[] val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ICollection<Complex> val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, decimal val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, decimal[] val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ICollection<decimal> val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, char val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, char[] val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ICollection<char> val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, string val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, string[] val);

        /// <inheritdoc cref="WriteValue(StorageKey, bool)"/>
        public abstract void WriteValue(StorageKey pos, ICollection<string> val);

        internal abstract bool IsTracked { get; }

        internal abstract bool HasChanged(StorageKey pos);

        internal abstract string GetLabel(StorageKey pos);

        internal abstract int GetCount(StorageKey pos);

        internal abstract int GetIndex(StorageKey pos);

        internal abstract bool IsEmpty(StorageKey pos);

        internal abstract StorageKey Fork(StorageKey pos);

        internal abstract bool IsLocked(StorageKey pos);

        internal abstract void SetLabel(StorageKey pos, string val);

        internal abstract void SetCount(StorageKey pos, int val);

        internal abstract void SetIndex(StorageKey pos, int val);

        internal abstract void SetName(StorageKey pos, string val);

        internal abstract void Reset(StorageKey pos);
    }
    internal static class BuildInfo
    {
        internal const string Version = "3.3.1.33";

        internal const string PreReleaseTag = "";

        internal const string BuildYear = "2021";

        internal const string BuildNumber = "5";

        internal const string BuildSerial = "6";
    }
    public interface IReplicable
    {
        /// <summary>
        /// An identifier that distinguishes this <see cref="IReplicable"/> from others.
        /// </summary>
        ObjectId Id { get; }

        string Label { get; }

        ByteRange Metadata { get; }
    }

    public delegate SyncResult SessionFactory();
    public interface IReplicaWriter : IReplicable
    {
        /// <summary>
        /// Loads data from a <see cref="ValueCodecBase"/> into a <see cref="ValueStore"/>.
        /// </summary>
        /// <param name="codec">The <see cref="ValueCodecBase"/> from which to load data.</param>
        /// <param name="pos">The location from which to load data.</param>
        /// <param name="store">The <see cref="ValueStore"/> object into which to load the data.</param>
        void Push(ValueCodecBase codec, StorageKey pos, ValueStore store);
    }

    /// <summary>
    /// Represents a value that a <see cref="IReplicaWriter.Push(ValueCodecBase, StorageKey, ValueStore)"/> or <see cref="IReplicaReader.Read(ValueCodecBase, StorageKey, SaveContext)"/> will read
    /// and write.
    /// </summary>
    public interface ISerializableValue
    {
        byte[] ToBytes();

        /// <summary>
        /// Produces a <see cref="ISerializableValue"/> of the same subtype as this one using the specified series of bytes.
        /// </summary>
        ISerializableValue LoadBytes(byte[] bytes);

        string ToText();
    }
    public interface IReplicaReader : IReplicable
    {
        /// <summary>
        /// Saves data from a <see cref="SaveContext"/> into a <see cref="ValueCodecBase"/> at the specified location.
        /// </summary>
        /// <param name="codec">The <see cref="ValueCodecBase"/> into which to save data.</param>
        /// <param name="pos">The location at which to save the data.</param>
        /// <param name="context">The <see cref="SaveContext"/> object from which data will be saved.</param>
        void Read(ValueCodecBase codec, StorageKey pos, SaveContext context);
    }
}
