/*
 * Generates receiver points for each listening area and writes them to the stage model whenever
 * frequency groups, filter designs, speaker arrays or objective settings change. Each update pairs
 * frequency group i with filter design i, and a disabled design yields an empty area. In smooth
 * mode, points go along the segments where the group's shapes intersect a context built from each
 * speaker array. Otherwise the shapes are split into small triangles and filled with random points
 * at a density set by highFrequency. A random generator reseeded with a fixed value on each update
 * makes the same inputs give the same points.
 */
using s4co;
using s4ge;
using s4ob;
using System;
using System.Collections.Generic;
using System.Linq;

namespace jalverix
{
    /// <summary>
    /// Distributes receiver points over the listening areas.
    /// </summary>
    internal class ReceiverAreaSink : OptimizerBase
    {
        private IFrequencyGroupCollection frequencyGroups;
        private IFilterDesignCollection filterDesigns;
        private ISpeakerArrayCollection speakerArrays;
        private IObjectiveSettings objectiveSettings;
        private IStageModel stageModel;
        private Random random;
        private IList<IFrequencyGroup> groups;
        private double highFrequency;
        private double lowFrequency;
        private IList<IFilterDesign> designs;
        private SmoothnessMode smoothness;
        private readonly ReceiverCollection graph = new ReceiverCollection();

        internal ReceiverAreaSink(IFrequencyGroupCollection frequencyGroups, IFilterDesignCollection filterDesigns,
            ISpeakerArrayCollection speakerArrays, IObjectiveSettings objectiveSettings, IStageModel stageModel)
            : base((IComputeNode)stageModel)
        {
            Initialize(frequencyGroups, filterDesigns, speakerArrays, objectiveSettings, stageModel);
            Update();
        }

        /// <summary>
        /// Leaves every input unset and registers nothing. Create pairs it with Initialize but,
        /// unlike the other constructor, runs no update.
        /// </summary>
        internal ReceiverAreaSink(IStageModel stageModel) : base((IComputeNode)stageModel)
        {
        }

        public ReceiverCollection Graph
        {
            get { return graph; }
        }

        public static ReceiverAreaSink Create(IFrequencyGroupCollection frequencyGroups, IFilterDesignCollection filterDesigns,
            ISpeakerArrayCollection speakerArrays, IObjectiveSettings objectiveSettings, IStageModel stageModel)
        {
            var sink = new ReceiverAreaSink(stageModel);
            sink.Initialize(frequencyGroups, filterDesigns, speakerArrays, objectiveSettings, stageModel);
            return sink;
        }

        protected override void Terminate()
        {
        }

        protected override void UpdateSink(IList<IComputeNode> updatedSourceObjectsList)
        {
            groups = frequencyGroups.Groups;
            designs = filterDesigns.Designs;
            highFrequency = objectiveSettings.HighFrequency;
            lowFrequency = objectiveSettings.LowFrequency;
            smoothness = objectiveSettings.Smoothness;

            // Both early returns come before BeginDataAlteration, so mismatched or empty inputs
            // leave the stage model's areas unchanged.
            if (groups.Count != designs.Count)
            {
                return;
            }

            if (groups.Count < 1)
            {
                return;
            }

            stageModel.BeginDataAlteration();

            // Reseeding on every update means repeated updates with unchanged inputs give
            // identical points.
            random = new Random(70);
            var areas = new List<AreaReceivers>();
            for (int i = 0; i < groups.Count; i++)
            {
                areas.Add(CreateArea(i));
            }

            stageModel.Stages = areas;
            stageModel.EndDataAlteration();
        }

