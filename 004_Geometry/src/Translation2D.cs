/*
 * Wraps a 2D offset that can be applied to points in either direction, and raises Invalidated when
 * the offset is changed through Add, Offset, OffsetX or OffsetY. The property setters store and
 * notify only when a component differs, while the instance Add always notifies. Forward and
 * Add(ref) add the offset to a point, and Backward and Subtract(ref) take it away; none of these
 * four touch the stored offset or raise the event. The persistence members read and write the
 * offset under one fixed key.
 */
using System;

/// <summary>Represents a translation in 2D.</summary>
public class Translation2D : IInvalidatable, IGeometryObject, IDescribable, IChangeNotifier, IBoundable
{
	private Point2D translation;
	/// <summary>
	/// Plain delegate behind Invalidated; it is null until a handler subscribes, which
	/// RaiseInvalidated checks for.
	/// </summary>
	private Action invalidatedHandlers;
	/// <summary>
	/// Each constructor gets a new Identity from this initializer, so a copy made from another
	/// instance has a different Id.
	/// </summary>
	private readonly Identity id = new Identity();


	/// <summary>Creates a new instance.</summary>
	/// <param name="translation">The translation.</param>
	public Translation2D(Point2D translation)
	{
		this.translation = translation;
	}


	/// <summary>Creates a deep copy of another instance.</summary>
	/// <param name="source">The instance to copy from.</param>
	public Translation2D(Translation2D source)
	{
		// Only the offset is taken over; handlers subscribed to source are not.
		this.translation = source.translation;
	}


	/// <summary>Creates a new instance.</summary>
	public Translation2D()
	{
		this.translation = new Point2D(0d, 0d);
	}


	/// <summary>Occurs when any property of the instance has changed.</summary>
	public event Action Invalidated
	{
		add
		{
			invalidatedHandlers += value;
		}
		remove
		{
			invalidatedHandlers -= value;
		}
	}


	/// <summary>Translates this instance by another translation.</summary>
	/// <param name="other">Another translation.</param>
	public void Add(Translation2D other)
	{
		// Notifies even when other's offset adds nothing, because unlike the setters there is no
		// comparison here.
		this.translation += other.translation;

		this.RaiseInvalidated();
	}


	/// <summary>Translates a translation by another translation.</summary>
	/// <param name="trans">The translation.</param>
	/// <param name="other">Another translation.</param>
	/// <returns>The translated translation.</returns>
	public static Translation2D Add(Translation2D trans, Translation2D other)
	{
		// Neither argument is modified and no event is raised; the result starts with no
		// subscribers and its own Identity.
		return new Translation2D(trans.translation + other.translation);
	}


	/// <summary>Gets or sets the translation.</summary>
	public Point2D Offset
	{
		get
		{
			return this.translation;
		}
		set
		{
			// Compares both components, so the event fires only for a real change; a NaN component
			// never compares equal and always notifies.
			if (this.translation.ppnl != value.ppnl ||
				this.translation.ppnm != value.ppnm)
			{
				this.translation = value;

				this.RaiseInvalidated();
			}
		}
	}


	/// <summary>Gets or sets the X portion of the translation.</summary>
	public double OffsetX
	{
		get
		{
			return this.translation.ppnl;
		}
		set
		{
			if (this.translation.ppnl != value)
			{
				// remv receives the new value, and its result replaces the whole stored offset.
				this.translation = this.translation.remv(value);

				this.RaiseInvalidated();
			}
		}
	}


	/// <summary>Gets or sets the Y portion of the translation.</summary>
	public double OffsetY
	{
		get
		{
			return this.translation.ppnm;
		}
		set
		{
			if (this.translation.ppnm != value)
			{
				this.translation = this.translation.remw(value);

				this.RaiseInvalidated();
			}
		}
	}


	/// <summary>Translates a point.</summary>
	/// <param name="point">The point to translate.</param>
	public void Add(ref Point2D point)
	{
		// Changes only the caller's variable; the stored offset and the event are untouched.
		point = point + translation;
	}


	/// <summary>Translates a point by the negative translation.</summary>
	/// <param name="point">The point to translate.</param>
	public void Subtract(ref Point2D point)
	{
		point = point - translation;
	}


	/// <summary>Translates a point.</summary>
	/// <param name="point">The point to translate.</param>
	/// <returns>The translated point.</returns>
	public Point2D Forward(Point2D point)
	{
		return point + translation;
	}


	/// <summary>Translates a point by the negative translation.</summary>
	/// <param name="point">The point to translate.</param>
	/// <returns>The translated point.</returns>
	public Point2D Backward(Point2D point)
	{
		return point - translation;
	}


	/// <summary>Gets the <see cref="Identity"/> associated with this instance.</summary>
	public Identity Id
	{
		get
		{
			return id;
		}
	}

	#region Persistence

	/// <summary>Supplies the constants that describe the persistable class.</summary>
	private static class Metadata
	{
		/// <summary>Gets the name used when associating a value with the persistable value. Each persistable object
		/// must have a unique identifier.</summary>
		public const string TypeName = "BRASATRA.Geometry.Translation2D";

		/// <summary>Gets the name used to persist <see cref="Offset"/>.</summary>
		public const string TranslationName = "Translation2D";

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


	/// <summary>Gets the persistable class key.</summary>
	public string TypeName
	{
		get
		{
			return Translation2D.Metadata.TypeName;
		}
	}


	/// <summary>Gets the persistable class version.</summary>
	public TypeDescriptor TypeId
	{
		get
		{
			return Translation2D.Metadata.Descriptor;
		}
	}


	/// <summary>Reads the translation from a data store.</summary>
	/// <param name="store">The data store to read from.</param>
	/// <param name="keyPrefix">The prefix of the keys of this object.</param>
	/// <param name="options">The options of the read operation.</param>
	public void Serialize(IPropertyStore store, KeyPrefix keyPrefix, ReadOptions options)
	{
		// Reads into the field through ref, so Offset is bypassed and Invalidated is not raised
		// after loading; this key literal must match the one SerializeValue writes.
		PersistenceWriter.xigf(store, keyPrefix + "Translation2D", ref this.translation);
	}


	/// <summary>Writes the translation to a data store.</summary>
	/// <param name="store">The data store to write to.</param>
	/// <param name="keyPrefix">The prefix of the keys of this object.</param>
	/// <param name="options">The options of the write operation.</param>
	public void SerializeValue(IPropertyStore store, KeyPrefix keyPrefix, WriteOptions options)
	{
		// Writes under the same literal key that Serialize reads.
		PersistenceWriter.xigf(store, keyPrefix + "Translation2D", translation);
	}


	/// <summary>Creates an instance of the class. Because the instances of this class can be loaded from a store
	/// in a polymorphic way, this method is required.</summary>
	/// <returns>An instance of this class.</returns>
	private static IGeometryObject Create()
	{
		return new Translation2D();
	}


	/// <summary>Registers the persistable type.</summary>
	internal static void RegisterType()
	{
		// Registers Create as the factory for this type name; instances made by it start at offset
		// (0, 0).
		TypeRegistry.atku(Translation2D.Metadata.TypeName, Translation2D.Metadata.Descriptor, Create);
	}

	#endregion


	/// <summary>Raises the <see cref="Invalidated"/> event.</summary>
	private void RaiseInvalidated()
	{
		// Copying the delegate to a local first means a handler removed between the null check and
		// the call cannot turn the call into a null dereference.
		Action handler = this.invalidatedHandlers;
		if (handler != null)
		{
			handler();
		}
	}
}
