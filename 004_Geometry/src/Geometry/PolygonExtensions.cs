// ReSharper disable CompareOfFloatsByEqualityOperator

namespace Geometry
{
    using System;
    using System.Collections.Generic;
    using Math = System.Math;

    /// <summary>
    /// Point inclusion and bounds helpers for planar polygons.
    /// </summary>
    public static class PolygonExtensions
    {
        /// <summary>
        /// <para>
        /// Tests whether the given point on the same plane as the polygon lies inside the polygon. Borders count as
        /// inside.
        /// </para>
        /// <para>
        /// See <a href="http://geomalgorithms.com/a03-_inclusion.html">Point in polygon from geomalgorithms.com</a>
        /// for the algorithm.
        /// </para>
        /// </summary>
        /// <param name="@this">The polygon</param>
        /// <param name="point">The test point</param>
        /// <returns><see langword="true" /> iff point lies in or on the polygon</returns>
        public static bool Contains(this Polygon @this, Point2D point)
        {
            // An empty polygon contains nothing; ClosedPoints would also fail on it.
            if (@this.PointCount == 0)
            {
                return false;
            }

            List<Point2D> closedPoints = ClosedPoints(@this);
            int wnum = 0;

            // Walks each edge once, including the closing edge from the last point back to the
            // first.
            for (int i = 0; i < closedPoints.Count - 1; i++)
            {
                switch (Classify(point, closedPoints[i], closedPoints[i + 1]))
                {
                    case EdgeSide.Miss:
                        break;
                    case EdgeSide.Crossing:
                        ++wnum;
                        break;
                    // A point on any edge counts as inside right away.
                    case EdgeSide.OnEdge:
                        return true;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // Odd crossing count means inside, so this is a parity test rather than a signed
            // winding number.
            return !(wnum % 2 == 0);
        }

        /// <summary>
        /// Computes the axis-aligned bounding box of the polygon.
        /// </summary>
        /// <param name="this">The polygon</param>
        /// <returns>Bounding box of the polygon</returns>
        public static Rectangle GetBounds(this Polygon @this)
        {
            // Starting at the extremes lets the first point set all four values; an empty polygon
            // yields an inverted rectangle.
            double minX = Double.MaxValue;
            double minY = Double.MaxValue;
            double maxX = Double.MinValue;
            double maxY = Double.MinValue;

            for (int i = 0; i < @this.PointCount; ++i)
            {
                minX = Math.Min(minX, @this[i].X);
                minY = Math.Min(minY, @this[i].Y);
                maxX = Math.Max(maxX, @this[i].X);
                maxY = Math.Max(maxY, @this[i].Y);
            }

            return new Rectangle(new Point2D(minX, minY), new Point2D(maxX, maxY));
        }

        /// <summary>
        /// Returns each edge of @this as an iterator
        /// </summary>
        /// <param name="this"><see langword="this" /></param>
        /// <returns>An enumeration of the edges</returns>
        public static IEnumerable<LineSegment2D> Edges(this Polygon @this)
        {
            for (int i = 0; i < @this.PointCount; ++i)
            {
                // Modulo wraps the last edge back to the first point.
                yield return new LineSegment2D(@this[i], @this[(i + 1) % @this.PointCount]);
            }
        }

        static List<Point2D> ClosedPoints(Polygon @this)
        {
            List<Point2D> ret = new List<Point2D>();
            for (int i = 0; i < @this.PointCount; i++)
            {
                ret.Add(@this[i]);
            }

            // Repeats the first point so consecutive pairs cover the closing edge; needs at least
            // one point.
            ret.Add(ret[0]);
            return ret;
        }

        enum EdgeSide
        {
            Crossing = 0,
            Miss = 1,
            OnEdge = 2,
        }

        static EdgeSide Classify(Point2D point, Point2D v1, Point2D v2)
        {
            // Horizontal edge at the point's height: only an on-edge test applies, as it cannot be
            // crossed.
            if (AlmostEqual(v1.Y, v2.Y) && AlmostEqual(v2.Y, point.Y))
            {
                if (v1.X <= point.X && point.X <= v2.X || v2.X <= point.X && point.X <= v1.X)
                {
                    return EdgeSide.OnEdge;
                }

                return EdgeSide.Miss;
            }

            if (AlmostEqual(point.Y, v1.Y) && AlmostEqual(point.X, v1.X))
            {
                return EdgeSide.OnEdge;
            }

            // Orders the ends so v1 is the lower one before the crossing test.
            if (v1.Y > v2.Y)
            {
                return ClassifyCrossing(point, v2, v1);
            }

            return ClassifyCrossing(point, v1, v2);
        }

        static EdgeSide ClassifyCrossing(Point2D point, Point2D v1, Point2D v2)
        {
            // Half-open range in Y, so a vertex shared by two edges is counted only once.
            if (point.Y <= v1.Y || point.Y > v2.Y)
            {
                return EdgeSide.Miss;
            }

            // Sign tells on which side of the edge the point lies; zero means collinear and so on
            // the edge.
            double crossProduct = (v1.X - point.X) * (v2.Y - point.Y) -
                                  (v1.Y - point.Y) * (v2.X - point.X);

            if (crossProduct > 0)
            {
                return EdgeSide.Crossing;
            }

            if (crossProduct < 0)
            {
                return EdgeSide.Miss;
            }

            return EdgeSide.OnEdge;
        }

        /// <summary>
        /// Double.Epsilon is the smallest positive double, so this is true only for exactly equal
        /// values.
        /// </summary>
        internal static bool AlmostEqual(double a, double b)
        {
            return Math.Abs(a - b) < Double.Epsilon;
        }
    }
}
