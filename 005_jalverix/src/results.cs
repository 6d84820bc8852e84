/*
 * Turns audience surfaces and coherent channel groups into listener positions, then into
 * per-position channel responses, through sinks that rebuild an output object whenever their
 * sources change. ReceiverPlacementSink fills an IFilterSet with one ReceiverArea per surface. It
 * samples points along group intersection edges, or at random over subdivided triangles, using a
 * fixed-seed generator. ResultCalculator2 reads those areas and, for every position and every
 * coherent group, asks the simulation engine for one response per channel, then writes AreaResult
 * lists into an IRenderJob. ReceiverMapper pairs normalized spectra with channel ids in group
 * order, and ElapsedTimer measures wall-clock seconds. ReceiverOptimizationBinder keeps the
 * options view, the settings and the selected reference receiver's location in step through
 * property-change events.
 */
using System.Linq;

/// <summary>
/// Rebuilds the receiver positions of every surface whenever its four sources change; the fields
/// below are snapshots taken at the start of each update, so one run works on consistent inputs.
/// </summary>
internal class ReceiverPlacementSink : SinkBase {
    private ReceiverAreas receiverAreas;
    private IOptimizerInputs inputs;
    private FilterChannelGroups channelGroups;
    private OptimizationSettings settings;
    private IFilterSet filters;
    /// <summary>
    /// Shared by every sampling step of one update and reseeded at its start, so each point depends
    /// on the order in which the placement methods draw from it.
    /// </summary>
    private System.Random random;
    /// <summary>
    /// Parallel to sources: the entry at an index in sources decides whether and how the surface at
    /// the same index gets positions.
    /// </summary>
    private System.Collections.Generic.IList<AreaSurface> surfaces;
    private double surfaceDensity;
    private double lineDensity;
    private System.Collections.Generic.IList<DataSource> sources;
    private DistributionMode distributionMode;

    private readonly ItemHolder output = new ItemHolder();

    /// <summary>
    /// Wires the inputs and computes positions at once through Refresh.
    /// </summary>
    internal ReceiverPlacementSink(ReceiverAreas areas, IOptimizerInputs optimizerInputs, FilterChannelGroups groups, OptimizationSettings optimizationSettings, IFilterSet filterSet) :
        base(filterSet) {
        this.Initialize(areas, optimizerInputs, groups, optimizationSettings, filterSet);
        this.Refresh();
    }

    /// <summary>
    /// Leaves every field unset; a sink built this way needs Initialize before any update, as
    /// Create does.
    /// </summary>
    internal ReceiverPlacementSink(IFilterSet filterSet) : base(filterSet) {
    }

    public ItemHolder Output => this.output;

    /// <summary>
    /// Same wiring as the five-argument constructor but without the closing Refresh call, so no
    /// positions are computed during construction.
    /// </summary>
    public static ReceiverPlacementSink Create(
        ReceiverAreas areas,
        IOptimizerInputs optimizerInputs,
        FilterChannelGroups groups,
        OptimizationSettings optimizationSettings,
        IFilterSet filterSet) {
        ReceiverPlacementSink sink = new ReceiverPlacementSink(filterSet);
        sink.Initialize(areas, optimizerInputs, groups, optimizationSettings, filterSet);
        return sink;
    }

    protected override void Terminate() {
    }

    protected override void UpdateSink(System.Collections.Generic.IList<IDataObject> changedObjects) {
        this.surfaces = this.receiverAreas.Areas;
        this.sources = this.inputs.TargetInfos;
        this.surfaceDensity = this.settings.ReceiverSurfaceDensity;
        this.lineDensity = this.settings.ReceiverLineDensity;
        this.distributionMode = this.settings.ReceiverDistributionMode;
        // Surfaces and sources are matched by index, so a count mismatch or an empty surface list
        // leaves the previous filters untouched instead of building partial areas.
        if (this.surfaces.Count != this.sources.Count) {
            return;
        }
        if (this.surfaces.Count < 1) {
            return;
        }
        this.filters.BeginUpdate();
        // Reseeding with a fixed seed on every update makes identical inputs produce identical
        // positions.
        this.random = new System.Random(70);
        System.Collections.Generic.List<ReceiverArea> areas =
            new System.Collections.Generic.List<ReceiverArea>();
        // One area per surface, excluded ones included, so area indexes stay aligned with surface
        // indexes.
        for (int index = 0; index < this.surfaces.Count; index++) {
            areas.Add(this.CreateArea(index));
        }

        this.filters.Filters = (System.Collections.Generic.IList<ReceiverArea>)areas;
        this.filters.EndUpdate();
    }

    /// <summary>
    /// Registers the four inputs both as change sources of this sink and as inputs of the output
    /// holder, whose current item is the filter set this sink writes to.
    /// </summary>
    private void Initialize(
        ReceiverAreas areas,
        IOptimizerInputs optimizerInputs,
        FilterChannelGroups groups,
        OptimizationSettings optimizationSettings,
        IFilterSet filterSet) {
        this.receiverAreas = areas;
        this.inputs = optimizerInputs;
        this.channelGroups = groups;
        this.settings = optimizationSettings;
        this.filters = filterSet;

        this.AddSource(this.receiverAreas);
        this.AddSource(this.inputs);
        this.AddSource(this.channelGroups);
        this.AddSource(this.settings);

        this.output.Items.Add(this.receiverAreas);
        this.output.Items.Add(this.inputs);
        this.output.Items.Add(this.channelGroups);
        this.output.Items.Add(this.settings);

        this.output.CurrentItem = this.filters;
    }