        private void Initialize(IFrequencyGroupCollection frequencyGroups, IFilterDesignCollection filterDesigns,
            ISpeakerArrayCollection speakerArrays, IObjectiveSettings objectiveSettings, IStageModel stageModel)
        {
            this.frequencyGroups = frequencyGroups;
            this.filterDesigns = filterDesigns;
            this.speakerArrays = speakerArrays;
            this.objectiveSettings = objectiveSettings;
            this.stageModel = stageModel;

            RegisterAsListenerTo((IComputeNode)this.frequencyGroups);
            RegisterAsListenerTo((IComputeNode)this.filterDesigns);
            RegisterAsListenerTo((IComputeNode)this.speakerArrays);
            RegisterAsListenerTo((IComputeNode)this.objectiveSettings);

            graph.Receivers.Add((IComputeNode)this.frequencyGroups);
            graph.Receivers.Add((IComputeNode)this.filterDesigns);
            graph.Receivers.Add((IComputeNode)this.speakerArrays);
            graph.Receivers.Add((IComputeNode)this.objectiveSettings);
            graph.Output = (IComputeNode)this.stageModel;
        }

        private AreaReceivers CreateArea(int index)
        {
            var points = new List<ColorVector>();
            if (designs[index].Kind != InputKind.Disabled)
            {
                if (smoothness == SmoothnessMode.Smooth)
                {
                    points = SampleEdges(index);
                }
                else
                {
                    points = SampleAreas(index);
                }
            }

            // A disabled design still yields an area, empty and inactive, so area i always matches
            // group i.
            return new AreaReceivers(points) { IsActive = designs[index].Kind == InputKind.Active };
        }

        private List<ColorVector> SampleEdges(int index)
        {
            var points = new List<ColorVector>();
            var bands = new List<IFrequencyBand>(groups[index].Frequencies);

            foreach (ISpeakerArray array in speakerArrays.Arrays)
            {
                // The fixed (0,0,1) vector goes with the array's position and orientation into the
                // context each band is intersected with. Bands with no intersection return null
                // and are dropped.
                var transform = new SegmentContext(array.Position, array.Orientation, new ColorVector(0d, 0d, 1d));
                List<PathSegment> segments = bands
                    .Select(band => band.Intersect(transform))
                    .Where(segment => segment != null)
                    .ToList();

                AddSegmentPoints(segments, points);
                // Runs after each array over all points gathered so far, so points shared across
                // arrays, such as common endpoints, are kept once.
                RemoveDuplicates(points);
            }

            return points;
        }

        private void AddSegmentPoints(IEnumerable<PathSegment> segments, List<ColorVector> points)
        {
            foreach (PathSegment segment in segments)
            {
                // Each segment gets round(length × lowFrequency) − 1 interior points, each
                // jittered inside its own slot. Length 2 and lowFrequency 2 give 3 points, the
                // first at a fraction between 0.125 and 0.375, plus the two endpoints.
                int count = (int)Math.Round(segment.Length * lowFrequency) - 1;
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        points.Add(segment.PointAt((i + random.NextDouble() + 0.5) / (count + 1)));
                    }
                }

