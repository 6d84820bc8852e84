/// <summary>
/// Keeps the state of one speaker source in one of four modes fixed at construction (Loudspeaker,
/// Free, Box or LineArray), and each mode allows a different set of edits. Position, orientation,
/// gain and the active box type are held here and pushed into the ArrayGeometryTable, the BoxTag
/// placement or the InputFilterSet. Every edit runs through RaiseChanged, which fires Changed and,
/// for four property names, the Updated event. The cached global origin must be recomputed by
/// UpdateGlobalOrigin after position, orientation or box type change. Cloning uses the
/// CloneableBase hooks: an empty instance from the private constructor is filled field by field.
/// </summary>
public class SoundSource : CloneableBase, INode, ISeriesStatistics {
    private readonly ActionRegistry actions;
    private readonly FilterSpecSet filterSpecs;
    private System.Collections.Generic.Dictionary<string, ISystemSource> boxTypes;
    private ISystemSource boxType;
    private Point globalOrigin;
    private double deviation;
    private bool mirrored;
    private double gain;
    private BoxTag boxTag;
    private ArrayGeometryTable geometry;
    private InputFilterSet inputFilters;
    private Orientation orientation;
    private Point position;
    private System.Tuple<string, double>[] splayAngles;
    private Mode mode;
    private System.Tuple<string, double> splayAngle;
    private int length;

    /// <summary>
    /// Builds only the parts every instance needs. GetEmptyClone uses it, and FillEmptyClone
    /// supplies the rest. The action registry maps four property names to handlers that raise
    /// Updated.
    /// </summary>
    private SoundSource() {
        actions = new ActionRegistry(null) {
            {"PositionInSoundsystemCoordinates", OnPositionChanged},
            {"OrientationInSoundsystemCoordinates", OnOrientationChanged},
            {"SplayAngleRad", OnSplayAngleChanged},
            {"BoxTypeDefinition", OnBoxTypeChanged}
        };
        position = new Point();
        orientation = new Orientation();
        gain = 0;
        deviation = 0;
        boxTypes = new System.Collections.Generic.Dictionary<string, ISystemSource>();
        splayAngles = new System.Tuple<string, double>[] { };
    }

    internal SoundSource(Mode sourceMode, int sourceLength, System.Collections.Generic.IDictionary<string, ISystemSource> availableBoxTypes, ArrayGeometryTable table, FilterSpecSet specs, bool isMirrored, BoxTag tag = null, System.Collections.Generic.IEnumerable<System.Tuple<string, double>> possibleSplayAngles = null) : this() {
        // Only four combinations pass: Loudspeaker or Free with neither tag nor angles, LineArray
        // with angles and no tag, and Box with a tag and no angles.
        if (IsInvalidCombination(sourceMode, tag, possibleSplayAngles))
            throw new System.Exception("Fehler in Box()");
        geometry = table;
        filterSpecs = specs;
        boxTag = tag;
        mode = sourceMode;
        mirrored = isMirrored;
        // The angle list is copied before the mode-specific setup because InitializeLineArray
        // searches it.
        splayAngles = ((possibleSplayAngles != null) ? System.Linq.Enumerable.ToArray<System.Tuple<string, double>>(possibleSplayAngles) : new System.Tuple<string, double>[] { });
        Length = sourceLength;
        boxTypes = new System.Collections.Generic.Dictionary<string, ISystemSource>(availableBoxTypes);
        string b = geometry.GetBoxType();
        // The box type named by the geometry table must be a key of the given dictionary, or the
        // lookup throws.
        boxType = availableBoxTypes[b];
        inputFilters = new InputFilterSet(geometry, boxType, specs);
        // Any change inside the filter set is reported as an InputConfig change of this source.
        inputFilters.Changed += OnInputFiltersChanged;
        Mode a = mode;
        if (a == Mode.Box) {
            InitializeFromBoxTag();
        } else {
            if (a == Mode.LineArray) {
                InitializeLineArray();
            } else {
                if (a == Mode.Loudspeaker || a == Mode.Free) {
                    InitializeDefault();
                }
            }
        }
        // Runs last because it needs the box type, position and orientation all set.
        UpdateGlobalOrigin();
    }