    private ReceiverArea CreateArea(int index) {
        var positions = new System.Collections.Generic.List<FilterGains>();
        // Excluded surfaces keep an empty position list; any mode other than Lines falls through
        // to surface sampling.
        if (this.sources[index].AreaType != AreaKind.Excluded) {
            switch (this.distributionMode) {
                case DistributionMode.Lines:
                    positions = this.DistributeOnLines(index);
                    break;
                case DistributionMode.Surface:
                default:
                    positions = this.DistributeOnSurface(index);

                    break;
            }
        }

        // Only the Active kind is flagged active; other non-excluded kinds still get positions but
        // count as inactive.
        return new ReceiverArea(positions) {
                              IsActive = this.sources[index].AreaType ==
                                     AreaKind.Active
                          };
    }

    /// <summary>
    /// For each channel group, intersects every triangle of the surface with a transformation built
    /// from the group's average position and offset, drops triangles that yield no edge and samples
    /// the surviving edges. Points from all groups accumulate in one list, and duplicates are
    /// purged after each group, so a point shared with an earlier group's edges is kept once.
    /// </summary>
    private System.Collections.Generic.List<FilterGains> DistributeOnLines(int index) {
        var positions = new System.Collections.Generic.List<FilterGains>();
        var triangles = new System.Collections.Generic.List<Triangle>(
            this.surfaces[index].Triangles);
        foreach (ChannelGroupDefinition group in this.channelGroups.Groups) {
            var context = new
                   {transform = new Transformation(group.AveragePosition, group.AverageOffset, new FilterGains(0, 0, 1))};
            System.Collections.Generic.List<Edge> edges =
                System.Linq.Enumerable.ToList(
                    System.Linq.Enumerable.Where(
                        System.Linq.Enumerable.Select(
                            triangles,
                            triangle => triangle.IntersectPlane(context.transform)),
                        edge => !object.ReferenceEquals(edge, null)));
            this.AddLinePoints(edges, positions);
            ReceiverPlacementSink.RemoveDuplicates(positions);
        }

        return positions;
    }

    /// <summary>
    /// Places round(length × lineDensity) − 1 jittered interior points per edge plus both
    /// endpoints. Point i sits at parameter (i + r + 0.5)/(count + 1) with r in [0, 1), so each
    /// point has its own slot and never lands on an endpoint. Example: length 2 at density 2 gives
    /// count 3, with parameters in [0.125, 0.375), [0.375, 0.625) and [0.625, 0.875).
    /// </summary>
    private void AddLinePoints(
        System.Collections.Generic.IEnumerable<Edge> edges,
        System.Collections.Generic.List<FilterGains> positions) {
        foreach (var edge in edges) {
            int count = (int)System.Math.Round(
                        edge.Length * this.lineDensity) -
                    1;
            if (count > 0) {
                for (int i = 0; i < count; i++) {
                    positions.Add(
                        edge.PointAt(
                            (i + this.random.NextDouble() + 0.5) /
                            (count + 1)));
                }
            }

            // Endpoints are added even when count is zero or negative; corners shared by adjacent
            // edges are repeated here and removed later by RemoveDuplicates.
            positions.Add(edge.Start);
            positions.Add(edge.End);
        }
    }

    /// <summary>
    /// Removes in place every later point closer than 1e-5 to an earlier one (squared distance
    /// below 1e-10), keeping the first occurrence and the original order. The pairwise scan is
    /// quadratic in the point count, and count shrinks with each removal so the bound follows the
    /// list.
    /// </summary>
    private static void RemoveDuplicates(
        System.Collections.Generic.List<FilterGains> positions) {
        for (int count = positions.Count, i = 0; i < count; i++) {
            int j = i + 1;
            while (j < count) {
                if ((positions[i] - positions[j]).SqrMagnitude <
                    1e-10) {
                    positions.RemoveAt(j);
                    count--;
                } else {
                    j++;
                }
            }
        }
    }

    /// <summary>
    /// Splits the surface into triangles of at most 2 / surfaceDensity in area, puts one random
    /// point in each, then tops up to round(total area × surfaceDensity) points. Example: density 4
    /// and a single triangle of area 3 give a target of 12; subdivision yields 8 pieces, so 4 extra
    /// points are added. At density zero the threshold is infinite, nothing is split and the target
    /// is 0, leaving one point per original triangle.
    /// </summary>
    private System.Collections.Generic.List<FilterGains> DistributeOnSurface(
        int index) {
        System.Collections.Generic.List<Triangle> triangles =
            this.SubdivideAll(this.surfaces[index].Triangles);
        int count = (int)System.Math.Round(
            triangles.Sum(triangle => triangle.Area) *
            this.surfaceDensity);
        System.Collections.Generic.List<FilterGains> positions = this.PickOnePointPerTriangle(triangles);
        this.AddRandomPoints(triangles, positions, count);
        return positions;
    }

