/*
 * Intersects 3D line segments with planes, tests whether two points straddle a plane, and carries
 * planes through a coordinate node's forward or reverse mapping. Signed distances Normal·p −
 * Distance drive every test. The out-parameter overload reports an IntersectionKind; the nullable
 * overloads wrap it and keep only hits, and the plane-first overloads just swap their arguments.
 */
namespace Geometry
{
    public static class ClipExtensions
    {
        public static Vector3 Intersect(this LineSegment segment, Plane plane, out IntersectionKind kind)
        {
            double startDistance = plane.Normal.Dot(segment.Start) - plane.Distance;
            double endDistance = plane.Normal.Dot(segment.End) - plane.Distance;

            // Zero distance at both ends means the segment lies in the plane, so no single point
            // is returned.
            if (startDistance == 0 && endDistance == 0)
            {
                kind = IntersectionKind.Coincident;
                return Vector3.Zero();
            }

            // Equal nonzero distances mean the segment runs parallel to and off the plane; this
            // also keeps the division below from dividing by zero.
            if (startDistance == endDistance)
            {
                kind = IntersectionKind.None;
                return Vector3.Zero();
            }

            // t is where the signed distance falls to zero: start 2 and end −2 give t 0.5, the
            // midpoint.
            double t = startDistance / (startDistance - endDistance);

            // A t outside [0,1] means the crossing lies on the line beyond the segment's ends.
            if (t >= 0 && t <= 1)
            {
                kind = IntersectionKind.Hit;
                return segment.PointAt(t);
            }

            kind = IntersectionKind.None;
            return Vector3.Zero();
        }

        public static bool Straddles(this Plane plane, Vector3 first, Vector3 second)
        {
            double firstDistance = plane.Normal.Dot(first) - plane.Distance;
            double secondDistance = plane.Normal.Dot(second) - plane.Distance;
            // A product at most zero means the points are on opposite sides or at least one is on
            // the plane.
            return firstDistance * secondDistance <= 0;
        }

        /// <inheritdoc cref="Intersect(LineSegment,Plane,out IntersectionKind)" />
        public static Vector3 Intersect(this Plane plane, LineSegment segment, out IntersectionKind kind)
        {
            return segment.Intersect(plane, out kind);
        }

        public static Vector3? Intersect(this LineSegment segment, Plane plane)
        {
            IntersectionKind kind;
            Vector3 point = segment.Intersect(plane, out kind);
            if (kind == IntersectionKind.Hit)
            {
                return point;
            }

            return null;
        }

        /// <inheritdoc cref="Intersect(LineSegment,Plane)" />
        public static Vector3? Intersect(this Plane plane, LineSegment segment)
        {
            return segment.Intersect(plane);
        }
    }

    public static class IntervalExtensions
    {
        /// <summary>
        /// Maps the normal as a direction by subtracting the mapped origin from the mapped normal
        /// tip, and maps the point Normal·Distance; the new distance is that point's product with
        /// the new, unnormalized normal.
        /// </summary>
        public static Plane ForwardExtremum(this ICoordinateNode node, Plane plane)
        {
            Vector3 origin = node.Forward(Vector3.Zero());
            Vector3 normalEnd = node.Forward(plane.Normal);
            Vector3 planePoint = node.Forward(plane.Normal * plane.Distance);

            Vector3 normal = normalEnd - origin;
            double distance = planePoint * normal;

            // Flipping both signs describes the same plane while making the distance non-negative.
            if (distance < 0)
            {
                distance = -distance;
                normal *= -1d;
            }

            return new Plane(normal, distance);
        }

        /// <summary>
        /// Works as ForwardExtremum does, using the node's Reverse mapping.
        /// </summary>
        public static Plane ReverseExtremum(this ICoordinateNode node, Plane plane)
        {
            Vector3 origin = node.Reverse(Vector3.Zero());
            Vector3 normalEnd = node.Reverse(plane.Normal);
            Vector3 planePoint = node.Reverse(plane.Normal * plane.Distance);

            Vector3 normal = normalEnd - origin;
            double distance = planePoint * normal;

            if (distance < 0)
            {
                distance = -distance;
                normal *= -1d;
            }

            return new Plane(normal, distance);
        }
    }
}