    /// <summary>
    /// Maps the box type's own Position point from box coordinates into global coordinates using
    /// this source's position and orientation. It is computed on every read, unlike Start.
    /// </summary>
    internal Point GlobalPosition {
        get {
            return FrameTransform.ToGlobalPoint(boxType.Position, position, orientation);
        }
    }

    public event System.Action<ValueKind> Updated;

    /// <summary>
    /// Each Record, Scale and Offset overload only builds a change object holding the value and
    /// this source. No field of this source is altered here.
    /// </summary>
    public Change Record(Point cjpp) {
        return new SetVectorChange(cjpp, this);
    }

    public Change Record(Orientation cjpp) {
        return new SetRangeChange(cjpp, this);
    }

    public Change Record(System.Tuple<string, double> cjpp) {
        return new SetNamedValueChange(cjpp, this);
    }

    public Change Record(ISystemSource cjpp) {
        return new SetSourceChange(cjpp, this);
    }

    public Change Scale(double cjpp) {
        return new SetScaleChange(cjpp, this);
    }

    public Change Offset(double cjpp) {
        return new SetOffsetChange(cjpp, this);
    }

    /// <summary>
    /// Returns a copy of the cached origin, so it is only as current as the last UpdateGlobalOrigin
    /// call.
    /// </summary>
    public Point Start {
        get {
            return globalOrigin.Copy();
        }
    }

    public int Length {
        get {
            return length;
        }

        internal set {
            length = value;
        }
    }

    /// <summary>
    /// Reads return a fresh Point copy. The setter depends on the mode and throws for Loudspeaker
    /// and LineArray sources.
    /// </summary>
    public Point Minimum {
        get {
            return new Point(position[0], position[1], position[2]);
        }

        internal set {
            switch (mode) {
                case Mode.Loudspeaker:
                    throw new System.Exception("Changing Box Position for SoundSources of type S4.SoundSources.GLL.Loudspeaker not allowed.");
                case Mode.Free:
                    // Free mode compares component by component and stores a new Point, so writing
                    // an equal value raises nothing.
                    if (position[0] != value[0] || position[1] != value[1] || position[2] != value[2]) {
                        position = new Point(value[0], value[1], value[2]);
                        RaiseChanged("PositionInSoundsystemCoordinates");
                    }

                    break;
                case Mode.Box:
                    if (position[0] != value[0] || position[1] != value[1] || position[2] != value[2]) {
                        // Box mode keeps the caller's Point and refreshes the global origin. It
                        // writes a separate copy into the tag placement, so the two do not share
                        // an instance.
                        position = value;
                        UpdateGlobalOrigin();
                        boxTag.Placement.Position = new Point(value[0], value[1], value[2]);
                        RaiseChanged("PositionInSoundsystemCoordinates");
                    }

                    break;
                case Mode.LineArray:
                    throw new System.Exception("Changing Box Position for SoundSources of type S4.SoundSources.GLL.Linearray not allowed.");
            }
        }
    }

