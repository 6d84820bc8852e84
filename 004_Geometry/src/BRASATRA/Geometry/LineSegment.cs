/*
 * A two-point segment that can be saved and loaded and measured against points and other segments.
 * Both points live in one two-slot array, which WriteFields stores and ReadFields refills under
 * the key prefix plus "Points". The geometric queries build InfiniteLine objects from the two
 * points and express positions as a distance from the start along the unit direction, checked
 * against Length.
 */
using System;
using System.Linq;
using BRASATRA.LoadSave;

namespace BRASATRA.Geometry
{
    public class LineSegment : IGeometryObject, IDescribable, IChangeNotifier, IBoundable
    {
        private Point2D[] points;
        private readonly Identity id = new Identity();

        /// <summary>
        /// Leaves both points at their default value; only the registered factory uses this, with
        /// ReadFields filling the points afterwards.
        /// </summary>
        private LineSegment()
        {
            points = new Point2D[2];
        }

        public LineSegment(Point2D start, Point2D end)
        {
            points = new Point2D[2];
            points[0] = start;
            points[1] = end;
        }

        /// <summary>
        /// Copies the points into a new array; the copy gets its own Identity from the field
        /// initializer.
        /// </summary>
        public LineSegment(LineSegment other)
        {
            points = other.points.ToArray();
        }

        public Point2D Start
        {
            get
            {
                return points[0];
            }
        }

        public Point2D End
        {
            get
            {
                return points[1];
            }
        }

        public Point2D Direction
        {
            get
            {
                return points[1] - points[0];
            }
        }

        public double Length
        {
            get
            {
                return (points[0] - points[1]).Length();
            }
        }

        public double LengthSquared
        {
            get
            {
                return (points[0] - points[1]).LengthSquared;
            }
        }

        public Identity Id
        {
            get
            {
                return id;
            }
        }

        public string TypeName
        {
            get
            {
                return TypeRegistration.TypeName;
            }
        }

        public TypeDescriptor TypeInfo
        {
            get
            {
                return TypeRegistration.TypeInfo;
            }
        }

        public void ReadFields(IPropertyStore store, KeyPrefix prefix, ReadOptions options)
        {
            PersistenceWriter.Persist(store, prefix + TypeRegistration.PointsFieldName, ref points);
        }

        public void WriteFields(IPropertyStore store, KeyPrefix prefix, WriteOptions options)
        {
            PersistenceWriter.Persist(store, prefix + TypeRegistration.PointsFieldName, points);
        }

        /// <summary>
        /// Projects the point onto the segment's line. If the foot lies between the ends (parameter
        /// 0 to Length inclusive), the perpendicular distance is returned, otherwise the distance
        /// to the nearer end. Example: (0,0)-(4,0) and point (6,3) give parameter 6, past the end,
        /// so the result is the distance to (4,0), √13.
        /// </summary>
        public double DistanceTo(Point2D point)
        {
            InfiniteLine line = new InfiniteLine(points[0], points[1]);
            Point2D projection = line.ProjectPoint(point);
            double parameter = ProjectParameter(projection);
            if (parameter >= 0d && parameter <= Length)
            {
                return (point - projection).Length();
            }
            return Math.Min((point - points[0]).Length(), (point - points[1]).Length());
        }

        /// <summary>
        /// Returns the centred part of the segment that is the given fraction of its length,
        /// trimming (1 − fraction)/2 from each end. Example: fraction 0.5 on (0,0)-(4,0) gives
        /// margin 0.25 and the segment (1,0)-(3,0).
        /// </summary>
        public LineSegment Subsegment(double fraction)
        {
            Point2D delta = points[1] - points[0];
            double margin = (1d - fraction) / 2d;
            Point2D startOffset = delta * margin;
            Point2D endOffset = delta * (1d - margin);
            return new LineSegment(points[0] + startOffset, points[0] + endOffset);
        }

        /// <summary>
        /// Intersects the two infinite lines, then requires the point to lie within both segments
        /// with the ends included, so touching at an endpoint counts; parallel lines give false.
        /// When the lines meet outside a segment, intersection has already been overwritten even
        /// though false is returned.
        /// </summary>
        public bool TryIntersect(LineSegment other, ref Point2D intersection)
        {
            InfiniteLine ownLine = new InfiniteLine(points[0], points[1]);
            InfiniteLine otherLine = new InfiniteLine(other.points[0], other.points[1]);
            if (!ownLine.TryIntersect(otherLine, ref intersection))
            {
                return false;
            }
            double parameter = ProjectParameter(intersection);
            if (parameter < 0d || parameter > Length)
            {
                return false;
            }
            parameter = other.ProjectParameter(intersection);
            if (parameter < 0d || parameter > other.Length)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Signed distance from the start to the foot of the point on the line, in length units
        /// because the direction is normalised: for (0,0)-(4,0), point (1,5) gives 1 and (-2,0)
        /// gives -2.
        /// </summary>
        public double ProjectParameter(Point2D point)
        {
            return (points[1] - points[0]).Normalized() * (point - points[0]);
        }

        private static IGeometryObject CreateInstance()
        {
            return new LineSegment();
        }

        internal static void RegisterType()
        {
            TypeRegistry.Register(TypeRegistration.TypeName, TypeRegistration.TypeInfo, new FactoryMethod(CreateInstance));
        }

        private static class TypeRegistration
        {
            public const string TypeName = "BRASATRA.Geometry.LineSegment2D";
            public const string PointsFieldName = "Points";

            public static TypeDescriptor TypeInfo
            {
                get
                {
                    return typeInfo;
                }
            }

            private static readonly TypeDescriptor typeInfo = new TypeDescriptor(1, 0);
        }
    }
}
