/*
 * Keeps a stack of coordinate systems and treats it as one transform that is itself a coordinate
 * system. Push adds a system at the end and subscribes to its Changed event, and Pop removes the
 * last one and unsubscribes. Both raise this object's Changed, as does any change of a stacked
 * system. Inverse runs each system's Inverse from the first pushed to the last, and Apply runs
 * each Apply from the last pushed to the first. So Apply undoes Inverse whenever every system's
 * Apply undoes its own Inverse.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>Represents a coordinate system that relates to a parent coordinate system.</summary>
public class HierarchicalCoordinateSystems : ICoordinateSystem, ITransform, IGeometryObject, IDescribable, IChangeNotifier, IBoundable
{
	/// <summary>Creates a new instance.</summary>
	public HierarchicalCoordinateSystems()
	{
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
	private event Action changedHandlers;


	/// <summary>Transforms a point to its parent coordinate system.</summary>
	/// <param name="point">The point to transform.</param>
	/// <returns>The point.</returns>
	public Point3D Inverse(Point3D point)
	{
		foreach (ICoordinateSystem system in this.systems)
		{
			// Example with A pushed before B: the result is B.Inverse(A.Inverse(point)). An empty
			// stack returns the point unchanged.
			point = ((ITransform)system).Inverse(point);
		}

		return point;
	}


	/// <summary>Transforms a point to its child coordinate system.</summary>
	/// <param name="point">The point to transform.</param>
	/// <returns>The transformed point.</returns>
	public Point3D Apply(Point3D point)
	{
		// Reverse gives the opposite order to Inverse: with A pushed before B the result is
		// A.Apply(B.Apply(point)).
		foreach (ICoordinateSystem system in this.systems.Reverse())
		{
			point = ((ITransform)system).Apply(point);
		}

		return point;
	}


	/// <summary>Adds a coordinate system.</summary>
	/// <param name="system">The coordinate system to add.</param>
	public void Push(ICoordinateSystem system)
	{
		((ITransform)system).Changed += this.OnSystemChanged;

		// Every pushed system must also implement ITransform, or the cast above and the casts in
		// Inverse and Apply throw InvalidCastException. A system pushed twice is subscribed twice,
		// so each of its changes raises Changed twice.
		this.systems.AddLast(system);

		// Raised after AddLast, so handlers already see the new system in Inverse and Apply.
		this.RaiseChanged();
	}


	/// <summary>Removes the last coordinate system.</summary>
	public void Pop()
	{
		((ITransform)this.systems.Last()).Changed -= this.OnSystemChanged;

		// Pop needs at least one pushed system: on an empty stack the lookup of the last system
		// throws before anything changes. The handler is removed while that system is still
		// reachable.
		this.systems.RemoveLast();

		this.RaiseChanged();
	}


	/// <summary>Raises the change event.</summary>
	private void RaiseChanged()
	{
		if (this.changedHandlers != null)
		{
			this.changedHandlers();
		}
	}


	/// <summary>Occurs when the events of a constituent coordinate system changed.</summary>
	private void OnSystemChanged()
	{
		this.RaiseChanged();
	}


	/// <summary>Gets the <see cref="Identity"/> associated with this instance.</summary>
	public Identity Id
	{
		get
		{
			return this.id;
		}
	}
	private readonly Identity id = new Identity();

	#region Persistence

	/// <summary>Supplies the constants that describe the persistable class.</summary>
	private static class Metadata
	{
		/// <summary>Gets the name used when associating a value with the persistable value. Each persistable object must
		/// have a unique identifier.</summary>
		public const string TypeName = "BRASATRA.Geometry.HierarchicalCoordinateSystems";

		/// <summary>Gets the name used to persist <see cref="systems"/>.</summary>
		public const string SystemsName = "Systems";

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
		// Deserialize and Serialize hand the same collection and the same key, built from the
		// prefix and Metadata.SystemsName, to TypeRegistry.atku.
		TypeRegistry.atku<ICoordinateSystem>((ICollection<ICoordinateSystem>)this.systems, store, keyPrefix + Metadata.SystemsName, options);
	}


	/// <summary>Writes the object to a data store.</summary>
	/// <param name="store">The data store to write to.</param>
	/// <param name="keyPrefix">The prefix of the keys of this object.</param>
	/// <param name="options">The options of the write operation.</param>
	public void Serialize(IPropertyStore store, KeyPrefix keyPrefix, WriteOptions options)
	{
		TypeRegistry.atku<ICoordinateSystem>((ICollection<ICoordinateSystem>)this.systems, store, keyPrefix + Metadata.SystemsName, options);
	}


	/// <summary>Creates an instance of the class. Because the instances of the class can be loaded from a store in a
	/// polymorphic way, this method is required.</summary>
	/// <returns>An instance of this class.</returns>
	private static IGeometryObject Create()
	{
		return new HierarchicalCoordinateSystems();
	}


	/// <summary>Registers the persistable type.</summary>
	internal static void RegisterType()
	{
		TypeRegistry.atku(Metadata.TypeName, Metadata.Descriptor, Create);
	}
	#endregion
	#region Class Data

	/// <summary>
	/// Order matters: the first node is the first system pushed, and Push and Pop only ever work at
	/// the last node.
	/// </summary>
	private readonly LinkedList<ICoordinateSystem> systems = new LinkedList<ICoordinateSystem>();

	#endregion
}