    private System.Collections.Generic.List<Triangle> SubdivideAll(
        System.Collections.Generic.IEnumerable<Triangle> triangles) {
        var result = new System.Collections.Generic.List<Triangle>();
        foreach (var triangle in triangles) {
            result.AddRange(this.Subdivide(triangle));
        }

        return result;
    }

    /// <summary>
    /// Recursively splits a triangle through the midpoint of its longest edge until its area is at
    /// most 2 / surfaceDensity. The children (first corner, midpoint, last corner) and (midpoint,
    /// second corner, last corner) share the line from the midpoint to the last corner. Example:
    /// density 4 sets the threshold at 0.5, so an area of 1.5 becomes two pieces of 0.75 and then
    /// four of 0.375.
    /// </summary>
    private System.Collections.Generic.IEnumerable<Triangle> Subdivide(
        Triangle triangle) {
        var result = new System.Collections.Generic.List<Triangle>();
        if (triangle.Area > 2 / this.surfaceDensity) {
            var edges = triangle.LineSegments.ToList();
            var maxLength = edges.Aggregate(
                0.0,
                (longest,
                 edge) => edge.Length > longest ? edge.Length : longest);
            // Rotates the edge list left by one each pass and stops once an edge of maximal length
            // comes first; corners are then read as the edge starts in the rotated order.
            while (edges.First().Length < maxLength) {
                edges = System.Linq.Enumerable.Concat(
                        System.Linq.Enumerable.Take(
                            System.Linq.Enumerable.Skip(edges, 1),
                            2),
                        System.Linq.Enumerable.Take(edges, 1))
                    .ToList();
            }

            var midpoint = edges.First().PointAt(0.5);
            var corners = edges.Select(edge => edge.Start).ToList();
            var first = new System.Collections.Generic.List<FilterGains>();
            first.Add(corners.First());
            first.Add(midpoint);
            first.Add(corners.Last());
            result.AddRange(this.Subdivide(new Triangle(first)));
            var second = new System.Collections.Generic.List<FilterGains>();
            second.Add(midpoint);
            second.Add(corners.Skip(1).First());
            second.Add(corners.Last());
            result.AddRange(this.Subdivide(new Triangle(second)));
        } else {
            result.Add(triangle);
        }

        return result;
    }

    private System.Collections.Generic.List<FilterGains>
        PickOnePointPerTriangle(
            System.Collections.Generic.IEnumerable<Triangle> triangles) {
        return System.Linq.Enumerable.ToList<FilterGains>(
            System.Linq.Enumerable.Select(
                triangles,
                this.RandomPointIn));
    }

    /// <summary>
    /// Adds points until the list holds targetCount. Triangles are chosen through a weighted
    /// selector whose weight is the fractional part of area × density, or 1 when that product is a
    /// whole number; for example, area 0.375 at
    /// density 4 gives 1.5, so the weight is 0.5. A pick that lands on a triangle already chosen is
    /// redrawn, so each triangle gains at most one extra point. Nothing is added when the list
    /// already meets the target.
    /// </summary>
    private void AddRandomPoints(
        System.Collections.Generic.List<Triangle> triangles,
        System.Collections.Generic.List<FilterGains> positions,
        int targetCount) {
        var weights = new System.Collections.Generic.List<double>();
        foreach (var triangle in triangles) {
            weights.Add(
                triangle.Area * this.surfaceDensity -
                System.Math.Ceiling(triangle.Area * this.surfaceDensity) + 1);
        }

        var used = new bool[triangles.Count];
        for (int i = 0; i < triangles.Count; i++) {
            used[i] = false;
        }

        var selector = new WeightedRandomSelector(this.random, weights);
        for (int i = positions.Count; i < targetCount; i++) {
            int picked = selector.Pick();
            while (used[picked]) {
                picked = selector.Pick();
            }

            used[picked] = true;
            positions.Add(this.RandomPointIn(triangles[picked]));
        }
    }

    /// <summary>
    /// Scales the two sides leaving corner 0 by u and v. When u + v exceeds 1, the pair is
    /// reflected so the far half of the parallelogram folds back into the triangle; for example,
    /// (0.7, 0.6) becomes (0.3, 0.4). The sides are built as edges from the origin so that PointAt
    /// scales each side vector directly. Each call consumes two draws from the shared generator.
    /// </summary>
    private FilterGains RandomPointIn(Triangle triangle) {
        double u = this.random.NextDouble();
        double v = this.random.NextDouble();
        if (u + v > 1) {
            u = 1 - u;
            v = 1 - v;
        }

        var origin = new FilterGains(0, 0, 0);
        var first = new Edge(origin, triangle[1] - triangle[0]);
        var second = new Edge(origin, triangle[2] - triangle[0]);
        return triangle[0] + first.PointAt(u) + second.PointAt(v);
    }
}

/// <summary>
/// Results of one receiver area, with one ChannelResult per position in the area's position order,
/// as ResultCalculator2 builds them; the list is stored by reference.
/// </summary>
public class AreaResult {
    private readonly
        System.Collections.Generic.List<ChannelResult>
        entries;

    public AreaResult(
        System.Collections.Generic.List<ChannelResult> entries) {
        this.entries = entries;
    }

    public System.Collections.Generic.List<ChannelResult>
        Entries =>
        this.entries;
}

