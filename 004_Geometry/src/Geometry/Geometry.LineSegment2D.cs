/*
 * Models a line segment between two points that can be persisted and recreated by type key.
 * RegisterType, called from the bootstrap, adds a factory that builds an empty two-slot segment;
 * Push then fills its points from the "Points" property, and Read writes that property back. The
 * geometric queries build an InfiniteLine through the endpoints and use ProjectParameter to decide
 * whether a foot or crossing point lies between the ends.
 */
using System;
using System.Linq;

namespace Geometry
{
    public class LineSegment2D : IPersistable, ISaveable, IBinaryPersistable, IDescribable
    {
        // Fields
        private Point2D[] points;
        private readonly Identifier identity = new Identifier();

        // Constructors
        private LineSegment2D()
        {
            this.points = new Point2D[2];
        }

        public LineSegment2D(Point2D start, Point2D end)
        {
            this.points = new Point2D[2];
            this.points[0] = start;
            this.points[1] = end;
        }

        public LineSegment2D(LineSegment2D other)
        {
            // ToArray gives the new segment its own endpoint array instead of sharing the one held
            // by other.
            this.points = other.points.ToArray<Point2D>();
        }

        // Properties
        public Point2D Start => points[0];
        public Point2D End => points[1];
        public Point2D Direction => (points[1] - points[0]);

        public double Length => (points[0] - points[1]).Magnitude();
        public double LengthSquared => (points[0] - points[1]).SqrMagnitude;
        /// <summary>
        /// Measured against the end-to-start vector, not against Direction.
        /// </summary>
        public double Angle => Point2D.Angle(new Point2D(1, 0), points[0] - points[1]);

        public Identifier Id => identity;
        public string Label => Metadata.TypeNameKey;
        SchemaVersion ISaveable.Metadata => Metadata.TypeDescriptor;

        // Methods
        public void Push(DataWriter data, PropertyName name, IReadContext context)
        {
            // Replaces the points array with the values stored under the given name followed by
            // "Points".
            ListSerializer.ReadVector2Array(data, name + "Points", out this.points);
        }

        public void Read(DataWriter writer, PropertyName name, DataReader reader)
        {
            ListSerializer.WriteVector2Array(writer, name + "Points", this.points);
        }

        public double DistanceTo(Point2D point)
        {
            var line = new InfiniteLine(points[0], points[1]);
            var projected = line.Project(point);
            // A parameter between 0 and Length means the foot lies on the segment; e.g. segment
            // (0,0)-(4,0) and point (2,3) give foot (2,0), parameter 2 and distance 3. Otherwise
            // the nearer endpoint's distance is used.
            double parameter = ProjectParameter(projected);
            if (parameter >= 0 && parameter <= Length) return (point - projected).Magnitude();
            else return Math.Min((point - points[0]).Magnitude(), (point - points[1]).Magnitude());
        }

        public LineSegment2D CenteredPortion(double fraction)
        {
            var direction = points[1] - points[0];
            // margin is the share trimmed from each end; fraction 0.5 gives margin 0.25, so
            // (0,0)-(4,0) becomes (1,0)-(3,0).
            double margin = (1 - fraction) / 2;
            var startOffset = direction * margin;
            var endOffset = direction * (1 - margin);
            return new LineSegment2D(points[0] + startOffset, points[0] + endOffset);
        }

        //求两线段的交点，需保证交点在段内
        //若交点在线段所在的直线内则不能判断
        public bool Intersect(LineSegment2D other, ref Point2D intersection)
        {
            InfiniteLine thisLine = new InfiniteLine(points[0], points[1]);
            InfiniteLine otherLine = new InfiniteLine(other.points[0], other.points[1]);
            // Parallel lines fail here even when they overlap. If the lines do cross but a range
            // check below fails, intersection still holds the crossing point of the two lines.
            if (!thisLine.TryIntersect(otherLine, ref intersection)) return false;
            double parameter = ProjectParameter(intersection);
            if (parameter < 0 || parameter > Length) return false;
            parameter = other.ProjectParameter(intersection);
            if (parameter < 0 || parameter > other.Length) return false;
            return true;
        }

        public double ProjectParameter(Point2D point)
        {
            // The dot product with the unit direction gives the signed distance of the point's
            // projection from the start; negative values lie before the start.
            var parameter = (points[1] - points[0]).Normalized() * (point - points[0]);
            return parameter;
        }

        private static IPersistable Create()
        {
            return new LineSegment2D();
        }

        internal static void RegisterType()
        {
            // Lets the registry build an empty segment for this key and schema 1.0.
            ObjectRegistry.RegisterCreator(Metadata.TypeNameKey, Metadata.TypeDescriptor, new ObjectFactory(Create));
        }

        private static class Metadata
        {
            // Constants
            public const string TypeNameKey = "BRASATRA.Geometry.LineSegment2D";
            public const string PointsKey = "Points";

            // Properties
            public static SchemaVersion TypeDescriptor => descriptor;

            // Fields
            private static readonly SchemaVersion descriptor = new SchemaVersion(1, 0);
        }
    }
}
