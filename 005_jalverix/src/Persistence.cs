/*
 * The load/save names the settings are written against, pointed at 010_Persistence: a property
 * store is a Persistence.ValueCodecBase (read = ExchangePrimitive, write = WriteValue), a prefix a
 * StorageKey, the read and write contexts a ValueStore and a SaveContext, a version a ByteRange
 * (major, minor). DataObjectRegistry registers, reads and writes nested objects through
 * Persistence.LoadSaveManager (type name = Label, version = Metadata).
 */
using System;
using Persistence;

/// <summary>An object the registry can create and fill from a store.</summary>
public interface IPersistentObject : IReplicaWriter, IReplicaReader
{
}

/// <summary>The registered type name and version of a persistable object.</summary>
public interface IDataSerializable
{
	string DataTypeName { get; }

	ByteRange DataTypeVersion { get; }
}

public interface ISettingsReader
{
	void Load(ValueCodecBase store, StorageKey prefix, ValueStore context);
}

public interface ISettingsWriter : IReplicaReader
{
	void Save(ValueCodecBase store, StorageKey prefix, SaveContext context);
}

/// <summary>
/// Registers the creators of persistable types and reads and writes nested objects.
/// </summary>
public static class DataObjectRegistry
{
	public static void Register(string typeName, ByteRange version, SessionFactory creator)
	{
		LoadSaveManager.RegisterCreator(typeName, version, creator);
	}

	public static IPersistentObject Read(ValueCodecBase store, StorageKey key, ValueStore context)
	{
		return (IPersistentObject)LoadSaveManager.LoadDictionary(store, key, context);
	}

	public static void Write(ISettingsWriter item, ValueCodecBase store, StorageKey key, SaveContext context)
	{
		LoadSaveManager.SaveObject(item, store, key, context);
	}
}
