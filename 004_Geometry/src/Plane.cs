/*
 * Represents a plane by a unit normal n and a distance d, so that the plane is every point p with
 * n·p = d. The constructors that take a point keep d non-negative by turning the normal towards
 * that point. The normal-and-distance constructor and the distance setter reject negative
 * distances instead. Signed distance and projection are built on n·p - d, intersection is built on
 * n and d, and these two fields are the whole saved state.
 */
using System;

/// <summary>
/// A plane. Defined by a unit normal vector and a distance from origo along
/// the normal vector.
/// </summary>
public class Plane : IGeometryObject, IDescribable, IChangeNotifier, IBoundable
{
    #region Constants

    /// <summary>
    /// Threshold for near-zero cross products. It is scaled by the span lengths in the
    /// spanning-vector constructor and used as an absolute limit for the unit normals in Intersect.
    /// </summary>
    private const double Corner = 1.0E-16;

    private static class PlaneDescriptor
    {
        public static TypeDescriptor Key { get { return InternalKey; } }
        private static readonly TypeDescriptor InternalKey = new TypeDescriptor(1, 0);
        public const string TypeName = "BRASATRA.Geometry.Plane";
        public const string NormalVectorName = "NormalVector";
        public const string DistanceName = "DistanceFromOrigin";
    }

    #endregion // Constants

    private Point3D _normal;
    private double _distance;

    #region Construction and destruction

    /// <summary>
    /// Constructs a default plane: normal (0, 0, 1), distance 0.
    /// </summary>
    public Plane()
    {
        _normal = new Point3D(0, 0, 1);
        _distance = 0;
    }

    /// <summary>
    /// Constructs a clone of a plane.
    /// </summary>
    /// <param name="other">Plane to clone.</param>
    public Plane(Plane other)
    {
        _normal = other._normal;
        _distance = other._distance;
    }

    /// <summary>
    /// Constructs a plane defined by a normal vector and a distance from
    /// the plane to origo along the normal vector.
    /// </summary>
    /// <param name="normal">Normal vector of the plane.</param>
    /// <param name="distance">Distance from the plane to origo along the normal
    /// vector.</param>
    /// <exception cref="Exception">Thrown if the distance is negative.</exception>
    public Plane(Point3D normal, double distance)
    {
        if (distance < 0)
            throw new Exception("Distances are per definition always positive");
        // Only the normal is normalised; the distance is taken as given.
        _normal = normal.UnitVector();
        _distance = distance;
    }

    /// <summary>
    /// Constructs a plane from a point in the plane and two directional vectors in the plane.
    /// </summary>
    /// <param name="point">Point in the plane.</param>
    /// <param name="span1">First spanning vector.</param>
    /// <param name="span2">Second spanning vector.</param>
    public Plane(Point3D point, Point3D span1, Point3D span2)
    {
        _id = new Identity();
        // The cross product of the spans is the normal. When it is tiny compared with the spans'
        // own squared lengths, the spans are zero or nearly parallel.
        Point3D normal = span1.Cross(span2);
        if (normal.SquareLength < Corner * (span1.SquareLength + span2.SquareLength))
            throw new Exception("The two span vectors must not be null or collinear.");
        _Set(point, normal);
    }

    /// <summary>
    /// Creates a plane from a normal vector and a point in the plane.
    /// </summary>
    /// <param name="point">Point in the plane.</param>
    /// <param name="normal">Normal vector.</param>
    public Plane(Point3D point, Point3D normal)
    {
        _Set(point, normal);
    }

    #endregion // Construction and destruction

    #region Properties

    /// <summary>
    /// Returns, or sets the normal vector to the plane. The value is normalised when set.
    /// </summary>
    public Point3D NormalVector
    {
        get
        {
            return _normal;
        }
        set
        {
            if (value.Magnitude == 0)
                throw new Exception("The normal vector must not be zero.");
            Point3D normal = value.UnitVector();
            // The stored normal is replaced only when it changes measurably. The distance is kept,
            // so the plane becomes the one at the same distance along the new normal.
            if ((normal - _normal).SquareLength >= double.Epsilon)
            {
                _normal = normal;
            }
        }
    }

    /// <summary>
    /// Returns, or sets the distance from the plane to origo.
    /// Must be a non-negative value.
    /// </summary>
    public double DistanceFromOrigin
    {
        get
        {
            return _distance;
        }
        set
        {
            if (value < 0)
                throw new Exception("Distances are per definition always positive");
            if (_distance != value)
            {
                _distance = value;
            }
        }
    }

