/*
 * Keeps a group of loudspeaker boxes that share one group position and orientation, with each box
 * paired with its own ArraySolver at the same list index. Each box holds its position and
 * orientation relative to the group. Whenever the group transform or a box's placement changes,
 * the solver's world pose is recomputed by applying the composite transform to the box's local
 * values. The public Append, Insert and AppendRange methods only build Change objects, while the
 * internal setters, AddBox and RemoveBox do the actual mutation and raise events tagged with the
 * observed interface type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

public class BoxCollection : CloneableBase, INode, IChartSeries, IBounds
{
    /// <summary>
    /// boxes[i] and solvers[i] belong together: add, remove and clone keep both lists the same
    /// length and order, because solver updates look up one list by the other's index.
    /// </summary>
    private List<SoundSource> boxes = new List<SoundSource>();
    private List<ArraySolver> solvers = new List<ArraySolver>();
    /// <summary>
    /// Group pose: Lower reads and writes its translation, and Upper reads and writes its rotation
    /// as Euler angles.
    /// </summary>
    private CompositeTransform transform;
    private LoudspeakerView view;
    /// <summary>
    /// GetEmptyClone uses this constructor; all fields are then set by FillEmptyClone.
    /// </summary>
    internal BoxCollection(){}
    /// <summary>
    /// The view must be assigned before AddBox, because AddBox reads view.SpecSet and view.Sources;
    /// a new collection therefore starts with one box, named "box 0", at the group origin with zero
    /// orientation, level and delay.
    /// </summary>
    internal BoxCollection(LoudspeakerView loudspeakerView)
    {
        this.view = loudspeakerView;
        Transform translation = new Transform();
        AxisRotation rotation = new AxisRotation();
        this.transform = new CompositeTransform(rotation, translation);
        this.AddBox("box 0", new Point((double)0, (double)0, (double)0), new Orientation((double)0, (double)0, (double)0), (double)0, (double)0);
    }
    internal List<ArraySolver> Solvers { get { return this.solvers; } }
    public Point Lower
    {
        get
        {
            return new Point(this.transform.Translation.X, this.transform.Translation.Y, this.transform.Translation.Z);
        }
        internal set
        {
            // An exact comparison; an unchanged value returns early, so no solver update and no
            // event happens.
            if (this.transform.Translation.X == value[0] && this.transform.Translation.Y == value[1] && this.transform.Translation.Z == value[2])
            {
                return;
            }
            // Every box's world position depends on the group translation, so all solvers are
            // updated, not just one.
            this.transform.Translation.Assign(new Transform(new Vector3(value[0], value[1], value[2])));
            this.UpdateSolverTransforms();
            this.RaisePropertyChanged("Position", typeof(IChartSeries));
            this.RaisePropertyChanged("Position", typeof(IBounds));
        }
    }
    public Orientation Upper
    {
        get
        {
            // The angles are recomputed from the stored rotation on each read, not kept as set.
            var angles = Euler.ToAngles(this.transform.Rotation);
            return new Orientation(angles.Item1, angles.Item2, angles.Item3);
        }
        internal set
        {
            var angles = Euler.ToAngles(this.transform.Rotation);
            // A tolerance of 1e-08 per angle is used because the current angles come from
            // converting the rotation back to Euler angles; for example, setting (10, 0, 0) again
            // is a no-op even if ToAngles yields 10.000000001.
            if (Math.Abs(angles.Item1 - value[0]) <= 1e-08 &&
                Math.Abs(angles.Item2 - value[1]) <= 1e-08 &&
                Math.Abs(angles.Item3 - value[2]) <= 1e-08)
            {
                return; // Nothing to do
            }
            // Rotating the group moves every box's world pose, so all solvers are recomputed
            // before listeners are told.
            this.transform.Rotation.Assign(Euler.FromAngles(value[0], value[1], value[2]));
            this.UpdateSolverTransforms();
            this.RaisePropertyChanged("Orientation", typeof(IChartSeries));
            this.RaisePropertyChanged("Orientation", typeof(IBounds));
        }
    }
    public IList<SoundSource> Items
    {
        get { return this.boxes; }
    }
    public int Count
    {
        get { return this.boxes.Count; }
    }
    public double Weight
    {
        // Sums each box's Leader.Damping; an empty collection gives 0.
        get { return this.boxes.Sum(box => box.Leader.Damping); }
    }
    /// <summary>
    /// These methods only return Change objects bound to this collection; calling them leaves the
    /// collection unchanged.
    /// </summary>
    public Change Append(Point position)
    {
        return new SetStartChange(position, this);
    }
    public Change Append(Orientation orientation)
    {
        return new SetIntervalChange(orientation, this);
    }
    public Change Insert(int index)
    {
        return new AddCountChange(index, this);
    }
    public Change AppendRange(string name, Point position, Orientation orientation, double level = 0, double delay = 0)
    {
        return new AddSeriesChange(name, position, orientation, level, delay, this);
    }
    public event ItemsChangedHandler ItemsChanged;
    public event ItemsChangedHandler ItemsReplaced;
    public event PropertyChangedHandler Changed;

    public IEnumerable<INode> GetObjects()
    {
        // Returns a new list, so callers cannot alter the box list through it.
        return this.boxes.Cast<INode>().ToList();
    }
    public IEnumerable<Type> GetObservedTypes()
    {
        // These are the types passed as the first argument of Changed, telling listeners which
        // interface a property belongs to.
        return new List<Type> { typeof(IChartSeries), typeof(IBounds) };
    }
    protected override void LockForCloneImpl()
    {
        foreach (var box in this.boxes)
        {
            box.LockForClone();
        }
    }
    protected override void UnlockAfterCloneImpl()
    {
        foreach (var box in this.boxes)
        {
            box.UnlockAfterClone();
        }
    }
    protected override Object GetEmptyClone()
    {
        return new BoxCollection();
    }
    /// <summary>
    /// Builds a new CompositeTransform from the current translation and rotation, then clones
    /// solver and box pairs in index order. Each cloned box is given the first geometry of the
    /// cloned solver at the same index.
    /// </summary>
    protected override void FillEmptyClone(Object clone, System.Collections.Generic.IDictionary<CloneKey, Object> clones)
    {
        var target = clone as BoxCollection;
        target.view = this.view;
        target.transform = new CompositeTransform();
        target.transform.Translation.Assign(new Transform(this.transform.Translation));
        target.transform.Rotation.Assign(new AxisRotation(this.transform.Rotation));
        target.boxes = new List<SoundSource>();
        target.solvers = new List<ArraySolver>();
        for (var i = 0; i < this.boxes.Count; ++i)
        {
            target.solvers.Add(this.solvers[i].Clone());
            target.boxes.Add(this.boxes[i].Clone(clones) as SoundSource);
            target.boxes[i].SetConfig(target.solvers[i].Instance.Config.Geometries[0]);
            target.boxes[i].Changed += target.OnBoxChanged;
        }
    }
    protected void RaisePropertyChanged(String propertyName, Type type)
    {
        this.Changed?.Invoke(type, this, new PropertyChangedEventArgs(propertyName));
    }
    protected void RaiseItemsChanged(INode sender, IEnumerable<INode> items)
    {
        this.ItemsChanged?.Invoke(sender, items);
    }
    protected void RaiseItemsReplaced(INode sender, IEnumerable<INode> items)
    {
        this.ItemsReplaced?.Invoke(sender, items);
    }
    /// <summary>
    /// Unhooks the handler before removal, then removes the box and solver at the same index. It
    /// then renumbers each remaining box's Length to 0..n-1, since OnBoxChanged uses Length as the
    /// solver index. For example, removing index 1 from boxes 0, 1, 2 gives the old box 2 a Length
    /// of 1. An out-of-range index throws from List before anything changes.
    /// </summary>
    internal void RemoveBox(int index)
    {
        var removed = new List<SoundSource> { this.boxes[index] };
        this.boxes[index].Changed -= this.OnBoxChanged;
        this.boxes.RemoveAt(index);
        this.solvers.RemoveAt(index);
        for (var i = 0; i < this.boxes.Count; ++i)
        {
            this.boxes[i].Length = i;
        }
        this.RaiseItemsReplaced(this, removed);
        this.RaisePropertyChanged("NumberOfBoxes", typeof(IChartSeries));
        this.RaisePropertyChanged("Boxes", typeof(IChartSeries));
    }
    /// <summary>
    /// Prepares a solver from the view's spec set, then creates a cluster-mode box whose Length is
    /// the current count, that is, its future index. Minimum, Maximum, Mean and Deviation hold the
    /// position, orientation, level and delay. The solver is added before UpdateSolverTransform
    /// runs, so index box.Length already exists in both lists.
    /// </summary>
    internal void AddBox(String name, Point position, Orientation orientation, double level, double delay)
    {
        var solver = new ArraySolver();
        solver.Instance.SwitchConfig(this.view.SpecSet);
        solver.Prepare();
        solver.Refresh();
        solver.Instance.ApplyConfig(this.view.SpecSet);
        this.solvers.Add(solver);
        var box = new SoundSource(Mode.Free, this.boxes.Count, this.view.Sources, solver.Instance.Config.Geometries[0], this.view.SpecSet, false, null, null) { Minimum = position, Maximum = orientation, Mean = level, Deviation = delay };
        this.boxes.Add(box);
        this.UpdateSolverTransform(box.Length);
        box.Changed += this.OnBoxChanged;
        var added = new List<SoundSource> { box };
        this.RaiseItemsChanged(this, added);
        this.RaisePropertyChanged("NumberOfBoxes", typeof(IChartSeries));
        this.RaisePropertyChanged("Boxes", typeof(IChartSeries));
    }
    /// <summary>
    /// For each index, maps the box's local position (Minimum) through the group transform. It
    /// combines the group rotation with the box's Euler rotation (Maximum) and writes the resulting
    /// world position and angles to the solver.
    /// </summary>
    private void UpdateSolverTransforms()
    {
        for (var i = 0; i < this.solvers.Count; ++i)
        {
            var point = new Vector3(this.boxes[i].Minimum[0], this.boxes[i].Minimum[1], this.boxes[i].Minimum[2]);
            var transformed = this.transform.TransformPoint(point);
            this.solvers[i].Instance.Position = new Point(transformed[0], transformed[1], transformed[2]);
            var rotation = Euler.FromAngles(this.boxes[i].Maximum[0], this.boxes[i].Maximum[1], this.boxes[i].Maximum[2]);
            var angles = Euler.ToAngles(AxisRotation.Combine(this.transform.Rotation, rotation));
            this.solvers[i].Instance.Orientation = new Orientation(angles.Item1, angles.Item2, angles.Item3);
        }
    }
    /// <summary>
    /// Same computation as UpdateSolverTransforms, but for one index only.
    /// </summary>
    private void UpdateSolverTransform(int index)
    {
        var point = new Vector3(this.boxes[index].Minimum[0], this.boxes[index].Minimum[1], this.boxes[index].Minimum[2]);
        var transformed = this.transform.TransformPoint(point);
        this.solvers[index].Instance.Position = new Point(transformed[0], transformed[1], transformed[2]);
        var rotation = Euler.FromAngles(this.boxes[index].Maximum[0], this.boxes[index].Maximum[1], this.boxes[index].Maximum[2]);
        var angles = Euler.ToAngles(AxisRotation.Combine(this.transform.Rotation, rotation));
        this.solvers[index].Instance.Orientation = new Orientation(angles.Item1, angles.Item2, angles.Item3);
    }
    /// <summary>
    /// Only position or orientation changes move the solver; any box change still raises
    /// XglcConfig. The sender must be an ISeriesStatistics whose Length equals its list index.
    /// </summary>
    private void OnBoxChanged(Type type, INode node, PropertyChangedEventArgs args)
    {
        if (args.PropertyName == "PositionInSoundsystemCoordinates" ||
            args.PropertyName == "OrientationInSoundsystemCoordinates")
        {
            this.UpdateSolverTransform((node as ISeriesStatistics).Length);
        }
        this.RaisePropertyChanged("XglcConfig", typeof(IChartSeries));
    }
    /// <summary>
    /// Re-runs refresh, prepare and config application on every solver, in list order.
    /// </summary>
    internal void UpdateAllBoxes()
    {
        foreach (var solver in this.solvers)
        {
            solver.Refresh();
            solver.Prepare();
            solver.Instance.ApplyConfig(this.view.SpecSet);
        }
    }
    /// <summary>
    /// Returns a ClearChange bound to this collection without changing it.
    /// </summary>
    internal Change CreateCollectionSource()
    {
        return new ClearChange(this);
    }
}
