/*
 * Keeps a chain of box objects (SoundSource) for one frame in step with the renderer's per-index
 * list, rendererCore.fykx.memf.hdgw, and with the connector rules that decide which box type may
 * follow which. Initialize and ReloadLayout rebuild the chain from that list, while the Count
 * setter, AddBox and RemoveLastBox change both the chain and the list together so that their
 * indices stay aligned. When the frame type or a box type changes, ReassignBoxTypes searches for a
 * valid type chain and reloads the connector pairs. Every structural change ends in
 * UpdatePositions, which lays the boxes out along the chain and then recomputes the weighted
 * center of mass.
 */
using s3;
using s4ob;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace s4sogll
{
    public class SpeakerFrame : CloneableModel, IChangeNotifier, ITrackSource
    {
        /// <summary>
        /// Read by UpdateFrameDefinition to look up the frame's SourceProfile by name, and passed
        /// to new boxes as their definition.
        /// </summary>
        private readonly LinearArraySystem arraySystem;
        /// <summary>
        /// Callback invoked only by ReassignBoxTypes when its notify flag is set, which happens on
        /// a frame-level "FrameTypeDefinition" change.
        /// </summary>
        private readonly Action frameTypeChanged;
        private eaba.IRendererCore rendererCore;
        private FrameModel frame;
        /// <summary>
        /// Available box types keyed by name; lookups index this with the BoxType strings from the
        /// renderer list.
        /// </summary>
        private IDictionary<string, IDataSet> boxTypes;
        private IEnumerable<ValueScale> connectors;
        private List<SoundSource> boxes;
        /// <summary>
        /// Connectors matching a "to_from_frameTitle" key, filled lazily by HasConnectors. Because
        /// the frame title is part of the key, entries made under an earlier frame type are not
        /// reused after a switch.
        /// </summary>
        private readonly Dictionary<string, List<ValueScale>> connectorCache
            = new Dictionary<string, List<ValueScale>>();
        /// <summary>
        /// Per "to_from_frameTitle" key, a tuple of (preferred box type, all box types allowed
        /// there), filled lazily by GetBoxTypes.
        /// </summary>
        private readonly Dictionary<string, Tuple<IDataSet, Dictionary<string, IDataSet>>>
            boxTypeCache = new Dictionary<string, Tuple<IDataSet, Dictionary<string, IDataSet>>>();
        /// <summary>
        /// Average of the frame and box moments, weighted by length; only UpdateCenterOfMass
        /// changes it.
        /// </summary>
        private Vector3 centerOfMass = new Vector3();

        /// <summary>
        /// Used only by GetEmptyClone; FillEmptyClone then fills in the state.
        /// </summary>
        private SpeakerFrame()
        {
        }

        /// <summary>
        /// The frame is subscribed before Initialize so that Initialize's own detach/attach pair
        /// leaves exactly one subscription.
        /// </summary>
        internal SpeakerFrame(LinearArraySystem system, eaba.IRendererCore core, SourceProfile profile,
            IDictionary<string, IDataSet> types, IEnumerable<ValueScale> connectorList, Action onFrameTypeChanged)
        {
            rendererCore = core;
            arraySystem = system;
            boxTypes = types;
            connectors = connectorList;
            frame = new FrameModel(profile);
            frame.Changed += OnFrameChanged;
            boxes = new List<SoundSource>();
            Initialize(rendererCore);
            frameTypeChanged = onFrameTypeChanged;
        }

        /// <summary>
        /// Hands each box the renderer entry at the same index, so hdgw must hold at least as many
        /// entries as there are boxes.
        /// </summary>
        internal eaba.IRendererCore Renderer
        {
            set
            {
                rendererCore = value;
                for (int i = 0; i < boxes.Count; i++)
                {
                    boxes[i].ReplaceSettings(rendererCore.fykx.memf.hdgw[i]);
                }
            }
        }

        public int Count
        {
            get
            {
                return boxes.Count;
            }
            // Clamps the requested count and then adds or removes boxes one at a time at the end.
            // The lower bound comes from Entry.Upper's Scale and the upper bound from
            // Entry.Lower's Scale. Math.Max is applied last, so the lower bound wins if the two
            // conflict. Example: lower bound 3, upper bound 8 and value 12 give 8; value 0 gives
            // 3.
            internal set
            {
                int lowerLimit = 1;
                if (frame.Entry.Upper.IsValid)
                {
                    lowerLimit = (int)frame.Entry.Upper.Scale;
                }
                int upperLimit = int.MaxValue;
                if (frame.Entry.Lower.IsValid)
                {
                    upperLimit = (int)frame.Entry.Lower.Scale;
                }
                int newNumBoxes = Math.Max(Math.Min(value, upperLimit), lowerLimit);

                if (newNumBoxes == boxes.Count) { return; }
                if (boxes.Count < newNumBoxes)
                {
                    // AddBox adds nothing when no box type may follow, so after this loop there
                    // can be fewer boxes than newNumBoxes.
                    for (int i = boxes.Count; i < newNumBoxes; i++) { AddBox(); }
                }
                else if (boxes.Count > newNumBoxes)
                {
                    while (boxes.Count > newNumBoxes) { RemoveLastBox(); }
                }
                UpdatePositions();
                OnPropertyChanged("NumberOfBoxes", typeof(ITrackSource));
            }
        }

        public IList<IItemSource> Items
        {
            get
            {
                // Returns a copy, so callers cannot add or remove boxes directly.
                return new List<IItemSource>(boxes);
            }
        }

        public IRouteSource Summary
        {
            get
            {
                return frame;
            }
        }

        public Vector3 Anchor
        {
            get
            {
                return centerOfMass;
            }
        }

        public double Span
        {
            get
            {
                // Total length: the frame's own Score plus each box's Record.Scale.
                return frame.Entry.Score + boxes.Sum(i => i.Record.Scale);
            }
        }

        /// <summary>
        /// Pairs each limit of the frame entry with the current actual value it constrains. Box
        /// count goes with Lower and Upper, the highest Finish[1] with Minimum, the lowest
        /// Finish[1] with Maximum, and the summed box length with Threshold. Each per-type box
        /// count goes with the LimitsByName entry of that title. A limit whose IsValid is false is
        /// left out.
        /// </summary>
        public IList<Tuple<double, IMeasurement>> Forward
        {
            get
            {
                List<Tuple<double, IMeasurement>> ret = new List<Tuple<double, IMeasurement>>();
                if (frame.Entry.Lower.IsValid)
                {
                    ret.Add(new Tuple<double, IMeasurement>(boxes.Count, frame.Entry.Lower));
                }
                if (frame.Entry.Upper.IsValid)
                {
                    ret.Add(new Tuple<double, IMeasurement>(boxes.Count, frame.Entry.Upper));
                }
                // Start at the opposite extremes so that the first box always replaces them; with
                // no boxes they stay at double.MinValue and double.MaxValue.
                double maxUpAngle = double.MinValue;
                double maxDownAngle = double.MaxValue;
                double overallLength = 0;
                var counts = new Dictionary<string, int>();
                foreach (var b in boxes)
                {
                    maxUpAngle = Math.Max(maxUpAngle, b.Finish[1]);
                    maxDownAngle = Math.Min(maxDownAngle, b.Finish[1]);
                    overallLength += b.Record.Scale;

                    if (counts.ContainsKey(b.Record.Title))
                    {
                        counts[b.Record.Title] += 1;
                    }
                    else
                    {
                        counts.Add(b.Record.Title, 1);
                    }
                }
                if (frame.Entry.Minimum.IsValid)
                {
                    ret.Add(new Tuple<double, IMeasurement>(maxUpAngle, frame.Entry.Minimum));
                }
                if (frame.Entry.Maximum.IsValid)
                {
                    ret.Add(new Tuple<double, IMeasurement>(maxDownAngle, frame.Entry.Maximum));
                }
                if (frame.Entry.Threshold.IsValid)
                {
                    ret.Add(new Tuple<double, IMeasurement>(overallLength, frame.Entry.Threshold));
                }
                // Only titles that have a named limit produce an entry. Example: counts {A:3, B:1}
                // with a limit only for A add (3, limitA).
                ret.AddRange(from b in counts where frame.Entry.LimitsByName.ContainsKey(b.Key) 
                    select new Tuple<double, IMeasurement>(b.Value, frame.Entry.LimitsByName[b.Key]));
                return ret;
            }
        }

        /// <summary>
        /// Keeps only the pairs from Forward whose measurement reports the value as not within its
        /// range. Example: a Threshold of at most 10 paired with a length of 12 is kept.
        /// </summary>
        public IList<Tuple<double, IMeasurement>> Reverse
        {
            get
            {
                var all = this.Forward;
                var ret = new List<Tuple<double, IMeasurement>>();
                foreach (var item in all)
                {
                    if (item.Item2.IsWithin(item.Item1))
                    {
                        continue;
                    }
                    ret.Add(item);
                }
                return ret;
            }
        }

        public IBoxView Slice(int index)
        {
            return new CountEdit(index, this);
        }

        public event BoxesChangedHandler BoxesAdded;

        public event BoxesChangedHandler BoxesRemoved;

        public event PropertyChangedHandler Changed;

        /// <summary>
        /// Boxes first and the frame last, in chain order.
        /// </summary>
        public IEnumerable<IChangeNotifier> GetChildren()
        {
            List<IChangeNotifier> ret = new List<IChangeNotifier>();
            foreach (var v in boxes)
            {
                ret.Add(v);
            }
            ret.Add(frame);
            return ret;
        }

        public IEnumerable<Type> GetNotifyTypes()
        {
            return new List<Type> { typeof(ITrackSource) };
        }

        /// <summary>
        /// Locking and unlocking pass straight down to every box; the frame is not locked here.
        /// </summary>
        protected override void LockForCloneImpl()
        {
            foreach (var item in boxes)
            {
                item.LockForClone();
            }
        }

        protected override void UnlockAfterCloneImpl()
        {
            foreach (var item in boxes)
            {
                item.UnlockAfterClone();
            }
        }

        protected override object GetEmptyClone()
        {
            return new SpeakerFrame();
        }

        /// <summary>
        /// Copies the type and connector collections and clones the frame and each box through the
        /// shared clones map. It then subscribes the clone's own handlers to the cloned children,
        /// so that their events reach the clone rather than this instance. Both caches start empty
        /// in the clone.
        /// </summary>
        protected override void FillEmptyClone(object target, IDictionary<s4ob.CloneKey, object> clones)
        {
            var clone = target as SpeakerFrame;
            clone.boxTypes
                = new Dictionary<string, IDataSet>(boxTypes);
            clone.connectors = new List<ValueScale>(connectors);

            clone.frame = frame.Clone(clones) as FrameModel;
            clone.frame.Changed += clone.OnFrameChanged;
            clone.boxes = new List<SoundSource>();
            for (int i = 0; i < boxes.Count; i++)
            {
                clone.boxes.Add(boxes[i].Clone(clones) as SoundSource);
                clone.boxes[i].Changed += clone.OnBoxChanged;
            }
            clone.centerOfMass = new Vector3(centerOfMass);
        }

        private void OnPropertyChanged(string propertyName, Type type)
        {
            Changed?.Invoke(type, this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnBoxesAdded(IChangeNotifier sender, IEnumerable<IChangeNotifier> items)
        {
            BoxesAdded?.Invoke(sender, items);
        }

        private void OnBoxesRemoved(IChangeNotifier sender, IEnumerable<IChangeNotifier> items)
        {
            BoxesRemoved?.Invoke(sender, items);
        }

        /// <summary>
        /// Collects the connectors valid between a source type `from` and a target type `to` for
        /// the current frame, and caches the list whether or not it is empty. An empty name, to or
        /// from skips that filter. Labels are read with the frame's IsActive flag, so the same
        /// connector can match differently for active frames.
        /// </summary>
        private bool HasConnectors(string to, string from)
        {
            var index = $"{ to }_{ from }_{ frame.Entry.Title }";
            if (connectorCache.ContainsKey(index)) { return connectorCache[index].Count > 0; }

            var resConns = new List<ValueScale>();
            foreach (var conn in connectors)
            {
                if (conn.Name != "" && frame.Entry.Title != conn.Name)
                {
                    continue;
                }
                if (to != "" && to != conn.GetOppositeLabel(frame.Entry.IsActive))
                {
                    continue;
                }
                if (from != "" && from != conn.GetLabel(frame.Entry.IsActive))
                {
                    continue;
                }
                resConns.Add(conn);
            }
            // Stored under the key even when empty, so later misses are answered from the cache.
            connectorCache.Add(index, resConns);
            return connectorCache[index].Count > 0;
        }

        /// <summary>
        /// Returns the first cached match for to/from, or null when none exists. HasConnectors runs
        /// first only to fill the cache.
        /// </summary>
        private ValueScale FindConnector(string to, string from)
        {
            var index = $"{ to }_{ from }_{ frame.Entry.Title }";
            if (!connectorCache.ContainsKey(index) && !HasConnectors(to, from)) { return null; }

            var resConns = connectorCache[index];
            if (resConns.Count <= 0) { return null;}

            return resConns[0];
        }

        /// <summary>
        /// Only the source is constrained; any target is accepted.
        /// </summary>
        private Tuple<IDataSet, Dictionary<string, IDataSet>> GetBoxTypes(string from)
        {
            return GetBoxTypes("", from); 
        }

        /// <summary>
        /// Lists the box types that may sit after `from` and before `to`, where an empty value
        /// means no constraint on that side. It also picks a default from them: the first type that
        /// can connect to itself, otherwise the first listed one, otherwise null. The result is
        /// cached per key, so later changes to boxTypes or connectors are not seen for keys already
        /// built.
        /// </summary>
        private Tuple<IDataSet, Dictionary<string, IDataSet>> GetBoxTypes(string to, string from)
        {
            var index = $"{ to }_{ from }_{ frame.Entry.Title }";
            if (!boxTypeCache.ContainsKey(index))
            {
                IDataSet first = null;
                bool firstSet = true;
                var resTDs = new Dictionary<string, IDataSet>();
                foreach (var item in boxTypes.Values)
                {
                    if (to != "" && !HasConnectors(to, item.Title)) { continue; }
                    if (from != "" && !HasConnectors(item.Title, from)) { continue; }
                    resTDs.Add(item.Title, item);
                    if (HasConnectors(item.Title, item.Title) && firstSet)
                    {
                        firstSet = false;
                        first = item;
                    }
                }
                if (firstSet && resTDs.Values.Count > 0)
                {
                    first = resTDs.Values.ElementAt(0);
                }
                var res = new Tuple<IDataSet, Dictionary<string, IDataSet>>
                    (first, resTDs);
                boxTypeCache.Add(index, res);
            }
            return boxTypeCache[index];
        }

        /// <summary>
        /// Detaches handlers before touching frame.Entry or the boxes, so the events these steps
        /// raise do not re-enter OnFrameChanged or OnBoxChanged; AttachHandlers restores them at
        /// the end.
        /// </summary>
        private void Initialize(eaba.IRendererCore core)
        {
            DetachHandlers();

            rendererCore = core;

            UpdateFrameDefinition();

            // Used to raise the count notifications only when the sync actually changed the number
            // of boxes.
            var oldNumBoxes = boxes.Count;

            UpdateExistingBoxes();
            AddMissingBoxes();
            RemoveSurplusBoxes();

            UpdatePositions();
            AttachHandlers();

            if (oldNumBoxes != boxes.Count)
            {
                OnPropertyChanged("Boxes", typeof(ITrackSource));
                OnPropertyChanged("NumberOfBoxes", typeof(ITrackSource));
            }
        }

        /// <summary>
        /// Same sequence as Initialize, except that missing boxes are first built from the entries
        /// returned by rendererCore.fykx.ahtk() and then loaded with the current hdgw entry.
        /// </summary>
        internal void ReloadLayout(eaba.IRendererCore core)
        {
            DetachHandlers();

            rendererCore = core;

            UpdateFrameDefinition();

            var oldNumBoxes = boxes.Count;

            UpdateExistingBoxes();
            AddMissingBoxesFromSpec();
            RemoveSurplusBoxes();

            UpdatePositions();
            AttachHandlers();

            if (oldNumBoxes != boxes.Count)
            {
                OnPropertyChanged("Boxes", typeof(ITrackSource));
                OnPropertyChanged("NumberOfBoxes", typeof(ITrackSource));
            }
        }

        private void DetachHandlers()
        {
            frame.Changed -= OnFrameChanged;
            foreach (var item in boxes)
            {
                item.Changed -= OnBoxChanged;
            }
        }

        /// <summary>
        /// Replaces the frame's profile with the one named in the renderer data. The lookup indexes
        /// arraySystem.Data directly, so an unknown name throws.
        /// </summary>
        private void UpdateFrameDefinition()
        {
            var ft = rendererCore.fykx.memf.FrameName;
            var d = arraySystem.Data[ft];
            frame.Entry = d as SourceProfile;
        }

        /// <summary>
        /// Reloads boxes that have a renderer entry at the same index. The predecessor type is the
        /// frame's title for index 0 and the previous entry's box type otherwise; it chooses both
        /// the connector and the allowed type set.
        /// </summary>
        private void UpdateExistingBoxes()
        {
            for (int i = 0; i < Math.Min(boxes.Count, rendererCore.fykx.memf.hdgw.xaqz); i++)
            {
                var df = i == 0 ? frame.Entry.Title
                    : boxTypes[rendererCore.fykx.memf.hdgw[i - 1].BoxType].Title;
                var dt = boxTypes[rendererCore.fykx.memf.hdgw[i].BoxType].Title;
                var conn = FindConnector(dt, df);
                var tdf = GetBoxTypes(df).Item2;
                boxes[i].LoadConfiguration(rendererCore.fykx.memf.hdgw[i], i, tdf, conn.Entries,
                    frame.Entry.IsActive);
            }
        }

        /// <summary>
        /// Appends a box for each renderer entry beyond the current count, in index order, raising
        /// BoxesAdded once per box.
        /// </summary>
        private void AddMissingBoxes()
        {
            for (int i = boxes.Count; i < rendererCore.fykx.memf.hdgw.xaqz; i++)
            {
                var df = i == 0 ? frame.Entry.Title
                    : boxTypes[rendererCore.fykx.memf.hdgw[i - 1].BoxType].Title;
                var dt = boxTypes[rendererCore.fykx.memf.hdgw[i].BoxType].Title;
                var conn = FindConnector(dt, df);
                var set = new SoundSource(LogLevel.Warning, i, GetBoxTypes(df).Item2,
                    rendererCore.fykx.memf.hdgw[i], arraySystem.Definition, frame.Entry.IsActive,
                    null, conn.Entries);
                boxes.Add(set);
                OnBoxesAdded(this, new List<SoundSource> { set });
            }
        }

        /// <summary>
        /// The ahtk() result is fetched once and indexed in step with hdgw, so it is expected to
        /// hold at least as many entries.
        /// </summary>
        private void AddMissingBoxesFromSpec()
        {
            var trole = rendererCore.fykx.ahtk();
            for (int i = boxes.Count; i < rendererCore.fykx.memf.hdgw.xaqz; i++)
            {
                var df = i == 0 ? frame.Entry.Title
                    : boxTypes[rendererCore.fykx.memf.hdgw[i - 1].BoxType].Title;
                var dt = boxTypes[rendererCore.fykx.memf.hdgw[i].BoxType].Title;
                var conn = FindConnector(dt, df);
                var set = new SoundSource(LogLevel.Warning, i, GetBoxTypes(df).Item2,
                    trole.memf.hdgw[i], arraySystem.Definition,
                    frame.Entry.IsActive, null, conn.Entries);
                boxes.Add(set);
                var tdf = GetBoxTypes(df).Item2;
                set.LoadConfiguration(rendererCore.fykx.memf.hdgw[i], i, tdf, conn.Entries,
                    frame.Entry.IsActive);
                OnBoxesAdded(this, new List<SoundSource> { set });
            }
        }

        /// <summary>
        /// Removes boxes from the end until the count equals hdgw.xaqz, raising BoxesRemoved for
        /// each one. Unlike RemoveLastBox, it leaves the renderer list as it is.
        /// </summary>
        private void RemoveSurplusBoxes()
        {
            for (int i = boxes.Count; i > rendererCore.fykx.memf.hdgw.xaqz; i--)
            {
                var rm = boxes[i - 1];
                boxes.RemoveAt(i - 1);
                OnBoxesRemoved(this, new List<SoundSource> { rm });
            }
        }

        private void AttachHandlers()
        {
            frame.Changed += OnFrameChanged;
            foreach (var item in boxes)
            {
                item.Changed += OnBoxChanged;
            }
        }

        /// <summary>
        /// Appends one box of the default type that may follow the last box, or the frame when
        /// there are no boxes, and appends its settings to hdgw at the same time. Here the
        /// predecessor name is the previous entry's BoxType itself, not a title looked up in
        /// boxTypes.
        /// </summary>
        private void AddBox()
        {
            var df = boxes.Count == 0 ? frame.Entry.Title
                : rendererCore.fykx.memf.hdgw[boxes.Count - 1].BoxType;
            var item = GetBoxTypes(df);
            var tds = item.Item2;
            var td = item.Item1;
            var conn = FindConnector(td.Title, df);
            if (tds.Count > 0)
            {
                // Picks the connector value with the smallest absolute Item2. Example: entries
                // with Item2 -2, 0.5 and 1 give 0.5. With no entries it stays double.MaxValue.
                double minErr = double.MaxValue;
                foreach (var c in conn.Entries)
                {
                    if (Math.Abs(c.Item2) < Math.Abs(minErr))
                    {
                        minErr = c.Item2;
                    }
                }
                var itd = new eaba.BoxPool(td.Title, td.Revision, minErr);
                // Only the first route of the chosen type is used.
                var region = boxTypes[itd.BoxType].RoutesByName.Values.ElementAt(0);
                itd.pcxz = region.Name;
                foreach (var connr in region.Children)
                {
                    // The first zone key is the provider for the first code of each child; later
                    // codes get null.
                    var prov = connr.Zones.Count > 0
                        ? connr.Zones.Keys.ElementAt(0) : "";
                    bool first = true;
                    foreach (var d in connr.Codes)
                    {
                        itd.xfgl(d, false);
                        if (first)
                        {
                            itd.xfgl(d, prov);
                            first = false;
                        }
                        else
                        {
                            itd.xfgl(d, null);
                        }
                    }
                }
                var nth = new SoundSource(LogLevel.Warning, boxes.Count, tds,
                    itd, arraySystem.Definition, frame.Entry.IsActive, null, conn.Entries);
                boxes.Add(nth);
                // Keeps hdgw aligned with boxes by index.
                rendererCore.fykx.memf.hdgw.uder(itd);
                nth.Changed += OnBoxChanged;
                OnPropertyChanged("Boxes", typeof(ITrackSource));
                OnPropertyChanged("NumberOfBoxes", typeof(ITrackSource));
                OnBoxesAdded(this, new List<SoundSource> { nth });
            }
        }

        /// <summary>
        /// Drops the last box and the last renderer entry together, keeping the two lists
        /// index-aligned.
        /// </summary>
        private void RemoveLastBox()
        {
            var rm = boxes[boxes.Count - 1];
            boxes.RemoveAt(boxes.Count - 1);
            rendererCore.fykx.memf.hdgw.uder(rendererCore.fykx.memf.hdgw.xaqz - 1);
            OnPropertyChanged("Boxes", typeof(ITrackSource));
            OnPropertyChanged("NumberOfBoxes", typeof(ITrackSource));
            OnBoxesRemoved(this, new List<SoundSource> { rm });
        }

        /// <summary>
        /// Chooses a valid chain of box types from startIndex onward and applies it. Box handlers
        /// are detached first so that setting Record or Pairs does not re-enter OnBoxChanged while
        /// the chain is half updated. Count is set to the chain length, which the frame's limits
        /// can clamp. If the minimum keeps more boxes than the chain can fill, handlers are
        /// restored and an exception is thrown.
        /// </summary>
        private void ReassignBoxTypes(int startIndex, bool notify)
        {
            foreach (var b in boxes)
            {
                b.Changed -= OnBoxChanged;
            }

            var newGll = FindBoxTypes(startIndex);
            this.Count = newGll.Count;
            if (boxes.Count > newGll.Count)
            {
                foreach (var b in boxes)
                {
                    // Removing before adding leaves exactly one subscription per box whatever the
                    // state was on entry.
                    b.Changed -= OnBoxChanged;
                    b.Changed += OnBoxChanged;
                }
                throw new Exception("Minimum number of cabinets specified for this frame in gll cannot be reached with connectors specified for this frame in gll.");
            }
            // Allowed types are set before Record, and connector pairs are only loaded in the next
            // loop, once every Record in the range is final.
            for (int i = startIndex; i < boxes.Count; i++)
            {
                var tds = GetBoxTypes(i > 0 ? newGll[i - 1].Title : frame.Entry.Title).Item2;
                boxes[i].Records = tds;
                boxes[i].Record = newGll[i];
            }
            for (int i = startIndex; i < boxes.Count; i++)
            {
                var old = this.FindConnector(boxes[i].Record.Title,
                    i > 0 ? boxes[i - 1].Record.Title : frame.Entry.Title);
                boxes[i].Pairs = old.Entries;
            }
            for (int i = startIndex; i < this.boxes.Count; i++)
            {
                this.boxes[i].SetInverted(frame.Entry.IsActive);
            }
            UpdatePositions();
            if (notify)
            {
                frameTypeChanged();
            }

            foreach (var b in boxes)
            {
                b.Changed += OnBoxChanged;
            }
        }

        /// <summary>
        /// Tries, in order: the current types unchanged; the default type at startIndex; each
        /// allowed type at startIndex. Failing all of these, it keeps the types before startIndex
        /// and rebuilds the rest greedily, using the default type after each predecessor. The
        /// rebuild stops early, returning a shorter list, at the first predecessor that has no
        /// allowed follower. The caller turns that length into the new box count.
        /// </summary>
        private List<IDataSet> FindBoxTypes(int startIndex)
        {
            var preferences = boxes.Select(i => i.Record).ToList();
            if (IsValidChain(preferences)){ return preferences; }

            var df = startIndex == 0 ? frame.Entry.Title
                : boxes[startIndex - 1].Record.Title;
            var item = GetBoxTypes(df);
            var td = item.Item1;
            var tds = item.Item2;
            // Requires startIndex to be less than boxes.Count.
            preferences[startIndex] = td;
            if (IsValidChain(preferences)) { return preferences; }

            foreach (var pair in tds)
            {
                preferences[startIndex] = pair.Value;
                if (IsValidChain(preferences)) { return preferences; }
            }

            preferences.Clear();
            for (int i = 0; i < startIndex; i++)
            {
                preferences.Add(boxes[i].Record);
            }
            for (int i = startIndex; i < boxes.Count; i++)
            {
                df = i == 0 ? frame.Entry.Title : preferences[i - 1].Title;
                var nih = GetBoxTypes(df);
                var ntd = nih.Item1;
                var ntds = nih.Item2;
                if (ntds.Values.Count > 0)
                {
                    preferences.Add(ntd);
                }
                else
                {
                    return preferences;
                }
            }
            return preferences;
        }

        /// <summary>
        /// Every element must be among the types allowed between its predecessor (the frame for
        /// index 0) and its successor; the last element has no successor constraint. Null entries
        /// fail at once, since GetBoxTypes can supply a null default.
        /// </summary>
        private bool IsValidChain(List<IDataSet> chain)
        {
            if (chain.Any(i => i is null))
            {
                return false;
            }

            bool res = true;
            for (int i = 0; i < chain.Count; i++)
            {
                var from = i == 0 ? frame.Entry.Title : chain[i - 1].Title;
                var to = i < chain.Count - 1 ? chain[i + 1].Title : "";
                var tds = GetBoxTypes(to, from).Item2;
                if (!tds.ContainsValue(chain[i]))
                {
                    res = false;
                }
            }
            return res;
        }

        /// <summary>
        /// Lays the boxes out one after another, starting at the frame's End and feeding each box's
        /// result into the next one.
        /// </summary>
        private void UpdatePositions()
        {
            // Active frames let each box compute its own geometry. The angle passed is the
            // previous box's Finish[1] minus this box's connector angle, Pair.Item2, and the next
            // box starts at this box's AlternatePosition.
            if (frame.Entry.IsActive)
            {
                var ofd = frame.Entry.End;
                var rfd = new Duration();
                foreach (var item in boxes)
                {
                    item.UpdateGeometry(ofd, new Duration(0, rfd[1] - item.Pair.Item2, 0));
                    rfd = item.Finish;
                    ofd = item.AlternatePosition;
                }
            }
            else
            {
                // Otherwise connector angles accumulate: rfd is the running sum of Pair.Item2, so
                // boxes with 0.1 and 0.2 get 0.1 and 0.3. Each box's Record.Finish offset is
                // rotated by rfd about the first axis and subtracted from the previous position,
                // which gives this box's position and the start of the next.
                var ofd = frame.Entry.End;
                double rfd = 0;
                foreach (var item in boxes)
                {
                    rfd += item.Pair.Item2;
                    Vector3 rotApplied = new Vector3(
                        item.Record.Finish[0],
                        item.Record.Finish[1] * Math.Cos(rfd)
                        + item.Record.Finish[2] * Math.Sin(rfd),
                        -item.Record.Finish[1] * Math.Sin(rfd)
                        + item.Record.Finish[2] * Math.Cos(rfd));
                    Vector3 shouldBeat = ofd - rotApplied;
                    item.UpdateGeometry(new Vector3(shouldBeat[0], shouldBeat[1],
                        shouldBeat[2]), new Duration(0, rfd, 0));
                    ofd = shouldBeat;
                }
            }

            this.UpdateCenterOfMass();
        }

        /// <summary>
        /// Weighted average of the frame's Start, weighted by its Score, and each box's Moment,
        /// weighted by its Record.Scale. Example: Score 10 at (0,0,0) and one box of Scale 30 at
        /// (0,-4,0) give (0,-3,0). The change is reported only when an axis moves by more than
        /// 0.00001.
        /// </summary>
        private void UpdateCenterOfMass()
        {
            var before = centerOfMass;
            double overallLength = frame.Entry.Score;
            centerOfMass = frame.Entry.Start * frame.Entry.Score;
            foreach (var item in boxes)
            {
                centerOfMass += item.Moment * item.Record.Scale;
                overallLength += item.Record.Scale;
            }
            centerOfMass *= 1 / overallLength;
            if (Math.Abs(before[0] - centerOfMass[0]) > 0.00001
                || Math.Abs(before[1] - centerOfMass[1]) > 0.00001
                || Math.Abs(before[2] - centerOfMass[2]) > 0.00001)
            {
                OnPropertyChanged("CenterOfMassInSoundsystemCoordinates", typeof(ITrackSource));
            }
        }

        /// <summary>
        /// A frame type change reassigns every box from index 0 and fires the frameTypeChanged
        /// callback; any frame change is then reported as "Frame".
        /// </summary>
        private void OnFrameChanged(Type type, IChangeNotifier sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "FrameTypeDefinition":
                    ReassignBoxTypes(0, true);
                    break;
            }
            OnPropertyChanged("Frame", typeof(ITrackSource));
        }

        /// <summary>
        /// Splay changes only move the boxes. A box type change reloads that box's connector pairs
        /// against its predecessor, then reassigns the following boxes without the frame callback.
        /// Any box change is reported as "Boxes".
        /// </summary>
        private void OnBoxChanged(Type type, IChangeNotifier sender, PropertyChangedEventArgs e)
        {
            var rb = sender as SoundSource;
            switch (e.PropertyName)
            {
                case "SplayAngleRad": UpdatePositions(); break;
                case "PossibleSplayAngles": UpdatePositions(); break;
                case "BoxTypeDefinition":
                    var dt = rb.Record.Title;
                    var df = rb.Index != 0
                        ? boxes[rb.Index - 1].Record.Title
                        : frame.Entry.Title;
                    var conn = FindConnector(dt, df);
                    rb.Pairs = conn.Entries;
                    // The last box has no followers to reassign, and ReassignBoxTypes would index
                    // past the end at startIndex == Count.
                    if (rb.Index < this.boxes.Count - 1)
                    {
                        ReassignBoxTypes(rb.Index + 1, false);
                    }
                    break;
            }
            OnPropertyChanged("Boxes", typeof(ITrackSource));
        }
    }
}
