/*
 * Stores a rotation as a quaternion (w, x, y, z) in _rotation, plus a separate unit axis. Weight
 * reads the angle back as 2·acos(w); setting Weight or Position rebuilds the quaternion from angle
 * and axis through _MakeRotation. Offset and Rescale turn a vector forward or backward with
 * quaternion sandwich products. Attach and Multiply compose rotations, and state changes are
 * announced through Modified.
 */
using System;

/// <summary>
/// A rotation, described as a quaternion.
/// </summary>
public class Rotation : IMutableHandle, IControlPoint, IMovable, IGeometryObject, IDescribable, IChangeNotifier, IBoundable
{
    #region Constants

    private static class RotationDescriptor
    {
        public static TypeDescriptor Key { get { return InternalKey; } }
        private static readonly TypeDescriptor InternalKey = new TypeDescriptor(1, 0);
        public const string TypeName = "BRASATRA.Geometry.Rotation";
        public const string RotationName = "Rotation";
        public const string AxisName = "Axis";
    }

    #endregion // Constants

    /// <summary>
    /// Quaternion of the rotation: W is its scalar part and Axis its vector part.
    /// </summary>
    private Matrix _rotation;
    /// <summary>
    /// Unit axis used with Weight whenever the quaternion is rebuilt. For a zero angle the
    /// quaternion's vector part is zero, so this field is the only place the axis survives.
    /// </summary>
    private Point3D _axis;

    #region Construction and destruction

    /// <summary>
    /// Constructs a default rotation: identity rotation - angle of zero, 
    /// axis of (1, 0, 0).
    /// </summary>
    public Rotation()
    {
        _rotation = Matrix.CreateIdentity();
        _axis = new Point3D(1.0, 0.0, 0.0);
    }

    /// <summary>
    /// Constructs a rotation from a quaternion.
    /// </summary>
    /// <param name="rotation">Quaternion representing the rotation.</param>
    public Rotation(Matrix rotation)
    {
        _axis = rotation.Axis.UnitVector();
        _rotation = rotation;
    }

    /// <summary>
    /// Constructs a rotation from another rotation.
    /// </summary>
    /// <param name="other">Rotation to copy.</param>
    public Rotation(IControlPoint other)
    {
        // Takes the axis and the quaternion as given, without normalising either.
        _axis = other.Position;
        _rotation = other.Bounds;
    }

    /// <summary>
    /// Constructs a rotation specified the rotationa angle and the rotational axis.
    /// </summary>
    /// <param name="axis">Rotational axis.</param>
    /// <param name="angle">Rotational angle (radians).</param>
    public Rotation(Point3D axis, double angle)
    {
        _axis = axis.UnitVector();
        _rotation = _MakeRotation(angle, _axis);
    }

    /// <summary>
    /// Creates the rotation from one vector to another.
    /// </summary>
    /// <param name="initial">Initial vector.</param>
    /// <param name="final">Final vector.</param>
    public static Rotation RotationBetween(Point3D initial, Point3D final)
    {
        //  Make unit vectors
        Point3D initialUnit = initial.UnitVector();
        Point3D finalUnit = final.UnitVector();
        // Nearly equal directions give the identity rotation.
        if ((initialUnit - finalUnit).SquareLength < 5.0E-323)
        {
            return new Rotation();
        }
        else
        {
            Point3D check = initialUnit + finalUnit;
            if (check.SquareLength < 5.0E-323)
            {
                // Opposite directions call for a half turn about any axis perpendicular to the
                // initial vector. w is perpendicular to the initial vector by construction, so w ×
                // initial is as well; the alternative w is used when |x| < |y|.
                Point3D w = new Point3D(initialUnit.z, 0.0, -initialUnit.x);
                if ((Math.Abs(initialUnit.x) < Math.Abs(initialUnit.y)))
                    w = new Point3D(0.0, initialUnit.z, -initialUnit.y);
                return new Rotation(w.Cross(initialUnit).UnitVector(), Math.PI);
            }
            else
            {
                Point3D axis = initialUnit.Cross(finalUnit);
                // |i × f| is the sine of the angle, clamped to 1 against rounding. asin gives at
                // most π/2, so a negative product i * f switches to the obtuse angle. For example,
                // i = (1,0,0) and f = (-1,1,0)/√2 give sine 1/√2 and asin π/4; the product is
                // negative, so the angle is 3π/4.
                double angle = Math.Asin(Math.Min(axis.Magnitude, 1.0));
                if (initialUnit * finalUnit < 0)
                    angle = Math.PI - angle;
                return new Rotation(axis, angle);
            }
        }
    }

    /// <summary>
    /// Combines two rotations: the first is applied, then the second.
    /// </summary>
    public static IMutableHandle Multiply(IControlPoint first, IControlPoint second)
    {
        // A quaternion product applies its right operand first, so second · first rotates by first
        // and then by second.
        return new Rotation(second.Bounds * first.Bounds);
    }

