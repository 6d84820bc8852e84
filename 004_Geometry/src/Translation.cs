/*
 * A mutable 3D offset stored as three bounded components and exposed both as coefficients A, B, C
 * and as the Normal vector. Setters raise Modified through the shared propertyUpdated delegate.
 * Offset adds the vector and Rescale subtracts it, which is how Position and PositionOrientation
 * move points. The vector is saved and loaded under one key, and Register gives the type registry
 * a factory.
 */
using System;

public class Translation : IMutablePlane, IPlane, IMovable, IGeometryObject, IDescribable, IChangeNotifier, IBoundable {
	private Action propertyUpdated;
	/// <summary>
	/// Symmetric limit for every component, returned as CoefficientD; the public constructors leave
	/// it at double.MaxValue.
	/// </summary>
	private readonly double _sqrPositions;
	private readonly BoundedValue _translationX;
	private readonly BoundedValue _translationY;
	private readonly BoundedValue _translationZ;
	private readonly Identity _id = new Identity();

	public Translation() {
		_translationX = new BoundedValue( double.MinValue, double.MaxValue, 0.0 );
		_translationY = new BoundedValue( double.MinValue, double.MaxValue, 0.0 );
		_translationZ = new BoundedValue( double.MinValue, double.MaxValue, 0.0 );
		_sqrPositions = double.MaxValue;
	}

	/// <summary>
	/// Limits each component to the range -posit to posit; reached through Create and the IPlane
	/// copy constructor.
	/// </summary>
	private Translation( double posit ) {
		_sqrPositions = posit;
		_translationX = new BoundedValue( -posit, posit, 0.0 );
		_translationY = new BoundedValue( -posit, posit, 0.0 );
		_translationZ = new BoundedValue( -posit, posit, 0.0 );
	}

	public Translation( Point3D vec3 )
		: this() {
		_translationX.Value = vec3.X;
		_translationY.Value = vec3.Y;
		_translationZ.Value = vec3.Z;
	}

	/// <summary>
	/// The limits are copied first, so the components are then set within them; copying a default
	/// Translation keeps ±double.MaxValue.
	/// </summary>
	public Translation( IPlane vec ) : this( vec.CoefficientD ) {
		_translationX.Value = vec.CoefficientA;
		_translationY.Value = vec.CoefficientB;
		_translationZ.Value = vec.CoefficientC;
	}

	public double CoefficientD { get { return _sqrPositions; } }

	public double CoefficientA {
		get { return _translationX.Value; }
		set {
			// The coefficient setters raise only when the value changes, comparing exactly.
			if (_translationX.Value != value) {
				_translationX.Value = value;
				ChangeNotifier.Raise(propertyUpdated);
			}
		}
	}

	public double CoefficientB {
		get { return _translationY.Value; }
		set {
			if (_translationY.Value != value) {
				_translationY.Value = value;
				ChangeNotifier.Raise(propertyUpdated);
			}
		}
	}

	public double CoefficientC {
		get { return _translationZ.Value; }
		set {
			if (_translationZ.Value != value) {
				_translationZ.Value = value;
				ChangeNotifier.Raise(propertyUpdated);
			}
		}
	}

	/// <summary>
	/// Unlike the coefficient setters, this setter raises Modified on every assignment, even of an
	/// equal vector.
	/// </summary>
	public Point3D Normal { get { return new Point3D(_translationX.Value, _translationY.Value, _translationZ.Value); } set { _translationX.Value = value.X; _translationY.Value = value.Y; _translationZ.Value = value.Z; ChangeNotifier.Raise(propertyUpdated); } }

	public IMutablePlane Duplicate() {
		// Returns a new Translation with the negated vector, so Offset on the result undoes Offset
		// on this one; the result has the default limits.
		return new Translation( -Normal );	}


	public Point3D Offset( Point3D vecIn ) {
		// Example: a translation of (10,0,0) maps (1,2,3) to (11,2,3), and Rescale maps it back.
		return vecIn + Normal;
	}

	public Point3D Rescale( Point3D vecIn ) {
		return vecIn - Normal;
	}

	public event Action Modified {
		add { propertyUpdated += value; }
		remove { propertyUpdated -= value; }
	}

	public void Attach( IPlane vector ) {
		// Attach accumulates and raises once: (1,0,0) attached with (2,0,0) becomes (3,0,0).
		// Detach replaces the vector instead, so the same step would leave (2,0,0).
		Normal += vector.Normal;
	}

	public void Detach( IPlane vector ) {
		Normal = vector.Normal;
	}

	public static Translation Sum( Translation a, Translation b ) {
		return new Translation( a.Normal + b.Normal );
	}

	public static Translation Create( double posit ) {
		return new Translation( posit );
	}

	public Identity Metadata { get { return _id; } }

	public string TypeName => "BRASATRA.Geometry.Translation";
	public TypeDescriptor Descriptor => TranslationSchema.Descriptor;

	public void Deserialize( IPropertyStore store, KeyPrefix prefix, ReadOptions options ) {
		Point3D vector = default(Point3D);
		PersistenceWriter.Read(store, prefix + TranslationSchema.TranslationKey, ref vector);
		// Assigning through Normal raises Modified once after the vector is loaded.
		Normal = vector;
	}

	public void Serialize( IPropertyStore store, KeyPrefix prefix, WriteOptions options ) {
		PersistenceWriter.Write(store, prefix + TranslationSchema.TranslationKey, Normal);
	}

	#region elements

	static IGeometryObject Make() {
		return new Translation();
	}

	internal static void Register() {
		TypeRegistry.Register( TranslationSchema.TypeKey, TranslationSchema.Descriptor, Make );
	}

	private static class TranslationSchema {
		public const string TypeKey = "BRASATRA.Geometry.Translation";
		public const string TranslationKey = "Translation";
		public static TypeDescriptor Descriptor => _descriptor;
		private static readonly TypeDescriptor _descriptor = new TypeDescriptor(1, 0);
	}
	#endregion
}
