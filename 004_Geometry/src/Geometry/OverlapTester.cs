/*
 * Tests whether an axis-aligned box and a triangle intersect using separating axes. Overlaps walks
 * the 13 candidate axes from SeparatingAxes and projects the box's eight corners and the
 * triangle's three vertices onto each one. It stops at the first axis where the two projected
 * intervals are disjoint, and reports overlap only if no axis separates them.
 */
using System;
using System.Collections.Generic;
using Core;

namespace Geometry
{
    internal class OverlapTester
    {
        /// <summary>
        /// These world axes are crossed with each triangle edge in SeparatingAxes to form the nine
        /// edge-based candidates.
        /// </summary>
        private static readonly Vector3[] axesToCheck = {
            new Vector3(1, 0, 0),
            new Vector3(0, 1, 0),
            new Vector3(0, 0, 1)
        };

        public bool Overlaps(BoundingBox3D aabb, Triangle triangle)
        {
            foreach (var axis in SeparatingAxes(triangle))
            {
                var spanBB = ProjectOntoAxis(CornersOfBoundingBox(aabb), axis);
                var spanTri = ProjectOntoAxis(triangle.Vertices, axis);

                // One disjoint pair of intervals proves separation, so the remaining axes are
                // skipped.
                if (!spanBB.Overlaps(spanTri))
                {
                    return false;
                }
            }

            return true;
        }

        private class Interval
        {
            private readonly double min;
            private readonly double max;

            public Interval(double min, double max)
            {
                this.max = max;
                this.min = min;
            }

            public bool Overlaps(Interval span2)
            {
                // Touching counts as overlap: for [0,1] and [1,2], both comparisons are false, so
                // the result is true.
                return !(this.max < span2.min || this.min > span2.max);
            }
        }

        private static IEnumerable<Vector3> SeparatingAxes(Triangle triangle)
        {
            yield return new Vector3(1, 0, 0);
            yield return new Vector3(0, 1, 0);
            yield return new Vector3(0, 0, 1);
            yield return triangle.Normal;

            // Edge i runs from vertex i+1 to vertex i, and the modulo wraps the third edge back to
            // vertex 0.
            for (int i = 0; i < 3; ++i)
            {
                var edge = triangle.Vertices[i] - triangle.Vertices[(i + 1) % 3];

                for (int j = 0; j < 3; ++j)
                {
                    yield return edge.Cross(axesToCheck[j]);
                }
            }
        }

        private IEnumerable<Vector3> CornersOfBoundingBox(BoundingBox3D aabb)
        {
            Vector3[] extremes = { aabb.MaxCorner, aabb.MinCorner };

            for (int i = 0; i < 2; ++i)
            {
                for (int j = 0; j < 2; ++j)
                {
                    for (int k = 0; k < 2; ++k)
                    {
                        // Each of i, j and k picks the max or min value for one coordinate, so the
                        // eight combinations give all eight corners.
                        yield return new Vector3(extremes[i].X, extremes[j].Y, extremes[k].Z);
                    }
                }
            }
        }


        /// <summary>
        /// The axis is not normalized, which scales both intervals on an axis alike and leaves the
        /// overlap result unchanged.
        /// </summary>
        private Interval ProjectOntoAxis(IEnumerable<Vector3> points, Vector3 axis)
        {
            double min = double.MaxValue;
            double max = double.MinValue;

            foreach (var p in points)
            {
                var currentProjection= p.Dot(axis);

                min = Math.Min(currentProjection, min);
                max = Math.Max(currentProjection, max);
            }
            return new Interval(min, max);
        }
    }
}
