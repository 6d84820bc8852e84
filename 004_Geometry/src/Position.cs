/*
 * A translation-only transform that owns a private Translation and forwards its Modified event as
 * Changed. Apply adds the offset and Inverse subtracts it. The owned Translation is saved and
 * loaded under one key through the type registry.
 */
using System;

public class Position : ICoordinateSystem, ITransform, IGeometryObject, IDescribable, IChangeNotifier, IBoundable {
	private readonly Identity _id = new Identity();
	private Translation _translation;
	private Action propertyUpdated;

	public Position() {
		_translation = new Translation( new Point3D( 0.0, 0.0, 0.0 ) );
		_translation.Modified += PropertyUpdatedHandler;
	}

	public Position( Translation translation ) {
		// Copies the argument rather than sharing it; the copy takes its component limits from the
		// argument's CoefficientD.
		_translation = new Translation( translation );
		_translation.Modified += PropertyUpdatedHandler;
	}

	public Translation TranslationValue {
		get { return _translation; }
	}

	public event Action Changed {
		add { propertyUpdated += value; }
		remove { propertyUpdated -= value; }
	}

	public void SetPosition( Translation translation ) {
		// Attach adds to the current offset instead of replacing it: an offset of (1,0,0) followed
		// by SetPosition with (2,0,0) gives (3,0,0).
		_translation.Attach( translation );
	}

	public Point3D Inverse( Point3D element ) {
		return _translation.Rescale( element );
	}

	public Point3D Apply( Point3D vector ) {
		return _translation.Offset( vector );
	}

	public Identity Id { get { return _id; } }
	public string TypeName => "BRASATRA.Geometry.Position";
	public TypeDescriptor Descriptor => PositionSchema.Descriptor;

	public void Deserialize( IPropertyStore store, KeyPrefix prefix, ReadOptions options ) {
		// Replaces the owned Translation with the loaded object.
		_translation.Modified -= PropertyUpdatedHandler;
		_translation = (Translation)TypeRegistry.Load( store, prefix + PositionSchema.PositionKey, options );
		_translation.Modified += PropertyUpdatedHandler;
	}

	public void Serialize( IPropertyStore store, KeyPrefix prefix, WriteOptions options ) {
		TypeRegistry.Save( _translation, store, prefix + PositionSchema.PositionKey, options );
	}

	#region elements

	static IGeometryObject Make() {
		return new Position();
	}

	internal static void Register() {
		TypeRegistry.Register( PositionSchema.TypeKey, PositionSchema.Descriptor, Make );
	}

	private static class PositionSchema {
		public const string TypeKey = "BRASATRA.Geometry.Position";
		public const string PositionKey = "Position";
		public static TypeDescriptor Descriptor => _descriptor;
		private static readonly TypeDescriptor _descriptor = new TypeDescriptor(1, 0);
	}

	#endregion

	void OnChanged() {
		// Copying the delegate to a local first means an unsubscribe between the null check and
		// the call cannot turn the call into a null invocation.
		var handler = propertyUpdated;
		if ( handler != null ) {
			handler();
		}
	}

	void PropertyUpdatedHandler() {
		OnChanged();
	}
}
