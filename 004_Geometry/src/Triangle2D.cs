/*
 * Holds a 2D triangle as an array of exactly three points and raises Changed when they are
 * replaced. Every way of setting points keeps that count: the Points setter rejects any sequence
 * that does not yield three items, and the indexer rejects indices outside 0 to 2. Area is
 * recomputed from the stored points on each read. Persistence writes and reads the array under one
 * key, and RegisterType makes Create the factory for stored triangles.
 */
using System;
using System.Linq;


/// <summary>A triangle in 2D.</summary>
public class Triangle2D : IGeometryObject, IDescribable, IChangeNotifier, IBoundable
{
	/// <summary>Creates a new instance of this object.</summary>
	public Triangle2D()
	{
		this.points = new Point2D[3];
		for (int i = 0; i < 3; i++)
		{
			this.points[i] = new Point2D(0d, 0d);
		}
	}


	/// <summary>Creates a new instance as a deep copy of another instance.</summary>
	/// <param name="source">The instance to copy.</param>
	public Triangle2D(Triangle2D source)
	{
		this.points = new Point2D[3];
		for (int i = 0; i < 3; i++)
		{
			// Reads through the bounds-checked indexer into a new array, so the copy never shares
			// source's array; source's handlers and Identity are not carried over.
			this.points[i] = source[i];
		}
	}


	/// <summary>Creates a new instance from three points.</summary>
	/// <param name="points">The points of the triangle.</param>
	public Triangle2D(Point2D[] points)
	{
		// Runs the Points setter, so a sequence without exactly three points throws here, and the
		// setter's notify call is made before any handler can be subscribed.
		Points = points;
	}


	/// <summary>Gets the area of the triangle.</summary>
	public double Area
	{
		// The cross product of the vectors from Point1 to Point2 and from Point1 to Point3 is equal to two times the area of the
		// triangle.

		// http://en.wikipedia.org/wiki/Gauss%27_area_formula
		get
		{
			double x1 = this.points[0].ppnl;
			double y1 = this.points[0].ppnm;

			double x2 = this.points[1].ppnl;
			double y2 = this.points[1].ppnm;

			double x3 = this.points[2].ppnl;
			double y3 = this.points[2].ppnm;

			// Twice the signed area is -y2*x3 + y1*(x3 - x2) + x1*(y2 - y3) + x2*y3, and Abs drops
			// the sign that vertex order gives. Example: (0,0), (4,0), (0,3) gives 0 + 0 + 0 + 4*3
			// = 12, so the area is 6. Collinear points give 0.
			return 0.5 * Math.Abs(-y2 * x3 + y1 * (-x2 + x3) + x1 * (y2 - y3) + x2 * y3);
		}
	}


	/// <summary>Gets or sets the points of the triangle as a sequence.</summary>
	public System.Collections.Generic.IEnumerable<Point2D> Points
	{
		get
		{
			return this.points;
		}
		set
		{
			// ToArray reads the sequence once, so the count check and the stored array see the
			// same items; a null value makes ToArray throw ArgumentNullException.
			Point2D[] points = value.ToArray();
			if (points.Length != 3)
			{
				throw new Exception("A Triangle2D must have three points.");
			}

			this.points = points;
			
			// Notifies on every successful set, even when the new points equal the old ones.
			ChangeNotifier.remn(this.changedHandlers);
		}
	}


	/// <summary>Gets the point with the specified index.</summary>
	/// <param name="i">The index of the point to retrieve.</param>
	/// <returns>The point with the specified index.</returns>
	[System.Runtime.CompilerServices.IndexerName("Point")]
	public Point2D this[int i]
	{
		get
		{
			// Valid indices are 0, 1 and 2; anything else throws before the array is touched, in
			// both get and set.
			if (i < 0 || i > 2)
			{
				throw new ArgumentOutOfRangeException();
			}

			return this.points[i];
		}
		set
		{
			if (i < 0 || i > 2)
			{
				throw new ArgumentOutOfRangeException();
			}
			// Stores and notifies only when a component differs, so assigning the same point
			// leaves the triangle and its subscribers untouched.
			if (value.ppnl != this.points[i].ppnl ||
				value.ppnm != points[i].ppnm)
			{
				this.points[i] = value;
				ChangeNotifier.remn(this.changedHandlers);
			}
		}
	}


	/// <summary>Gets the <see cref="Identity"/> associated with the instance.</summary>
	public Identity Id
	{
		get
		{
			return this.id;
		}
	}


	#region Change Notification

	/// <summary>Occurs when any property has changed.</summary>
	private event Action changed
	{
		add
		{
			this.changedHandlers += value;
		}
		remove
		{
			this.changedHandlers -= value;
		}
	}


	/// <summary>Occurs when any property of the instance has changed.</summary>
	public event Action Changed
	{
		add
		{
			// Changed forwards to the private changed event, whose accessors add to or remove from
			// changedHandlers, the delegate passed to ChangeNotifier.remn.
			changed += value;
		}
		remove
		{
			changed -= value;
		}
	}
	private event Action changedHandlers;
	
	
	/// <summary><see cref="Identity"/> associated with this instance.</summary>
	private readonly Identity id = new Identity();

	#endregion

	#region Persistable Class Registration

	/// <summary>Registers the persistable type.</summary>
	internal static void RegisterType()
	{
		TypeRegistry.atku(Metadata.TypeName, Metadata.Descriptor, Create);
	}

	#endregion


	#region Persistence

	#region Class Constants

	/// <summary>Supplies the constants that describe the persistable class.</summary>
	private static class Metadata
	{
		/// <summary>Gets the name used when associating a value with the persistable value. Each persistable object
		/// must have a unique identifier.</summary>
		public const string TypeName = "BRASATRA.Geometry.Triangle2D";

		/// <summary>Gets the name used to persist <see cref="Points"/>.</summary>
		public const string PointsName = "Triangle2D";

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
		// Passes the existing three-slot array, cast to a collection, to xigf instead of going
		// through Points, so this method makes no notify call of its own.
		PersistenceWriter.xigf(store, keyPrefix + Metadata.PointsName, (System.Collections.Generic.ICollection<Point2D>)this.points);
	}


	/// <summary>Writes the object to a data store.</summary>
	/// <param name="store">The data store to write to.</param>
	/// <param name="keyPrefix">The prefix of the keys of this object.</param>
	/// <param name="options">The options of the write operation.</param>
	public void Serialize(IPropertyStore store, KeyPrefix keyPrefix, WriteOptions options)
	{
		// Same key as Deserialize; both use Metadata.PointsName.
		PersistenceWriter.xigf(store, keyPrefix + Metadata.PointsName, points);
	}


	/// <summary>Creates an instance of the class. Because the instances of the class can be loaded from a store in a
	/// polymorphic way, this method is required.</summary>
	/// <returns>An instance of this class.</returns>
	private static IGeometryObject Create()
	{
		return new Triangle2D();
	}

	#endregion


	// Data.
	private Point2D[] points;
}
