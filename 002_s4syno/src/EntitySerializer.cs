/*
 * Turns an entity into bytes and back through LoadSaveService and SaveBuffer, using the same root
 * element key in both directions. Bytes given to LoadEntity must hold an element under that key,
 * as SaveEntity writes it, and must yield an entity of the requested type.
 */
using System;

/// <summary>
/// Converts entities to and from bytes.
/// </summary>
internal static class EntitySerializer
{
	private const string RootKey = "root";

	/// <summary>
	/// Creates an entity of the given type from bytes.
	/// </summary>
	/// <typeparam name="T">Expected type of the entity.</typeparam>
	/// <param name="data">The serialized entity.</param>
	/// <returns>The entity.</returns>
	/// <exception cref="ArgumentException">If the bytes hold no root element or an entity of another type.</exception>
	internal static T LoadEntity<T>(byte[] data) where T : class, ContentKind
	{
		object entity = Deserialize(data);
		// The type check also catches a null result, since null is not T, and reports it with the
		// same ArgumentException.
		if (!(entity is T))
		{
			throw new ArgumentException("Given bytes result in a different type of ILoadSave entity.");
		}
		return (T)entity;
	}

	/// <summary>
	/// Converts an entity to bytes.
	/// </summary>
	/// <param name="entity">The entity to be serialized.</param>
	/// <returns>The serialized entity.</returns>
	internal static byte[] SaveEntity(ContentPayload entity)
	{
		SaveBuffer buffer = new SaveBuffer();
		LoadSaveService.Save(entity, buffer, new ElementKey(RootKey), new SaveOptions());
		return buffer.GetBytes(true);
	}

	private static object Deserialize(byte[] data)
	{
		SaveBuffer buffer = new SaveBuffer();
		buffer.SetBytes(data, true);
		// Checking for the root key first turns a missing key into an ArgumentException before
		// Load is attempted.
		if (!LoadSaveService.Contains(buffer, new ElementKey(RootKey)))
		{
			throw new ArgumentException("Invalid root element key.");
		}
		return LoadSaveService.Load(buffer, new ElementKey(RootKey), new LoadOptions());
	}
}
