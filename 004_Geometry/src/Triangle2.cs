/*
 * Holds a triangle as three corner points and cuts it with a plane to find the segment where the
 * two meet. IntersectPlane first screens the plane with PlaneFacing. It then builds the three
 * sides, records each side's contact with the plane as an EdgeIntersection, and from those records
 * either picks a side lying in the plane or joins the crossing points into a segment. Corner edits
 * through the Corners setter or the indexer raise Changed. Register lets TypeRegistry create a
 * triangle through the private constructor, whose corners are then filled by Read.
 */
using System.Linq;
using System.Collections.Generic;
using System;

public class Triangle2 : IGeometryObject, IDescribable, IChangeNotifier, IBoundable
{
    #region Constants

    /// <summary>
    /// Type key and registered name, plus the short name that is appended to the key prefix for the
    /// corner data in Read and Write.
    /// </summary>
    private static class TriangleDescriptor
    {
        public static TypeDescriptor Key { get { return InternalKey; } }
        private static readonly TypeDescriptor InternalKey = new TypeDescriptor(1, 0);
        public const string TypeName = "BRASATRA.Geometry.Triangle";
        public const string ShortName = "Triangle";
    }

    #endregion // Constants

    /// <summary>
    /// There are always exactly three corners; constructors and setters write the slots by index,
    /// and the array itself is never replaced.
    /// </summary>
    private readonly Point3D[] _corners = new Point3D[3];

    #region Construction and destruction

    /// <summary>
    /// Constructs a triangle.
    /// </summary>
    private Triangle2()
    {
        // Only the registry factory calls this, so the corners keep their default value until Read
        // loads them.
        _corners[0] = default(Point3D);
        _corners[1] = default(Point3D);
        _corners[2] = default(Point3D);
    }

    /// <summary>
    /// Constructs a clone of the specified triangle.
    /// </summary>
    /// <param name="other">Triangle to clone.</param>
    public Triangle2(Triangle2 other)
    {
        _corners[0] = other._corners[0];
        _corners[1] = other._corners[1];
        _corners[2] = other._corners[2];
    }

    /// <summary>
    /// Constructs a triangle from an enumeration of its corners.
    /// </summary>
    /// <param name="corners">Corner points of the triangle.</param>
    public Triangle2(IEnumerable<Point3D> corners)
    {
        // Only the first three items are taken, in order; any further items are ignored.
        var cornerEnum = corners.GetEnumerator();
        cornerEnum.MoveNext();
        _corners[0] = cornerEnum.Current;
        cornerEnum.MoveNext();
        _corners[1] = cornerEnum.Current;
        cornerEnum.MoveNext();
        _corners[2] = cornerEnum.Current;
    }

    /// <summary>
    /// Constructs a triangle from its three corners.
    /// </summary>
    /// <param name="corner1">Corner #1.</param>
    /// <param name="corner2">Corner #2.</param>
    /// <param name="corner3">Corner #3.</param>
    public Triangle2(Point3D corner1, Point3D corner2, Point3D corner3)
    {
        _corners[0] = corner1;
        _corners[1] = corner2;
        _corners[2] = corner3;
    }

    #endregion // Construction and destruction

    #region Corner properties

    /// <summary>
    /// Get the corners of the triangle as an enumerable.
    /// </summary>
    public IEnumerable<Point3D> Corners
    {
        get
        {
            // Returns the internal array itself, so a caller's enumeration reflects later corner
            // changes.
            return _corners;
        }
        set
        {
            // Uses the same rule as the enumerable constructor: the first three items become
            // corners 0, 1 and 2, and Changed is raised even when they equal the old corners.
            var cornerEnum = value.GetEnumerator();
            cornerEnum.MoveNext();
            _corners[0] = cornerEnum.Current;
            cornerEnum.MoveNext();
            _corners[1] = cornerEnum.Current;
            cornerEnum.MoveNext();
            _corners[2] = cornerEnum.Current;
            ChangeNotifier.Raise(_event_changed);
        }
    }

