/*
 * Wraps one Rotation as an orientation that turns vectors forward with Apply and back with
 * Inverse. Both constructors subscribe _RotationChanged to the rotation's Modified event, which it
 * forwards as Changed, so listeners hear about changes to the wrapped rotation. Apply with a
 * control point composes that rotation onto the current one. Saving and loading go through
 * TypeRegistry, which stores the rotation as a nested object under the prefix plus the geometry
 * name.
 */
using System;

public class Orientation : ICoordinateSystem, ITransform, IGeometryObject, IDescribable, IChangeNotifier, IBoundable
{
    #region Constants

    private static class OrientationDescriptor
    {
        public static TypeDescriptor Key { get { return InternalKey; } }
        private static readonly TypeDescriptor InternalKey = new TypeDescriptor(1, 0);
        public const string TypeName = "BRASATRA.Geometry.Orientation";
        public const string GeometryName = "Orientation";
    }

    #endregion // Constants

    private Rotation _rotation;

    #region Construction and destruction

    /// <summary>
    /// Constructs a default orientation: axis (0, 0, 1) and an angle of 0.
    /// </summary>
    public Orientation()
    {
        // An angle of 0 about any axis is the identity, so a new orientation leaves vectors
        // unchanged.
        _rotation = new Rotation(new Point3D(0d, 0d, 1d), 0.0);
        _rotation.Modified += _RotationChanged;
    }

    /// <summary>
    /// Constructs an orientation from a rotation.
    /// </summary>
    /// <param name="rotation">Rotation that specifies th orientation.</param>
    public Orientation(IControlPoint rotation)
    {
        // Builds its own Rotation from the argument's axis and quaternion instead of keeping the
        // argument, then subscribes to it.
        _rotation = new Rotation(rotation);
        _rotation.Modified += _RotationChanged;
    }

    #endregion // Construction and destruction

    #region Properties

    /// <summary>
    /// Returns the rotation of the orientation.
    /// </summary>
    public Rotation Rotation
    {
        get
        {
            return _rotation;
        }
    }

    #endregion // Properties

    #region Change handling

    /// <summary>
    /// Event raised when the rotation changes.
    /// </summary>
    public event Action Changed;

    /// <summary>
    /// Change the rotation of the orientation.
    /// </summary>
    /// <param name="rotation"></param>
    public void Apply(IControlPoint rotation)
    {
        // A weight of exactly zero is skipped, so nothing is applied or announced. Any other
        // rotation is applied after the current one by Attach, whose Modified raises Changed.
        if (rotation.Weight != 0.0)
        {
            _rotation.Attach(rotation);
        }
    }

    /// <summary>
    /// Applies the inverse rotation of the orientation to a vector.
    /// </summary>
    /// <param name="vec">Vector to rotate.</param>
    /// <returns>Rotated vector vec`.</returns>
    public Point3D Inverse(Point3D vec)
    {
        // The conjugate sandwich undoes Apply, so Inverse(Apply(v)) returns v, up to rounding, for
        // a unit quaternion.
        return _rotation.Rescale(vec);
    }

    /// <summary>
    /// Applies the rotation of the orientation to a vector.
    /// </summary>
    /// <param name="vec">Vector to rotate.</param>
    /// <returns>Rotated vector vec`.</returns>
    public Point3D Apply(Point3D vec)
    {
        return _rotation.Offset(vec);
    }

    private void _RotationChanged()
    {
        Changed?.Invoke();
    }

    #endregion // Change handling

    #region VectorObject

    /// <summary>
    /// Get the external object representing this object.
    /// </summary>
    public Identity Id { get { return _id; } }

    private readonly Identity _id = new Identity();

    #endregion // VectorObject

    #region Save/Load

    public string TypeName { get { return OrientationDescriptor.TypeName; } }

    public TypeDescriptor TypeId { get { return OrientationDescriptor.Key; } }

    public void Write(IPropertyStore saver, KeyPrefix bodyName, WriteOptions attributes)
    {
        TypeRegistry.Save(_rotation, saver, bodyName + OrientationDescriptor.GeometryName, attributes);
    }

    public void Read(IPropertyStore loader, KeyPrefix bodyName, ReadOptions attributes)
    {
        // Replaces the wrapped rotation with the loaded object, cast to Rotation; the cast throws
        // InvalidCastException if the stored object is of another type.
        _rotation.Modified -= _RotationChanged;
        _rotation = (Rotation)TypeRegistry.Load(loader, bodyName + OrientationDescriptor.GeometryName, attributes);
        _rotation.Modified += _RotationChanged;
    }

    private static IGeometryObject _Create()
    {
        return new Orientation();
    }

    static internal void Register()
    {
        // Registers the parameterless factory; Read then overwrites the default orientation it
        // creates.
        TypeRegistry.Register(OrientationDescriptor.TypeName, OrientationDescriptor.Key, _Create);
    }

    #endregion // Save/Load
}
