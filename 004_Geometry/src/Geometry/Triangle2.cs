/*
 * Stores the three corners of a triangle in a fixed array and derives from them its area, its
 * three edges and its cut with a plane. IntersectPlane first uses Straddles to test whether any
 * edge crosses the plane, then classifies each edge with ClipExtensions.Intersect. An edge lying
 * in the plane takes priority; otherwise the segment is built from the hit points. Changes made
 * through Points or the indexer raise Changed, while the constructors and Push write the array
 * without raising it. The registry creates an instance through the private constructor and fills
 * it with Push.
 */
using Core;
using Persistence;
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
    /// <summary>
    /// A triangle in 3D space
    /// </summary>
    public class Triangle2 : IPersistable, ISaveable, IBinaryPersistable, IDescribable
    {
        /// <summary>
        /// Always has length three; every accessor indexes 0 to 2 directly.
        /// </summary>
        private readonly Vector3[] _Points = new Vector3[3];

        private readonly Identifier _Id = new Identifier();

        /// <summary>
        /// Used only by CreateTriangle. It gives a triangle with three default corners, which Push
        /// then overwrites.
        /// </summary>
        private Triangle2()
        {
            _Points[0] = new Vector3();
            _Points[1] = new Vector3();
            _Points[2] = new Vector3();
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="copy"></param>
        public Triangle2(Triangle2 copy)
        {
            _Points[0] = copy._Points[0];
            _Points[1] = copy._Points[1];
            _Points[2] = copy._Points[2];
        }

        /// <summary>
        /// Constructor using an enumerable
        /// </summary>
        /// <param name="corners">The points the triangle has</param>
        public Triangle2(IEnumerable<Vector3> corners)
        {
            // Only the first three items of the sequence are taken; any later ones are ignored.
            var enumerator = corners.GetEnumerator();
            enumerator.MoveNext();
            _Points[0] = enumerator.Current;
            enumerator.MoveNext();
            _Points[1] = enumerator.Current;
            enumerator.MoveNext();
            _Points[2] = enumerator.Current;
        }

        /// <summary>
        /// Constructor using three points
        /// </summary>
        public Triangle2(Vector3 point0, Vector3 point1, Vector3 point2)
        {
            _Points[0] = point0;
            _Points[1] = point1;
            _Points[2] = point2;
        }

        /// <summary>
        /// The corner points
        /// </summary>
        public IEnumerable<Vector3> Points
        {
            get => _Points;

            set
            {
                // Takes the first three items, as the enumerable constructor does, and raises
                // Changed every time, even when the corners are unchanged.
                var enumerator = value.GetEnumerator();
                enumerator.MoveNext();
                _Points[0] = enumerator.Current;
                enumerator.MoveNext();
                _Points[1] = enumerator.Current;
                enumerator.MoveNext();
                _Points[2] = enumerator.Current;
                Notifier.SafeInvoke(_PropertyChanged);
            }
        }

        /// <summary>
        /// The corner points
        /// </summary>
        public Vector3 this[int i]
        {
            get
            {
                if (i < 0 || i > 2) throw new System.ArgumentOutOfRangeException();

                return _Points[i];
            }

            set
            {
                if (i < 0 || i > 2) throw new System.ArgumentOutOfRangeException();
                // Writing a corner equal in X, Y and Z to the current one returns early, so
                // Changed is raised only on a real change.
                if (value.X == _Points[i].X && value.Y == _Points[i].Y && value.Z == _Points[i].Z) return;

                _Points[i] = value;
                Notifier.SafeInvoke(_PropertyChanged);
            }
        }

        /// <summary>
        /// The surface area of the triangle
        /// </summary>
        public double Area
        {
            get
            {
                // The area is half the magnitude of the cross product of the two edges from corner
                // 0. For (0,0,0), (1,0,0), (0,1,0) the edges are (1,0,0) and (0,1,0), their cross
                // product is (0,0,1) and the area is 0.5.
                var VectorA = _Points[1] - _Points[0];
                var VectorB = _Points[2] - _Points[0];
                return 0.5 * VectorA.Cross(VectorB).Magnitude;
            }
        }

        /// <summary>
        /// Constructs all lines of the triangle
        /// </summary>
        public IList<LineSegment> LineSegments => Enumerable.Range(0, 3)
                                                                .Select(CreateSegment)
                                                                .ToList();

        /// <summary>
        /// Private backing field for Changed, raised through Notifier.SafeInvoke.
        /// </summary>
        private event System.Action _PropertyChanged;

        /// <summary>
        /// Raised when a corner point changes
        /// </summary>
        public event System.Action Changed
        {
            add => _PropertyChanged += value;
            remove => _PropertyChanged -= value;
        }

        /// <summary>
        /// Calculates the intersection of the segments of the triangle with a plane
        /// </summary>
        /// <returns>Null, if the plane does not cut the triangle, if more than one edge lies in the plane
        /// or if the intersection is a point. The segment of intersection otherwise</returns>
        public LineSegment IntersectPlane(Plane plane)
        {
            // Returns early when no edge straddles the plane, so ComputeIntersections runs only
            // when at least one edge does.
            if (!DoesCutPlane(plane)) return null;

            // Holds one entry per edge, in the order 0→1, 1→2, 2→0 given by LineSegments.
            List<TriangleIntersection> Positions = ComputeIntersections(plane, LineSegments);

            List<LineSegment> OnPlane = GetIntersectionWithPlane(Positions);

            // Edges lying in the plane take priority over hit points. A single such edge is
            // returned as it is; two or more give null.
            if (OnPlane.Any())
            {
                if (OnPlane.Count != 1) return null;
                else return OnPlane[0];
            }

            List<Vector3> PlaneHits = GetEdgeHits(Positions);

            // Two hits form the segment unless both are the same point, and three hits go to
            // GetIntersectionWithPlaneInPoints. Zero or one hit falls through to null.
            if (PlaneHits.Count == 2) return GetIntersectionWithPlaneNotInPoints(PlaneHits);
            if (PlaneHits.Count == 3) return GetIntersectionWithPlaneInPoints(PlaneHits);

            return null;
        }

        private static List<Vector3> GetEdgeHits(List<TriangleIntersection> intersection)
        {
            return intersection.Where(p => p.Kind == IntersectionKind.Hit)
                                  .Select(p => p.Point)
                                  .ToList();
        }

        private static List<LineSegment> GetIntersectionWithPlane(List<TriangleIntersection> intersection)
        {
            return intersection.Where(p => p.Kind == IntersectionKind.Coincident)
                                  .Select(p => p.Edge)
                                  .ToList();
        }

        /// <summary>
        /// True, if the triangle intersects the plane
        /// </summary>
        private bool DoesCutPlane(Plane plane)
        {
            // Tests all three edges, so the triangle counts as cut when any one of them straddles
            // the plane.
            return ClipExtensions.Straddles(plane, _Points[0], _Points[1]) || ClipExtensions.Straddles(plane, _Points[1], _Points[2]) || ClipExtensions.Straddles(plane, _Points[0], _Points[2]);
        }

        private List<TriangleIntersection> ComputeIntersections(Plane plane, IList<LineSegment> segments)
        {
            List<TriangleIntersection> Positions = new List<TriangleIntersection>();

            for (int i = 0; i < 3; i++)
            {
                // Intersect reports the kind of contact through the out parameter. The point is
                // stored for every edge but read only for Hit entries.
                Vector3 hit = ClipExtensions.Intersect(segments[i], plane, out IntersectionKind kind);
                Positions.Add(new TriangleIntersection(kind, hit, segments[i]));
            }

            return Positions;
        }

        private LineSegment GetIntersectionWithPlaneNotInPoints(IList<Vector3> planeHits)
        {
            // Two hits with equal X, Y and Z are treated as one point, so a cut through a single
            // point yields null.
            if (planeHits[0].X == planeHits[1].X)
            {
                if (planeHits[0].Y == planeHits[1].Y && planeHits[0].Z == planeHits[1].Z) return null;
            }

            return new LineSegment(planeHits[0], planeHits[1]);
        }

        private LineSegment GetIntersectionWithPlaneInPoints(IList<Vector3> planeHits)
        {
            var a = planeHits[0];
            var b = planeHits[1];
            var c = planeHits[2];

            // Finds the closest pair among the three hits and keeps one point of that pair plus
            // the third point. With a and b both at (0,0,0) and c at (1,0,0), ab is 0, the first
            // test holds and the segment runs from b to c. Ties go to the earlier test.
            var ab = (a - b).SqrMagnitude;
            var bc = (b - c).SqrMagnitude;
            var ac = (c - a).SqrMagnitude;

            if (ab <= bc && ab <= ac) return new LineSegment(b, c);
            if (bc <= ac && bc <= ab) return new LineSegment(c, a);

            return new LineSegment(a, b);
        }

        /// <inheritdoc />
        public Identifier Id => _Id;

        /// <inheritdoc />
        public string Label => TriangleMeta.TypeName;

        /// <inheritdoc />
        public SchemaVersion Metadata => TriangleMeta.Descriptor;

        /// <inheritdoc />
        public void Push(DataWriter reader, PropertyName name, IReadContext context)
        {
            // Copies at most three points from the stored array. If fewer are stored, the
            // remaining corners keep their values, and no Changed is raised.
            ListSerializer.ReadVector3Array(reader, name + "Triangle", out Vector3[] read); System.Array.Copy(read, _Points, System.Math.Min(read.Length, 3));
        }

        /// <inheritdoc />
        public void Read(DataWriter writer, PropertyName name, DataReader context)
        {
            // Writes all three corners under the name plus "Triangle", the key that Push reads.
            ListSerializer.WriteQuaternionList(writer, name + "Triangle", _Points);
        }

        private static IPersistable CreateTriangle()
        {
            return new Triangle2();
        }

        internal static void RegisterType()
        {
            ObjectRegistry.RegisterCreator(TriangleMeta.TypeName, TriangleMeta.Descriptor, CreateTriangle);
        }

        private LineSegment CreateSegment(int index)
        {
            // The modulo wraps index 2 to 0, which closes the triangle with the edge from corner 2
            // back to corner 0.
            return new LineSegment(_Points[index], _Points[(index + 1) % 3]);
        }

        /// <summary>
        /// The result of ComputeIntersections for one edge: the contact kind, the point found and
        /// the edge it came from.
        /// </summary>
        private class TriangleIntersection
        {
            private IntersectionKind _Kind;
            private Vector3 _Point;
            private LineSegment _Edge;

            public TriangleIntersection(IntersectionKind kind, Vector3 point, LineSegment edge)
            {
                Kind = kind;
                Point = point;
                Edge = edge;
            }

            public IntersectionKind Kind
            {
                get => _Kind;
                private set => _Kind = value;
            }

            public Vector3 Point
            {
                get => _Point;
                private set => _Point = value;
            }

            public LineSegment Edge
            {
                get => _Edge;
                set => _Edge = value;
            }
        }

        private static class TriangleMeta
        {
            public const string TypeName = "BRASATRA.Geometry.Triangle";
            public const string ShortName = "Triangle";

            public static SchemaVersion Descriptor => _Version;
            private static readonly SchemaVersion _Version = new SchemaVersion(1, 0);
        }
    }
}