    #endregion // Construction and destruction
    #region Properties
    public Point3D Position
    {
        get
        {
            return _axis;
        }
        set
        {
            _axis = value.UnitVector();
            // Rebuilds from the current angle with the new axis, so only the axis changes.
            Matrix rot = _MakeRotation(Weight, _axis);
            _rotation = rot.Normalized();
            ChangeNotifier.Raise(Modified);
        }
    }

    public double Weight
    {
        get
        {
            // Inverts the term w = cos(angle/2); with the sign convention of _MakeRotation, the
            // result lies in [0, 2π].
            return 2.0 * Math.Acos(_rotation.W);
        }
        set
        {
            Matrix rot = _MakeRotation(value, _axis);
            if (_Differs(rot))
            {
                _rotation = rot.Normalized();
                ChangeNotifier.Raise(Modified);
            }
        }
    }

    public IMutableHandle Duplicate()
    {
        // Builds a rotation from the conjugate quaternion, which for a unit quaternion is the
        // inverse rotation.
        return new Rotation(_rotation.Conjugate);
    }

    public Matrix Bounds
    {
        get
        {
            return _rotation;
        }
    }

    #endregion // Properties
    #region Rotation

    public Point3D Offset(Point3D vec)
    {
        var qu = new Matrix(0.0, vec);
        // q · (0, vec) · q* rotates vec, while Rescale uses q* · (0, vec) · q for the inverse.
        qu = _rotation * qu * _rotation.Conjugate;
        return qu.Axis;
    }

    public Point3D Rescale(Point3D vec)
    {
        Matrix qu = new Matrix(0.0, vec);
        qu = _rotation.Conjugate * qu * _rotation;
        return qu.Axis;
    }

    #endregion // Rotation
    #region Changes

    /// <summary>
    /// An event issued when the orientation changes.
    /// </summary>
    public event Action Modified;

    /// <summary>
    /// Updates the orientation by applying an intermediate rotation.
    /// </summary>
    /// <param name="r2p">Inititial to prime rotation (u - u').</param>
    public void Attach(IControlPoint r2p)
    {
        // r2p is applied after the current rotation, and the axis is then re-read from the new
        // quaternion's vector part.
        _rotation = (r2p.Bounds * _rotation).Normalized();
        _axis = _rotation.Axis;
        _axis = _axis.UnitVector();
        ChangeNotifier.Raise(Modified);
    }

    /// <summary>
    /// Takes over the axis and the rotation of another rotation.
    /// </summary>
    public void Detach(IControlPoint other)
    {
        _axis = other.Position;
        // The axis is always taken over, but the quaternion and the Modified event only when the
        // quaternion differs.
        if (_Differs(other.Bounds))
        {
            _rotation = other.Bounds;
            ChangeNotifier.Raise(Modified);
        }
    }

    #endregion // Changes
    #region VectorObject

    /// <summary>
    /// Get the external handle of the rotation.
    /// </summary>
    public Identity Id { get { return _id; } }

    #endregion // VectorObject
    private readonly Identity _id = new Identity();

    #region Save/Load

    public string TypeName { get { return RotationDescriptor.TypeName; } }
    public TypeDescriptor TypeId { get { return RotationDescriptor.Key; } }
    public void Write(IPropertyStore saver, KeyPrefix bodyName, WriteOptions attributes)
    {
        PersistenceWriter.Write(saver, bodyName + RotationDescriptor.RotationName, _rotation);
        PersistenceWriter.Write(saver, bodyName + RotationDescriptor.AxisName, _axis);
    }

    public void Read(IPropertyStore loader, KeyPrefix bodyName, ReadOptions attributes)
    {
        PersistenceWriter.Read(loader, bodyName + RotationDescriptor.RotationName, ref _rotation);
        // Data without a stored axis gets one from the quaternion's vector part.
        if (loader.IsLoaded(bodyName + RotationDescriptor.AxisName))
            PersistenceWriter.Read(loader, bodyName + RotationDescriptor.AxisName, ref _axis);
        else
            _axis = _rotation.Axis.UnitVector();
    }

    private static IGeometryObject _Create()
    {
        return new Rotation();
    }

    static internal void Register()
    {
        TypeRegistry.Register(RotationDescriptor.TypeName, RotationDescriptor.Key, _Create);
    }

    #endregion // Save/Load
    #region Implementation

    private Matrix _MakeRotation(double angle, Point3D axis)
    {
        double sin = Math.Sin(0.5*angle);
        Matrix result = new Matrix(
            Math.Cos(0.5 * angle), sin * axis.x, sin * axis.y, sin * axis.z);
        // q and -q describe the same rotation, and negating when sin(angle/2) < 0 keeps the vector
        // part pointing along the axis. For example, angle -π/2 gives (0.707, -0.707·axis), which
        // is negated to (-0.707, 0.707·axis), and its Weight reads back as 3π/2.
        double pol = sin < 0 ? -1 : 1;
        return result * pol;
    }

    private bool _Differs(Matrix other)
    {
        // Components are compared exactly, so any difference, however small, counts as a change.
        if (other.W == _rotation.W)
            if (other.Axis.x == _rotation.Axis.x)
                if (other.Axis.y == _rotation.Axis.y)
                    return other.Axis.z != _rotation.Axis.z;
        return true;
    }

    #endregion // Implementation
}
