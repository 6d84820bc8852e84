/*
 * Exercises the geometry library: 3D and 2D poses and stacks of them, shape queries, ray hits on
 * triangles and boxes, triangle-box overlap, plane cuts, plane fitting, tessellation, joining
 * loose segments into faces, and saving and loading every persistable type. The helpers V and P
 * build vectors, Near compares them within 1e-9, Square builds axis-aligned polygons, and Export
 * fetches a service from the program's composed container. Tests that save through LoadSaveManager
 * call Bootstrapper.Initialize first. Otherwise each test builds its own objects and depends on no
 * other test.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Geometry;
using Persistence;
using Xunit;
using Vector2 = Core.Vector2;
using Vector3 = Core.Vector3;

namespace Tests.Geometry
{
    /// <summary>
    /// Holds nothing but a vertex list. This lets the intersector's overload that takes an origin,
    /// a direction and an IVertexSource be tested without building a Triangle.
    /// </summary>
    sealed class Corners : IVertexSource
    {
        /// <summary>
        /// Settable, so the test can fill it with an object initializer.
        /// </summary>
        public IReadOnlyList<Vector3> Vertices { get; set; }
    }

    public class GeometryTests
    {
        /// <summary>
        /// V and P are shorthand constructors for the Core vectors aliased above.
        /// </summary>
        static Vector3 V(double x, double y, double z) { return new Vector3(x, y, z); }
        static Vector2 P(double x, double y) { return new Vector2(x, y); }

        /// <summary>
        /// Fails unless the vectors agree within 1e-9. The message holds both values, so a failure
        /// shows the actual result.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(expected.IsApprox(actual, 1e-9), expected + " != " + actual);
        }

        static void Near(Vector2 expected, Vector2 actual)
        {
            Assert.True(expected.IsApprox(actual, 1e-9), expected + " != " + actual);
        }

        /// <summary>
        /// Corners go (x0,y0), (x1,y0), (x1,y1), (x0,y1). This is counter-clockwise when x0 &lt; x1
        /// and y0 &lt; y1. For example, Square(0,0,2,2) gives (0,0), (2,0), (2,2), (0,2).
        /// </summary>
        static Polygon Square(double x0, double y0, double x1, double y1)
        {
            return new Polygon(new[] { P(x0, y0), P(x1, y0), P(x1, y1), P(x0, y1) });
        }

        // The exports as the program's start composes them.
        static T Export<T>()
        {
            // GetExportedValue throws when the container holds no export of T, or more than one.
            using (CompositionContainer container = global::App.Program.Compose())
                return container.GetExportedValue<T>();
        }

        [Fact]
        public void PosesIn3DMapForwardAndBackAndStack()
        {
            // A quarter turn about +z sends (1,0,0) to (0,1,0), and MapBackward sends it back.
            var quarterZ = new Rotation(V(0, 0, 1), Math.PI / 2);
            Near(V(0, 1, 0), quarterZ.MapForward(V(1, 0, 0)));
            Near(V(1, 0, 0), quarterZ.MapBackward(V(0, 1, 0)));

            // Pose: rotate, then move by (10,0,0); Reverse undoes Forward.
            var pose = new PositionOrientation(quarterZ, new Translation(V(10, 0, 0)));
            // Only the round trip is asserted here, not the mapped point itself.
            Vector3 mapped = pose.Forward(V(1, 0, 0));
            Near(V(1, 0, 0), pose.Reverse(mapped));

            // Systems are added in order. RemoveLastSystem drops the orientation, so only the move
            // by (1,2,3) is left: (1,0,0) goes to (2,2,3).
            var stack = new HierarchicalCoordinateSystems();
            stack.AddSystem(new Position(new Translation(V(1, 2, 3))));
            stack.AddSystem(new Orientation(quarterZ));
            Vector3 inStack = stack.Forward(V(1, 0, 0));
            Near(V(1, 0, 0), stack.Reverse(inStack));
            stack.RemoveLastSystem();
            Near(V(2, 2, 3), stack.Forward(V(1, 0, 0)));

            // Pivot: the pose swings about (1,0,0) and takes over the rotation.
            var target = new PositionOrientation(new Rotation(), new Translation(V(2, 0, 0)));
            // Worked example: the offset of the translation from the pivot is (2,0,0) - (1,0,0) =
            // (1,0,0). A quarter turn makes it (0,1,0), and adding the pivot back gives (1,1,0).
            // The pose's rotation angle then equals the applied quarter turn.
            target.ApplyVisitor(V(1, 0, 0), quarterZ);
            Near(V(1, 1, 0), target.Forward2.Translation2);
            Assert.Equal(Math.PI / 2, target.Inverse.Angle, 9);
        }

        [Fact]
        public void PoseRulesBoundsEventsAndTurns()
        {
            // A translation made from a scalar keeps every coordinate within that distance.
            var bounded = Translation.FromScalar(5);
            bounded.ScaleX = 5;
            Assert.Throws<ArgumentException>(() => bounded.ScaleY = 6);

            // A change deep in the stack reaches the stack's listeners.
            var position = new Position(new Translation(V(1, 0, 0)));
            var stack = new HierarchicalCoordinateSystems();
            stack.AddSystem(position);
            int updates = 0;
            stack.Updated += () => updates++;
            // Changing the translation held by the Position raises the stack's Updated exactly
            // once. Setting ShearX moves the origin's image to z = 7, as the forward map shows.
            position.Value.ShearX = 7;
            Assert.Equal(1, updates);
            Near(V(1, 0, 7), stack.Forward(V(0, 0, 0)));

            // FromTo ignores vector lengths: (2,0,0) to (0,3,0) is a quarter turn about z. The
            // next two lines cover opposite vectors. There the cross product is zero, yet the
            // rotation must still be a half turn.
            Near(V(0, 1, 0), Rotation.FromTo(V(2, 0, 0), V(0, 3, 0)).MapForward(V(1, 0, 0)));
            Near(V(-1, 0, 0), Rotation.FromTo(V(1, 0, 0), V(-1, 0, 0)).MapForward(V(1, 0, 0)));
            Near(V(1, 0, 0), Rotation.FromTo(V(-1, 0, 0), V(1, 0, 0)).MapForward(V(-1, 0, 0)));

            // A rotation saved without its axis takes the axis from the quaternion.
            var store = new DictionaryStore();
            // Only a quaternion is written, under R/Rotation, from an axis of length 2 and angle
            // 1. When Push reads it back, the axis comes out normalised to (0,0,1) and the angle
            // is kept.
            VectorSerializer.WriteQuaternion(store, new StorageKey("R") + "Rotation", new Rotation(V(0, 0, 2), 1).Matrix);
            // The cast relies on FromEulerAngles returning a Rotation.
            var loaded = (Rotation)EulerConversions.FromEulerAngles(0, 0, 0);
            loaded.Push(store, new StorageKey("R"), new ValueStore());
            Near(V(0, 0, 1), loaded.Origin);
            Assert.Equal(1, loaded.Angle, 9);

            // A loaded position still passes its translation's changes on.
            Bootstrapper.Initialize();
            // A translation is saved under P/Position and loaded into a fresh Position by Push.
            // The listener is attached only after loading, so the count covers SetValue alone.
            LoadSaveManager.SaveObject(new Translation(V(1, 0, 0)), store, new StorageKey("P") + "Position", new SaveContext());
            var reloaded = new Position();
            reloaded.Push(store, new StorageKey("P"), new ValueStore());
            int moves = 0;
            reloaded.Updated += () => moves++;
            reloaded.SetValue(new Translation(V(2, 0, 0)));
            Assert.Equal(1, moves);
        }

        [Fact]
        public void EulerAnglesRoundTrip()
        {
            // Converting to a frame and back must recover each of the three angles to nine places,
            // in the same order.
            var frame = EulerConversions.FromEulerAngles(0.3, -0.4, 1.1);
            var angles = EulerConversions.ToEulerAngles(frame);
            Assert.Equal(0.3, angles.Item1, 9);
            Assert.Equal(-0.4, angles.Item2, 9);
            Assert.Equal(1.1, angles.Item3, 9);
        }

        [Fact]
        public void PosesIn2DCombineAndMapBothWays()
        {
            // MapBackward turns (1,0) a quarter turn to (0,1), then adds (5,0), giving (5,1).
            // MapForward undoes it.
            var first = new PositionOrientation2D(new Rotation2D(Math.PI / 2), new Translation2D(P(5, 0)));
            Near(P(5, 1), first.MapBackward(P(1, 0)));
            Near(P(1, 0), first.MapForward(P(5, 1)));

            var second = new PositionOrientation2D(new Rotation2D(Math.PI / 2), new Translation2D(P(1, 0)));
            // The combined pose must map backward exactly as applying second's MapBackward first,
            // then first's.
            var both = PositionOrientation2D.Combine(first, second);
            Near(first.MapBackward(second.MapBackward(P(2, 3))), both.MapBackward(P(2, 3)));

            // A half turn sends (1,0) to (-1,0).
            var orientation = new Orientation2D(new Rotation2D(Math.PI));
            Near(P(-1, 0), orientation.MapBackward(P(1, 0)));
        }

        [Fact]
        public void ShapesAnswerTheirQueries()
        {
            // The normal (0,0,1) with distance 2 is the plane z = 2. The point at z = 5 is 3 above
            // it and projects straight down to z = 2.
            var floor = new Plane(V(0, 0, 1), 2);
            Assert.Equal(3, floor.SignedDistance(V(7, 7, 5)), 9);
            Near(V(7, 7, 2), floor.Project(V(7, 7, 5)));
            var wall = new Plane(V(1, 0, 0), 1);
            // z = 2 and x = 1 meet in the line of points (1, y, 2), so (1,5,2) lies on it. The
            // parallel planes z = 2 and z = 4 give no line.
            var edge = floor.IntersectPlane(wall);
            Assert.True(edge.HasValue);
            Assert.Equal(0, edge.Value.DistanceTo(V(1, 5, 2)), 9);
            Assert.False(floor.IntersectPlane(new Plane(V(0, 0, 1), 4)).HasValue);

            var line = new Line(V(0, 0, 0), V(1, 0, 0));
            // The x-axis and a y-direction line at z = 3 are skew. The returned value has length
            // 3, the gap between them.
            var gap = line.IntersectLine(new Line(V(0, 0, 3), V(0, 1, 3)));
            Assert.Equal(3, gap.Value.Length, 9);
            // (5,4,0) lies 4 from the x-axis, and its signed distance on this side is +4.
            Assert.Equal(4, line.SignedDistanceTo(V(5, 4, 0)), 9);
            Assert.Equal(4, line.DistanceTo(V(5, 4, 0)), 9);

            var box = new Box { TopUpperRight = V(1, 2, 3) };
            Assert.Equal(V(1, 2, 3).ToString(), box.TopUpperRight.ToString());

            // Include grows (0,0)-(1,1) to x 0..3 and y -1..1, giving width 3 and height 2. The
            // third test rectangle starts at (4,2), which is past both ranges. The point (3,1) is
            // a corner on the boundary, and it counts as touching.
            var rectangle = new Rectangle(P(0, 0), P(1, 1));
            rectangle.Include(P(3, -1));
            Assert.Equal(3, rectangle.Width, 9);
            Assert.Equal(2, rectangle.Height, 9);
            // Intersects holds when the two overlap on both axes.
            Assert.True(rectangle.Intersects(new Rectangle(P(2, 0), P(5, 5))));
            Assert.True(rectangle.Intersects(new Rectangle(P(-1, 0), P(5, 5))));
            Assert.False(rectangle.Intersects(new Rectangle(P(4, 2), P(5, 5))));
            Assert.True(rectangle.Touches(P(3, 1)));

            // A point on an edge, such as (2,1), counts as contained. (3,1) lies outside.
            var square = Square(0, 0, 2, 2);
            Assert.True(square.Contains(P(1, 1)));
            Assert.True(square.Contains(P(2, 1)));
            Assert.False(square.Contains(P(3, 1)));
            Assert.Equal(4, square.Edges().Count());
            Assert.Equal(2, square.GetBounds().Width, 9);

            // Legs of 4 give an area of 4·4/2 = 8. (3,3) lies past the hypotenuse x + y = 4.
            var triangle = new Triangle2D(new[] { P(0, 0), P(4, 0), P(0, 4) });
            Assert.Equal(8, triangle.Area, 9);
            Assert.True(triangle.ContainsPoint(P(1, 1)));
            Assert.False(triangle.ContainsPoint(P(3, 3)));
        }

        [Fact]
        public void RayHitsTriangleThroughBothIntersectorsAndMissesGiveNothing()
        {
            // Built through the composed container, as the program does.
            var intersector = Export<RayTriangleIntersector>();
            var corners = new[] { V(0, 0, 0), V(1, 0, 0), V(0, 1, 0) };
            var triangle = new Triangle(corners, V(0, 0, 1));

            // Straight down from z = 5, the ray meets the face at (0.25,0.25,0).
            Near(V(0.25, 0.25, 0), intersector.Intersect(new Ray(V(0.25, 0.25, 5), V(0, 0, -1)), triangle).Value);
            // The second overload takes a separate origin and direction. Coming from below with a
            // direction of length 2, it finds the same point, so the length of the direction does
            // not move the hit.
            Near(V(0.25, 0.25, 0), intersector.Intersect(V(0.25, 0.25, -5), V(0, 0, 2), new Corners { Vertices = corners }).Value);
            // A ray that crosses the plane outside the triangle gives null, not a point.
            Assert.Null(intersector.Intersect(new Ray(V(2, 2, 5), V(0, 0, -1)), triangle));
            // Behind the origin and parallel to the face: no hit either.
            Assert.Null(intersector.Intersect(new Ray(V(0.25, 0.25, 5), V(0, 0, 1)), triangle));
            Assert.Null(intersector.Intersect(new Ray(V(0.25, 0.25, 5), V(1, 0, 0)), triangle));
        }

        [Fact]
        public void RayAgainstBoxGivesEntryAndExit()
        {
            // The box spans the two given corners, 0..2 on each axis.
            var bounds = new BoundingBox3D(new[] { V(0, 0, 0), V(2, 2, 2) });
            IClipper clipper = new ClipperFactory().CreateClipper(bounds);

            // Along x at y = z = 1, the ray enters at x = 0 and leaves at x = 2. The hits come in
            // that order.
            var hits = clipper.Clip(new Ray(V(-1, 1, 1), V(1, 0, 0))).Hits;
            Assert.Equal(2, hits.Count);
            Near(V(0, 1, 1), hits[0].Point);
            Near(V(2, 1, 1), hits[1].Point);
            // At y = 5 the ray passes beside the box entirely.
            Assert.Empty(clipper.Clip(new Ray(V(-1, 5, 1), V(1, 0, 0))).Hits);
            // Past the box and pointing away from it.
            Assert.Empty(clipper.Clip(new Ray(V(3, 1, 1), V(1, 0, 0))).Hits);
        }

        [Fact]
        public void TriangleAgainstBoxOverlaps()
        {
            // A unit box. through crosses it, and beside lies wholly at x ≥ 2, so the x axis
            // separates them.
            var bounds = new BoundingBox3D(new[] { V(0, 0, 0), V(1, 1, 1) });
            var tester = new OverlapTester();
            var through = new Triangle(new[] { V(-1, 0.5, 0.5), V(2, 0.5, 0.5), V(0.5, 2, 0.5) }, V(0, 0, 1));
            var beside = new Triangle(new[] { V(2, 0, 0), V(3, 0, 0), V(2, 1, 0) }, V(0, 0, 1));
            // Near the corner but cut off by the diagonal axis only.
            var corner = new Triangle(new[] { V(1.5, 0, 0.5), V(0, 1.5, 0.5), V(1.5, 1.5, 0.5) }.Select(v => v + V(0.6, 0.6, 0)).ToArray(), V(0, 0, 1));
            Assert.True(tester.Overlaps(bounds, through));
            Assert.False(tester.Overlaps(bounds, beside));
            Assert.False(tester.Overlaps(bounds, corner));
        }

        [Fact]
        public void TriangleCutByPlane()
        {
            // The plane z = 0 cuts the edge from (0,0,-1) to (2,0,1) at (1,0,0), and the edge to
            // (0,2,1) at (0,1,0). The segment is √2 long. The plane z = 5 misses the triangle,
            // which gives null.
            var triangle = new Triangle2(V(0, 0, -1), V(2, 0, 1), V(0, 2, 1));
            var cut = triangle.IntersectPlane(new Plane(V(0, 0, 1), 0));
            Assert.Equal(Math.Sqrt(2), cut.Length, 9);
            Assert.Null(triangle.IntersectPlane(new Plane(V(0, 0, 1), 5)));

            // Through a corner: that corner is hit on two edges and still gives one segment.
            var throughCorner = triangle.IntersectPlane(new Plane(V(1, 0, 0), 0));
            // The plane x = 0 holds the corners (0,0,-1) and (0,2,1). The segment joins them, with
            // length √(4+4) = 2√2.
            Assert.Equal(2 * Math.Sqrt(2), throughCorner.Length, 9);

            // A vertical cut whose ends differ only in z.
            var upright = new Triangle2(V(0, 0, 0), V(2, 0, 0), V(0, 0, 6)).IntersectPlane(new Plane(V(1, 0, 0), 1));
            // The plane x = 1 cuts the edge (2,0,0)-(0,0,6) halfway, at (1,0,3), and the bottom
            // edge at (1,0,0). That gives length 3.
            Assert.NotNull(upright);
            Assert.Equal(3, upright.Length, 9);
        }

        [Fact]
        public void PlaneFitterFramesPointsAndMapsThemIntoThePlaneAndBack()
        {
            // A square lying in z = 3 must yield the plane with normal (0,0,1) and distance 3.
            var fitter = Export<PlaneFitter>();
            var points = new[] { V(0, 0, 3), V(4, 0, 3), V(4, 4, 3), V(0, 4, 3) };
            CoordinateFrame frame = fitter.BuildHull(points);

            Assert.Equal(3, frame.ReferencePlane.Distance, 9);
            Near(V(0, 0, 1), frame.ReferencePlane.Normal);
            // ToLocal then ToWorld returns each input point. The local distance between the first
            // two points stays 4, so the frame does not scale.
            foreach (var point in points)
                Near(point, frame.ToWorld(frame.ToLocal(point)));
            Assert.Equal(4, (frame.ToLocal(points[1]) - frame.ToLocal(points[0])).Magnitude(), 9);

            // Two points span no surface: the frame still holds both.
            var pair = fitter.BuildHull(new[] { V(0, 0, 0), V(0, 0, 5) });
            // With only two points there is no unique plane, but the fitted one must still contain
            // both.
            Assert.Equal(0, pair.ReferencePlane.SignedDistance(V(0, 0, 5)), 9);
        }

        [Fact]
        public void CoordinateFrameProjectsOntoItsPlane()
        {
            // The plane is z = 2, with origin (1,1,2) and first axis (1,0,0). The point (3,4,7)
            // projects to (3,4,2), which is (2,3) from the origin. ToWorld returns to the plane,
            // so the height of 5 is lost.
            var frame = new CoordinateFrame(new Plane(V(0, 0, 1), 2), V(1, 1, 2), V(1, 0, 0));
            Near(P(0, 0), frame.ToLocal(V(1, 1, 2)));
            Near(P(2, 3), frame.ToLocal(V(3, 4, 7)));
            Near(V(3, 4, 2), frame.ToWorld(P(2, 3)));
        }

        [Fact]
        public void TessellatesOutlineWithHole()
        {
            // The result's Segments hold index triples into Points. Ring area is 16 - 4 = 12. For
            // 8 vertices and one hole, triangulation gives 8 triangles.
            var result = new Tessellator().Split(Square(0, 0, 4, 4), new[] { Square(1, 1, 3, 3) });
            var triangles = result.Segments.Select(t => t.Values.Select(i => result.Points[i]).ToArray()).ToList();
            // Half the absolute cross product of two edges gives each triangle's area.
            double area = triangles.Sum(t => Math.Abs((t[1].X - t[0].X) * (t[2].Y - t[0].Y) - (t[2].X - t[0].X) * (t[1].Y - t[0].Y)) / 2);
            Assert.Equal(12, area, 9);
            Assert.Equal(8, triangles.Count);
            // No triangle covers the hole's centre.
            Assert.DoesNotContain(triangles, t => new Triangle2D(t).ContainsPoint(P(2, 2)));

            // Even-odd: an island inside the hole is filled again.
            var nested = new Tessellator().Split(Square(0, 0, 6, 6), new[] { Square(1, 1, 5, 5), Square(2, 2, 4, 4) });
            // Even-odd filling: the outer 36 minus the hole 16, plus the island 4, is 24.
            Assert.Equal(36 - 16 + 4, nested.Segments.Sum(t =>
            {
                var c = t.Values.Select(i => nested.Points[i]).ToArray();
                return Math.Abs((c[1].X - c[0].X) * (c[2].Y - c[0].Y) - (c[2].X - c[0].X) * (c[1].Y - c[0].Y)) / 2;
            }), 9);

            // A fan over four corners gives 4 - 2 = 2 triangles.
            var fan = FanTriangulator.TriangulateFanIndices(Square(0, 0, 1, 1));
            Assert.Equal(2, fan.Count);
        }

        [Fact]
        public void LooseSegmentsJoinIntoClosedPolygons()
        {
            // A square drawn with small gaps, a stray tail and a bar across it, and a small loose
            // triangle inside; the outline comes first, the bar goes with it.
            var segments = new[]
            {
                new LineSegment2D(P(0, 0), P(4, 0)), new LineSegment2D(P(4, 0.01), P(4, 4)),
                new LineSegment2D(P(4, 4), P(0, 4)), new LineSegment2D(P(0.01, 4), P(0, 0)),
                new LineSegment2D(P(0, 2), P(4, 2)), new LineSegment2D(P(4, 4), P(6, 6)),
                new LineSegment2D(P(1, 0.5), P(3, 0.5)), new LineSegment2D(P(3, 0.5), P(1, 1.5)),
                new LineSegment2D(P(1, 1.5), P(1, 0.5)),
            };
            // With tolerance 0.05, endpoints 0.01 apart are joined, which closes the square. The
            // tail to (6,6) bounds no face.
            var polygons = new FaceExtractorFactory().Build(segments, 0.05).GetPolygons().ToList();

            // Areas are rounded to six places and compared in order. The outline is 16, and the
            // loose triangle is 2·1/2 = 1.
            Assert.Equal(new[] { 16d, 1d }, polygons.Select(p => Math.Round(Area(p), 6)).ToArray());
            // The bar's ends split the sides of the outline.
            Assert.Equal(6, polygons[0].PointCount);
            // Turning back along a slanted edge is half a turn, also where the cosine rounds past -1.
            Assert.Equal(Math.PI, P(1.1, 2.3).AngleTo(P(-3.3000000000000003, -6.8999999999999995)).Angle, 12);
        }

        /// <summary>
        /// The shoelace sum runs over consecutive points, and the modulo joins the last point back
        /// to the first. The absolute value makes the winding direction irrelevant. For example,
        /// Square(0,0,2,3) gives 6.
        /// </summary>
        static double Area(Polygon polygon)
        {
            double area = 0;
            for (int i = 0; i < polygon.PointCount; i++)
            {
                Vector2 a = polygon[i], b = polygon[(i + 1) % polygon.PointCount];
                area += a.X * b.Y - b.X * a.Y;
            }
            return Math.Abs(area / 2);
        }

        [Fact]
        public void EveryPersistableTypeSavesAndLoadsThrough010()
        {
            // Must run before LoadSaveManager saves or loads, as in the earlier test.
            Bootstrapper.Initialize();
            var hierarchy = new HierarchicalCoordinateSystems();
            hierarchy.AddSystem(new Position(new Translation(V(1, 2, 3))));
            hierarchy.AddSystem(new Orientation(new Rotation(V(0, 1, 0), 0.5)));
            var saved = new Dictionary<string, Func<object, object>>();
            // Each entry pairs an object with a function that prints something it does. Comparing
            // the printout of the original with that of the loaded copy checks the round trip
            // without needing equality on these types.
            var items = new List<Tuple<IReplicaReader, Func<object, string>>>
            {
                Item(new Position(new Translation(V(1, 2, 3))), o => ((Position)o).Forward(V(0, 0, 0)).ToString()),
                Item(new Translation(V(4, 5, 6)), o => ((Translation)o).Translation2.ToString()),
                Item(new Rotation(V(0, 0, 1), 0.7), o => ((Rotation)o).MapForward(V(1, 0, 0)).ToString()),
                Item(new Orientation(new Rotation(V(1, 0, 0), 0.3)), o => ((Orientation)o).Forward(V(0, 1, 0)).ToString()),
                Item(new PositionOrientation(new Rotation(V(0, 0, 1), 1), new Translation(V(1, 1, 1))), o => ((PositionOrientation)o).Forward(V(1, 0, 0)).ToString()),
                Item(new LineSegment(V(0, 0, 0), V(3, 4, 0)), o => ((LineSegment)o).End + " " + ((LineSegment)o).Length),
                Item(new Plane(V(0, 1, 0), 2.5), o => ((Plane)o).Normal + " " + ((Plane)o).Distance),
                Item(new Triangle2(V(0, 0, 0), V(1, 0, 0), V(0, 1, 0)), o => string.Join(" ", ((Triangle2)o).Points)),
                Item(new Box { BottomLowerLeft = V(-1, -1, -1), TopUpperRight = V(1, 2, 3) }, o => ((Box)o).BottomLowerLeft + " " + ((Box)o).TopUpperRight),
                Item(hierarchy, o => ((HierarchicalCoordinateSystems)o).Forward(V(1, 0, 0)).ToString()),
                Item(new Translation2D(P(1, 2)), o => ((Translation2D)o).Offset.ToString()),
                Item(new Triangle2D(new[] { P(0, 0), P(2, 0), P(0, 3) }), o => string.Join(" ", ((Triangle2D)o).Points)),
                Item(new Rotation2D(0.4), o => ((Rotation2D)o).Angle.ToString("0.000")),
                Item(new PositionOrientation2D(new Rotation2D(1), new Translation2D(P(3, 4))), o => ((PositionOrientation2D)o).MapBackward(P(1, 0)).ToString()),
                Item(new LineSegment2D(P(1, 1), P(4, 5)), o => ((LineSegment2D)o).Start + " " + ((LineSegment2D)o).End),
                Item(Square(0, 0, 2, 3), o => string.Join(" ", Enumerable.Range(0, ((Polygon)o).PointCount).Select(i => ((Polygon)o)[i]))),
                Item(new Rectangle(P(1, 2), P(3, 5)), o => ((Rectangle)o).Start + " " + ((Rectangle)o).End),
                Item(new Orientation2D(new Rotation2D(0.9)), o => ((Orientation2D)o).MapBackward(P(1, 0)).ToString()),
            };

            var store = new DictionaryStore();
            var context = new SaveContext();
            // Every item goes into one store under its own key, Item0, Item1 and so on, with one
            // shared SaveContext.
            for (int i = 0; i < items.Count; i++)
                LoadSaveManager.SaveObject(items[i].Item1, store, new StorageKey("Item" + i), context);

            // The store is serialised to bytes and loaded into a fresh one, so loading reads the
            // byte form, not the objects kept in memory.
            var bytes = new DictionaryStore();
            bytes.LoadFromBytes(store.SerializeToBytes(true), true);
            var values = new ValueStore();
            for (int i = 0; i < items.Count; i++)
            {
                // Loaded by the same key. The exact runtime type must match, as well as the
                // printout.
                object loaded = LoadSaveManager.LoadDictionary(bytes, new StorageKey("Item" + i), values);
                Assert.IsType(items[i].Item1.GetType(), loaded);
                Assert.Equal(items[i].Item2(items[i].Item1), items[i].Item2(loaded));
            }

            // The rectangle's 32-byte value form.
            var box = new BoundingBox2D(P(1, 2), P(3, 4));
            // ToBytes and LoadBytes must keep the upper corner.
            var back = (BoundingBox2D)box.LoadBytes(box.ToBytes());
            Assert.Equal(32, box.ToBytes().Length);
            Assert.Equal(box.UpperRight, back.UpperRight);
        }

        /// <summary>
        /// Both arguments take their interface and delegate types here, so the list above can mix
        /// element types.
        /// </summary>
        static Tuple<IReplicaReader, Func<object, string>> Item(IReplicaReader item, Func<object, string> show)
        {
            return Tuple.Create(item, show);
        }
    }
}