    /// <summary>
    /// Reads return a copy. Writes follow the same per-mode rules as Minimum, except that a line
    /// array turns the request into a choice of splay angle.
    /// </summary>
    public Orientation Maximum {
        get {
            return new Orientation(orientation[0], orientation[1], orientation[2]);
        }

        internal set {
            Mode currentMode = mode;
            if (currentMode == Mode.Loudspeaker) {
                throw new System.Exception("Changing Box Orientation for SoundSources of type S4.SoundSources.Loudspeaker not allowed.");
            } else if (currentMode == Mode.Free) {
                if (orientation[0] != value[0] || orientation[1] != value[1] || orientation[2] != value[2]) {
                    orientation = new Orientation(value[0], value[1], value[2]);
                    RaiseChanged("OrientationInSoundsystemCoordinates");
                }
            } else if (currentMode == Mode.Box) {
                if (orientation[0] != value[0] || orientation[1] != value[1] || orientation[2] != value[2]) {
                    orientation = value;
                    UpdateGlobalOrigin();
                    boxTag.Placement.Orientation = new Orientation(value[0], value[1], value[2]);
                    RaiseChanged("OrientationInSoundsystemCoordinates");
                }
            } else if (currentMode == Mode.LineArray) {
                // Only the second orientation component is the target. Each candidate swaps the
                // current splay contribution for a candidate angle, with the sign inverted when
                // mirrored. Example: orientation[1] 0.1, current splay 0.05, unmirrored, angles 0,
                // 0.05 and 0.1, target 0.2 give candidates 0.05, 0.1 and 0.15, so index 2 wins.
                double target = value[1];
                double smallest = double.MaxValue;
                int nearest = 0;
                for (int i = 0; i < System.Linq.Enumerable.Count<System.Tuple<string, double>>(splayAngles); i++) {
                    double candidate = orientation[1] - splayAngle.Item2 * (mirrored ? -1 : 1) + splayAngles[i].Item2 * (mirrored ? -1 : 1);
                    // The distance is clamped to the best so far, so a tie never beats an earlier
                    // index and the first closest angle is kept.
                    double distance = System.Math.Min(smallest, System.Math.Abs(candidate - target));
                    if (distance < smallest) {
                        smallest = distance;
                        nearest = i;
                    }
                }

                // The orientation field itself is not written here. The Summary setter updates the
                // splay angle and the geometry table.
                Summary = splayAngles[nearest];
            }
        }
    }

    /// <summary>
    /// Current splay angle as a name and value pair. It exists only for line arrays; every other
    /// mode throws on read and write.
    /// </summary>
    public System.Tuple<string, double> Summary {
        get {
            if (mode == Mode.LineArray) {
                return new System.Tuple<string, double>(splayAngle.Item1, splayAngle.Item2);
            }

            throw new System.Exception("Property SplayAngle is only available for SoundSources of type S4.SoundSources.GLL.Linearray.");
        }

        internal set {
            if (mode == Mode.LineArray) {
                // Compares by name and value, so setting an equal pair again raises nothing. The
                // new value is also pushed into the geometry table.
                if (splayAngle.Item1 != value.Item1 || splayAngle.Item2 != value.Item2) {
                    splayAngle = new System.Tuple<string, double>(value.Item1, value.Item2);
                    geometry.SplayAngle = value.Item2;
                    RaiseChanged("SplayAngleRad");
                }
            } else {
                throw new System.Exception("Property SplayAngle is only available for SoundSources of type S4.SoundSources.GLL.Linearray.");
            }
        }
    }