/// <summary>
/// Positions of one surface plus whether the area is active; ReceiverAreaSink counts active
/// positions separately from all positions.
/// </summary>
public class ReceiverArea {
    private readonly System.Collections.Generic.List<FilterGains>
        positions;

    private bool isActive;

    public ReceiverArea(
        System.Collections.Generic.List<FilterGains> positions) {
        this.positions = positions;
    }

    public System.Collections.Generic.List<FilterGains>
        Positions =>
        this.positions;

    public bool IsActive {
        get => this.isActive;
        set => this.isActive = value;
    }
}

/// <summary>
/// Result of one position, with one ChannelGroupResult per coherent channel group in group order.
/// </summary>
public class ChannelResult {
    private System.Collections.Generic.List<ChannelGroupResult>
        channels;

    public ChannelResult(
        System.Collections.Generic.List<ChannelGroupResult> channels) {
        this.Channels = channels;
    }

    public System.Collections.Generic.List<ChannelGroupResult>
        Channels {
        get => this.channels;
        set => this.channels = value;
    }
}

/// <summary>
/// Recomputes all responses whenever the filter set, the channel groups or the simulation model
/// change, and publishes them to the result job.
/// </summary>
internal class ResultCalculator2 : SinkBase {
    private readonly IFilterSet filterSet;
    private readonly FilterChannelGroups channelGroups;
    private readonly SimulationModel model;
    private readonly SimulationEngine engine;
    private readonly IRenderJob resultJob;

    private readonly ItemHolder output;
    /// <summary>
    /// Total positions over all areas, recounted at the start of each update.
    /// </summary>
    private int positionCount;

    public ResultCalculator2(
        IFilterSet filterSet,
        FilterChannelGroups channelGroups,
        SimulationModel model,
        SimulationEngine engine,
        IRenderJob resultJob) :
        base(resultJob) {
        this.output = new ItemHolder();
        this.filterSet = filterSet;
        this.channelGroups = channelGroups;
        this.model = model;
        this.engine = engine;
        this.resultJob = resultJob;

        this.AddSource(this.filterSet);
        this.AddSource(this.channelGroups);
        this.AddSource(this.model);

        this.output.Items.Add(this.filterSet);
        this.output.Items.Add(this.channelGroups);
        this.output.Items.Add(this.model);

        this.output.CurrentItem = resultJob;
        this.Refresh();
    }

    internal ItemHolder Output => this.output;

    protected override void Terminate() {
    }

    protected override void UpdateSink(System.Collections.Generic.IList<IDataObject> changedObjects) {
        this.positionCount = this.CountAllPositions();
        // With no positions the job is not opened, and its previous elements stay.
        if (this.positionCount == 0) {
            return;
        }

        this.resultJob.BeginUpdate();
        var results = new System.Collections.Generic.List<AreaResult>();
        foreach (var area in this.filterSet.Filters) {
            System.Collections.Generic.List<ChannelResult>
                channelResults = this.ComputeArea(area, out bool cancelled);
            // On cancellation the update stops at once, and the results gathered so far are not
            // assigned to the job.
            if (cancelled) {
                return;
            }

            results.Add(new AreaResult(channelResults));
        }

        // Elements are replaced only after every area has finished, so the job is never given a
        // partial list.
        this.resultJob.Elements = results;
        this.resultJob.EndUpdate();
    }

    /// <summary>
    /// Computes positions one after another and checks the job state after each one, so a stop
    /// request takes effect once the current position is done. Cancellation returns null with
    /// cancelled set.
    /// </summary>
    private System.Collections.Generic.List<ChannelResult>
        ComputeArea(
            ReceiverArea area,
            out bool cancelled) {
        cancelled = false;
        var results = new System.Collections.Generic.List<ChannelResult>();
        foreach (var position in area.Positions) {
            // Checked for every position, so an empty group list throws as soon as the first
            // position is reached.
            this.EnsureChannelGroups();
            System.Collections.Generic.List<ChannelGroupResult> groupResults = this.ComputePosition(position);
            results.Add(new ChannelResult(groupResults));
            if (this.resultJob.State == DataObjectState.Stopped) {
                cancelled = true;
                return null;
            }
        }

        return results;
    }

    private void EnsureChannelGroups() {
        if (this.channelGroups.Groups.Count == 0) {
            const string message =
                "Need at least one coherent channel group!";
            throw new System.Exception(message);
        }
    }

    /// <summary>
    /// For each group, records the distance from the position to the group's average position and
    /// the responses of all its channels at that position. The foreach casts every entry of Groups
    /// to ReceiverGroup2, so the groups must be of that type.
    /// </summary>
    private System.Collections.Generic.List<ChannelGroupResult> ComputePosition(
        FilterGains position) {
        // Built once per position as a one-element holder array; its value is reset to the
        // position before each group is evaluated.
        var holders = new[] {new ValueHolder(FilterGains.Zero())};
        var results = new System.Collections.Generic.List<ChannelGroupResult>();
        foreach (ReceiverGroup2 group in this.channelGroups.Groups) {
            ResultCalculator2.EnsureChannels(group);
            FilterGains center = group.AveragePosition;
            holders[0].Value = position;
            double distance = (center - holders[0].Value).Magnitude;
            results.Add(new ChannelGroupResult(distance, this.ComputeResponses(group, holders)));
        }

        return results;
    }