    /// <summary>
    /// Returns, or sets, a corner of the triangle. The corners are indexed [0], [1], [2].
    /// </summary>
    /// <param name="i">Index of the corner.</param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.IndexerName("Corner")]
    public Point3D this[int i]
    {
        get
        {
            if (i < 0 || i > 2)
                throw new ArgumentOutOfRangeException();
            return _corners[i];
        }
        set
        {
            if (i < 0 || i > 2)
                throw new ArgumentOutOfRangeException();
            // Changed is raised only when at least one coordinate differs exactly, so writing the
            // same point again raises nothing.
            if (value.x != _corners[i].x || value.y != _corners[i].y || value.z != _corners[i].z)
            {
                _corners[i] = value;
                ChangeNotifier.Raise(_event_changed);
            }
        }
    }

    /// <summary>
    /// Area of the triangle.
    /// </summary>
    public double Area
    {
        get
        {
            // The area is half the length of the cross product of the two sides leaving corner 0.
            // For example, corners (0,0,0), (2,0,0) and (0,3,0) give spans (2,0,0) and (0,3,0),
            // cross product (0,0,6), and area 3.
            Point3D span1 = _corners[1] - _corners[0];
            Point3D span2 = _corners[2] - _corners[0];
            return 0.5 * span1.Cross(span2).Magnitude;
        }
    }

    /// <summary>
    /// Enumerates the three sides of the triangle.
    /// </summary>
    public IList<LineSegment2> Sides
    {
        /// <summary>
        /// Returns the sides of the triangle as an enumerable.
        /// </summary>
        get
        {
            // Side i runs from corner i to corner (i+1) % 3, giving sides 0-1, 1-2 and 2-0; a new
            // list is built on every read.
            return Enumerable.Range(0, 3).Select(TriangleSide).ToList();
        }
    }

    #endregion // Corner properties

    #region Intersection

    /// <summary>
    /// Intersects the triangle with a plane.
    /// </summary>
    /// <param name="plane">Plane to intersect with.</param>
    /// <returns>The segment where the plane cuts the triangle, 
    /// otherwise <c>null</c>.</returns>
    public LineSegment2 IntersectPlane(Plane plane)
    {
        // Returns null when PlaneFacing finds no pair of corners that IsOnSameSide reports as
        // lying on the same side.
        if (!PlaneFacing(plane))
            return null;
        // Holds one record per side, in side order, with the kind of contact, the point found and
        // the side itself.
        List<EdgeIntersection> faceInt = IntersectSides(plane, Sides);
        List<LineSegment2> intSides = Intersections(faceInt);
        // A side lying in the plane takes priority over crossing points. With two or more such
        // sides, no single segment is chosen and null is returned.
        if (intSides.Any())
        {
            if (intSides.Count != 1)
                return null;
            return intSides[0];
        }
        // Each crossed side contributes one point. When the plane passes through a corner, both
        // sides meeting there can report that corner, which is how three points arise.
        List<Point3D> corners = IntersectCorners(faceInt);
        if (corners.Count == 2)
            return IntersectsEdge(corners);
        if (corners.Count == 3)
            return IntersectTriangle(corners);
        return null;
    }

    private static List<Point3D> IntersectCorners(List<EdgeIntersection> faceInt)
    {
        // Keeps the points of sides reported as Crossing, in side order.
        return faceInt.Where(x => x.IntType == IntersectionKind.Crossing).Select(x => x.Point).ToList();
    }

    private static List<LineSegment2> Intersections(List<EdgeIntersection> intPts)
    {
        return intPts.Where(x => x.IntType == IntersectionKind.Coincident).Select(x => x.Side).ToList();
    }

    private bool PlaneFacing(Plane plane)
    {
        // True when any one of the three corner pairs is reported to lie on the same side of the
        // plane.
        return SegmentPlaneExtensions.IsOnSameSide(plane, _corners[0], _corners[1]) ||
            SegmentPlaneExtensions.IsOnSameSide(plane, _corners[1], _corners[2]) ||
            SegmentPlaneExtensions.IsOnSameSide(plane, _corners[0], _corners[2]);
    }

