/*
 * Turns loose segments into polygons by building a graph whose vertices snap together within
 * tolerance and whose edges are split wherever segments cross or a vertex lies on them. Duplicate
 * edges and chains of vertices with one edge are pruned, then the largest closed outline is
 * traced, emitted and deleted, and the rest pruned again until too little is left. Vertex and Edge
 * reference each other, each edge holding its two ends and each vertex the set of its edges, so
 * every change must update both sides and the builder's own vertex and edge sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATRA.Geometry.Meshing
{
    public class PlanarRegionBuilder : IPolygonSet
    {
        public bool IsEmpty
        {
            get;
            private set;
        }
        public IEnumerable<Polygon> GetPolygons()
        {
            return this.polygons;
        }
        /// <summary>
        /// Used when fewer than three vertices survive pruning: each input segment, even one too
        /// short to become an edge, turns into a closed start–end–start polygon with no area.
        /// </summary>
        private static List<Polygon> CreateFallbackPolygons(IEnumerable<LineSegment> segments)
        {
            List<Polygon> result = new List<Polygon>();
            foreach (var segment in segments)
            {
                result.Add(new Polygon(new Point2D[] { segment.Start, segment.End, segment.Start }));
            }
            return result;
        }
        private int NextRandom(int maxValue)
        {
            this.IsEmpty = false;
            return this.random.Next(maxValue);
        }
        private void MergeCloseVertices(double tolerance)
        {
            var replacements = this.FindCloseVertices(tolerance);
            this.MergeVertices(replacements);
        }
        /// <summary>
        /// An edge that already joins a vertex to its replacement would become a loop, which
        /// ReplaceVertex rejects by throwing, so it is detached and removed instead. No replacement
        /// is ever itself a key, so one pass leaves no edge on a removed vertex.
        /// </summary>
        private void MergeVertices(Dictionary<Vertex, Vertex> replacements)
        {
            foreach (var pair in replacements)
            {
                foreach (var edge in new List<Edge>(pair.Key.Edges))
                {
                    if (edge.Vertices.Contains(pair.Value))
                    {
                        edge.Detach();
                        this.edges.Remove(edge);
                        continue;
                    }
                    edge.ReplaceVertex(pair.Key, pair.Value);
                }
                this.vertices.Remove(pair.Key);
            }
        }
        /// <summary>
        /// Greedy scan in set order: each vertex not yet absorbed claims every later unabsorbed
        /// vertex closer than tolerance. With tolerance 0.1 and A(0,0), B(0.05,0), C(0.09,0) in
        /// that order, B and C both map to A. Squared distances are compared strictly, so a gap of
        /// exactly tolerance survives.
        /// </summary>
        private Dictionary<Vertex, Vertex> FindCloseVertices(double tolerance)
        {
            var replacements = new Dictionary<Vertex, Vertex>();
            var candidates = new List<Vertex>(this.vertices);
            double limit = tolerance * tolerance;
            for (int first = 0; first < candidates.Count - 1; first++)
            {
                if (!replacements.ContainsKey(candidates[first]))
                {
                    for (int second = first + 1; second < candidates.Count; second++)
                    {
                        if (!replacements.ContainsKey(candidates[second]))
                        {
                            if ((candidates[first].Position - candidates[second].Position).LengthSquared < limit)
                            {
                                replacements.Add(candidates[second], candidates[first]);
                            }
                        }
                    }
                }
            }
            return replacements;
        }
        /// <summary>
        /// Duplicate edges are gone by the time this runs, so removing the first match is enough;
        /// the break is also needed because Detach changes the set being enumerated.
        /// </summary>
        private void RemoveEdgeBetween(Vertex from, Vertex to)
        {
            foreach (var edge in from.Edges)
            {
                if (edge.OtherVertex(from) == to)
                {
                    edge.Detach();
                    this.edges.Remove(edge);
                    break;
                }
            }
        }
        /// <summary>
        /// Needs at least three vertices, each with two or more edges. The largest outline becomes
        /// a polygon, its edges are deleted, leftovers are pruned and the next is traced, until
        /// fewer than three vertices or a degenerate outline remain.
        /// </summary>
        private IEnumerable<Polygon> ExtractPolygons()
        {
            var result = new List<Polygon>();
            var outline = this.FindLargestOutline();
            result.Add(new Polygon(outline.ConvertAll(x => x.Position)));
            bool searching = true;
            while (searching)
            {
                for (int index = 0; index < outline.Count; index++)
                {
                    // The walk lists its start last, so pairing each entry with the next and
                    // wrapping from last to first covers every edge it used.
                    this.RemoveEdgeBetween(outline[index], outline[(index + 1) % outline.Count]);
                }
                this.RemoveDanglingVertices();
                if (this.vertices.Count < 3)
                {
                    break;
                }
                outline = this.FindLargestOutline();
                if (outline.Count < 3)
                {
                    break;
                }
                result.Add(new Polygon(outline.ConvertAll(x => x.Position)));
            }
            return result;
        }
        /// <summary>
        /// Shoelace area about the centroid, scaled by 0.99999999 per vertex so that of two equal
        /// areas the outline with fewer vertices wins; the absolute value ignores winding. Unit
        /// square (0,0),(1,0),(1,1),(0,1): centroid (0.5,0.5), each cross term 0.5, sum 2, halved
        /// to 1, then times 0.99999999^4.
        /// </summary>
        private double ComputeWeightedArea(List<Vertex> outline)
        {
            var center = this.ComputeCentroid(outline);
            double area = 0;
            for (int index = 0; index < outline.Count; index++)
            {
                int next = (index + 1) % outline.Count;
                var current = outline[index].Position - center;
                var following = outline[next].Position - center;
                area += current.X * following.Y - current.Y * following.X;
            }
            return Math.Abs(area * 0.5 * Math.Pow(0.99999999, outline.Count));
        }
        private Point2D ComputeCentroid(IEnumerable<Vertex> outline)
        {
            var sum = Point2D.Zero();
            double count = 0;
            foreach (var vertex in outline)
            {
                count++;
                sum += vertex.Position;
            }
            return sum * (1 / count);
        }
        /// <summary>
        /// Walks from the vertices with largest X, smallest X, largest Y and smallest Y, first
        /// leaving along the edge picked against the outward axis, and keeps the walk with the
        /// greatest weighted area. Ties in a coordinate take the first vertex in set order. A walk
        /// ends on returning to its start, which is therefore its last entry.
        /// </summary>
        private List<Vertex> FindLargestOutline()
        {
            var starts = new List<Vertex>();
            var directions = new List<Point2D>();
            double maxX = this.vertices.Max(x => x.Position.X);
            starts.Add(this.vertices.First(x => x.Position.X == maxX));
            directions.Add(new Point2D(1, 0));
            double minX = this.vertices.Min(x => x.Position.X);
            starts.Add(this.vertices.First(x => x.Position.X == minX));
            directions.Add(new Point2D(-1, 0));
            double maxY = this.vertices.Max(x => x.Position.Y);
            starts.Add(this.vertices.First(x => x.Position.Y == maxY));
            directions.Add(new Point2D(0, 1));
            double minY = this.vertices.Min(x => x.Position.Y);
            starts.Add(this.vertices.First(x => x.Position.Y == minY));
            directions.Add(new Point2D(0, -1));
            var best = new List<Vertex>();
            double bestArea = -1;
            for (int index = 0; index < 4; index++)
            {
                var start = starts[index];
                var direction = directions[index];
                var current = start;
                var edge = start.FirstEdgeTowards(direction);
                // How often this walk has reached each vertex; NextEdgeAround uses the counts to
                // get out of cycles that keep missing the start.
                var visits = new Dictionary<Vertex, int>();
                var outline = new List<Vertex>();
                do
                {
                    current = edge.OtherVertex(current);
                    edge = current.NextEdgeAround(edge, visits);
                    if (visits.ContainsKey(current))
                    {
                        visits[current]++;
                    }
                    else
                    {
                        visits.Add(current, 1);
                    }
                    outline.Add(current);
                }
                while (current != start);
                double area = this.ComputeWeightedArea(outline);
                if (area > bestArea)
                {
                    best = outline;
                    bestArea = area;
                }
            }
            return best;
        }
        /// <summary>
        /// Repeats until a pass removes nothing, because dropping one end of a dangling chain can
        /// leave the next vertex with one edge. A vertex with one edge loses it here; one with none
        /// is just dropped. Vertices leave the set only after the pass, since it is being
        /// enumerated.
        /// </summary>
        private void RemoveDanglingVertices()
        {
            bool done = false;
            while (!done)
            {
                var removed = new List<Vertex>();
                foreach (var vertex in this.vertices)
                {
                    if (vertex.Edges.Count == 0)
                    {
                        removed.Add(vertex);
                    }
                    if (vertex.Edges.Count == 1)
                    {
                        removed.Add(vertex);
                        var edge = vertex.Edges.First();
                        edge.Detach();
                        this.edges.Remove(edge);
                    }
                }
                if (removed.Count == 0)
                {
                    done = true;
                }
                foreach (var vertex in removed)
                {
                    this.vertices.Remove(vertex);
                }
            }
        }
        /// <summary>
        /// Per vertex, keeps the first edge to each neighbour and detaches later ones, so parallel
        /// edges between a pair collapse to one. Detaching waits until after the inner loop because
        /// it changes the set being enumerated.
        /// </summary>
        private void RemoveDuplicateEdges()
        {
            foreach (var vertex in this.vertices)
            {
                HashSet<Vertex> neighbours = new HashSet<Vertex>();
                List<Edge> duplicates = new List<Edge>();
                foreach (var edge in vertex.Edges)
                {
                    if (neighbours.Contains(edge.OtherVertex(vertex)))
                    {
                        duplicates.Add(edge);
                        continue;
                    }
                    neighbours.Add(edge.OtherVertex(vertex));
                }
                foreach (var edge in duplicates)
                {
                    edge.Detach();
                    this.edges.Remove(edge);
                }
            }
        }
        /// <summary>
        /// The first split pass cuts edges where input segments cross or touch. That changes and
        /// adds edges, so the map is rebuilt against every current edge to cut edges at vertices
        /// lying within tolerance of their interior without an exact crossing.
        /// </summary>
        private void BuildGraph(IEnumerable<LineSegment> segments)
        {
            var edgeBySegment = new Dictionary<LineSegment, Edge>();
            var splitPoints = new Dictionary<Edge, List<Vertex>>();
            var addedSegments = new List<LineSegment>();
            this.AddSegments(segments, addedSegments, edgeBySegment, splitPoints);
            this.AddIntersections(addedSegments, splitPoints, edgeBySegment);
            this.SplitEdges(splitPoints);
            splitPoints.Clear();
            this.FindVerticesOnEdges(splitPoints);
            this.SplitEdges(splitPoints);
        }
        /// <summary>
        /// Every edge gets an entry, even an empty one. A vertex splits an edge when it is not an
        /// end, lies closer than tolerance and projects strictly between the ends. Edge
        /// (0,0)-(4,0), tolerance 0.1, vertex (2,0.05): distance 0.05, parameter 2, so the edge
        /// splits there.
        /// </summary>
        private void FindVerticesOnEdges(IDictionary<Edge, List<Vertex>> splitPoints)
        {
            foreach (var edge in this.edges)
            {
                splitPoints.Add(edge, new List<Vertex>());
                foreach (var vertex in this.vertices)
                {
                    if (!edge.Vertices.Contains(vertex))
                    {
                        var segment = edge.ToSegment();
                        if (segment.DistanceTo(vertex.Position) >= this.tolerance)
                        {
                            continue;
                        }
                        var parameter = segment.ProjectParameter(vertex.Position);
                        if (parameter > 0)
                        {
                            if (parameter < segment.Length)
                            {
                                splitPoints[edge].Add(vertex);
                            }
                        }
                    }
                }
            }
        }
        private void SplitEdges(Dictionary<Edge, List<Vertex>> splitPoints)
        {
            foreach (var pair in splitPoints)
            {
                pair.Key.SplitAlong(pair.Value, this.edges);
            }
        }
        /// <summary>
        /// Only segments that get an edge go into addedSegments, so later lookups by segment always
        /// succeed. A segment no longer than half the tolerance is skipped: with tolerance 1,
        /// length 0.5 gives 4 × 0.25 = 1, not above 1. A segment whose ends snap to one vertex
        /// gives no edge. The same segment instance given twice makes Dictionary.Add throw.
        /// </summary>
        private void AddSegments(IEnumerable<LineSegment> segments, ICollection<LineSegment> addedSegments, IDictionary<LineSegment, Edge> edgeBySegment, IDictionary<Edge, List<Vertex>> splitPoints)
        {
            foreach (var segment in segments)
            {
                if (4 * segment.LengthSquared <= this.squaredTolerance)
                {
                    continue;
                }
                var start = this.GetOrAddVertex(segment.Start);
                var end = this.GetOrAddVertex(segment.End);
                if (start != end)
                {
                    var edge = new Edge(start, end);
                    addedSegments.Add(segment);
                    this.edges.Add(edge);
                    edgeBySegment.Add(segment, edge);
                    splitPoints.Add(edge, new List<Vertex>());
                }
            }
        }
        /// <summary>
        /// Tests every pair using the original, unsnapped coordinates. Touching at an end counts;
        /// snapping through GetOrAddVertex then reuses the end vertex, and SplitAlong ignores
        /// points equal to an edge's own ends.
        /// </summary>
        private void AddIntersections(IReadOnlyList<LineSegment> segments, IReadOnlyDictionary<Edge, List<Vertex>> splitPoints, IReadOnlyDictionary<LineSegment, Edge> edgeBySegment)
        {
            for (int first = 0; first < segments.Count - 1; first++)
            {
                for (int second = first + 1; second < segments.Count; second++)
                {
                    Point2D intersection = default(Point2D);
                    if (segments[first].TryIntersect(segments[second], ref intersection))
                    {
                        var vertex = this.GetOrAddVertex(intersection);
                        splitPoints[edgeBySegment[segments[first]]].Add(vertex);
                        splitPoints[edgeBySegment[segments[second]]].Add(vertex);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the first vertex in set order closer than tolerance, or creates one, so a new
        /// vertex is always at least tolerance from every vertex that existed before it.
        /// </summary>
        private Vertex GetOrAddVertex(Point2D position)
        {
            foreach (var vertex in this.vertices)
            {
                if ((position - vertex.Position).LengthSquared < this.squaredTolerance)
                {
                    return vertex;
                }
            }
            var created = new Vertex(position, this.NextRandom);
            this.vertices.Add(created);
            return created;
        }
        private class Vertex
        {
            public Vertex(Point2D position, Func<int, int> nextRandom)
            {
                this.position = position;
                this.nextRandom = nextRandom;
                this.edges = new HashSet<Edge>();
            }
            public Point2D Position
            {
                get
                {
                    return this.position;
                }
            }
            public ISet<Edge> Edges
            {
                get
                {
                    return this.edges;
                }
            }

            public void AddEdge(Edge edge)
            {
                this.edges.Add(edge);
            }

            public void RemoveEdge(Edge edge)
            {
                this.edges.Remove(edge);
            }

            /// <summary>
            /// Passes a copy because SelectByAngle removes an entry from its argument; assumes the
            /// vertex has at least one edge.
            /// </summary>
            public Edge FirstEdgeTowards(Point2D direction)
            {
                var candidates = new HashSet<Edge>(this.edges);
                return this.SelectByAngle(direction, candidates);
            }

            /// <summary>
            /// With only the incoming edge the walk turns back along it. Otherwise that edge is
            /// excluded and the rest are ranked by angle from the direction back along it. Once any
            /// vertex in this walk has been reached more than 50 times, a random remaining edge is
            /// taken instead.
            /// </summary>
            public Edge NextEdgeAround(Edge incoming, Dictionary<Vertex, int> visits)
            {
                if (this.edges.Count == 1)
                {
                    return incoming;
                }
                var candidates = new HashSet<Edge>(this.edges);
                candidates.Remove(incoming);
                if (visits.Count > 0)
                {
                    int maxVisits = visits.Max(x => x.Value);
                    if (maxVisits > 50)
                    {
                        return candidates.ElementAt(this.nextRandom(candidates.Count));
                    }
                    for (int limit = 0; limit < maxVisits; limit++)
                    {
                        var filtered = candidates.Where(x => !visits.ContainsKey(x.OtherVertex(this)) || visits[x.OtherVertex(this)] <= limit);
                        if (filtered.Any())
                        {
                            candidates = new HashSet<Edge>(filtered);
                            break;
                        }
                    }
                }
                return this.SelectByAngle(incoming.DirectionFrom(this), candidates);
            }

            /// <summary>
            /// Keeps the candidate with the largest angle in [0, 2π); on equal angles the first
            /// seen wins. Removes that first candidate from the set it is given.
            /// </summary>
            private Edge SelectByAngle(Point2D reference, HashSet<Edge> candidates)
            {
                if (candidates.Count == 1)
                {
                    return candidates.First();
                }
                var best = candidates.First();
                candidates.Remove(best);
                double bestAngle = this.AngleTo(reference, best.DirectionFrom(this));
                foreach (var candidate in candidates)
                {
                    var angle = this.AngleTo(reference, candidate.DirectionFrom(this));
                    if (angle > bestAngle)
                    {
                        bestAngle = angle;
                        best = candidate;
                    }
                }
                return best;
            }

            /// <summary>
            /// Adds a full turn to negative angles from AngleBetween, so -π/2 becomes 3π/2 and
            /// ranks above π.
            /// </summary>
            private double AngleTo(Point2D reference, Point2D direction)
            {
                double angle = AngleExtensions.AngleBetween(reference, direction).Angle;
                if (angle < 0)
                {
                    angle += 2 * Math.PI;
                }
                return angle;
            }

            private readonly Func<int, int> nextRandom;
            private readonly HashSet<Edge> edges;
            private readonly Point2D position;
        }

        /// <summary>
        /// Undirected link between two distinct vertices. Construction registers it with both ends
        /// and Detach unregisters it, after which the builder must also drop it from its edge set.
        /// </summary>
        private class Edge
        {
            public Edge(Vertex first, Vertex second)
            {
                if (first == second)
                {
                    throw new Exception("Invalid Connection");
                }
                this.vertices = new List<Vertex>();
                this.vertices.Add(first);
                this.vertices.Add(second);
                first.AddEdge(this);
                second.AddEdge(this);
            }
            public IEnumerable<Vertex> Vertices
            {
                get
                {
                    return this.vertices;
                }
            }

            /// <summary>
            /// Updates both vertices' edge sets before moving the end. The self-loop check runs
            /// even when oldVertex is not an end.
            /// </summary>
            public void ReplaceVertex(Vertex oldVertex, Vertex newVertex)
            {
                if (this.vertices.Contains(oldVertex))
                {
                    oldVertex.RemoveEdge(this);
                    newVertex.AddEdge(this);
                    if (this.vertices[0] == oldVertex)
                    {
                        this.vertices[0] = newVertex;
                    }
                    else
                    {
                        this.vertices[1] = newVertex;
                    }
                }
                if (this.vertices[0] == this.vertices[1])
                {
                    throw new Exception("Invalid Connection");
                }
            }

            public void Detach()
            {
                this.vertices[0].RemoveEdge(this);
                this.vertices[1].RemoveEdge(this);
            }

            public LineSegment ToSegment()
            {
                return new LineSegment(this.vertices[0].Position, this.vertices[1].Position);
            }

            /// <summary>
            /// Sorts the cut points and both ends by projection on the edge direction; duplicates
            /// and the ends are removed first, and the sorted set also merges vertices with equal
            /// projection. This edge becomes the first piece and new edges cover the rest. Example:
            /// A(0,0)–B(4,0) cut at Q(3,0) and P(1,0) sorts to A, P, Q, B; this edge becomes A–P,
            /// and P–Q and Q–B are created.
            /// </summary>
            public void SplitAlong(IEnumerable<Vertex> points, HashSet<Edge> edges)
            {
                points = points.Distinct();
                points = points.Except(this.vertices);
                SortedSet<Vertex> ordered = new SortedSet<Vertex>(new DirectionComparer(this.vertices[1].Position - this.vertices[0].Position));
                ordered.UnionWith(points);
                ordered.Add(this.vertices[0]);
                ordered.Add(this.vertices[1]);
                if (ordered.Count == 2)
                {
                    return;
                }
                this.vertices[0].RemoveEdge(this);
                this.vertices[0] = ordered.First();
                this.vertices[0].AddEdge(this);
                this.vertices[1].RemoveEdge(this);
                ordered.Remove(ordered.First());
                this.vertices[1] = ordered.First();
                this.vertices[1].AddEdge(this);
                var created = new List<Edge>();
                var previous = ordered.First();
                ordered.Remove(previous);
                foreach (var vertex in ordered)
                {
                    created.Add(new Edge(previous, vertex));
                    previous = vertex;
                }
                edges.UnionWith(created);
            }

            public Vertex OtherVertex(Vertex vertex)
            {
                if (!this.vertices.Contains(vertex))
                {
                    throw new InvalidOperationException("Cannot extact other vertex from vertex that is not linked to connection");
                }
                if (this.vertices[0] != vertex)
                {
                    return this.vertices[0];
                }
                return this.vertices[1];
            }

            public Point2D DirectionFrom(Vertex vertex)
            {
                return this.OtherVertex(vertex).Position - vertex.Position;
            }
            /// <summary>
            /// Compares dot products with the edge axis; only the order matters, so the axis need
            /// not be unit length. Equal products compare as equal.
            /// </summary>
            private class DirectionComparer : IComparer<Vertex>
            {
                public DirectionComparer(Point2D axis)
                {
                    this.axis = axis;
                }

                public int Compare(Vertex first, Vertex second)
                {
                    return (first.Position * this.axis).CompareTo(second.Position * this.axis);
                }

                private readonly Point2D axis;
            }

            private readonly List<Vertex> vertices;
        }
        /// <summary>
        /// One generator with a fixed seed, shared by every vertex through NextRandom, so each
        /// builder draws the same random sequence.
        /// </summary>
        private readonly Random random = new Random(70);
        private readonly HashSet<Vertex> vertices = new HashSet<Vertex>();
        private readonly HashSet<Edge> edges = new HashSet<Edge>();
        private readonly double squaredTolerance;
        private readonly double tolerance;
        private IEnumerable<Polygon> polygons;
        public PlanarRegionBuilder(IEnumerable<LineSegment> segments, double tolerance)
        {
            this.IsEmpty = true;
            this.tolerance = tolerance;
            this.squaredTolerance = Math.Pow(tolerance, 2);
            this.BuildGraph(segments);
            this.MergeCloseVertices(tolerance);
            this.RemoveDuplicateEdges();
            this.RemoveDanglingVertices();
            if (this.vertices.Count >= 3)
            {
                this.polygons = this.ExtractPolygons();
            }
            else
            {
                this.polygons = CreateFallbackPolygons(segments);
            }
            this.IsEmpty = !this.polygons.Any();
        }
    }
}