    private static void EnsureChannels(ReceiverGroup2 group) {
        if (group.Count == 0) {
            const string message =
                "Need at least one channel in coherent channel group!";
            throw new System.Exception(message);
        }
    }

    /// <summary>
    /// Runs the engine once per channel with the channel's id and source, keeps the first element
    /// of each engine result and wraps it with the channel source via ResponseFactory, preserving
    /// member order.
    /// </summary>
    private System.Collections.Generic.List<AreaGeometry> ComputeResponses(
        ReceiverGroup2 group,
        ValueHolder[] holders) {
        var responses = new System.Collections.Generic.List<AreaGeometry>();
        for (int i = 0; i < group.Count; i++) {
            ChannelInfo channel = group.GetMember(i);
            var response = ChannelResponseFactory.Create(
                channel.Source,
                this.engine.Compute(
                    this.model,
                    holders,
                    new System.Tuple<Identity, ChannelSource>(channel.Id, channel.Source))[0]);
            responses.Add(response);
        }

        return responses;
    }

    /// <summary>
    /// Counts positions in all areas, active or not.
    /// </summary>
    private int CountAllPositions() =>
        this.filterSet.Filters.Sum(area => area.Positions.Count);
}

/// <summary>
/// Result store that starts out valid; Begin invalidates it, and End validates it again and
/// notifies listeners.
/// </summary>
internal class ResultSink : DataObjectBase, IRenderJob, IDataObject {
    private readonly object syncRoot;

    private System.Collections.Generic.IList<AreaResult>
        elements = new System.Collections.Generic.List<AreaResult>();

    internal ResultSink() : base(DataObjectType.Result) {
        this.syncRoot = new object();
        this.Validate();
    }

    public System.Collections.Generic.IList<AreaResult>
        Elements {
        get {
            return this.elements;
        }

        set {
            lock (this.syncRoot) {
                this.elements = value;
            }
        }
    }

    public void Begin() {
        this.Invalidate();
    }

    public void End() {
        this.Validate();
        this.NotifyUpdated();
    }
}

/// <summary>
/// Builds the run settings' area map, keyed by channel id, from the normalized spectra.
/// </summary>
internal class ReceiverMapper : SinkBase {
    private readonly NormalizedSpectraData spectraData;
    private readonly FilterChannelGroups channelGroups;
    private readonly IRunSettings runSettings;

    private readonly ItemHolder output;

    public ReceiverMapper(
        NormalizedSpectraData spectraData,
        FilterChannelGroups channelGroups,
        IRunSettings runSettings) :
        base(runSettings) {
        this.output = new ItemHolder();
        this.spectraData = spectraData;
        this.channelGroups = channelGroups;
        this.runSettings = runSettings;

        this.AddSource(this.spectraData);
        this.AddSource(this.channelGroups);

        this.output.Items.Add(this.spectraData);
        this.output.Items.Add(this.channelGroups);

        this.output.CurrentItem = runSettings;
        this.Refresh();
    }

    internal ItemHolder Output => this.output;

    protected override void Terminate() {
    }

    /// <summary>
    /// Spectra are consumed as one flat sequence in group order and then member order, so the
    /// spectra list must follow the same order and hold at least as many entries as all groups have
    /// members. Example: groups of 2 and 3 members take spectra 0–1 and 2–4. A member id that
    /// appears twice makes Dictionary.Add throw.
    /// </summary>
    protected override void UpdateSink(System.Collections.Generic.IList<IDataObject> changedObjects) {
        this.runSettings.BeginUpdate();
        var areas = new System.Collections.Generic.Dictionary<Identity, AreaBase>();
        int spectrumIndex = 0;
        for (int groupIndex = 0; groupIndex < this.channelGroups.Groups.Count; groupIndex++) {
            ChannelGroupDefinition group = this.channelGroups.Groups[groupIndex];
            for (int memberIndex = 0; memberIndex < group.Count; memberIndex++) {
                AreaWrapper area = new AreaWrapper(
                    this.spectraData.Spectra[spectrumIndex]);
                areas.Add(group.GetMember(memberIndex).Id, area);
                spectrumIndex++;
            }
        }

        this.runSettings.Results = areas;
        this.runSettings.EndUpdate();
    }
}

/// <summary>
/// Holds the receiver areas produced by placement and reports their position counts.
/// </summary>
internal class ReceiverAreaSink :
    DataObjectBase, IFilterSet, IDataObject, IPlayable {
    private readonly object syncRoot;

    private System.Collections.Generic.IList<ReceiverArea>
        areas = new System.Collections.Generic.List<ReceiverArea>();

    public ReceiverAreaSink() : base(DataObjectType.Data) {
        this.syncRoot = new object();
    }

    public System.Collections.Generic.IList<ReceiverArea>
        Filters {
        get {
            return this.areas;
        }

        // After swapping the list, raises a ReceiversInAreas property change and the Completed
        // event, so every assignment notifies, even one that reassigns the same list.
        set {
            lock (this.syncRoot) {
                this.areas = value;
            }

            this.OnPropertyChanged("ReceiversInAreas");
            EventHelper.Raise(this.Completed);
        }
    }

    public int OrderCount {
        get {
            int count = 0;
            lock (this.syncRoot) {
                foreach (var area in this.areas) {
                    count += area.Positions.Count;
                }
            }

            return count;
        }
    }

    /// <summary>
    /// Counts positions in active areas only. Example: one active area with 10 positions and one
    /// inactive area with 5 give BandCount 10 and OrderCount 15.
    /// </summary>
    public int BandCount {
        get {
            int count = 0;
            lock (this.syncRoot) {
                count += System.Linq.Enumerable.Sum(
                    System.Linq.Enumerable.Where(
                        this.areas,
                        area => area.IsActive),
                    area => area.Positions.Count);
            }

            return count;
        }
    }

    /// <summary>
    /// True exactly when no active area holds a position, which includes having no areas at all.
    /// </summary>
    public bool IsPlaying {
        get { return this.BandCount == 0; }
    }

    public event System.Action Completed;
}