    /// <summary>
    /// The getter hands out the internal array itself. The setter never edits that array in place;
    /// it replaces it.
    /// </summary>
    public System.Collections.Generic.IEnumerable<System.Tuple<string, double>> Summaries {
        get {
            if (mode == Mode.LineArray) {
                return splayAngles;
            }

            throw new System.Exception("Property PossibleSplayAngles is only available for SOundSOurces of type S4.SOundSources.GLL.Linearray.");
        }

        internal set {
            if (mode == Mode.LineArray) {
                System.Tuple<string, double>[] newAngles = System.Linq.Enumerable.ToArray<System.Tuple<string, double>>(value);
                // The list counts as unchanged only when its length and every name and value pair
                // match, in order.
                bool unchanged = System.Linq.Enumerable.Count<System.Tuple<string, double>>(splayAngles) == System.Linq.Enumerable.Count<System.Tuple<string, double>>(newAngles);
                for (int i = 0; i < System.Math.Min(System.Linq.Enumerable.Count<System.Tuple<string, double>>(splayAngles), System.Linq.Enumerable.Count<System.Tuple<string, double>>(value)); i++) {
                    if (splayAngles[i].Item1 != newAngles[i].Item1 || splayAngles[i].Item2 != newAngles[i].Item2) {
                        unchanged = false;
                    }
                }

                if (unchanged) {
                    return;
                }

                splayAngles = newAngles;
                RaiseChanged("PossibleSplayAnglesRad");
                // After a new list arrives, the entry closest in value to the current splay angle
                // is selected. Example: current 0.05 with new angles 0, 0.04 and 0.1 gives
                // distances 0.05, 0.01 and 0.05, so 0.04 is chosen. The strict comparison keeps
                // the first of equal distances.
                double smallest = double.MaxValue;
                int nearest = 0;
                for (int i = 0; i < System.Linq.Enumerable.Count<System.Tuple<string, double>>(splayAngles); i++) {
                    double distance = System.Math.Abs(splayAngles[i].Item2 - splayAngle.Item2);
                    if (distance < smallest) {
                        smallest = distance;
                        nearest = i;
                    }
                }

                Summary = splayAngles[nearest];
            } else {
                throw new System.Exception("Property PossibleSplayAngles is only available for SOundSOurces of type S4.SOundSources.GLL.Linearray.");
            }
        }
    }

    /// <summary>
    /// Reads return a copy of the dictionary, so callers cannot change the available box types
    /// through it.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, ISystemSource> Buckets {
        get {
            return new System.Collections.Generic.Dictionary<string, ISystemSource>(boxTypes);
        }

