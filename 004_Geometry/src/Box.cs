/*
 * Holds an axis aligned box as two corner points and reports edits through the Changed event. Each
 * corner setter compares the three components of the new point with the stored one, and only when
 * one differs does it store the point and pass the handlers to ChangeNotifier.remn. Serialize and
 * Deserialize use keys built from the caller's prefix and the Metadata names. RegisterType hands
 * Create, the type name and the descriptor to TypeRegistry.atku so stored boxes can be rebuilt.
 */
using System;


/// <summary>3D axis aligned box.</summary>
public class Box : IGeometryObject, IDescribable, IChangeNotifier, IBoundable
{
	/// <summary>
	/// Neither the constructors nor the setters order the two corners, so nothing here keeps
	/// bottomLowerLeft at or below topUpperRight in each component.
	/// </summary>
	private Point3D bottomLowerLeft;
	private Point3D topUpperRight;

	/// <summary>
	/// Backing delegate for Changed; it stays null until a handler is added, and this value is what
	/// the setters pass on.
	/// </summary>
	private event Action changedHandlers;


	/// <summary>Creates a new instance with the default values of <see cref="BottomLowerLeft"/> (0, 0, 0) and
	/// <see cref="TopUpperRight"/> (0, 0, 0).</summary>
	public Box()
	{
		bottomLowerLeft = new Point3D(0d, 0d, 0d);
		topUpperRight = new Point3D(0d, 0d, 0d);
	}


	/// <summary>Creates a new instance with the values copied from another instance.</summary>
	/// <param name="source">The instance to copy the values from.</param>
	public Box(Box source)
	{
		// Only the corners are taken from source: the id initializer gives the copy its own
		// Identity, and source's Changed subscribers are not carried over.
		bottomLowerLeft = source.bottomLowerLeft;
		topUpperRight = source.topUpperRight;
	}


	/// <summary>The bottom, lower, left point of the box. The origin is at the back, lower, left.</summary>
	public Point3D BottomLowerLeft
	{
		get
		{
			return bottomLowerLeft;
		}
		set
		{
			// Compares quht, quhu and quhv one by one; a NaN component never compares equal, so
			// assigning a point that holds NaN counts as a change and notifies every time.
			if (bottomLowerLeft.quht != value.quht ||
				bottomLowerLeft.quhu != value.quhu ||
				bottomLowerLeft.quhv != value.quhv)
			{
				bottomLowerLeft = value;
				ChangeNotifier.remn(this.changedHandlers);
			}
		}
	}


	/// <summary>The top, upper, right point of the box. The origin is at the back, lower, left.</summary>
	public Point3D TopUpperRight
	{
		get
		{
			return topUpperRight;
		}
		set
		{
			if (topUpperRight.quht != value.quht ||
				topUpperRight.quhu != value.quhu ||
				topUpperRight.quhv != value.quhv)
			{
				topUpperRight = value;
				ChangeNotifier.remn(this.changedHandlers);
			}
		}
	}


	/// <summary>Occurs when any property of the instance has changed.</summary>
	public event Action Changed
	{
		add
		{
			changedHandlers += value;
		}
		remove
		{
			changedHandlers -= value;
		}
	}


	/// <summary>Gets the <see cref="Identity"/> associated with this instance.</summary>
	public Identity Id
	{
		get
		{
			return id;
		}
	}
	/// <summary>
	/// The initializer runs for every constructor, the copy constructor included, so no two
	/// instances share an Identity.
	/// </summary>
	private readonly Identity id = new Identity();

	#region Persistence

	#region Class Constants

	/// <summary>Supplies the constants that describe the persistable class.</summary>
	private static class Metadata
	{
		/// <summary>Gets the name used when associating a value with the persistable value. Each persistable object
		/// must have a unique identifier.</summary>
		public const string TypeName = "BRASATRA.Geometry.Box";

		/// <summary>The name used to persist <see cref="BottomLowerLeft"/>.</summary>
		public const string BottomLowerLeftName = "BottomLowerLeft";

		/// <summary>The name used to persist <see cref="TopUpperRight"/>.</summary>
		public const string TopUpperRightName = "TopUpperRight";

		/// <summary>The version number of the persisted values.</summary>
		public static TypeDescriptor Descriptor
		{
			get
			{
				return descriptor;
			}
		}
		private static readonly TypeDescriptor descriptor = new TypeDescriptor(1, 0);
	}

	#endregion


	/// <summary>Gets the persistable class key.</summary>
	public string TypeName
	{
		get
		{
			return Metadata.TypeName;
		}
	}


	/// <summary>Gets the persistable class version.</summary>
	public TypeDescriptor Descriptor
	{
		get
		{
			return Metadata.Descriptor;
		}
	}


	/// <summary>Reads the object from a data store.</summary>
	/// <param name="store">The data store to read from.</param>
	/// <param name="keyPrefix">The prefix of the keys of this object.</param>
	/// <param name="options">The options of the read operation.</param>
	public void Deserialize(IPropertyStore store, KeyPrefix keyPrefix, ReadOptions options)
	{
		// Writes the fields through ref, bypassing the setters, so loading a box does not run the
		// change check or make a notify call.
		PersistenceWriter.xigf(store, keyPrefix + Metadata.BottomLowerLeftName, ref bottomLowerLeft);
		PersistenceWriter.xigf(store, keyPrefix + Metadata.TopUpperRightName, ref topUpperRight);
	}


	/// <summary>Writes the object to a data store.</summary>
	/// <param name="store">The data store to write to.</param>
	/// <param name="keyPrefix">The prefix of the keys of this object.</param>
	/// <param name="options">The options of the write operation.</param>
	public void Serialize(IPropertyStore store, KeyPrefix keyPrefix, WriteOptions options)
	{
		// Uses the same two keys as Deserialize; renaming a Metadata name moves both the read and
		// the write.
		PersistenceWriter.xigf(store, keyPrefix + Metadata.BottomLowerLeftName, bottomLowerLeft);
		PersistenceWriter.xigf(store, keyPrefix + Metadata.TopUpperRightName, topUpperRight);
	}


	/// <summary>Creates an instance of the class. Because the instances of this class can be loaded from a store
	/// in a polymorphic way, this method is required.</summary>
	/// <returns>An instance of this class.</returns>
	private static IGeometryObject Create()
	{
		return new Box();
	}

	#endregion


	#region Persistable Class Registration

	/// <summary>Registers the persistable type.</summary>
	internal static void RegisterType()
	{
		// Create is registered as the factory for this type name, so Metadata.TypeName must stay
		// unique among registered types.
		TypeRegistry.atku(Metadata.TypeName, Metadata.Descriptor, Create);
	}

	#endregion
}