    /// <summary>
    /// Returns the unsigned distance from a point to the plane.
    /// </summary>
    /// <param name="point">Point to gauge.</param>
    public double Distance(Point3D point)
    {
        return Math.Abs(SignedDistance(point));
    }

    /// <summary>
    /// Returns the signed distance from a point to the plane.
    /// </summary>
    /// <param name="point">Point to gauge.</param>
    /// <returns>Distance of the point. If the point lies on the side the normal vector points to,
    /// the distance will be positive; otherwise it will be negative.</returns>
    public double SignedDistance(Point3D point)
    {
        // Computes n·p minus d. For example, with n = (0,0,1) and d = 2, the point (0,0,5) gives
        // +3 and the origin gives -2.
        return _normal.Dot(point) - _distance;
    }

    #endregion // Properties

    #region Vector object

    public Identity Id
    {
        get
        {
            return _id;
        }
    }

    private readonly Identity _id = new Identity();

    #endregion // Vector object

    #region Save/Load

    public string TypeName
    {
        get
        {
            return PlaneDescriptor.TypeName;
        }
    }
    public TypeDescriptor TypeId
    {
        get
        {
            return PlaneDescriptor.Key;
        }
    }
    public void Write(IPropertyStore saver, KeyPrefix bodyName, WriteOptions attributes)
    {
        // Only the normal and the distance are stored; the Identity is not.
        PersistenceWriter.Write(saver, bodyName + PlaneDescriptor.NormalVectorName, _normal);
        saver.Write(bodyName + PlaneDescriptor.DistanceName, _distance);
    }
    public void Read(IPropertyStore loader, KeyPrefix bodyName, ReadOptions attributes)
    {
        PersistenceWriter.Read(loader, bodyName + PlaneDescriptor.NormalVectorName, ref _normal);
        loader.Read(bodyName + PlaneDescriptor.DistanceName, out _distance, 0.0);
    }

    #region Object factory

    private static IGeometryObject _Create()
    {
        return new Plane();
    }

    static internal void Register()
    {
        TypeRegistry.Register(PlaneDescriptor.TypeName, PlaneDescriptor.Key, _Create);
    }
    #endregion // Object factory

    #endregion // Save/Load

    #region Computations

    /// <summary>
    /// Finds the intersection of two planes.
    /// </summary>
    /// <param name="plane">Crossing plane.</param>
    /// <returns>The infinite line where the two planes intersect. If the planes are parallel,
    /// an empty value is returned.</returns>
    public IOptional<Line> Intersect(Plane plane)
    {
        // The line's direction is n1 × n2. When it is nearly zero, the normals are parallel and an
        // empty Optional is returned.
        Point3D dir = NormalVector.Cross(plane.NormalVector);
        if (dir.SquareLength < Corner)
            return default(Optional<Line>);
        // posPl is the point of this plane closest to the origin. A line from it along dir × n
        // stays within this plane and runs across the line of intersection, so where it meets the
        // other plane is a point on both planes.
        Point3D posPl = _distance * _normal;
        Point3D posRe = new Line(posPl, posPl + dir.Cross(NormalVector)).IntersectPlane(plane).Value;
        // The result runs through that common point along dir.
        return new Optional<Line>(new Line(posRe, posRe + dir));
    }

    /// <summary>
    /// Find the orthogonal projection of a vector onto the plane.
    /// </summary>
    /// <param name="point">Point to project onto the plane.</param>
    /// <returns>Projected point.</returns>
    public Point3D Project(Point3D point)
    {
        // Moves the point along the normal by d - n·p. For example, with n = (0,0,1), d = 2 and
        // point (3,4,5): n·p = 5, the shift is (0,0,-3) and the result is (3,4,2).
        double distance = point.Dot(_normal);
        Point3D align = (_distance - distance) * _normal;
        return point + align;
    }

    private void _Set(Point3D point, Point3D normal)
    {
        // Turns the normal to point from the origin towards the given point, so the stored
        // distance n·p is non-negative. For example, point (0,0,2) with normal (0,0,-5) has dot
        // -10, so the normal becomes (0,0,1) and d = 2. A point whose dot is exactly 0 gets the
        // flipped normal and d = 0.
        if (normal.SquareLength == 0)
            throw new ArgumentException("Normal vector must not be null.");
        if (point.Dot(normal) > 0)
            _normal = normal.UnitVector();
        else
            _normal = (-normal).UnitVector();
        _distance = _normal.Dot(point);
    }
    #endregion // Computations
}
