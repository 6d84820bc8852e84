using System;
using System.Linq;

namespace Geometry
{
    /// <summary>
    /// Holds exactly two points, start then end; the private constructor exists only so the
    /// registry factory can build an empty one before Load fills it.
    /// </summary>
    public class LineSegment2D : s4lo.IPersistable, s4lo.ISaveable, s4lo.IBinaryPersistable, s4lo.IDescribable
    {
        // Fields
        private s4co.Point2D[] points;
        private readonly s4co.Identifier identity = new s4co.Identifier();

        // Constructors
        private LineSegment2D()
        {
            this.points = new s4co.Point2D[2];
        }

        public LineSegment2D(s4co.Point2D start, s4co.Point2D end)
        {
            this.points = new s4co.Point2D[2];
            this.points[0] = start;
            this.points[1] = end;
        }

        public LineSegment2D(LineSegment2D other)
        {
            // Copies the array so the two segments never share point storage.
            this.points = other.points.ToArray<s4co.Point2D>();
        }

        // Properties
        public s4co.Point2D Start => points[0];
        public s4co.Point2D End => points[1];
        public s4co.Point2D Direction => (points[1] - points[0]);

        public double Length => (points[0] - points[1]).Length();
        /// <summary>
        /// Measured from end toward start, the opposite of Direction.
        /// </summary>
        public double Angle => (points[0] - points[1]).Angle;

        public s4co.Identifier Identity => identity;
        public string TypeName => Metadata.TypeNameKey;
        public s4lo.SchemaVersion Descriptor => Metadata.TypeDescriptor;

        // Methods
        public void Load(s4lo.DataWriter data, s4lo.PropertyName name, s4lo.IReadContext context)
        {
            s4lo.ListSerializer.Transfer(data, name + "Points", ref this.points);
        }

        public void Save(s4lo.DataWriter writer, s4lo.PropertyName name, s4lo.DataReader reader)
        {
            s4lo.ListSerializer.Transfer(writer, name + "Points", this.points);
        }

        public double DistanceTo(s4co.Point2D point)
        {
            var line = new InfiniteLine(points[0], points[1]);
            var projected = line.Project(point);
            // Distance along the segment from Start; values from 0 to Length lie between the
            // endpoints, otherwise the nearer endpoint is the closest point.
            double parameter = ProjectParameter(projected);
            if (parameter >= 0 && parameter <= Length) return (point - projected).Length();
            else return Math.Min((point - points[0]).Length(), (point - points[1]).Length());
        }

        public LineSegment2D CenteredPortion(double fraction)
        {
            var direction = points[1] - points[0];
            // Trims an equal margin from both ends. Example: fraction 0.5 gives margin 0.25, so
            // the result spans 25% to 75% of the original.
            double margin = (1 - fraction) / 2;
            var startOffset = direction * margin;
            var endOffset = direction * (1 - margin);
            return new LineSegment2D(points[0] + startOffset, points[0] + endOffset);
        }

        //求两线段的交点，需保证交点在段内
        //若交点在线段所在的直线内则不能判断
        public bool Intersect(LineSegment2D other, ref s4co.Point2D intersection)
        {
            InfiniteLine thisLine = new InfiniteLine(points[0], points[1]);
            InfiniteLine otherLine = new InfiniteLine(other.points[0], other.points[1]);
            // Parallel segments are rejected here, even when they overlap.
            if (!thisLine.TryIntersect(otherLine, ref intersection)) return false;
            double parameter = ProjectParameter(intersection);
            // The point must fall within both segments; otherwise false is returned, though
            // intersection already holds the line crossing point.
            if (parameter < 0 || parameter > Length) return false;
            parameter = other.ProjectParameter(intersection);
            if (parameter < 0 || parameter > other.Length) return false;
            return true;
        }

        public double ProjectParameter(s4co.Point2D point)
        {
            // Unit direction dotted with the offset from Start, so the result is in length units
            // rather than a 0..1 fraction.
            var parameter = (points[1] - points[0]).Normalize() * (point - points[0]);
            return parameter;
        }

        private static s4lo.IPersistable Create()
        {
            return new LineSegment2D();
        }

        internal static void RegisterType()
        {
            s4lo.ObjectRegistry.Register(Metadata.TypeNameKey, Metadata.TypeDescriptor, new s4lo.ObjectFactory(Create));
        }

        private static class Metadata
        {
            // Constants
            public const string TypeNameKey = "BRASATRA.Geometry.LineSegment2D";
            public const string PointsKey = "Points";

            // Properties
            public static s4lo.SchemaVersion TypeDescriptor => descriptor;

            // Fields
            private static readonly s4lo.SchemaVersion descriptor = new s4lo.SchemaVersion(1, 0);
        }
    }
}
