/*
 * The load/save names this part is written against (namespace Serialization), pointed at
 * 010_Persistence: a store is a Persistence.ValueCodecBase, keys are Persistence.StorageKey, the
 * load and save contexts are Persistence.ValueStore and Persistence.SaveContext, and TypeRegistry
 * registers, loads and saves through Persistence.LoadSaveManager (type name = Label, descriptor =
 * Metadata, ObjectIdentity = Id). Struct values go through Persistence.ISerializableValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Persistence;
using SignalCore;

namespace Serialization
{
    /// <summary>Unique object id.</summary>
    public interface ICloneable2
    {
        /// <summary>
        /// Persistent hands this id to 010 as the object's Id, through the Core.UniqueId base of
        /// ObjectIdentity.
        /// </summary>
        ObjectIdentity Id { get; }
    }

    /// <summary>Saves/loads itself.</summary>
    public interface ISerializable
    {
        /// <summary>
        /// Called by Persistent.Push with a new StateStore over 010's codec and the position
        /// wrapped in a NodeKey.
        /// </summary>
        void Deserialize(IStateStore store, NodeKey key, LoadContext context);

        /// <summary>
        /// Called by Persistent.Read with a new StateStore over the codec and the position wrapped
        /// in a NodeKey.
        /// </summary>
        void Serialize(IStateStore store, NodeKey key, SaveContext context);
    }

    /// <summary>Saves to existing object: the registered name and version of a persistable object.</summary>
    public interface IDescribable : ISerializable, ICloneable2
    {
        /// <summary>
        /// Handed to 010 as the Label of the saved object.
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// Handed to 010 as Metadata, after ToRange turns it into a ByteRange.
        /// </summary>
        TypeDescriptor Descriptor { get; }
    }

    /// <summary>Load/save Io protocol: what a registered factory creates.</summary>
    public interface IPersistentObject : IDescribable
    {
    }

    /// <summary>A struct stored as bytes under its type name.</summary>
    public interface IBinaryValue
    {
        /// <summary>
        /// BinaryValue.LoadBytes calls this on its current value and casts the result to T, so it
        /// must return the same struct type or the cast throws InvalidCastException.
        /// </summary>
        IBinaryValue FromBytes(byte[] bytes);

        /// <summary>
        /// BinaryValue.ToText returns this name, not the value's contents.
        /// </summary>
        string SerializedTypeName();

        byte[] ToBytes();
    }

    /// <summary>
    /// TypeRegistry.Register wraps each object this makes in a Persistent, which becomes the
    /// creator 010 gets.
    /// </summary>
    public delegate IPersistentObject DescriptorFactory();

    /// <summary>Type version (major, minor).</summary>
    public struct TypeDescriptor
    {
        public TypeDescriptor(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }

        public int Major { get; }

        public int Minor { get; }

        /// <summary>
        /// Major and Minor become the two ByteRange constructor arguments, in that order; for
        /// example, version 2.1 gives ByteRange(2, 1).
        /// </summary>
        internal ByteRange ToRange() => new ByteRange(Major, Minor);
    }

    /// <summary>The key of a node in a store.</summary>
    public class NodeKey : StorageKey
    {
        /// <summary>
        /// Copies an existing 010 key, as Persistent does with the position it is given.
        /// </summary>
        public NodeKey(StorageKey key) : base(key)
        {
        }

        public NodeKey(string name) : base(name)
        {
        }
    }

    /// <summary>
    /// Persistent casts the load context that 010 passes to this type, so the context given to a
    /// load must be one.
    /// </summary>
    public class LoadContext : ValueStore
    {
    }

    public class SaveContext : Persistence.SaveContext
    {
    }

    public interface IStateStore
    {
        ValueCodecBase Codec { get; }

        void Read(StorageKey key, out double value, double defaultValue);
        void Read(StorageKey key, out bool value, bool defaultValue);
        void Read(StorageKey key, ref int value, int defaultValue);
        void Read(StorageKey key, ref double[] value, double[] defaultValue);
        void Read(StorageKey key, ref bool[] value, bool[] defaultValue);
        void Read(StorageKey key, ref Complex[] value, Complex[] defaultValue);
        void Write(StorageKey key, double value);
        void Write(StorageKey key, bool value);
        void Write(StorageKey key, int value);
        void Write(StorageKey key, double[] value);
        void Write(StorageKey key, bool[] value);
        void Write(StorageKey key, Complex[] value);
        void ReadObject<T>(StorageKey key, out T value, T defaultValue) where T : struct, IBinaryValue;
        void WriteObject<T>(StorageKey key, T value) where T : struct, IBinaryValue;
        void ReadStruct<T>(StorageKey key, out T value, T defaultValue) where T : struct, IBinaryValue;
        void ReadStruct<T>(StorageKey key, ref T[] value, T[] defaultValue) where T : struct, IBinaryValue;
        void WriteStruct<T>(StorageKey key, T value) where T : struct, IBinaryValue;
        void WriteStruct<T>(StorageKey key, T[] value) where T : struct, IBinaryValue;
        void ReadValueArray<T>(StorageKey key, ref T[] value) where T : struct, IBinaryValue;
        void WriteValueArray<T>(StorageKey key, T[] value) where T : struct, IBinaryValue;
        void ReadComplexArray(StorageKey key, ref Complex[] value);
        void WriteComplexArray(StorageKey key, Complex[] value);
    }

    /// <summary>An <see cref="IStateStore"/> over a store of 010_Persistence.</summary>
    public class StateStore : IStateStore
    {
        public StateStore(ValueCodecBase codec)
        {
            Codec = codec;
        }

        public ValueCodecBase Codec { get; }

        /// <summary>
        /// Every primitive read goes through ExchangePrimitive with an out argument, so even the
        /// ref overloads overwrite the caller's value and never use what it held.
        /// </summary>
        public void Read(StorageKey key, out double value, double defaultValue) => Codec.ExchangePrimitive(key, out value, defaultValue);
        public void Read(StorageKey key, out bool value, bool defaultValue) => Codec.ExchangePrimitive(key, out value, defaultValue);
        public void Read(StorageKey key, ref int value, int defaultValue) => Codec.ExchangePrimitive(key, out value, defaultValue);
        public void Read(StorageKey key, ref double[] value, double[] defaultValue) => Codec.ExchangePrimitive(key, out value, defaultValue);
        public void Read(StorageKey key, ref bool[] value, bool[] defaultValue) => Codec.ExchangePrimitive(key, out value, defaultValue);
        public void Read(StorageKey key, ref Complex[] value, Complex[] defaultValue) => Codec.ExchangePrimitive(key, out value, defaultValue);
        /// <summary>
        /// Every primitive write passes the value straight to Codec.WriteValue.
        /// </summary>
        public void Write(StorageKey key, double value) => Codec.WriteValue(key, value);
        public void Write(StorageKey key, bool value) => Codec.WriteValue(key, value);
        public void Write(StorageKey key, int value) => Codec.WriteValue(key, value);
        public void Write(StorageKey key, double[] value) => Codec.WriteValue(key, value);
        public void Write(StorageKey key, bool[] value) => Codec.WriteValue(key, value);
        public void Write(StorageKey key, Complex[] value) => Codec.WriteValue(key, value);
        /// <summary>
        /// ReadObject and WriteObject make the same calls as ReadStruct and WriteStruct.
        /// </summary>
        public void ReadObject<T>(StorageKey key, out T value, T defaultValue) where T : struct, IBinaryValue => ReadStruct(key, out value, defaultValue);
        public void WriteObject<T>(StorageKey key, T value) where T : struct, IBinaryValue => WriteStruct(key, value);

        public void ReadStruct<T>(StorageKey key, out T value, T defaultValue) where T : struct, IBinaryValue
        {
            // The default is wrapped in a BinaryValue so the codec can handle it as an
            // ISerializableValue; the stored wrapper is then unwrapped.
            Codec.ExchangeSerializable2(key, out BinaryValue<T> stored, new BinaryValue<T>(defaultValue));
            value = stored.Value;
        }

        public void ReadStruct<T>(StorageKey key, ref T[] value, T[] defaultValue) where T : struct, IBinaryValue
        {
            // A null default stays null rather than becoming an empty array.
            Codec.ExchangeSerializable2(key, out BinaryValue<T>[] stored, defaultValue?.Select(v => new BinaryValue<T>(v)).ToArray());
            // A null result from the codec gives a null array; otherwise each wrapper is unwrapped
            // in order.
            value = stored?.Select(v => v.Value).ToArray();
        }

        public void WriteStruct<T>(StorageKey key, T value) where T : struct, IBinaryValue => Codec.WriteSerializable2(key, new BinaryValue<T>(value));
        /// <summary>
        /// Each element is wrapped in order; a null array makes Select throw ArgumentNullException.
        /// </summary>
        public void WriteStruct<T>(StorageKey key, T[] value) where T : struct, IBinaryValue => Codec.WriteSerializable2(key, value.Select(v => new BinaryValue<T>(v)).ToArray());
        /// <summary>
        /// There is no default here: ReadStruct gets null, which it passes on to the codec as null.
        /// </summary>
        public void ReadValueArray<T>(StorageKey key, ref T[] value) where T : struct, IBinaryValue => ReadStruct(key, ref value, null);
        public void WriteValueArray<T>(StorageKey key, T[] value) where T : struct, IBinaryValue => WriteStruct(key, value);
        /// <summary>
        /// Same as the Complex[] Read overload with a null default.
        /// </summary>
        public void ReadComplexArray(StorageKey key, ref Complex[] value) => Codec.ExchangePrimitive(key, out value, null);
        public void WriteComplexArray(StorageKey key, Complex[] value) => Codec.WriteValue(key, value);
    }

    /// <summary>An <see cref="IBinaryValue"/> seen as the <see cref="ISerializableValue"/> that 010 stores.</summary>
    internal struct BinaryValue<T> : ISerializableValue where T : struct, IBinaryValue
    {
        /// <summary>
        /// Wraps a struct so 010 can store it through ISerializableValue.
        /// </summary>
        public BinaryValue(T value)
        {
            Value = value;
        }

        public T Value { get; }

        public byte[] ToBytes() => Value.ToBytes();

        /// <summary>
        /// Decoding goes through FromBytes of the current Value, which can be the default wrapped
        /// by ReadStruct; the result is cast to T and wrapped anew.
        /// </summary>
        public ISerializableValue LoadBytes(byte[] bytes) => new BinaryValue<T>((T)Value.FromBytes(bytes));

        public string ToText() => Value.SerializedTypeName();
    }

    /// <summary>Registers persistable types and loads and saves them through <see cref="LoadSaveManager"/>.</summary>
    public static class TypeRegistry
    {
        /// <summary>
        /// Looks up a creator by the factory's MethodInfo. The first registration for a method
        /// builds one that wraps each new object in a Persistent, and later registrations reuse it.
        /// The type name and version range are then registered with 010.
        /// </summary>
        public static void Register(string typeName, TypeDescriptor descriptor, DescriptorFactory factory)
        {
            if (!Creators.TryGetValue(factory.Method, out SessionFactory creator))
            {
                creator = () => new Persistent(factory());
                Creators.Add(factory.Method, creator);
            }
            LoadSaveManager.RegisterCreator(typeName, descriptor.ToRange(), creator);
        }

        /// <summary>
        /// The Process overloads and Load and Save only forward to Register, LoadObject and
        /// SaveObject.
        /// </summary>
        public static void Process(string typeName, TypeDescriptor descriptor, DescriptorFactory factory) => Register(typeName, descriptor, factory);

        public static IPersistentObject Process(IStateStore store, StorageKey key, LoadContext context) => LoadObject(store, key, context);

        public static void Process(IDescribable item, IStateStore store, StorageKey key, SaveContext context) => SaveObject(item, store, key, context);

        public static IPersistentObject Load(IStateStore store, StorageKey key, LoadContext context) => LoadObject(store, key, context);

        public static void Save(IDescribable item, IStateStore store, StorageKey key, SaveContext context) => SaveObject(item, store, key, context);

        public static IPersistentObject LoadObject(IStateStore store, StorageKey key, LoadContext context)
        {
            // A null result from 010 gives null; otherwise the loaded Persistent's Target is cast
            // to IPersistentObject.
            return (IPersistentObject)((Persistent)LoadSaveManager.LoadDictionary(store.Codec, key, context))?.Target;
        }

        public static void SaveObject(IDescribable item, IStateStore store, StorageKey key, SaveContext context)
        {
            // A null item is saved as null instead of being wrapped.
            LoadSaveManager.SaveObject(item == null ? null : new Persistent(item), store.Codec, key, context);
        }

        public static void LoadCollection<T>(ICollection<T> collection, IStateStore store, StorageKey key, LoadContext context)
        {
            // Loads into a temporary list first, so the caller's collection is cleared only after
            // 010's load returns.
            List<Persistent> loaded = new List<Persistent>();
            LoadSaveManager.LoadCollection(loaded, store.Codec, key, context);
            collection.Clear();
            foreach (Persistent item in loaded)
            {
                // Each Target is cast to T through object; an item that isn't a T throws
                // InvalidCastException.
                collection.Add((T)(object)item.Target);
            }
        }

        public static void SaveCollection<T>(ICollection<T> collection, IStateStore store, StorageKey key, SaveContext context) where T : IDescribable
        {
            // A null collection is passed on as null; otherwise each item is wrapped in a
            // Persistent, in order.
            LoadSaveManager.SaveCollection(collection?.Select(item => new Persistent(item)).ToList(), store.Codec, key, context);
        }

        /// <summary>One creator per factory, so registering a type twice hands 010 the same delegate.</summary>
        private static readonly Dictionary<System.Reflection.MethodInfo, SessionFactory> Creators = new Dictionary<System.Reflection.MethodInfo, SessionFactory>();

        /// <summary>A persistable object of this part as 010 saves and loads it.</summary>
        private class Persistent : IReplicaWriter, IReplicaReader
        {
            /// <summary>
            /// Adapts one IDescribable to 010: its Id, Label and Metadata come from the target, and
            /// Push and Read call its Deserialize and Serialize.
            /// </summary>
            public Persistent(IDescribable target)
            {
                Target = target;
            }

            public IDescribable Target { get; }

            /// <summary>
            /// ObjectIdentity derives from Core.UniqueId, so the target's id is returned as is.
            /// </summary>
            public Core.UniqueId Id => Target.Id;

            public string Label => Target.TypeName;

            public ByteRange Metadata => Target.Descriptor.ToRange();

            /// <summary>
            /// 010 calls Push to load, and the store argument is cast to LoadContext, so anything
            /// else throws InvalidCastException.
            /// </summary>
            public void Push(ValueCodecBase codec, StorageKey pos, ValueStore store) => Target.Deserialize(new StateStore(codec), new NodeKey(pos), (LoadContext)store);

            /// <summary>
            /// 010 calls Read to save, with the context cast to this namespace's SaveContext.
            /// </summary>
            public void Read(ValueCodecBase codec, StorageKey pos, Persistence.SaveContext context) => Target.Serialize(new StateStore(codec), new NodeKey(pos), (SaveContext)context);
        }
    }
}
