/*
 * Combines a Translation start handle and a Rotation end handle into one transform, raises Changed
 * whenever either handle reports Modified, and saves or loads both through the type registry.
 * Apply passes a point through the end handle's Offset and then the start handle's Offset. Inverse
 * calls Rescale in the reverse order, so the two steps undo each other in mirror sequence. Init
 * must run after both handles are assigned, because it subscribes to their events.
 */
using System;

public class PositionOrientation : IPatch, ISegmentShape, ITransform, ICoordinateSystem, IGeometryObject, IDescribable, IChangeNotifier, IBoundable {
	public PositionOrientation() {
		StartHandle = new Translation();
		EndHandle = new Rotation();
		Init();
	}

	/// <summary>
	/// Builds new Translation and Rotation objects from the given parts; the ISegmentShape overload
	/// passes EndHandle as the rotation source and StartHandle as the translation source.
	/// </summary>
	public PositionOrientation(IControlPoint orientation, IPlane translation) {
		StartHandle = new Translation(translation);
		EndHandle = new Rotation(orientation);
		Init();
	}

	public PositionOrientation(ISegmentShape element)
		: this(element.EndHandle, element.StartHandle) {
	}

	public IMutablePlane StartHandle {
		get { return _translation; }
		private set { _translation = value; }
	}

	public IMutableHandle EndHandle {
		get { return _rotation; }
		private set { _rotation = value; }
	}

	IControlPoint ISegmentShape.EndHandle { get { return EndHandle; } }
	IPlane ISegmentShape.StartHandle { get { return StartHandle; } }
	public event Action Changed;
	public void ApplyTranslation(IMutablePlane translation) {
		// An all-zero translation is skipped, so it attaches nothing and raises no Modified event.
		if (translation.CoefficientA != 0.0 || translation.CoefficientB != 0.0 || translation.CoefficientC != 0.0) {
			StartHandle.Attach(translation);
		}
	}

	public void ApplyRotation(IMutableHandle rotation) {
		// A zero Weight is skipped, so nothing is attached.
		if (rotation.Weight != 0.0) {
			EndHandle.Attach(rotation);
		}
	}

	public Point3D Apply(Point3D element) {
		element = ((IMovable)EndHandle).Offset(element);
		return ((IMovable)StartHandle).Offset(element);
	}

	public Point3D Inverse(Point3D element) {
		element = ((IMovable)StartHandle).Rescale(element);
		return ((IMovable)EndHandle).Rescale(element);
	}

	#region Private

	void Init() {
		((IMovable)StartHandle).Modified += PropertyUpdatedHandler;
		((IMovable)EndHandle).Modified += PropertyUpdatedHandler;
	}

	void PropertyUpdatedHandler() {
		ChangeNotifier.Raise(Changed);
	}

	#endregion

	#region IEditableObject Members
	private IMutablePlane _translation;
	private IMutableHandle _rotation;
	public Identity Id { get { return _id; } }
	private readonly Identity _id = new Identity();
	public string TypeName => "BRASATRA.Geometry.PositionOrientation";
	public TypeDescriptor Descriptor => PositionOrientationSchema.Descriptor;
	/// <summary>
	/// Each handle is loaded from its own key under the prefix; the casts require the stored
	/// objects to be a Translation and a Rotation.
	/// </summary>
	public void Deserialize(IPropertyStore store, KeyPrefix prefix, ReadOptions options) {
		((IMovable)StartHandle).Modified -= PropertyUpdatedHandler;
		((IMovable)EndHandle).Modified -= PropertyUpdatedHandler;
		StartHandle = (Translation)TypeRegistry.Load(store, prefix + PositionOrientationSchema.TranslationKey, options);
		EndHandle = (Rotation)TypeRegistry.Load(store, prefix + PositionOrientationSchema.RotationKey, options);
		Init();
	}

	public void Serialize(IPropertyStore store, KeyPrefix prefix, WriteOptions options) {
		TypeRegistry.Save((IBoundable)StartHandle, store, prefix + PositionOrientationSchema.TranslationKey, options);
		TypeRegistry.Save((IBoundable)EndHandle, store, prefix + PositionOrientationSchema.RotationKey, options);
	}

	#endregion

	#region elements

	static IGeometryObject Make() {
		return new PositionOrientation();
	}

	/// <summary>
	/// Registers Make under the type key, so the registry can create empty instances of this type.
	/// </summary>
	internal static void Register() {
		TypeRegistry.Register(PositionOrientationSchema.TypeKey, PositionOrientationSchema.Descriptor, Make);
	}

	private static class PositionOrientationSchema {
		public const string TypeKey = "BRASATRA.Geometry.PositionOrientation";
		public const string TranslationKey = "Translation";
		public const string RotationKey = "Rotation";

		public static TypeDescriptor Descriptor => _descriptor;
		private static readonly TypeDescriptor _descriptor = new TypeDescriptor(1, 0);
	}
	#endregion

}
