// Stand-in for LibTessDotNet (LibTessDotNet.Double), which no package registry serves here.
// Only the members 004_Geometry calls: Tess (NoEmptyPolygons, AddContour, Tessellate, Vertices,
// Elements, ElementCount), ContourVertex.Position, Vec3.X/Y, WindingRule.EvenOdd, ElementType.Polygons.
// It really triangulates: contours that do not cross each other are nested by containment, the
// even-odd rule makes every contour at odd depth a hole of its parent, each hole is bridged into its
// outline, and the joined outline is cut into triangles by ear clipping. Vertices are the input
// contour vertices in the order they were added; Elements holds three indices per triangle.
using System;
using System.Collections.Generic;

namespace LibTessDotNet.Double
{
    public struct Vec3
    {
        public double X, Y, Z;
    }

    public struct ContourVertex
    {
        public Vec3 Position;
        public object Data;
    }

    public enum WindingRule
    {
        EvenOdd,
        NonZero,
        Positive,
        Negative,
        AbsGeqTwo
    }

    public enum ElementType
    {
        Polygons,
        ConnectedPolygons,
        BoundaryContours
    }

    public class Tess
    {
        private readonly List<int[]> contours = new List<int[]>();
        private readonly List<ContourVertex> vertices = new List<ContourVertex>();

        public bool NoEmptyPolygons { get; set; }

        public ContourVertex[] Vertices { get; private set; } = new ContourVertex[0];

        public int[] Elements { get; private set; } = new int[0];

        public int ElementCount { get; private set; }

        public void AddContour(ContourVertex[] vertices)
        {
            var indices = new List<int>();
            foreach (var vertex in vertices)
            {
                // Repeated neighbours (and a closing copy of the first point) add nothing to the outline.
                if (indices.Count > 0 && Same(this.vertices[indices[indices.Count - 1]], vertex))
                    continue;
                indices.Add(this.vertices.Count);
                this.vertices.Add(vertex);
            }
            if (indices.Count > 1 && Same(this.vertices[indices[0]], this.vertices[indices[indices.Count - 1]]))
                indices.RemoveAt(indices.Count - 1);
            if (indices.Count >= 3)
                contours.Add(indices.ToArray());
        }

        public void Tessellate(WindingRule windingRule, ElementType elementType, int polySize)
        {
            if (windingRule != WindingRule.EvenOdd || elementType != ElementType.Polygons || polySize != 3)
                throw new NotSupportedException("Only even-odd triangles are supported.");

            var depth = new int[contours.Count];
            var parent = new int[contours.Count];
            for (int i = 0; i < contours.Count; i++)
            {
                parent[i] = -1;
                for (int j = 0; j < contours.Count; j++)
                {
                    if (i == j || !Inside(vertices[contours[i][0]], contours[j]))
                        continue;
                    depth[i]++;
                    // The immediate parent is the smallest containing contour.
                    if (parent[i] < 0 || Math.Abs(Area(contours[j])) < Math.Abs(Area(contours[parent[i]])))
                        parent[i] = j;
                }
            }

            var triangles = new List<int>();
            for (int i = 0; i < contours.Count; i++)
            {
                if (depth[i] % 2 != 0)
                    continue;
                var ring = new List<int>(Oriented(contours[i], true));
                var holes = new List<int[]>();
                for (int j = 0; j < contours.Count; j++)
                    if (parent[j] == i && depth[j] % 2 != 0)
                        holes.Add(Oriented(contours[j], false));
                // The hole reaching furthest right is bridged first, so later bridges never cross earlier ones.
                holes.Sort((a, b) => MaxX(b).CompareTo(MaxX(a)));
                foreach (var hole in holes)
                    Bridge(ring, hole);
                Clip(ring, triangles);
            }

            Vertices = vertices.ToArray();
            Elements = triangles.ToArray();
            ElementCount = triangles.Count / 3;
        }

        private static bool Same(ContourVertex a, ContourVertex b)
        {
            return a.Position.X == b.Position.X && a.Position.Y == b.Position.Y;
        }

        private double X(int index) { return vertices[index].Position.X; }

        private double Y(int index) { return vertices[index].Position.Y; }

        private double Area(IList<int> ring)
        {
            double area = 0;
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
                area += (X(ring[j]) - X(ring[i])) * (Y(ring[j]) + Y(ring[i]));
            return area / 2;
        }