/// <summary>
/// Measures wall-clock time from Start using local DateTime.Now; calling GetElapsedSeconds before
/// Start measures from DateTime's default value.
/// </summary>
internal class ElapsedTimer {
    private System.DateTime startTime;

    public void Start() {
        this.startTime = System.DateTime.Now;
    }

    public double GetElapsedSeconds() {
        System.DateTime now = System.DateTime.Now;
        long ticks = now.Ticks - this.startTime.Ticks;
        var elapsed = new System.TimeSpan(ticks);
        return elapsed.TotalSeconds;
    }
}

/// <summary>
/// Links the options view and the optimization settings in both directions. It also tracks the
/// reference receivers, sending their labels to the view and the selected receiver's location to
/// the signal holder.
/// </summary>
internal class ReceiverOptimizationBinder : IIterator {
    private readonly SoundSystemModel view;
    private readonly IOptimizationOptions options;
    private readonly SignalHolder signalHolder;
    private readonly OptimizationSettings settings;

    private Receiver referenceReceiver;
    private System.Collections.Generic.List<Receiver>
        receivers;

    /// <summary>
    /// Last availability value sent to the view, kept so repeated calls with the same value are
    /// skipped.
    /// </summary>
    private bool hasReceivers;

    /// <summary>
    /// The view handler is attached before InitializeView fills the view, so any change events the
    /// view raises then are already handled. The option and settings events are subscribed only
    /// after the receiver list and reference are set up, so none of those handlers runs during
    /// setup.
    /// </summary>
    public ReceiverOptimizationBinder(
        SoundSystemModel view,
        IOptimizationOptions options,
        OptimizationSettings settings,
        SignalHolder signalHolder) {
        this.view = view;
        this.view.PropertyChanged +=
            this.OnViewPropertyChanged;
        this.options = options;
        this.settings = settings;
        this.signalHolder = signalHolder;

        this.InitializeView();
        this.RebuildReceiverList();
        this.UpdateReferenceReceiver();

        this.hasReceivers = this.receivers.Count > 0;
        this.view.SetReferenceReceiversAvailable(this.hasReceivers);

        this.options.ReferenceReceiversAdded +=
            this.OnReferenceReceiversAdded;
        this.options.ReferenceReceiversRemoved +=
            this.OnReferenceReceiversRemoved;
        this.options.ReferenceReceiversReset +=
            this.RefreshReceivers;
        this.options.SelectedReferenceReceiverChanged +=
            this.OnSelectedReferenceReceiverChanged;
        this.settings.PropertyChanged +=
            this.OnSettingsPropertyChanged;
    }

    /// <summary>
    /// Detaches the view, option, settings and receiver handlers added by the constructor.
    /// </summary>
    public void Advance() {
        this.view.PropertyChanged -=
            this.OnViewPropertyChanged;
        if (this.receivers != null) {
            this.DetachReceivers();
        }

        if (this.referenceReceiver != null) {
            this.referenceReceiver.PropertyChanged -= this.OnReferenceReceiverPropertyChanged;
        }
        this.options.ReferenceReceiversAdded -=
            this.OnReferenceReceiversAdded;
        this.options.ReferenceReceiversRemoved -=
            this.OnReferenceReceiversRemoved;
        this.options.ReferenceReceiversReset -=
            this.RefreshReceivers;
        this.options.SelectedReferenceReceiverChanged -=
            this.OnSelectedReferenceReceiverChanged;
        this.settings.PropertyChanged -=
            this.OnSettingsPropertyChanged;
    }

    public object Current() {
        return this.view.GetView();
    }

    /// <summary>
    /// Copies line density, normalization mode, receiver labels, selected index and frequency range
    /// from the settings and options into the view.
    /// </summary>
    private void InitializeView() {
        this.view.ReceiverLineDensity = this.settings.ReceiverLineDensity;

        this.UpdateNormalizationMode();
        this.UpdateReceiverLabels();
        this.UpdateSelectedIndex();
        this.view.OptimizationFrequencyRange = new System.Tuple<double, double>(this.settings.OptimizationFrequencyRange.Item1,
            this.settings.OptimizationFrequencyRange.Item2);
    }

