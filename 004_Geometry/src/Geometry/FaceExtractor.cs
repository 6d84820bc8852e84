/*
 * Turns a set of 2D line segments into closed polygons by building a planar graph and then peeling
 * faces off it. The constructor runs a fixed pipeline over the shared nodes and edges sets. It
 * snaps endpoints and intersections into nodes, splits edges at those nodes, merges near nodes,
 * drops parallel duplicate edges and repeatedly prunes nodes of degree below two, so that only
 * cycles are left. ExtractFaces then walks the largest-area contour, records it as a polygon,
 * deletes its edges and repeats. When fewer than three nodes survive, each input segment instead
 * becomes its own degenerate polygon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;

namespace Geometry
{
    public class FaceExtractor : IPolygonSet
    {
        /// <summary>
        /// Squared tolerance, so GetOrCreateNode and CreateEdges can compare squared distances
        /// without taking square roots.
        /// </summary>
        private readonly double toleranceSquared;
        private readonly double tolerance;
        /// <summary>
        /// The fixed seed makes the random escape in Node.NextEdgeInFace repeat identically for
        /// identical input.
        /// </summary>
        private readonly Random random = new Random(70);
        /// <summary>
        /// The live graph. Every pipeline step mutates these sets in place, and each Node and Edge
        /// also keeps its own adjacency, which must stay in step with them.
        /// </summary>
        private readonly HashSet<Node> nodes = new HashSet<Node>();
        private readonly HashSet<Edge> edges = new HashSet<Edge>();
        private readonly IEnumerable<Polygon> polygons;
        private bool isEmpty;

        public FaceExtractor(IEnumerable<LineSegment2D> segments, double tolerance)
        {
            // Set from the extracted polygons once extraction has finished.
            IsEmpty = true;
            this.tolerance = tolerance;
            toleranceSquared = Math.Pow(tolerance, 2);
            BuildGraph(segments);
            // Merging and deduplication can both lower node degrees, so pruning has to run after
            // them to catch the dangling nodes they leave.
            MergeCloseNodes(tolerance);
            RemoveDuplicateEdges();
            PruneDanglingNodes();
            // Three nodes is the smallest possible cycle. For example, segments A-B and B-A
            // collapse to one edge, both nodes are pruned at degree one, and the result is two
            // degenerate polygons.
            polygons = nodes.Count >= 3 ? ExtractFaces() : CreateDegeneratePolygons(segments);
            IsEmpty = !polygons.Any();
        }

        public bool IsEmpty
        {
            get => isEmpty;
            private set => isEmpty = value;
        }

        public IEnumerable<Polygon> GetPolygons()
        {
            return polygons;
        }

        /// <summary>
        /// Each polygon is start, end, start, so a lone line still forms a closed ring. Segments
        /// that CreateEdges skipped as too short are included here as well.
        /// </summary>
        private static List<Polygon> CreateDegeneratePolygons(IEnumerable<LineSegment2D> segments)
        {
            var list = new List<Polygon>();

            foreach (var segment in segments) list.Add(new Polygon(new[] {segment.Start, segment.End, segment.Start}));

            return list;
        }

        /// <summary>
        /// Handed to every Node as its random source; it returns a value in [0, maxValue).
        /// </summary>
        private int NextRandom(int maxValue)
        {
            IsEmpty = false;

            return random.Next(maxValue);
        }

        private void MergeCloseNodes(double distance)
        {
            var merges = FindMergePairs(distance);
            MergeNodes(merges);
        }

        /// <summary>
        /// For each pair, the key node is folded into the value node, and its edges are rewired to
        /// the value node.
        /// </summary>
        private void MergeNodes(Dictionary<Node, Node> merges)
        {
            foreach (var merge in merges)
            {
                // Iterates over a copy because Detach and ReplaceNode both remove the edge from
                // the merged node's own set.
                foreach (var edge in new List<Edge>(merge.Key.Edges))
                    if (edge.Nodes.Contains(merge.Value))
                    {
                        edge.Detach();
                        edges.Remove(edge);
                    }
                    else
                    {
                        edge.ReplaceNode(merge.Key, merge.Value);
                    }

                nodes.Remove(merge.Key);
            }
        }

        /// <summary>
        /// Greedy pairing that maps a later node to the earliest unmerged node within distance. If
        /// A, B and C are all close, in that order, the result is B-&gt;A and C-&gt;A. A target is
        /// never also a key, so merges never chain.
        /// </summary>
        private Dictionary<Node, Node> FindMergePairs(double distance)
        {
            var merges = new Dictionary<Node, Node>();
            var candidates = new List<Node>(nodes);
            var limit = distance * distance;

            for (var i = 0; i < candidates.Count - 1; i++)
                if (!merges.ContainsKey(candidates[i]))
                    for (var j = i + 1; j < candidates.Count; j++)
                        if (!merges.ContainsKey(candidates[j]))
                            if ((candidates[i].Position - candidates[j].Position).SqrMagnitude < limit)
                                merges.Add(candidates[j], candidates[i]);

            return merges;
        }

        /// <summary>
        /// Removes at most one edge; the break is required because Detach changes from.Edges while
        /// it is being enumerated. If the two nodes are not connected, nothing happens.
        /// </summary>
        private void RemoveEdgeBetween(Node from, Node to)
        {
            foreach (var edge in from.Edges)
                if (edge.GetOpposite(from) == to)
                {
                    edge.Detach();
                    edges.Remove(edge);

                    break;
                }
        }

        /// <summary>
        /// Each pass records the best contour, deletes its edges and prunes what no longer lies on
        /// a cycle, until too few nodes or too short a contour remain.
        /// </summary>
        private IEnumerable<Polygon> ExtractFaces()
        {
            var result = new List<Polygon>();
            var contour = FindOuterContour();
            result.Add(new Polygon(contour.ConvertAll(node => node.Position)));

            while (true)
            {
                // A contour ends with its start node, so the wrap-around pair (last, first) is the
                // edge leaving the start. A pair walked twice finds no edge the second time and is
                // skipped.
                for (var i = 0; i < contour.Count; i++) RemoveEdgeBetween(contour[i], contour[(i + 1) % contour.Count]);

                PruneDanglingNodes();

                if (nodes.Count < 3) break;

                contour = FindOuterContour();

                if (contour.Count < 3) break;

                result.Add(new Polygon(contour.ConvertAll(node => node.Position)));
            }

            return result;
        }

        /// <summary>
        /// Shoelace area taken relative to the vertex mean. Abs makes the winding direction
        /// irrelevant, so a unit square scores 1 either way before scaling.
        /// </summary>
        private double ComputeWeightedArea(List<Node> contour)
        {
            var centroid = ComputeCentroid(contour);
            var sum = 0.0;

            for (var i = 0; i < contour.Count; i++)
            {
                var index = (i + 1) % contour.Count;
                var other = contour[i].Position - centroid;
                var other2 = contour[index].Position - centroid;
                sum += other.X * other2.Y - other.Y * other2.X;
            }

            // The factor falls slightly with node count, so of two contours with equal area, the
            // one with fewer nodes scores higher.
            return Math.Abs(sum * 0.5 * Math.Pow(0.99999999, contour.Count));
        }

        /// <summary>
        /// Plain mean of the listed positions, with any repeated node counted once per appearance.
        /// </summary>
        private Point2D ComputeCentroid(IEnumerable<Node> contour)
        {
            var source = Point2D.Zero();

            return source = contour.Aggregate(source, (current, node) => current + node.Position) * (1.0 / contour.Count());
        }

        /// <summary>
        /// Walks one contour from each of the four axis-extreme nodes, heading first toward the
        /// outside along that axis, and keeps the walk with the largest weighted area.
        /// </summary>
        private List<Node> FindOuterContour()
        {
            var starts = new List<Node>();
            var directions = new List<Point2D>();

            var maxX = nodes.Max(node => node.Position.X);
            // The maximum comes from the same set, so First always finds a node; on ties it takes
            // whichever the set enumerates first.
            starts.Add(nodes.First(node => node.Position.X == maxX));
            directions.Add(new Point2D(1.0, 0.0));

            var minX = nodes.Min(node => node.Position.X);
            starts.Add(nodes.First(node => node.Position.X == minX));
            directions.Add(new Point2D(-1.0, 0.0));

            var maxY = nodes.Max(node => node.Position.Y);
            starts.Add(nodes.First(node => node.Position.Y == maxY));
            directions.Add(new Point2D(0.0, 1.0));

            var minY = nodes.Min(node => node.Position.Y);
            starts.Add(nodes.First(node => node.Position.Y == minY));
            directions.Add(new Point2D(0.0, -1.0));

            var result = new List<Node>();
            var bestArea = -1.0;

            for (var j = 0; j < 4; j++)
            {
                var start = starts[j];
                var direction = directions[j];
                var current = start;
                // The first step goes along the edge whose angle from the outward axis direction
                // is largest.
                var edge = start.NextEdgeByAngle(direction);
                var visits = new Dictionary<Node, int>();
                var contour = new List<Node>();

                // Loops until the walk returns to start, so start is the last element of the
                // contour. Termination relies on NextEdgeInFace's preference for less-visited
                // nodes and its random escape.
                do
                {
                    current = edge.GetOpposite(current);

                    // Visits are counted after the choice, so NextEdgeInFace sees current's count
                    // from before this arrival.
                    edge = current.NextEdgeInFace(edge, visits);

                    if (visits.ContainsKey(current)) visits[current]++;
                    else visits.Add(current, 1);

                    contour.Add(current);
                } while (current != start);

                var area = ComputeWeightedArea(contour);

                // The strict comparison keeps the earlier start when areas tie.
                if (area > bestArea)
                {
                    result = contour;
                    bestArea = area;
                }
            }

            return result;
        }

        /// <summary>
        /// Repeats passes until one removes nothing, because detaching a degree-one node's edge can
        /// leave its neighbour at degree one. A dangling chain is thus peeled off completely.
        /// </summary>
        private void PruneDanglingNodes()
        {
            var done = false;

            while (!done)
            {
                var removed = new List<Node>();

                foreach (var node in nodes)
                {
                    // An isolated node is only queued here; the Count != 1 test below then skips
                    // it.
                    if (node.Edges.Count == 0) removed.Add(node);

                    if (node.Edges.Count != 1) continue;

                    removed.Add(node);

                    var edge = node.Edges.First();
                    edge.Detach();
                    edges.Remove(edge);
                }

                if (removed.Count == 0) done = true;

                // Removal happens after enumeration because a HashSet cannot be changed while it
                // is being iterated.
                foreach (var node in removed) nodes.Remove(node);
            }
        }

        /// <summary>
        /// Keeps the first edge to each neighbour and detaches the others. The duplicates are
        /// collected first because Detach alters node.Edges.
        /// </summary>
        private void RemoveDuplicateEdges()
        {
            foreach (var node in nodes)
            {
                var neighbours = new HashSet<Node>();
                var duplicates = new List<Edge>();

                foreach (var edge in node.Edges)
                    if (neighbours.Contains(edge.GetOpposite(node)))
                        duplicates.Add(edge);
                    else
                        neighbours.Add(edge.GetOpposite(node));

                foreach (var duplicate in duplicates)
                {
                    duplicate.Detach();
                    edges.Remove(duplicate);
                }
            }
        }

        /// <summary>
        /// Splitting is done in two rounds. The first splits at segment crossings, and the second
        /// splits at existing nodes lying inside other edges, such as T-junctions.
        /// </summary>
        private void BuildGraph(IEnumerable<LineSegment2D> segments)
        {
            var edgesBySegment = new Dictionary<LineSegment2D, Edge>();
            var splitPoints = new Dictionary<Edge, List<Node>>();
            var usedSegments = new List<LineSegment2D>();

            CreateEdges(segments, usedSegments, edgesBySegment, splitPoints);
            AddIntersections(usedSegments, splitPoints, edgesBySegment);

            SplitEdges(splitPoints);

            // Clear is needed because CollectNodesOnEdges uses Add, which throws on keys left from
            // the first round.
            splitPoints.Clear();

            CollectNodesOnEdges(splitPoints);

            SplitEdges(splitPoints);
        }

        /// <summary>
        /// Checks every node against every edge, so the cost is edges times nodes.
        /// </summary>
        private void CollectNodesOnEdges(IDictionary<Edge, List<Node>> splitPoints)
        {
            foreach (var edge in edges)
            {
                splitPoints.Add(edge, new List<Node>());

                foreach (var node in nodes)
                {
                    if (edge.Nodes.Contains(node)) continue;

                    var segment = edge.ToSegment();

                    if (segment.DistanceTo(node.Position) >= tolerance) continue;

                    var parameter = segment.ProjectParameter(node.Position);

                    // Only strictly interior projections split an edge. The negated form also
                    // rejects NaN.
                    if (!(parameter > 0.0) || !(parameter < segment.Length)) continue;

                    splitPoints[edge].Add(node);
                }
            }
        }

        /// <summary>
        /// Iterates splitPoints rather than edges, because SplitAt adds new edges to the edges set.
        /// </summary>
        private void SplitEdges(Dictionary<Edge, List<Node>> splitPoints)
        {
            foreach (var split in splitPoints) split.Key.SplitAt(split.Value, edges);
        }

        private void CreateEdges(
            IEnumerable<LineSegment2D> segments,
            ICollection<LineSegment2D> usedSegments,
            IDictionary<LineSegment2D, Edge> edgesBySegment,
            IDictionary<Edge, List<Node>> splitPoints
        )
        {
            foreach (var segment in segments)
            {
                // Skips segments no longer than half the tolerance. With a tolerance of 0.1, a
                // segment of length 0.05 gives 4 * 0.0025 = 0.01 <= 0.01 and is skipped.
                if (4.0 * segment.LengthSquared <= toleranceSquared) continue;

                var start = GetOrCreateNode(segment.Start);
                var end = GetOrCreateNode(segment.End);

                // Both endpoints snapped to the same node, so an edge would be a self-loop.
                if (start == end) continue;

                var edge = new Edge(start, end);

                usedSegments.Add(segment);
                edges.Add(edge);
                edgesBySegment.Add(segment, edge);
                splitPoints.Add(edge, new List<Node>());
            }
        }

        private void AddIntersections(
            IReadOnlyList<LineSegment2D> segments,
            IReadOnlyDictionary<Edge, List<Node>> splitPoints,
            IReadOnlyDictionary<LineSegment2D, Edge> edgesBySegment
        )
        {
            // Tests every pair once. The shared node goes into the split lists of both edges, and
            // SplitAt later drops it when it is already an endpoint.
            for (var i = 0; i < segments.Count - 1; i++)
            for (var j = i + 1; j < segments.Count; j++)
            {
                var intersection = default(Point2D);
                if (!segments[i].Intersect(segments[j], ref intersection)) continue;

                var node = GetOrCreateNode(intersection);

                splitPoints[edgesBySegment[segments[i]]].Add(node);
                splitPoints[edgesBySegment[segments[j]]].Add(node);
            }
        }

        /// <summary>
        /// Linear scan that returns the first node strictly within tolerance. A new node is
        /// therefore at least tolerance away from every node that existed when it was made.
        /// </summary>
        private Node GetOrCreateNode(Point2D point)
        {
            foreach (var existing in nodes)
                if ((point - existing.Position).SqrMagnitude < toleranceSquared)
                    return existing;

            var node = new Node(point, NextRandom);

            nodes.Add(node);

            return node;
        }

        private class Node
        {
            private readonly Func<int, int> randomIndex;
            private readonly HashSet<Edge> edges;
            private readonly Point2D position;

            public Node(Point2D position, Func<int, int> randomIndex)
            {
                this.position = position;
                this.randomIndex = randomIndex;
                edges = new HashSet<Edge>();
            }

            public Point2D Position => position;

            public ISet<Edge> Edges => edges;

            public void AddEdge(Edge edge)
            {
                edges.Add(edge);
            }

            public void RemoveEdge(Edge edge)
            {
                edges.Remove(edge);
            }

            public Edge NextEdgeByAngle(Point2D direction)
            {
                var candidates = new HashSet<Edge>(edges);

                return SelectByAngle(direction, candidates);
            }

            /// <summary>
            /// Chooses the outgoing edge at this node while a contour is being walked, skipping the
            /// incoming edge unless it is the only one.
            /// </summary>
            public Edge NextEdgeInFace(Edge fromEdge, Dictionary<Node, int> visits)
            {
                // At a dead end the walk turns back along the edge it came in on.
                if (edges.Count == 1) return fromEdge;

                var candidates = new HashSet<Edge>(edges);
                candidates.Remove(fromEdge);

                if (visits.Count <= 0) return SelectByAngle(fromEdge.DirectionFrom(this), candidates);

                var maxVisits = visits.Max(pair => pair.Value);

                // Once any node has been visited more than 50 times, the walk picks a random
                // candidate to get out of a loop.
                if (maxVisits > 50) return candidates.ElementAt(randomIndex(candidates.Count));

                // Narrows the candidates to the lowest visit level that still has any. Level i
                // keeps edges leading to nodes visited at most i times, so i = 0 keeps only
                // unvisited nodes. If no level matches, all candidates are kept.
                for (var i = 0; i < maxVisits; i++)
                {
                    // Where is lazy, but Any and the HashSet copy consume it within this
                    // iteration, so the captured i is the current one.
                    var filtered = candidates.Where(PassesDepthLimit);

                    if (!filtered.Any()) continue;

                    candidates = new HashSet<Edge>(filtered);

                    break;

                    bool PassesDepthLimit(Edge candidate)
                    {
                        if (!visits.ContainsKey(candidate.GetOpposite(this))) return true;

                        return visits[candidate.GetOpposite(this)] <= i;
                    }
                }

                return SelectByAngle(fromEdge.DirectionFrom(this), candidates);
            }

            /// <summary>
            /// Returns the edge with the largest angle from the reference, keeping the earlier edge
            /// on ties. It removes an entry from candidates, so callers pass in a copy.
            /// </summary>
            private Edge SelectByAngle(Point2D reference, HashSet<Edge> candidates)
            {
                if (candidates.Count == 1) return candidates.First();

                var best = candidates.First();

                candidates.Remove(best);

                var bestAngle = ComputeAngle(reference, best.DirectionFrom(this));

                foreach (var candidate in candidates)
                {
                    var angle = ComputeAngle(reference, candidate.DirectionFrom(this));

                    if (angle <= bestAngle) continue;

                    bestAngle = angle;
                    best = candidate;
                }

                return best;
            }

            private double ComputeAngle(Point2D reference, Point2D direction)
            {
                var angle = AngleExtensions.AngleTo(reference, direction).Angle;

                // Shifts negative angles by a full turn, so every angle falls in [0, 2π).
                if (angle < 0.0) angle += 6.283185307179586;

                return angle;
            }
        }

        /// <summary>
        /// Undirected connection between two distinct nodes. The constructor, ReplaceNode and
        /// Detach keep both nodes' edge sets in step with it.
        /// </summary>
        private class Edge
        {
            private readonly List<Node> nodes;

            public Edge(Node first, Node second)
            {
                // Self-loops are rejected here and again in ReplaceNode.
                if (first == second) throw new Exception("Invalid Connection");

                nodes = new List<Node> {first, second};

                first.AddEdge(this);
                second.AddEdge(this);
            }

            public IEnumerable<Node> Nodes => nodes;

            public void ReplaceNode(Node oldNode, Node newNode)
            {
                if (nodes.Contains(oldNode))
                {
                    oldNode.RemoveEdge(this);
                    newNode.AddEdge(this);

                    if (nodes[0] == oldNode)
                        nodes[0] = newNode;
                    else
                        nodes[1] = newNode;
                }

                // Throws when the replacement node is already the other end. MergeNodes detaches
                // such edges beforehand to avoid this.
                if (nodes[0] == nodes[1]) throw new Exception("Invalid Connection");
            }

            public void Detach()
            {
                nodes[0].RemoveEdge(this);
                nodes[1].RemoveEdge(this);
            }

            public LineSegment2D ToSegment()
            {
                return new LineSegment2D(nodes[0].Position, nodes[1].Position);
            }

            /// <summary>
            /// Splits this edge into a chain through the given nodes. For A-B with P and Q, sorted
            /// A, P, Q, B, this edge becomes A-P, and P-Q and Q-B are added to allEdges.
            /// </summary>
            public void SplitAt(IEnumerable<Node> splitNodes, HashSet<Edge> allEdges)
            {
                splitNodes = from node in splitNodes.Distinct()
                    where !nodes.Contains(node)
                    select node;

                // Orders nodes by Position * direction along the edge. A SortedSet treats equal
                // keys as one item, so nodes that tie on that value keep only one entry.
                var sortedSet = new SortedSet<Node>(new DirectionComparer(nodes[1].Position - nodes[0].Position));

                sortedSet.UnionWith(splitNodes);
                sortedSet.Add(nodes[0]);
                sortedSet.Add(nodes[1]);

                // No interior nodes remain, so the edge is left as it is.
                if (sortedSet.Count == 2) return;

                // The edge is unregistered before each endpoint changes and registered again
                // afterwards, even when the first sorted node is the old endpoint.
                nodes[0].RemoveEdge(this);
                nodes[0] = sortedSet.First();
                nodes[0].AddEdge(this);

                nodes[1].RemoveEdge(this);

                sortedSet.Remove(sortedSet.First());

                nodes[1] = sortedSet.First();
                nodes[1].AddEdge(this);

                var newEdges = new List<Edge>();
                var previous = sortedSet.First();

                sortedSet.Remove(previous);

                // Each new Edge registers itself with both of its nodes.
                foreach (var node in sortedSet)
                {
                    newEdges.Add(new Edge(previous, node));

                    previous = node;
                }

                allEdges.UnionWith(newEdges);
            }

            public Node GetOpposite(Node node)
            {
                if (!nodes.Contains(node)) throw new InvalidOperationException("Cannot extact other vertex from vertex that is not linked to connection");

                return nodes[0] != node ? nodes[0] : nodes[1];
            }

            public Point2D DirectionFrom(Node node)
            {
                return GetOpposite(node).Position - node.Position;
            }

            private class DirectionComparer : IComparer<Node>
            {
                private readonly Point2D direction;

                public DirectionComparer(Point2D direction)
                {
                    this.direction = direction;
                }

                public int Compare(Node first, Node second)
                {
                    return (first.Position * direction).CompareTo(second.Position * direction);
                }
            }
        }
    }
}