    private List<EdgeIntersection> IntersectSides(Plane plane, IList<LineSegment2> sides)
    {
        var result = new List<EdgeIntersection>();
        for (int i = 0; i < 3; i++)
        {
            IntersectionKind intType;
            Point3D pt = SegmentPlaneExtensions.Intersect(sides[i], plane, out intType);
            result.Add(new EdgeIntersection(intType, pt, sides[i]));
        }
        return result;
    }

    private LineSegment2 IntersectsEdge(IList<Point3D> corners)
    {
        // x, y and z are compared, so only two identical points yield null.
        if (corners[0].x == corners[1].x) // same x
            if (corners[0].y == corners[1].y) // same y
                if (corners[0].z == corners[1].z) // same z
                    return null;
        return new LineSegment2(corners[0], corners[1]);
    }

    private LineSegment2 IntersectTriangle(IList<Point3D> corners)
    {
        Point3D c0 = corners[0];
        Point3D c1 = corners[1];
        Point3D c2 = corners[2];
        // The closest pair of points is treated as one duplicated corner, and the segment keeps
        // one of that pair plus the third point. For example, c0 = (1,0,0), c1 = (1,0,0) and c2 =
        // (0,1,0) give t0 = 0, so the result runs from c1 to c2.
        double t0 = (c0 - c1).SquareLength;
        double t1 = (c1 - c2).SquareLength;
        double t2 = (c2 - c0).SquareLength;
        if (t0 <= t1 && t0 <= t2)
            return new LineSegment2(c1, c2);
        if (t1 <= t2 && t1 <= t0)
            return new LineSegment2(c2, c0);
        return new LineSegment2(c0, c1);
    }

    #endregion // Intersection

    #region Changes

    /// <summary>
    /// Backing delegate for Changed; the corner setters raise it through ChangeNotifier.Raise.
    /// </summary>
    private event Action _event_changed;

    public event Action Changed
    {
        add
        {
            _event_changed += value;
        }
        remove
        {
            _event_changed -= value;
        }
    }

    #endregion // Changes

    #region External object

    public Identity Id
    {
        get
        {
            return _id;
        }
    }

    /// <summary>
    /// Created once per instance; it is not written to or read from the property store.
    /// </summary>
    private readonly Identity _id = new Identity();

    #endregion // External object

    #region Save/Load

    public string TypeName
    {
        get
        {
            return TriangleDescriptor.TypeName;
        }
    }
    public TypeDescriptor TypeId
    {
        get
        {
            return TriangleDescriptor.Key;
        }
    }
    public void Read(IPropertyStore loader, KeyPrefix bodyName, ReadOptions attributes)
    {
        // Fills the existing corner array in place under the prefix plus the short name; no
        // Changed event is raised.
        PersistenceWriter.Read(loader, bodyName + TriangleDescriptor.ShortName, _corners);
    }
    public void Write(IPropertyStore saver, KeyPrefix bodyName, WriteOptions attributes)
    {
        PersistenceWriter.Write(saver, bodyName + TriangleDescriptor.ShortName, _corners);
    }

    #region Object factory

    private static IGeometryObject _Create()
    {
        return new Triangle2();
    }

    static internal void Register()
    {
        // Registers _Create under the type name and key. _Create returns a triangle with default
        // corners, so the real corners come only from a later Read.
        TypeRegistry.Register(TriangleDescriptor.TypeName, TriangleDescriptor.Key, _Create);
    }
    #endregion // Object factory

    #endregion // Save/Load

    #region Implementation

    #region Helper functions

    private LineSegment2 TriangleSide(int v)
    {
        // Wraps back to corner 0 when v is 2.
        return new LineSegment2(_corners[v], _corners[(v + 1) % 3]);
    }

    /// <summary>
    /// Holds the result of testing one side against the plane: the kind of contact, the point found
    /// and the side it belongs to.
    /// </summary>
    private class EdgeIntersection
    {
        public EdgeIntersection(IntersectionKind intType, Point3D point, LineSegment2 side)
        {
            IntType = intType;
            Point = point;
            Side = side;
        }

        public IntersectionKind IntType { get; private set; }

        public Point3D Point { get; private set; }

        public LineSegment2 Side { get; set; }
    }

    #endregion // Helper functions

    #endregion // Implementation
}