    /// <summary>
    /// Writes view edits back to the settings. A line density change also sets surface density to
    /// DefaultSurfaceDensity times the new line density, so doubling line density doubles surface
    /// density. Any property name not listed throws, so the view may raise only these four.
    /// </summary>
    private void OnViewPropertyChanged(
        object sender,
        System.ComponentModel.PropertyChangedEventArgs e) {
        switch (e.PropertyName) {
            case "ReceiverLineDensity":
                this.settings.ReceiverLineDensity = this.view.ReceiverLineDensity;
                this.settings.ReceiverSurfaceDensity =
                    OptimizationSettings2.DefaultSurfaceDensity * this.view.ReceiverLineDensity;
                break;
            case "FilterNormalizationMode":
                this.ApplyNormalizationMode(this.view.FilterNormalizationMode);
                break;
            case "OptimizationFrequencyRange":
                this.ApplyFrequencyRange(this.view.OptimizationFrequencyRange);
                break;
            // The index is stored in the options first, so UpdateReferenceReceiver reads the new
            // selection.
            case "SelectedReferenceReceiverIndex":
                this.options.SelectedReferenceReceiverIndex =
                    this.view.SelectedReferenceReceiverIndex;
                this.UpdateReferenceReceiver();
                break;
            default:
                throw new System.Exception(
                    "Unknown property changed (asc): " + e.PropertyName);
        }
    }

    /// <summary>
    /// Mirrors settings changes into the view. The first five names have no view field and are
    /// ignored, including the surface density set by the view handler; any other name throws.
    /// </summary>
    private void OnSettingsPropertyChanged(
        object sender,
        System.ComponentModel.PropertyChangedEventArgs e) {
        switch (e.PropertyName) {
            case "ReceiverSurfaceDensity":
            case "ReceiverDistributionMode":
            case "ObjectiveFunctionWeightPreset":
            case "UnspecifiedRegionsHandlingMode":
            case "OptimizationAccuracy":
                break;
            case "ReceiverLineDensity":
                this.view.ReceiverLineDensity = this.settings.ReceiverLineDensity;
                break;
            case "FilterNormalizationMode":
                this.UpdateNormalizationMode();
                break;
            case "OptimizationFrequencyRange":
                this.view.OptimizationFrequencyRange = this.settings.OptimizationFrequencyRange;
                break;
            default:
                throw new System.Exception(
                    "Unknown property changed (asc): " + e.PropertyName);
        }
    }

    /// <summary>
    /// Added and removed items are ignored; both handlers rebuild from the full list.
    /// </summary>
    private void OnReferenceReceiversAdded(
        System.Collections.Generic.IList<Receiver> added) {
        this.RefreshReceivers();
    }

    private void OnReferenceReceiversRemoved(
        System.Collections.Generic.IList<Receiver> removed) {
        this.RefreshReceivers();
    }

    /// <summary>
    /// Updates labels first, then the subscribed receiver list and availability flag, then the
    /// reference receiver and signal.
    /// </summary>
    private void RefreshReceivers() {
        this.UpdateReceiverLabels();
        this.RebuildReceiverList();
        this.UpdateReferenceReceiver();
    }

    private void OnSelectedReferenceReceiverChanged() {
        this.UpdateSelectedIndex();
        this.UpdateReferenceReceiver();
    }

    /// <summary>
    /// Leaves the view's index unchanged when there are no reference receivers.
    /// </summary>
    private void UpdateSelectedIndex() {
        if (this.options.ReferenceReceivers != null &&
            this.options.ReferenceReceivers.Count > 0) {
            this.view.SelectedReferenceReceiverIndex = this.options.SelectedReferenceReceiverIndex;
        }
    }

    /// <summary>
    /// Maps the settings' normalization mode one-to-one to the view's code, with
    /// ApplyNormalizationMode as the inverse; an unmapped value throws.
    /// </summary>
    private void UpdateNormalizationMode() {
        var mode = this.settings.FilterNormalizationMode;
        switch (mode) {
            case BRASATRA.Simulation.SoundSystemOptimization.FilterNormalizationModes
                .UnityMaxGain:
                this.view.FilterNormalizationMode = NormalizationModeCode.UnityMaxGain;
                break;
            case BRASATRA.Simulation.SoundSystemOptimization.FilterNormalizationModes
                .GlobalEqualization:
                this.view.FilterNormalizationMode = NormalizationModeCode.GlobalEqualization;
                break;
            case BRASATRA.Simulation.SoundSystemOptimization.FilterNormalizationModes
                .GlobalEqualizationWithRolloff:
                this.view.FilterNormalizationMode = NormalizationModeCode.GlobalEqualizationWithRolloff;
                break;
            case BRASATRA.Simulation.SoundSystemOptimization.FilterNormalizationModes
                .RetainReferenceReceiverResponse:
                this.view.FilterNormalizationMode =
                    NormalizationModeCode.RetainReferenceReceiverResponse;
                break;
            default:
                throw new System.Exception(
                    "Unknown filter norm. mode (asc): " +
                    this.settings.FilterNormalizationMode.ToString());
        }
    }

    /// <summary>
    /// Skipped when the receiver list is null, which leaves the previous labels in the view.
    /// </summary>
    private void UpdateReceiverLabels() {
        if (this.options.ReferenceReceivers != null) {
            System.Collections.Generic.List<string>
                labels = System.Linq.Enumerable.ToList<string>(
                    System.Linq.Enumerable.Select(
                        this.options.ReferenceReceivers,
                        receiver => receiver.Label));

            this.view.ReferenceReceiverNames = labels;
        }
    }

