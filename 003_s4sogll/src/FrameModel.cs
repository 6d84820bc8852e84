/*
 * Keeps a rigging frame and its ordered chain of cabinets consistent: which cabinet types and
 * connectors may follow one another, how many cabinets there are, and where each one hangs and
 * points. Definition changes go through _ApplyDefinition or ApplyDefinitionReversed. Count changes
 * go through the Index setter. Each path rebuilds m_boxes so that entry i stays paired with
 * BoxGeometries[i], repositions every cabinet and recomputes the cached centre of mass. Frame and
 * box Changed events flow into Frame_PropertyChanged and Box_PropertyChanged, which re-resolve the
 * types of later cabinets. Two caches keyed by frame Title memoise connector and box-type lookups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

/// <summary>
/// GLL-specific implementation of a soundsystem description.
/// </summary>
public class FrameModel : CloneableBase, INode, IStepConfig
{
    private readonly LinearrayView m_arraySystem;
    /// <summary>
    /// Callback run after a frame type change has re-resolved all cabinets; the other paths never
    /// call it.
    /// </summary>
    private readonly Action m_onNewHeights;
    private ArraySolver m_solver;
    private FrameFilterModel m_frame;
    /// <summary>
    /// Box type definitions keyed by name; keys are looked up with geometry hnvd() results and
    /// values expose Name.
    /// </summary>
    private IDictionary<string, ISystemSource> m_boxTypes;
    /// <summary>
    /// Connector definitions scanned by _HasConnector; each one says which labels may meet for a
    /// given frame Title.
    /// </summary>
    private IEnumerable<LabeledScale> m_connectors;
    /// <summary>
    /// Cabinets in hanging order: index 0 attaches to the frame, and each later index attaches to
    /// the one before it.
    /// </summary>
    private List<SoundSource> m_boxes;
    /// <summary>
    /// Matching connectors per "first_second_Title" key; an empty list records a miss, so a miss is
    /// not recomputed either.
    /// </summary>
    private readonly Dictionary<string, List<LabeledScale>> m_connectorCache = new Dictionary<string, List<LabeledScale>>();
    /// <summary>
    /// Per "previous_connector_Title" key: the preferred box type (or null) plus every matching
    /// type by name.
    /// </summary>
    private readonly Dictionary<string, Tuple<ISystemSource, Dictionary<string, ISystemSource>>> m_boxTypeCache =
        new Dictionary<string, Tuple<ISystemSource, Dictionary<string, ISystemSource>>>();
    /// <summary>
    /// Last computed centre of mass, exposed through Anchor and refreshed only by
    /// _CheckCenterOfMass.
    /// </summary>
    private Point m_centerOfMass = new Point();
    private FrameModel() { }
    internal FrameModel(LinearrayView arraySystem, ArraySolver solver, ChannelFilterDefinition ftd, IDictionary<string, ISystemSource> boxTypes, IEnumerable<LabeledScale> connectors, Action onNewHeights)
    {
        m_solver = solver;
        m_arraySystem = arraySystem;
        m_boxTypes = boxTypes;
        m_connectors = connectors;
        m_frame = new FrameFilterModel(ftd);
        // This subscription survives because _ApplyDefinition detaches and then re-attaches
        // handlers, leaving exactly one.
        m_frame.Changed += Frame_PropertyChanged;
        m_boxes = new List<SoundSource>();
        _ApplyDefinition(m_solver);
        // Assigned after _ApplyDefinition, which never invokes the callback, so the order is
        // harmless.
        m_onNewHeights = onNewHeights;
    }

    private ArrayGeometryList<ArrayGeometryTable> BoxGeometries
    {
        // Geometry list indexed in step with m_boxes; casting here fails if the solver holds
        // another list type.
        get { return (ArrayGeometryList<ArrayGeometryTable>)m_solver.nokb.ypug.dyat; }
    }

    internal ArraySolver Definition
    {
        set
        {
            m_solver = value;
            // Pairs each existing cabinet with the geometry at the same index, so the new solver
            // needs at least m_boxes.Count entries.
            for (int i = 0; i < m_boxes.Count; ++i)
            {
                m_boxes[i].SetConfig(BoxGeometries[i]);
            }
        }
    }

    /// <see cref="IStepConfig.Index"/>
    public int Index {
        get { return m_boxes.Count; }
        internal set {
            // Clamps the requested count: Secondary gives the minimum and Primary the maximum,
            // each only when enabled. With Secondary 2 and Primary 8, a request of 10 gives 8 and
            // a request of 0 gives 2.
            int minCab = 1;
            if(m_frame.Subject.Secondary.Enabled) {
                minCab = (int)m_frame.Subject.Secondary.Threshold;
            }
            int maxCab = int.MaxValue;
            if(m_frame.Subject.Primary.Enabled) {
                maxCab = (int)m_frame.Subject.Primary.Threshold;
            }
            int newNumber = Math.Max(Math.Min(value,maxCab),minCab);
            if(newNumber == m_boxes.Count) {return;}
            // Add or remove boxes to meet the number requirement.
            if(m_boxes.Count < newNumber) {
                for(int i=m_boxes.Count; i < newNumber;++i) {
                    // When no box type can follow the last cabinet, _AddBox adds nothing, so the
                    // count can end below newNumber.
                    _AddBox();
                }
            } else if (m_boxes.Count > newNumber) {
                while (m_boxes.Count > newNumber) {
                    _RemoveBox();
                }
            }


            // Runs once after the batch of adds and removes rather than once per cabinet.
            _SetCenterOfMassInSoundsystemCoordinates();
            OnPropertyChanged("NumberOfBoxes", typeof(IStepConfig));
        }
    }
    
    /// <see cref="IStepConfig.Results"/>
    public IList<ISeriesStatistics> Results {
        // Returns a copy, so callers cannot change m_boxes through it.
        get { return new List<ISeriesStatistics>(m_boxes); }
    }
    
    /// <see cref="IStepConfig.Subject"/>
    public ISubjectHolder Subject {
        get { return m_frame; }
    }

    /// <see cref="IStepConfig.Anchor"/>
    public Point Anchor { get { return m_centerOfMass;} }

    /// <see cref="IStepConfig.Level"/>
    public double Level {
        // Adds the frame Scale to every cabinet's Damping; _CheckCenterOfMass uses the same sum as
        // its divisor.
        get { return m_frame.Subject.Scale + m_boxes.Sum(box => box.Leader.Damping); }
    }

    /// <see cref="IStepConfig.UpperLimits"/>
    public IList<Tuple<double, IRangeCheck>> UpperLimits {
        // Pairs each measured value with the limit that judges it. Primary and Secondary get the
        // cabinet count, Tertiary the highest Maximum[1], Quaternary the lowest, Quinary the
        // summed Damping, and each Channels entry the count of cabinets of that type name.
        get {
            var massTupleList = new List<Tuple<double, IRangeCheck>>();
            if (m_frame.Subject.Primary.Enabled) {
                massTupleList.Add(new Tuple<double, IRangeCheck>(
                    Index, (IRangeCheck)m_frame.Subject.Primary));
            }
            if (m_frame.Subject.Secondary.Enabled) {
                massTupleList.Add(new Tuple<double, IRangeCheck>(
                    Index, (IRangeCheck)m_frame.Subject.Secondary));
            }
            
            // With no cabinets, these sentinels stay as they are and are passed on unchanged to
            // Tertiary and Quaternary.
            double maxHeight = double.MinValue;
            double minHeight = double.MaxValue;
            double totalDepthDrop = 0;
            // Counts cabinets per type name; for example A, A, B gives {A: 2, B: 1}.
            Dictionary<string, int> boxTypeSpools = new Dictionary<string, int>();
            foreach (SoundSource box in m_boxes) {
                maxHeight = Math.Max(maxHeight, box.Maximum[1]);
                minHeight = Math.Min(minHeight, box.Maximum[1]);
                totalDepthDrop += box.Leader.Damping;
                if (boxTypeSpools.ContainsKey(box.Leader.Name)) {
                    boxTypeSpools[box.Leader.Name] += 1;
                } else {
                    boxTypeSpools.Add(box.Leader.Name, 1);
                }
            }
            if(m_frame.Subject.Tertiary.Enabled) {
                massTupleList.Add(new Tuple<double, IRangeCheck>(
                    maxHeight, (IRangeCheck)m_frame.Subject.Tertiary));
            }
            if(m_frame.Subject.Quaternary.Enabled) {
                massTupleList.Add(new Tuple<double, IRangeCheck>(
                    minHeight, (IRangeCheck)m_frame.Subject.Quaternary));
            }
            if(m_frame.Subject.Quinary.Enabled) {
                massTupleList.Add(new Tuple<double, IRangeCheck>(
                    totalDepthDrop, (IRangeCheck)m_frame.Subject.Quinary));
            }
            // Only type names that have an entry in Channels yield a tuple; any other types are
            // not checked.
            massTupleList.AddRange(
                from spool in boxTypeSpools
                where m_frame.Subject.Channels.ContainsKey(spool.Key)
                select new Tuple<double, IRangeCheck>(
                    spool.Value, (IRangeCheck)m_frame.Subject.Channels[spool.Key]));
            return massTupleList;
        }
    }

    /// <see cref="IStepConfig.LowerLimits"/>
    public IList<Tuple<double, IRangeCheck>> LowerLimits {
        get {
            // Reuses the full list from UpperLimits and keeps only the pairs whose check rejects
            // the measured value.
            IList<Tuple<double, IRangeCheck>> frameMs = UpperLimits;
            var frameMsAboveGround = new List<Tuple<double, IRangeCheck>>();
            foreach (Tuple<double, IRangeCheck> mass in frameMs) {
                if (!mass.Item2.IsWithin(mass.Item1)) {
                    frameMsAboveGround.Add(mass);
                }
            }
            return frameMsAboveGround;
        }
    }

    /// <see cref="IStepConfig.AddStep"/>
    public Change AddStep(int index) {
        return new SetIndexChange(index, this);
    }

    public IEnumerable<INode> GetNotifiers() {
        var notifiers = new List<INode>();
        foreach (SoundSource box in m_boxes) {
            notifiers.Add(box);
        }
        // Cabinets come first, then the frame.
        notifiers.Add(m_frame);
        return notifiers;
    }

    public IEnumerable<Type> GetSupportedTypes() {
        return new List<Type> { typeof(IStepConfig) };
    }

    // Helper methods.
    private void OnPropertyChanged(string propertyName, Type type) {
        // Copies the delegate first, so an unsubscribe between the null test and the call cannot
        // leave a null.
        var helper = Changed;
        if (helper != null) helper(type, this, new PropertyChangedEventArgs(propertyName));
    }

    private bool _HasConnector(string first, string second) {
        // Title is part of the key because the frame filter at 199 makes the result depend on the
        // current frame.
        string key = string.Format("{0}_{1}_{2}", first, second, m_frame.Subject.Title);
        if (m_connectorCache.ContainsKey(key)) {
            return m_connectorCache[key].Count > 0;
        }
        var matchingConnectors = new List<LabeledScale>();
        foreach (LabeledScale conDef in m_connectors) {
            // A connector with empty Entries applies to any frame; otherwise it applies only when
            // Entries equals the frame Title. An empty first or second argument skips that side's
            // test. IsActive chooses which label side each argument is compared against.
            if (conDef.Entries == "" || m_frame.Subject.Title == conDef.Entries) {
                if (first == "" || first == conDef.OppositeLabelFor(m_frame.Subject.IsActive)) {
                    if (second == "" || second == conDef.LabelFor(m_frame.Subject.IsActive)) {
                        matchingConnectors.Add(conDef);
                    }
                }
            }
        }
        m_connectorCache.Add(key, matchingConnectors);
        return m_connectorCache[key].Count > 0;
    }

    private LabeledScale _ConnectorWithNames(string first, string second) {
        string key = string.Format("{0}_{1}_{2}", first, second, m_frame.Subject.Title);
        // Fills the shared cache through _HasConnector on a miss, then returns the first match in
        // m_connectors order, or null when none matched.
        if (!m_connectorCache.ContainsKey(key) && !_HasConnector(first, second)) {
            return null;
        }
        List<LabeledScale> matchingConnectors = m_connectorCache[key];
        if (matchingConnectors.Count <= 0) {
            return null;
        }
        return matchingConnectors[0];
    }

    private Tuple<ISystemSource, Dictionary<string, ISystemSource>> _BoxTypeDefinitionFor(string connectorName) {
        // Uses an empty previous name, so only the connector side restricts the candidates.
        return _BoxTypeDefinitionFor("", connectorName);
    }
    private Tuple<ISystemSource, Dictionary<string, ISystemSource>> _BoxTypeDefinitionFor(
        string previousBoxTypeName, string connectorName) {
        // A candidate matches when a connector joins the previous type to it and another joins it
        // to connectorName. The preferred result is the first match, in m_boxTypes enumeration order,
        // that can also connect to its own type. If none can, the first match is preferred. With
        // no match at all it is null.
        string key = string.Format("{0}_{1}_{2}", previousBoxTypeName, connectorName, m_frame.Subject.Title);
        if (!m_boxTypeCache.ContainsKey(key)) {
            ISystemSource bodeForLater = null;
            bool noneFound = true;
            var matchingBTDs = new Dictionary<string, ISystemSource>();
            foreach (ISystemSource candidateBox in m_boxTypes.Values) {
                if (previousBoxTypeName == "" || _HasConnector(previousBoxTypeName, candidateBox.Name)) {
                    if (connectorName == "" || _HasConnector(candidateBox.Name, connectorName)) {
                        matchingBTDs.Add(candidateBox.Name, candidateBox);
                        if (_HasConnector(candidateBox.Name, candidateBox.Name) & noneFound) {
                            bodeForLater = candidateBox;
                            noneFound = false;
                        }
                    }
                }
            }
            if (noneFound && matchingBTDs.Values.Count > 0) {
                bodeForLater = matchingBTDs.Values.ElementAt(0);
            }
            // Failures are cached too, as a null item with an empty dictionary.
            m_boxTypeCache.Add(key, new Tuple<ISystemSource, Dictionary<string, ISystemSource>>(bodeForLater, matchingBTDs));
        }
        return m_boxTypeCache[key];
    }

    private void _ApplyDefinition(ArraySolver solver) {
        // Detaching first keeps the rebuild steps below from firing the change handlers part-way
        // through.
        _DetachHandlers();
        m_solver = solver;
        _UpdateFrameDefinition();
        // Captured before creating or removing cabinets, so count-change events are raised only
        // when the size really changed.
        int oldCount = m_boxes.Count;
        // Order matters: existing cabinets are re-initialised, missing ones are appended, surplus
        // ones are trimmed, and only then are positions and mass recomputed from the final list.
        _CombineConnectorAndBoxType();
        _CreateMissingBoxes();
        _RemoveSurplusBoxes();
        _SetCenterOfMassInSoundsystemCoordinates();
        _AttachHandlers();
        if (oldCount != m_boxes.Count) {
            OnPropertyChanged("Boxes", typeof(IStepConfig));
            OnPropertyChanged("NumberOfBoxes", typeof(IStepConfig));
        }
    }

    /// <summary>
    /// Same sequence as _ApplyDefinition; only the construction of new cabinets differs.
    /// </summary>
    internal void ApplyDefinitionReversed(ArraySolver solver) {
        _DetachHandlers();
        m_solver = solver;
        _UpdateFrameDefinition();
        int oldCount = m_boxes.Count;
        _CombineConnectorAndBoxType();
        _CreateMissingBoxesReversed();
        _RemoveSurplusBoxes();
        _SetCenterOfMassInSoundsystemCoordinates();
        _AttachHandlers();
        if (oldCount != m_boxes.Count) {
            OnPropertyChanged("Boxes", typeof(IStepConfig));
            OnPropertyChanged("NumberOfBoxes", typeof(IStepConfig));
        }
    }

    private void _DetachHandlers() {
        m_frame.Changed -= Frame_PropertyChanged;
        foreach (SoundSource box in m_boxes) {
            box.Changed -= Box_PropertyChanged;
        }
    }

    private void _UpdateFrameDefinition() {
        // The name from the solver selects the frame definition in m_arraySystem.bedq; assigning Subject
        // switches the frame the caches key on.
        string frameName = m_solver.nokb.ypug.ktcs();
        ChannelFilterDefinition frameDefinition = m_arraySystem.bedq[frameName];
        m_frame.Subject = frameDefinition;
    }

    private void _CombineConnectorAndBoxType() {
        // Covers only indices present in both lists; later steps add or trim the rest. Index 0
        // connects to the frame Title, and every later index connects to the type name of the
        // previous geometry.
        for (int l = 0; l < Math.Min(m_boxes.Count, BoxGeometries.vdhk); ++l) {
            string connectorName = (l == 0 ? m_frame.Subject.Title :
                m_boxTypes[BoxGeometries[l-1].hnvd()].Name);
            string boxName = m_boxTypes[BoxGeometries[l].hnvd()].Name;
            LabeledScale cd = _ConnectorWithNames(boxName, connectorName);
            Dictionary<string, ISystemSource> boxes = _BoxTypeDefinitionFor(connectorName).Item2;
            // The allowed types come from the predecessor alone, so a cabinet can later be
            // switched to any type that fits after it.
            m_boxes[l].Reinitialize(BoxGeometries[l], l, boxes, cd.Entries, m_frame.Subject.IsActive);
        }
    }

    private void _CreateMissingBoxes() {
        // Appends one cabinet per geometry beyond the current count, raising BoxesAdded once per
        // cabinet.
        for (int l = m_boxes.Count; l < BoxGeometries.vdhk; ++l) {
            string connectorName = (l == 0 ? m_frame.Subject.Title :
                m_boxTypes[BoxGeometries[l-1].hnvd()].Name);
            string boxName = m_boxTypes[BoxGeometries[l].hnvd()].Name;
            LabeledScale cd = _ConnectorWithNames(boxName, connectorName);
            SoundSource newBox = new SoundSource(Mode.LineArray, l, _BoxTypeDefinitionFor(connectorName).Item2,
                BoxGeometries[l], m_arraySystem.bedq, m_frame.Subject.IsActive, null, cd.Entries);
            m_boxes.Add(newBox);
            _OnBoxesAdded(this, new List<SoundSource>{ newBox });
        }
    }

    private void _CreateMissingBoxesReversed() {
        // New cabinets are built from this layout's entry at the same index and are then
        // re-initialised with BoxGeometries[l].
        FrameLayout reversedLayout = m_solver.nokb.dndb();
        for (int l = m_boxes.Count; l < BoxGeometries.vdhk; ++l) {
            string connectorName = (l == 0 ? m_frame.Subject.Title :
                m_boxTypes[BoxGeometries[l-1].hnvd()].Name);
            string boxName = m_boxTypes[BoxGeometries[l].hnvd()].Name;
            LabeledScale cd = _ConnectorWithNames(boxName, connectorName);
            SoundSource newBox = new SoundSource(Mode.LineArray, l, _BoxTypeDefinitionFor(connectorName).Item2,
                ((ArrayGeometryList<ArrayGeometryTable>)reversedLayout.ypug.dyat)[l], m_arraySystem.bedq,
                m_frame.Subject.IsActive, null, cd.Entries);
            m_boxes.Add(newBox);
            Dictionary<string, ISystemSource> boxes = _BoxTypeDefinitionFor(connectorName).Item2;
            newBox.Reinitialize(BoxGeometries[l], l, boxes, cd.Entries, m_frame.Subject.IsActive);
            _OnBoxesAdded(this, new List<SoundSource>{ newBox });
        }
    }

    private void _RemoveSurplusBoxes() {
        // Trims from the end. With 5 cabinets and 3 geometries, index 4 is removed first, then
        // index 3, each with its own BoxesRemoved event.
        for (int l = m_boxes.Count; l > BoxGeometries.vdhk; --l) {
            SoundSource bTR = m_boxes[l-1];
            m_boxes.RemoveAt(l-1);
            _OnBoxesRemoved(this, new List<SoundSource>{ bTR });
        }
    }

    private void _AttachHandlers() {
        m_frame.Changed += Frame_PropertyChanged;
        foreach (SoundSource box in m_boxes) {
            box.Changed += Box_PropertyChanged;
        }
    }

    private void _AddBox() {
        // The first cabinet connects to the frame; later ones connect to the name from the last
        // geometry.
        string connectorName = m_boxes.Count == 0 ? m_frame.Subject.Title :
            BoxGeometries[m_boxes.Count-1].hnvd();
        Tuple<ISystemSource, Dictionary<string, ISystemSource>> boxDefinitionsTup =
            _BoxTypeDefinitionFor(connectorName);
        Dictionary<string, ISystemSource> boxDefinitions = boxDefinitionsTup.Item2;
        ISystemSource boxDefinition = boxDefinitionsTup.Item1;
        // No compatible type means nothing is added and no event fires.
        if (boxDefinitions.Count > 0) {
            LabeledScale conDef = _ConnectorWithNames(boxDefinition.Name, connectorName);
            // Picks the connector entry whose angle has the smallest magnitude. For entries -0.1,
            // 0.05 and 0.2 it gives 0.05. With no entries it stays double.MaxValue.
            double zRotation = double.MaxValue;
            foreach (Tuple<string, double> tup in conDef.Entries) {
                if (Math.Abs(tup.Item2) < Math.Abs(zRotation)) {
                    zRotation = tup.Item2;
                }
            }
            ArrayGeometryTable bodeAdd = new ArrayGeometryTable(boxDefinition.Name, boxDefinition.Count, zRotation);
            // Only the first input group of the chosen type is used. For each entry, every code is
            // passed false; the first code also gets the entry's first field key (or "" without
            // fields), and the remaining codes get null.
            ILabeledGroup ha = m_boxTypes[bodeAdd.hnvd()].Inputs.Values.ElementAt(0);
            bodeAdd.jqwf = ha.Key;
            foreach (InputDescriptor entry in ha.Entries) {
                string name = entry.Fields.Count > 0 ?
                    entry.Fields.Keys.ElementAt(0) : "";
                bool boolean = true;
                foreach (int hpn in entry.Codes) {
                    bodeAdd.hnvd(hpn, false);
                    if (boolean) {
                        bodeAdd.hnvd(
                            hpn, name);
                        boolean = false;
                    } else {
                        bodeAdd.hnvd(hpn, (string)null);
                    }
                }
            }
            SoundSource newBox = new SoundSource(Mode.LineArray,m_boxes.Count,boxDefinitions,bodeAdd,
                m_arraySystem.bedq,m_frame.Subject.IsActive,null,conDef.Entries);
            m_boxes.Add(newBox);
            // Appending to BoxGeometries as well keeps m_boxes[i] paired with BoxGeometries[i].
            BoxGeometries.vqgd(bodeAdd);
            // Subscribed directly, because this path runs outside the detach and attach pair of
            // _ApplyDefinition.
            newBox.Changed += Box_PropertyChanged;
            OnPropertyChanged("Boxes", typeof(IStepConfig));
            OnPropertyChanged("NumberOfBoxes", typeof(IStepConfig));
            _OnBoxesAdded(this, new List<SoundSource>{newBox});
        }
    }

    private void _RemoveBox() {
        SoundSource bTR = m_boxes[m_boxes.Count-1];
        m_boxes.RemoveAt(m_boxes.Count-1);
        // Drops the last geometry so both lists shrink together.
        BoxGeometries.vqgd(BoxGeometries.vdhk -1);
        OnPropertyChanged("Boxes", typeof(IStepConfig)); 
        OnPropertyChanged("NumberOfBoxes", typeof(IStepConfig));
        _OnBoxesRemoved(this, new List<SoundSource>{ bTR });
    }

    private void _ResolveUnusedBoxes(int startBox, bool newHeights) {
        // Detached so that Changed events raised by the assignments below do not re-enter
        // Box_PropertyChanged, which can itself call this method.
        foreach (SoundSource box in m_boxes) {
            box.Changed -= Box_PropertyChanged;
        }
        var newBoxTypeList = _CompatibleBoxList(startBox);
        // Goes through the Index setter, which clamps to the frame limits and adds or removes
        // cabinets at the end.
        Index = newBoxTypeList.Count;
        // After clamping, a minimum count above the length of the compatible chain leaves more
        // cabinets than types, so it throws.
        if(m_boxes.Count>newBoxTypeList.Count) {
            foreach (SoundSource box in m_boxes) {
                box.Changed -= Box_PropertyChanged;
                box.Changed += Box_PropertyChanged;
            }
            throw new Exception("Minimum number of cabinets specified for this frame in gll cannot be"
                + " reached with connectors specified for this frame in gll.");
        }
        // All Leader values are set first, because the connector loop below reads each
        // predecessor's new Leader.
        for (int l = startBox; l < m_boxes.Count; ++l) {
            string potentialPreviousBox = l > 0 ? newBoxTypeList[l - 1].Name : m_frame.Subject.Title;
            Dictionary<string, ISystemSource> btsup = _BoxTypeDefinitionFor(potentialPreviousBox).Item2;
            m_boxes[l].Buckets = btsup;
            m_boxes[l].Leader = newBoxTypeList[l];
        }
        for (int l = startBox; l < m_boxes.Count; ++l) {
            LabeledScale conDef = _ConnectorWithNames(m_boxes[l].Leader.Name,
                l > 0 ? m_boxes[l - 1].Leader.Name : m_frame.Subject.Title);
            m_boxes[l].Summaries = conDef.Entries;
        }
        for (int l = startBox; l < m_boxes.Count; ++l) {
            m_boxes[l].SetMirrored(m_frame.Subject.IsActive);
        }
        // Types, and so offsets and Damping, may have changed, so positions and centre of mass are
        // recomputed.
        _SetCenterOfMassInSoundsystemCoordinates();
        if (newHeights) {
            m_onNewHeights();
        }
        foreach (SoundSource box in m_boxes) {
            box.Changed += Box_PropertyChanged;
        }
    }

    private List<ISystemSource> _CompatibleBoxList(int startBox) {
        // Tries cheaper repairs first. It keeps the current types if they fit, then tries only
        // startBox with the preferred type, then startBox with each allowed type.
        var boxTypes = m_boxes.Select(box => box.Leader).ToList();
        if (_AreBoxListCompatible(boxTypes)) {
            return boxTypes;
        }

        string previousConnectorName =
            startBox == 0 ? m_frame.Subject.Title : m_boxes[startBox - 1].Leader.Name;
        Tuple<ISystemSource, Dictionary<string, ISystemSource>> boxTup =
            _BoxTypeDefinitionFor(previousConnectorName);
        ISystemSource btdFirst = boxTup.Item1;
        Dictionary<string, ISystemSource> boxTypeList = boxTup.Item2;
        boxTypes[startBox] = btdFirst;
        if (_AreBoxListCompatible(boxTypes)) {
            return boxTypes;
        }
        
        foreach (KeyValuePair<string, ISystemSource> btdPair in boxTypeList) {
            boxTypes[startBox] = btdPair.Value;
            if (_AreBoxListCompatible(boxTypes)) {
                return boxTypes;
            }
        }
        
        // Fallback: keeps the types before startBox and greedily picks each later cabinet's
        // preferred type from its predecessor. It stops early, returning a shorter list, when some
        // predecessor has no follower.
        boxTypes.Clear();
        for (int b = 0; b < startBox; ++b) {
            boxTypes.Add(m_boxes[b].Leader);
        }
        for (int b = startBox; b < m_boxes.Count; ++b) {
            previousConnectorName = b == 0 ? m_frame.Subject.Title : boxTypes[b - 1].Name;
            Tuple<ISystemSource, Dictionary<string, ISystemSource>> boxTupForLater =
                _BoxTypeDefinitionFor(previousConnectorName);
            ISystemSource firstBTDForLater = boxTupForLater.Item1;
            if (boxTupForLater.Item2.Values.Count > 0) {
                boxTypes.Add(firstBTDForLater);
            } else {
                return boxTypes;
            }
        }
        return boxTypes;
    }

    private bool _AreBoxListCompatible(List<ISystemSource> boxTypes) {
        if (boxTypes.Any(p => p == null)) { return false; }
        bool boolean = true;
        for (int l = 0; l < boxTypes.Count; ++l) {
            // Each cabinet must be in the set allowed between its predecessor (the frame Title for
            // index 0) and its successor. The last cabinet has no successor. For Title T and types
            // [A, B], A is checked with (B, T) and B with ("", A).
            string previousString = (l == 0 ? m_frame.Subject.Title : boxTypes[l - 1].Name);
            string nextString = (l < boxTypes.Count - 1 ? boxTypes[l + 1].Name : "");
            if (!_BoxTypeDefinitionFor(nextString,previousString).Item2.ContainsValue(boxTypes[l])) {
                boolean = false;
            }
        }
        return boolean;
    }
    
    private void _SetCenterOfMassInSoundsystemCoordinates() {
        // Active frames chain each cabinet from the previous one: its position comes from the
        // previous cabinet's GlobalPosition, and its angle is the previous Maximum[1] minus its own
        // Summary.Item2.
        if (m_frame.Subject.IsActive) {
            Point boxPositionInSoundsystemCoordinates = m_frame.Subject.Offset;
            Orientation previousOrientation = new Orientation();
            foreach (SoundSource box in m_boxes) {
                box.SetPositionAndOrientation(boxPositionInSoundsystemCoordinates,
                    new Orientation(0, previousOrientation[1] - box.Summary.Item2, 0));
                previousOrientation = box.Maximum;
                boxPositionInSoundsystemCoordinates = box.GlobalPosition;
            }
        }
        else {
            Point boxPositionInSoundsystemCoordinates = m_frame.Subject.Offset;
            // Splay angles accumulate down the chain. Each cabinet's Leader.Position is rotated in
            // the y-z plane by the running sum and subtracted from the previous position. At
            // angleSum 0 the offset is unchanged: offset (0, 1, 0) from (0, 0, 0) gives (0, -1,
            // 0).
            double angleSum = 0;
            foreach(SoundSource box in m_boxes) {
                angleSum += box.Summary.Item2;
                Point rotatedOffset = new Point();
                rotatedOffset[0] = box.Leader.Position[0];
                rotatedOffset[1] = box.Leader.Position[1] * Math.Cos(angleSum) + box.Leader.Position[2] * Math.Sin(angleSum);
                rotatedOffset[2] = -box.Leader.Position[1] * Math.Sin(angleSum) + box.Leader.Position[2] * Math.Cos(angleSum);
                Point newPosition = boxPositionInSoundsystemCoordinates - rotatedOffset;
                box.SetPositionAndOrientation(new Point(newPosition[0], newPosition[1], newPosition[2]),
                    new Orientation(0, angleSum, 0));
                boxPositionInSoundsystemCoordinates = newPosition;
            }
        }
        // Every placement path ends here, so Anchor always follows the latest positions.
        _CheckCenterOfMass();
    }
    
    private void _CheckCenterOfMass() {
        // Copy of the old value, compared below to decide whether to notify.
        Point oldCenterOfMass = m_centerOfMass.sseb();
        double totalMass = m_frame.Subject.Scale;
        // Mass-weighted mean of the frame Origin (weight Scale) and each cabinet's Start (weight
        // Damping). With Scale 10 at the origin and one cabinet of 30 at (0, -2, 0), the result is
        // (0, -60, 0) / 40 = (0, -1.5, 0).
        m_centerOfMass = m_frame.Subject.Origin * m_frame.Subject.Scale;
        foreach (SoundSource box in m_boxes) {
            m_centerOfMass +=
                box.Start * box.Leader.Damping;
            totalMass += box.Leader.Damping;
        }
        m_centerOfMass *= (1 / totalMass);
        // Notifies only when some axis moves by more than 1e-5, so float noise causes no event.
        if ( Math.Abs(oldCenterOfMass[0] - m_centerOfMass[0]) > .00001 || Math.Abs(oldCenterOfMass[1] - m_centerOfMass[1]) > .00001 || Math.Abs(oldCenterOfMass[2] - m_centerOfMass[2]) > .00001) {
            OnPropertyChanged("CenterOfMassInSoundsystemCoordinates", typeof(IStepConfig));
        }
    }

    private void Frame_PropertyChanged(Type typeOld, INode sourceOld, PropertyChangedEventArgs e) {
        switch (e.PropertyName) {
            case "FrameTypeDefinition":
                // A new frame type can change connectors and limits, so every cabinet is
                // re-resolved from index 0, and the height callback runs.
                _ResolveUnusedBoxes(0, true);
                break;
        }
        // Raised for every frame property change, including ones with no case above.
        OnPropertyChanged("Frame", typeof(IStepConfig));
    }
    
    private void Box_PropertyChanged(Type typeOld, INode sourceObject, PropertyChangedEventArgs e) {
        SoundSource source = sourceObject as SoundSource ;
        switch (e.PropertyName) {
            // Both angle changes only move cabinets, so recomputing positions and mass is enough.
            case "SplayAngleRad":
                _SetCenterOfMassInSoundsystemCoordinates();
                break;
            case "PossibleSplayAngles":
                _SetCenterOfMassInSoundsystemCoordinates();
                break;
            case "BoxTypeDefinition": {
                string connectName = source.Leader.Name;
                // Length serves as the cabinet's index here: the predecessor is the previous
                // cabinet, or the frame for index 0.
                string boxName = (source.Length != 0 ? m_boxes[source.Length-1].Leader.Name :
                    m_frame.Subject.Title);
                LabeledScale conDef = _ConnectorWithNames(connectName, boxName);
                source.Summaries = conDef.Entries;
                // Only cabinets after the changed one are re-resolved; for the last cabinet only
                // its own connector is refreshed.
                if (source.Length < m_boxes.Count-1){
                    _ResolveUnusedBoxes(source.Length+1, false);
                }
                break;
                }
        }
        OnPropertyChanged("Boxes", typeof(IStepConfig));
    }

    #region Event-Handling
    /// <summary>
    /// Fires when boxes are added to this soundsystem.
    /// </summary>
    public event ItemsChangedHandler BoxesAdded;
    /// <summary>
    /// Fires when boxes are removed from this soundsystem.
    /// </summary>
    public event ItemsChangedHandler BoxesRemoved;
    /// <summary>
    /// Fires when a property of this soundsystem changes.
    /// </summary>
    public event PropertyChangedHandler Changed;
    
    private void _OnBoxesAdded(INode sen, IEnumerable<INode> boxes) {
        var helper = BoxesAdded;
        if (helper != null) helper(sen, boxes);
    }
    private void _OnBoxesRemoved(INode sen, IEnumerable<INode> boxes) {
        var helper = BoxesRemoved;
        if (helper != null) helper(sen, boxes);
    }
    #endregion

    #region Clone-Helpimplementations.
    protected override void LockForCloneImpl() {
        // Calls LockForClone on every cabinet before cloning; UnlockAfterCloneImpl undoes this with UnlockAfterClone.
        foreach (SoundSource box in m_boxes) {
            box.LockForClone();
        }
    }
    /// <summary>
    /// Internal method, see <see cref="LockForCloneImpl"/> for details.
    /// </summary>
    protected override void UnlockAfterCloneImpl() {
        foreach (SoundSource box in m_boxes) {
            box.UnlockAfterClone();
        }
    }
    /// <summary>
    /// Clone implementation for <code>FrameModel</code>.
    /// </summary>
    protected override object GetEmptyClone() {
        // Uses the private constructor, so every field is filled later by FillEmptyClone.
        return new FrameModel();
    }
    /// <summary>
    /// Clone implementation for <code>FrameModel</code>.
    /// </summary>
    protected override void FillEmptyClone(
        object emptyClone, IDictionary<CloneKey, object> clones) {
        FrameModel c = emptyClone as FrameModel ;
        // New dictionary and list objects, so the clone can gain or lose entries without touching
        // the source.
        c.m_boxTypes = new Dictionary<string, ISystemSource>(m_boxTypes);
        c.m_connectors = new List<LabeledScale>(m_connectors);
        // Frame and cabinets are cloned through Clone with the shared clones map. The clone then
        // subscribes its own handlers, so its events update the clone and not the source.
        c.m_frame = m_frame.Clone(clones) as FrameFilterModel;
        c.m_frame.Changed += c.Frame_PropertyChanged;
        c.m_boxes = new List<SoundSource>();
        for (int i =0; i< m_boxes.Count; ++i) {
            c.m_boxes.Add(m_boxes[i].Clone(clones) as SoundSource);
            c.m_boxes[i].Changed += c.Box_PropertyChanged;
        }
        c.m_centerOfMass = new Point(m_centerOfMass.sseb());
    }
    #endregion
}