        private int[] Oriented(int[] ring, bool counterClockwise)
        {
            var copy = (int[])ring.Clone();
            // Area above is positive for counter-clockwise rings.
            if ((Area(copy) > 0) != counterClockwise)
                Array.Reverse(copy);
            return copy;
        }

        private double MaxX(int[] ring)
        {
            double max = double.MinValue;
            foreach (var index in ring)
                max = Math.Max(max, X(index));
            return max;
        }

        private bool Inside(ContourVertex point, IList<int> ring)
        {
            bool inside = false;
            double px = point.Position.X, py = point.Position.Y;
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
            {
                double xi = X(ring[i]), yi = Y(ring[i]), xj = X(ring[j]), yj = Y(ring[j]);
                if ((yi > py) != (yj > py) && px < (xj - xi) * (py - yi) / (yj - yi) + xi)
                    inside = !inside;
            }
            return inside;
        }

        private double Cross(int o, int a, int b)
        {
            return (X(a) - X(o)) * (Y(b) - Y(o)) - (Y(a) - Y(o)) * (X(b) - X(o));
        }

        private bool Crosses(int a, int b, int c, int d)
        {
            double d1 = Cross(a, b, c), d2 = Cross(a, b, d), d3 = Cross(c, d, a), d4 = Cross(c, d, b);
            return ((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0));
        }

        private void Bridge(List<int> ring, int[] hole)
        {
            int start = 0;
            for (int i = 1; i < hole.Length; i++)
                if (X(hole[i]) > X(hole[start]))
                    start = i;
            int from = hole[start];

            // The nearest outline vertex that the hole vertex sees without crossing an edge.
            int best = -1;
            double bestDistance = double.MaxValue;
            for (int i = 0; i < ring.Count; i++)
            {
                double dx = X(ring[i]) - X(from), dy = Y(ring[i]) - Y(from);
                double distance = dx * dx + dy * dy;
                if (distance >= bestDistance || !Visible(ring, hole, from, ring[i]))
                    continue;
                best = i;
                bestDistance = distance;
            }
            if (best < 0)
                best = 0;

            // Out along the bridge, once round the hole, and back to the outline vertex.
            var joined = new List<int>();
            for (int k = 0; k <= hole.Length; k++)
                joined.Add(hole[(start + k) % hole.Length]);
            joined.Add(ring[best]);
            ring.InsertRange(best + 1, joined);
        }

        private bool Visible(List<int> ring, int[] hole, int from, int to)
        {
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
                if (Crosses(from, to, ring[j], ring[i]))
                    return false;
            for (int i = 0, j = hole.Length - 1; i < hole.Length; j = i++)
                if (Crosses(from, to, hole[j], hole[i]))
                    return false;
            return true;
        }

        private void Clip(List<int> ring, List<int> triangles)
        {
            int guard = ring.Count * ring.Count + 10;
            int i = 0;
            while (ring.Count > 3 && guard-- > 0)
            {
                int count = ring.Count;
                int a = ring[(i + count - 1) % count], b = ring[i % count], c = ring[(i + 1) % count];
                if (IsEar(ring, a, b, c))
                {
                    Emit(triangles, a, b, c);
                    ring.RemoveAt(i % count);
                    i = Math.Max(0, i - 1);
                    continue;
                }
                i = (i + 1) % count;
            }
            if (ring.Count == 3)
                Emit(triangles, ring[0], ring[1], ring[2]);
            else
                // Degenerate rest (only collinear points left): cut it as a fan.
                for (int k = 1; k + 1 < ring.Count; k++)
                    Emit(triangles, ring[0], ring[k], ring[k + 1]);
        }

        private bool IsEar(List<int> ring, int a, int b, int c)
        {
            double turn = Cross(a, b, c);
            if (turn < 0)
                return false;
            if (turn == 0)
                // A straight corner is removed as an empty triangle.
                return true;
            foreach (var p in ring)
            {
                if (SameSpot(p, a) || SameSpot(p, b) || SameSpot(p, c))
                    continue;
                if (Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0)
                    return false;
            }
            return true;
        }

        private bool SameSpot(int p, int q)
        {
            return X(p) == X(q) && Y(p) == Y(q);
        }

        private void Emit(List<int> triangles, int a, int b, int c)
        {
            if (NoEmptyPolygons && Cross(a, b, c) == 0)
                return;
            triangles.Add(a);
            triangles.Add(b);
            triangles.Add(c);
        }
    }
}