    private void ApplyNormalizationMode(
        NormalizationModeCode mode) {
        switch (mode) {
            case NormalizationModeCode.GlobalEqualization:
                this.settings.FilterNormalizationMode =
                    BRASATRA.Simulation.SoundSystemOptimization.FilterNormalizationModes
                        .GlobalEqualization;
                break;
            case NormalizationModeCode.GlobalEqualizationWithRolloff:
                this.settings.FilterNormalizationMode =
                    BRASATRA.Simulation.SoundSystemOptimization.FilterNormalizationModes
                        .GlobalEqualizationWithRolloff;
                break;
            case NormalizationModeCode.UnityMaxGain:
                this.settings.FilterNormalizationMode =
                    BRASATRA.Simulation.SoundSystemOptimization.FilterNormalizationModes
                        .UnityMaxGain;
                break;
            case NormalizationModeCode.RetainReferenceReceiverResponse:
                this.settings.FilterNormalizationMode =
                    BRASATRA.Simulation.SoundSystemOptimization.FilterNormalizationModes
                        .RetainReferenceReceiverResponse;
                break;
            default:
                throw new System.Exception(
                    "Unknown filter norm. mode (asc): " + mode.ToString());
        }
    }

    private void ApplyDistributionMode(
        DistributionModeCode mode) {
        switch (mode) {
            case DistributionModeCode.Lines:
                this.settings.ReceiverDistributionMode = DistributionMode.Lines;
                break;
            case DistributionModeCode.Surface:
                this.settings.ReceiverDistributionMode = DistributionMode.Surface;
                break;
            default:
                throw new System.Exception(
                    "Unknown mode (asc): " + mode.ToString());
        }
    }

    private void ApplyFrequencyRange(
        System.Tuple<double, double> range) {
        this.settings.OptimizationFrequencyRange = range;
    }

    /// <summary>
    /// Unsubscribes from the old list before replacing it, so no receiver carries the handler
    /// twice. It then copies the options' list, so later changes to that list take effect only at
    /// the next rebuild. ReferenceReceivers must not be null here, because the List copy
    /// constructor throws on null.
    /// </summary>
    private void RebuildReceiverList() {
        if (this.receivers != null) {
            this.DetachReceivers();
        }

        this.receivers = new System.Collections.Generic.List<Receiver>(this.options.ReferenceReceivers);
        this.AttachReceivers();

        // The view is told only when availability flips.
        bool available = this.receivers.Count > 0;
        if (available != this.hasReceivers) {
            this.hasReceivers = available;
            this.view.SetReferenceReceiversAvailable(this.hasReceivers);
        }
    }

    private void DetachReceivers() {
        foreach (var receiver in this.receivers) {
            receiver.PropertyChanged -=
                this.OnReceiverPropertyChanged;
        }
    }

    private void AttachReceivers() {
        foreach (var receiver in this.receivers) {
            receiver.PropertyChanged +=
                this.OnReceiverPropertyChanged;
        }
    }

    /// <summary>
    /// Moves the reference handler from the old receiver to the newly selected one and pushes that
    /// receiver's location to the signal. SelectedReferenceReceiverIndex must be a valid index into
    /// a non-empty list. With no receivers, the reference is cleared but the signal keeps its last
    /// value.
    /// </summary>
    private void UpdateReferenceReceiver() {
        if (this.referenceReceiver != null) {
            this.referenceReceiver.PropertyChanged -= this.OnReferenceReceiverPropertyChanged;
        }

        if (this.options.ReferenceReceivers != null) {
            if (this.options.ReferenceReceivers.Count > 0) {
                this.referenceReceiver =
                    this.options.ReferenceReceivers[this.options.SelectedReferenceReceiverIndex];
                this.referenceReceiver.PropertyChanged +=
                    this.OnReferenceReceiverPropertyChanged;
                this.UpdateSignal();
            } else {
                this.referenceReceiver = null;
            }
        } else {
            this.referenceReceiver = null;
        }
    }

    /// <summary>
    /// Only called after referenceReceiver has been set to a receiver.
    /// </summary>
    private void UpdateSignal() {
        this.signalHolder.Signal = this.referenceReceiver.Location;
    }

    /// <summary>
    /// Label changes are ignored here because the selected receiver is also in the receiver list,
    /// whose handler refreshes labels; any other name throws.
    /// </summary>
    private void OnReferenceReceiverPropertyChanged(
        object sender,
        System.ComponentModel.PropertyChangedEventArgs e) {
        switch (e.PropertyName) {
            case "Label":
                break;
            case "Location":
                this.UpdateSignal();
                break;
            default:
                throw new System.Exception(
                    "Unknown IReferenceReceiver property name.");
        }
    }

    /// <summary>
    /// Location is ignored here because only the reference receiver's location matters, and its own
    /// handler updates the signal. A label change refreshes the labels and reapplies the selected
    /// index.
    /// </summary>
    private void OnReceiverPropertyChanged(
        object sender,
        System.ComponentModel.PropertyChangedEventArgs e) {
        switch (e.PropertyName) {
            case "Location":
                break;
            case "Label":
                this.UpdateReceiverLabels();
                this.UpdateSelectedIndex();
                break;
            default:
                throw new System.Exception(
                    "Unknown IReferenceReceiver property name.");
        }
    }
}