        internal set {
            // Only the key sets are compared. The same count with every new key already present
            // means no change, even if the values differ.
            if (boxTypes.Keys.Count != value.Keys.Count || System.Linq.Enumerable.Count<string>(System.Linq.Enumerable.Intersect<string>(boxTypes.Keys, value.Keys)) != value.Keys.Count) {
                boxTypes = new System.Collections.Generic.Dictionary<string, ISystemSource>(value);
                // If the active box type's name is gone, the first value in dictionary enumeration
                // order becomes active through Leader.
                if (!boxTypes.ContainsKey(boxType.Name))
                    Leader = System.Linq.Enumerable.ElementAt<ISystemSource>(boxTypes.Values, 0);
                RaiseChanged("AvailableBoxTypeDefinitions");
            }
        }
    }

    public ISystemSource Leader {
        get {
            return boxType;
        }

        internal set {
            // Compares identity, so a different instance with the same name is still applied.
            if ((object) value == (object) boxType) {
                return;
            }

            // Membership is checked by name only, not by instance.
            if (boxTypes.ContainsKey(value.Name)) {
                boxType = value;
                geometry.SetBoxType(value.Name, value.Count);
                // The first input key of the new type becomes the active input in the geometry
                // table, so the type needs at least one input.
                geometry.ActiveInput = System.Linq.Enumerable.ElementAt<string>(boxType.Inputs.Keys, 0);
                if (mode == Mode.Box) {
                    boxTag.TypeName = boxType.Name;
                }

                // The outgoing filter set is passed to PropertiesChanged. A new set is then built
                // for the new type, passed to ContentChanged and subscribed, so its changes
                // surface as InputConfig.
                DelegateExtensions.InvokeCollectionChanged(PropertiesChanged, this, new System.Collections.Generic.List<InputFilterSet>() {
                    inputFilters
                });
                inputFilters = new InputFilterSet(geometry, boxType, filterSpecs);
                DelegateExtensions.InvokeCollectionChanged(ContentChanged, this, new System.Collections.Generic.List<InputFilterSet>() {
                    inputFilters
                });
                inputFilters.Changed += OnInputFiltersChanged;
                RaiseChanged("BoxTypeDefinition");
            } else {
                throw new System.Exception("Atempting to set BoxTypeDefinition to a value that is not available for this Box");
            }
        }
    }

    public double Mean {
        get {
            return gain;
        }

        // A write that differs is mirrored into the geometry table before Gain is raised.
        internal set {
            if (gain == value) {
                return;
            }

            gain = value;
            geometry.Gain = gain;
            RaiseChanged("Gain");
        }
    }

    public double Deviation {
        get {
            return deviation;
        }

        internal set {
            if (deviation != value) {
                throw new System.NotImplementedException();
            }
        }
    }

    /// <summary>
    /// The input filter set is exposed both as Group and as the only child returned by GetChildren.
    /// </summary>
    public IGroupSource Group => inputFilters;

    public event ItemsChangedHandler ContentChanged;

    public event ItemsChangedHandler PropertiesChanged;

    public event PropertyChangedHandler Changed;

    public System.Collections.Generic.IEnumerable<INode> GetChildren() {
        return new System.Collections.Generic.List<INode>() {
            inputFilters
        };
    }

    public System.Collections.Generic.IEnumerable<System.Type> GetInterfaceTypes() {
        return new System.Collections.Generic.List<System.Type>() {
            typeof(ISeriesStatistics)
        };
    }

    private void InitializeDefault() {
        position = new Point(0, 0, 0);
        orientation = new Orientation(0, 0, 0);
        splayAngle = null;
    }

    /// <summary>
    /// Picks the splay entry whose value exactly equals the geometry table's splay angle. If
    /// several match, the last one wins; if none matches, it throws.
    /// </summary>
    private void InitializeLineArray() {
        position = new Point(0, 0, 0);
        orientation = new Orientation(0, 0, 0);
        bool found = false;
        for (int i = 0; i < System.Linq.Enumerable.Count<System.Tuple<string, double>>(splayAngles); i++) {
            if (splayAngles[i].Item2 == geometry.SplayAngle) {
                splayAngle = new System.Tuple<string, double>(splayAngles[i].Item1, splayAngles[i].Item2);
                found = true;
            }
        }

        if (!found) {
            throw new System.Exception();
        }
    }

    /// <summary>
    /// Box mode starts from copies of the tag placement, so later edits to the tag's Point objects
    /// do not reach this source.
    /// </summary>
    private void InitializeFromBoxTag() {
        position = new Point(boxTag.Placement.Position[0], boxTag.Placement.Position[1], boxTag.Placement.Position[2]);
        orientation = new Orientation(boxTag.Placement.Orientation[0], boxTag.Placement.Orientation[1], boxTag.Placement.Orientation[2]);
        splayAngle = null;
    }

    private static bool IsInvalidCombination(Mode sourceMode, BoxTag tag, System.Collections.Generic.IEnumerable<System.Tuple<string, double>> possibleSplayAngles) {
        bool loudspeaker = (sourceMode == Mode.Loudspeaker) && (tag == null) && (possibleSplayAngles == null);
        bool free = (sourceMode == Mode.Free) && (tag == null) && (possibleSplayAngles == null);
        bool lineArray = (sourceMode == Mode.LineArray) && (tag == null) && (possibleSplayAngles != null);
        bool box = (sourceMode == Mode.Box) && (tag != null) && (possibleSplayAngles == null);
        return !(loudspeaker | free | lineArray | box);
    }

    private void OnInputFiltersChanged(System.Type type, INode node, System.ComponentModel.PropertyChangedEventArgs e) {
        RaiseChanged("InputConfig");
    }

    /// <summary>
    /// Transforms the box type's Origin point into global coordinates and caches it for Start.
    /// </summary>
    private void UpdateGlobalOrigin() {
        globalOrigin = FrameTransform.ToGlobalPoint(boxType.Origin, position, orientation);
    }

    protected override void LockForCloneImpl() {
        inputFilters.LockForClone();
    }

    protected override void UnlockAfterCloneImpl() {
        inputFilters.UnlockAfterClone();
    }

    protected override object GetEmptyClone() {
        return new SoundSource();
    }

    /// <summary>
    /// Position, orientation and the global origin are deep-copied. The splay tuples, the angle
    /// array and the box type instance are shared with the original. The filter set is cloned
    /// through the clone map, and the clone subscribes its own handler to it.
    /// </summary>
    protected override void FillEmptyClone(object cjpp, System.Collections.Generic.IDictionary<CloneKey, object> cjpq) {
        SoundSource clone = cjpp as SoundSource;
        clone.mode = mode;
        clone.Length = Length;
        clone.geometry = geometry;
        clone.boxTag = boxTag;
        clone.mirrored = mirrored;
        clone.position = position.Copy();
        clone.orientation = orientation.Copy();
        clone.splayAngle = splayAngle;
        if (splayAngles != null) {
            clone.splayAngles = splayAngles;
        } else {
            clone.splayAngles = null;
        }

        clone.boxTypes = new System.Collections.Generic.Dictionary<string, ISystemSource>(boxTypes);
        clone.boxType = boxType;
        clone.gain = gain;
        clone.deviation = deviation;
        clone.inputFilters = inputFilters.Clone(cjpq) as InputFilterSet;
        clone.inputFilters.Changed += clone.OnInputFiltersChanged;
        clone.globalOrigin = new Point(globalOrigin[0], globalOrigin[1], globalOrigin[2]);
    }

    /// <summary>
    /// Every notification fires Changed first, then looks up a per-name action. Only the four names
    /// registered in the constructor map to handlers that raise Updated.
    /// </summary>
    private void RaiseChanged(string propertyName) {
        DelegateExtensions.InvokePropertyChanged(Changed, typeof(ISeriesStatistics), this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        actions.GetActionOrDefault(propertyName).Invoke();
    }

    internal void SetConfig(ArrayGeometryTable cjpp) {
        geometry = cjpp;
        inputFilters.Geometry = geometry;
    }

    internal void SetParentSource(BoxTag cjpp) {
        boxTag = cjpp;
    }

    internal void SetMirrored(bool cjpp) {
        mirrored = cjpp;
    }

    /// <summary>
    /// The filter set is reconfigured only when a different table instance arrives. Gain is always
    /// re-read from the table, and Gain is raised only if the value differs.
    /// </summary>
    internal void UpdateConfig(ArrayGeometryTable cjpp) {
        if ((object) geometry != (object) cjpp) {
            geometry = cjpp;
            inputFilters.Reconfigure(geometry, boxType);
        }

        Mean = geometry.Gain;
    }

    /// <summary>
    /// Order matters: the tag is set before Minimum and Maximum because in Box mode those setters
    /// write into the tag placement, and in Loudspeaker or LineArray mode Minimum throws. The box
    /// type is assigned after them, so the closing UpdateGlobalOrigin recomputes the origin with
    /// the new type.
    /// </summary>
    internal void ReplaceBoxState(ArrayGeometryTable cjpp, BoxTag cjpq, int cjpr, ISystemSource cjps) {
        if ((object) geometry != (object) cjpp) {
            geometry = cjpp;
            inputFilters.Reconfigure(geometry, cjps);
        }

        Mean = geometry.Gain;
        boxTag = cjpq;
        Minimum = new Point(cjpq.Placement.Position[0], cjpq.Placement.Position[1], cjpq.Placement.Position[2]);
        Maximum = new Orientation(cjpq.Placement.Orientation[0], cjpq.Placement.Orientation[1], cjpq.Placement.Orientation[2]);
        Length = cjpr;
        boxType = cjps;
        RaiseChanged("BoxTypeDefinition");
        UpdateGlobalOrigin();
    }

    /// <summary>
    /// Expects a line array, because the current splay angle is dereferenced and Summaries throws
    /// in other modes. The box type is looked up in the new dictionary by the table's box type
    /// name, so the dictionary must contain that name.
    /// </summary>
    internal void Reinitialize(ArrayGeometryTable cjpp, int cjpq, System.Collections.Generic.IDictionary<string, ISystemSource> cjpr, System.Collections.Generic.IEnumerable<System.Tuple<string, double>> cjps, bool cjpt) {
        geometry = cjpp;
        ISystemSource selected = cjpr[geometry.GetBoxType()];
        inputFilters.Reconfigure(geometry, selected);
        Mean = geometry.Gain;
        // As in the Buckets setter, only the key sets decide whether AvailableBoxTypeDefinitions
        // is raised.
        if (!(boxTypes.Keys.Count == cjpr.Keys.Count && System.Linq.Enumerable.Count<string>(System.Linq.Enumerable.Intersect<string>(boxTypes.Keys, cjpr.Keys)) == cjpr.Keys.Count)) {
            boxTypes = new System.Collections.Generic.Dictionary<string, ISystemSource>(cjpr);
            RaiseChanged("AvailableBoxTypeDefinitions");
        }

        if ((object) boxType != (object) boxTypes[geometry.GetBoxType()]) {
            boxType = boxTypes[geometry.GetBoxType()];
            RaiseChanged("BoxTypeDefinition");
        }

        Length = cjpq;
        mirrored = cjpt;
        System.Tuple<string, double> b = null;
        bool found = false;
        // The last angle whose value equals the table's splay angle wins, and no match throws.
        foreach (System.Tuple<string, double> candidate in cjps) {
            if (candidate.Item2 == geometry.SplayAngle) {
                b = candidate;
                found = true;
            }
        }

        if (found) {
            if (splayAngle.Item1 != b.Item1 || splayAngle.Item2 != b.Item2) {
                splayAngle = new System.Tuple<string, double>(b.Item1, b.Item2);
                RaiseChanged("SplayAngleRad");
            }
        } else {
            throw new System.Exception();
        }

        // Applied last. The chosen angle's value is in the new list at distance zero, so the
        // reselection in the Summaries setter keeps an angle of that value.
        Summaries = cjps;
    }

    /// <summary>
    /// Sets both values directly, bypassing the per-mode checks of Minimum and Maximum. Each is
    /// replaced and raised only when its difference exceeds the tiny threshold, and the global
    /// origin is always recomputed.
    /// </summary>
    internal void SetPositionAndOrientation(Point cjpp, Orientation cjpq) {
        if ((position - cjpp).Norm > 4.94e-322) {
            position = new Point(cjpp[0], cjpp[1], cjpp[2]);
            RaiseChanged("PositionInSoundsystemCoordinates");
        }

        double sum = 0d;
        for (int i = 0; i < 3; i++) {
            sum += System.Math.Pow(cjpq.ToArray()[i] - orientation.ToArray()[i], 2d);
        }

        if (sum > 4.94e-322) {
            orientation = new Orientation(cjpq[0], cjpq[1], cjpq[2]);
            RaiseChanged("OrientationInSoundsystemCoordinates");
        }

        UpdateGlobalOrigin();
    }

    /// <summary>
    /// The four handlers translate property names into ValueKind codes Zero to Three for Updated
    /// subscribers.
    /// </summary>
    private void OnPositionChanged() {
        EventInvoker.Raise<ValueKind>(Updated, ValueKind.Zero);
    }

    private void OnOrientationChanged() {
        EventInvoker.Raise<ValueKind>(Updated, ValueKind.One);
    }

    private void OnSplayAngleChanged() {
        EventInvoker.Raise<ValueKind>(Updated, ValueKind.Two);
    }

    private void OnBoxTypeChanged() {
        EventInvoker.Raise<ValueKind>(Updated, ValueKind.Three);
    }
}