                points.Add(segment.Start);
                points.Add(segment.End);
            }
        }

        private static void RemoveDuplicates(List<ColorVector> points)
        {
            // Keeps the first of any points closer than 1e-5 to each other (squared distance below
            // 1e-10) and removes the later ones. count shrinks with the list so both loops stay in
            // range.
            for (int count = points.Count, i = 0; i < count; i++)
            {
                int j = i + 1;
                while (j < count)
                {
                    if ((points[i] - points[j]).SquaredLength < 1e-10)
                    {
                        points.RemoveAt(j);
                        count--;
                    }
                    else
                    {
                        j++;
                    }
                }
            }
        }

        private List<ColorVector> SampleAreas(int index)
        {
            List<IFrequencyBand> triangles = Subdivide(groups[index].Frequencies);
            // The target total is the summed area times highFrequency, rounded: an area of 5 with
            // highFrequency 1 asks for 5 points.
            int count = (int)Math.Round(triangles.Sum(triangle => triangle.Area) * highFrequency);
            List<ColorVector> points = PickOnePerTriangle(triangles);
            AddRandomPoints(triangles, points, count);
            return points;
        }

        private List<IFrequencyBand> Subdivide(IEnumerable<IFrequencyBand> bands)
        {
            var result = new List<IFrequencyBand>();
            foreach (IFrequencyBand band in bands)
            {
                result.AddRange(Subdivide(band));
            }

            return result;
        }

        private IEnumerable<IFrequencyBand> Subdivide(IFrequencyBand band)
        {
            var result = new List<IFrequencyBand>();
            // Splits until each triangle's area is at most 2 / highFrequency. With highFrequency
            // 1, an area of 5 halves to 2.5 and again to 1.25, giving four triangles.
            if (band.Area > 2d / highFrequency)
            {
                // Rotate the edges until the longest one comes first
                IEnumerable<PathSegment> edges = band.Edges;
                double longest = edges.Aggregate(0d, (max, edge) => edge.Length > max ? edge.Length : max);
                // Each step moves the first edge behind the next two, so three edges cycle in
                // order until a longest one leads.
                while (edges.First().Length < longest)
                {
                    edges = edges.Skip(1).Take(2).Concat(edges.Take(1));
                }

                // Splitting at the midpoint of the longest edge gives two halves of equal area
                // that share the opposite corner.
                ColorVector middle = edges.First().PointAt(0.5);
                IEnumerable<ColorVector> corners = edges.Select(edge => edge.Start);

                var first = new List<ColorVector>();
                first.Add(corners.First());
                first.Add(middle);
                first.Add(corners.Last());
                result.AddRange(Subdivide(new IFrequencyBand(first)));

                var second = new List<ColorVector>();
                second.Add(middle);
                second.Add(corners.Skip(1).First());
                second.Add(corners.Last());
                result.AddRange(Subdivide(new IFrequencyBand(second)));
            }
            else
            {
                result.Add(band);
            }

            return result;
        }

        private List<ColorVector> PickOnePerTriangle(IEnumerable<IFrequencyBand> triangles)
        {
            // Every triangle gets one point first, so even a small piece is covered before the
            // remaining quota is handed out.
            return triangles.Select(RandomPointIn).ToList();
        }

        private void AddRandomPoints(List<IFrequencyBand> triangles, List<ColorVector> points, int count)
        {
            var weights = new List<double>();
            foreach (IFrequencyBand triangle in triangles)
            {
                // Each weight is the fractional part of a triangle's expected count: an area of
                // 1.25 with highFrequency 1 gives 0.25. Triangles nearer their next whole point
                // are more likely to get an extra one.
                weights.Add(triangle.Area * highFrequency - Math.Floor(triangle.Area * highFrequency));
            }

            bool[] used = new bool[triangles.Count];
            for (int i = 0; i < triangles.Count; i++)
            {
                used[i] = false;
            }

            var distribution = new DiscreteDistribution(random, weights);
            // Counting starts from the points already placed, so nothing is added once those reach
            // count. Each triangle gets at most one extra point, with indices redrawn until an
            // unused one comes up.
            for (int n = points.Count; n < count; n++)
            {
                int index = distribution.NextIndex();
                while (used[index])
                {
                    index = distribution.NextIndex();
                }

                used[index] = true;
                points.Add(RandomPointIn(triangles[index]));
            }
        }

        private ColorVector RandomPointIn(IFrequencyBand triangle)
        {
            double a = random.NextDouble();
            double b = random.NextDouble();
            // Folding pairs with a + b > 1 back into the lower half keeps the point inside the
            // triangle while keeping the spread uniform.
            if (a + b > 1d)
            {
                a = 1d - a;
                b = 1d - b;
            }

            var origin = new ColorVector(0d, 0d, 0d);
            var firstEdge = new PathSegment(origin, triangle[1] - triangle[0]);
            var secondEdge = new PathSegment(origin, triangle[2] - triangle[0]);
            // The result is corner 0 plus the points at fractions a and b along the edge vectors
            // from corner 0 to corners 1 and 2.
            return triangle[0] + firstEdge.PointAt(a) + secondEdge.PointAt(b);
        }
    }
}
