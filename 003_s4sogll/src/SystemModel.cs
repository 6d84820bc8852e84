/*
 * Holds the cluster state: its position and orientation, the chosen definition, a FilterBankConfig
 * of BoxTag entries, and one SoundSource per configured box, all mirrored into an ArraySolver.
 * Every structural edit keeps the same order. First config is rebuilt or edited, then it is handed
 * to engine.nokb.ypug.ktct, then SyncBoxes aligns the SoundSource list with it and raises
 * BoxesAdded, BoxesRemoved and Changed. The public builder methods return Change objects, while
 * the mutating setters and methods are internal. Payload exports the configuration as UTF-8 text
 * through ConfigImporter and imports it back, throwing on failure. The CloneableBase overrides
 * copy the model, including an engine obtained from okuj.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;

public class SystemModel : CloneableBase, INode, ISystemBuilder, IBounds
{
    /// <summary>
    /// Kept aligned with config by SyncBoxes: box i corresponds to config entry i and to engine
    /// table i.
    /// </summary>
    private List<SoundSource> boxes;
    /// <summary>
    /// The preset last applied through Definition; it becomes null after a payload import.
    /// </summary>
    private IDefinition definition;
    private ArraySolver engine;
    /// <summary>
    /// The box list last handed to the engine; SyncBoxes sizes boxes from its count.
    /// </summary>
    private FilterBankConfig config;
    private Orientation orientation;
    /// <summary>
    /// Cached cluster position; the Lower setter keeps it and engine.nokb.afyh in step.
    /// </summary>
    private Point position;
    private ClusterView clusterView;
    /// <summary>
    /// Backing delegates for the three events, each changed by the lock-free accessors below.
    /// </summary>
    private ItemsChangedHandler boxesAdded;
    private ItemsChangedHandler boxesRemoved;
    private PropertyChangedHandler changed;

    /// <summary>
    /// Used only by GetEmptyClone; every field stays unset until FillEmptyClone fills it.
    /// </summary>
    private SystemModel()
    {
    }

    internal SystemModel(ClusterView pUsedVenues)
    {
        clusterView = pUsedVenues;
        // The engine must exist before the next two lines, which read position and orientation
        // from engine.nokb.afyh.
        CreateEngine();
        position = new Point(engine.nokb.afyh.get_mkmw(0), engine.nokb.afyh.get_mkmw(1), engine.nokb.afyh.get_mkmw(2));
        orientation = new Orientation(engine.nokb.afyh.get_wlys(0), engine.nokb.afyh.get_wlys(1), engine.nokb.afyh.get_wlys(2));
        boxes = new List<SoundSource>();
        if (clusterView.pimm.Count > 0)
        {
            // Goes through the Definition property rather than the field, so its setter builds
            // config, updates the engine and creates the boxes.
            Definition = Enumerable.ElementAt(clusterView.pimm.Values, 0);
            return;
        }

        definition = null;
        config = new FilterBankConfig();
        string vUt = Enumerable.ElementAt<ISystemSource>(clusterView.Sources.Values, 0).Name;
        BoxTag vNe = new BoxTag("box 0", 0d, 0d, 0d, 0d, 0d, 0d, vUt);
        config.nnws.lrpp(vNe);
        engine.nokb.ypug.ktct(config, clusterView.pimm.phhk);
        SyncBoxes();
    }

    internal ArraySolver Engine
    {
        get { return engine; }
    }

    public Point Lower
    {
        // Returns a new Point each time, so callers cannot alter the stored position through the
        // result.
        get { return new Point(position.sseb()); }
        // Setting equal coordinates returns early and raises nothing. Otherwise the field and
        // engine.nokb.afyh are both updated, and Changed fires once for ISystemBuilder and once
        // for IBounds.
        internal set
        {
            if (position.get_mkmw(0) == value.get_mkmw(0) && position.get_mkmw(1) == value.get_mkmw(1) && position.get_mkmw(2) == value.get_mkmw(2))
            {
                return;
            }

            position = new Point(value.get_mkmw(0), value.get_mkmw(1), value.get_mkmw(2));
            engine.nokb.afyh = new Point(this.position.get_mkmw(0), this.position.get_mkmw(1), this.position.get_mkmw(2));

            this.RaiseChanged("Position", typeof(ISystemBuilder));
            this.RaiseChanged("Position", typeof(IBounds));
        }
    }

    public Orientation Upper
    {
        get { return new Orientation(orientation.vglj()); }
        // Same pattern as Lower: equal angles are ignored, and a real change updates the field and
        // engine.nokb.afyh, then raises "Orientation" for both interface types.
        internal set
        {
            if (orientation.get_wlys(0) == value.get_wlys(0) && orientation.get_wlys(1) == value.get_wlys(1) && orientation.get_wlys(2) == value.get_wlys(2))
            {
                return;
            }

            orientation = new Orientation(value.get_wlys(0), value.get_wlys(1), value.get_wlys(2));
            engine.nokb.afyh = new Orientation(this.orientation.get_wlys(0), this.orientation.get_wlys(1), this.orientation.get_wlys(2));

            this.RaiseChanged("Orientation", typeof(ISystemBuilder));
            this.RaiseChanged("Orientation", typeof(IBounds));
        }
    }

    public System.Collections.Generic.IList<ISeriesStatistics> Results
    {
        // A new list on every call; it holds the same SoundSource objects, so edits to the list do
        // not affect boxes.
        get { return new System.Collections.Generic.List<ISeriesStatistics>(boxes); }
    }

    public IDefinition Definition
    {
        get { return definition; }
        // Compares by reference only, so assigning the same preset instance again does nothing,
        // even if its settings changed. A new preset rebuilds config from scratch, one new BoxTag
        // per preset entry. It then passes config to the engine and syncs boxes: for example, 3
        // preset entries against 5 current boxes refresh boxes 0 to 2 and remove 4 and 3.
        internal set
        {
            if ((object)definition == (object)value)
            {
                return;
            }

            definition = value;

            config = new FilterBankConfig();
            for (int vC = 0; vC < ((ArrayGeometryList<BoxTag>)value.Settings.nnws).vdhk; vC++)
            {

                string vNa = ((ArrayGeometryList<BoxTag>)value.Settings.nnws).get_vdhk(vC).xfvt;

                double vPx = ((ArrayGeometryList<BoxTag>)value.Settings.nnws).get_vdhk(vC).xfvt.afyh.get_mkmw(0);
                double vPy = ((ArrayGeometryList<BoxTag>)value.Settings.nnws).get_vdhk(vC).xfvt.afyh.get_mkmw(1);
                double vPz = ((ArrayGeometryList<BoxTag>)value.Settings.nnws).get_vdhk(vC).xfvt.afyh.get_mkmw(2);
                double vXd = ((ArrayGeometryList<BoxTag>)value.Settings.nnws).get_vdhk(vC).xfvt.afyh.get_wlys(0);
                double vYd = ((ArrayGeometryList<BoxTag>)value.Settings.nnws).get_vdhk(vC).xfvt.afyh.get_wlys(1);
                double vZd = ((ArrayGeometryList<BoxTag>)value.Settings.nnws).get_vdhk(vC).xfvt.afyh.get_wlys(2);

                string vCl = ((ArrayGeometryList<BoxTag>)value.Settings.nnws).get_vdhk(vC).xfvu;


                BoxTag vDi = new BoxTag(vNa, vPx, vPy, vPz, vXd, vYd, vZd, vCl);
                config.nnws.lrpp(vDi);
            }
            // The engine must receive the new config before SyncBoxes, which reads
            // engine.nokb.ypug.dyat at the same indices.
            engine.nokb.ypug.ktct(config, this.clusterView.pimm.phhk);
            SyncBoxes();

            this.RaiseChanged("UsedClusterPreset", typeof(ISystemBuilder));
        }
    }

    public int ParameterCount
    {
        get { return boxes.Count; }
    }

    /// <summary>
    /// The getter writes through a StreamWriter without a byte order mark. Flush is needed before
    /// ToArray because the writer buffers. The result is null unless ConfigImporter reports
    /// Success.
    /// </summary>
    public byte[] Payload
    {
        get
        {
            var io = new MemoryStream();
            var uTF8 = new System.Text.UTF8Encoding(false);
            var sWI = new System.IO.StreamWriter(io, uTF8);
            var funcRet = ConfigImporter.gppm(sWI, clusterView.pimm, engine.nokb.ypug);

            sWI.Flush();

            var result = io.ToArray();

            if (funcRet != ConfigResult.Success)
                return null;

            return result;
        }
        // The steps run in order: empty the engine config, parse the bytes, switch the engine with
        // dndb, then rebuild config from what the engine now holds and sync boxes. When any step
        // throws, the engine gets config back and boxes are not resynchronized.
        internal set
        {
            // Plan: unset current config
            engine.nokb.ypug.ktct(new FilterBankConfig(), this.clusterView.pimm.phhk);
            // Start building new config using stream...
            ConfigError errDescr;
            ImportedConfig m;

            var sR = new System.IO.StreamReader(new MemoryStream(value));

            ConfigResult funcRet;
            try
            {
                funcRet = ConfigImporter.gppm(sR, this.clusterView.pimm, out m, out errDescr);
            }
            catch (Exception exc)
            {
                // Only the message of the caught exception is carried into the new Exception.
                engine.nokb.ypug.ktct(config, this.clusterView.pimm.phhk);
                throw new Exception("EASE.Base.GLL.GenSystemConfigImEx.ImportFromStreamReader() failed: " + exc.Message);
            }

            if (funcRet != ConfigResult.Success)
            {
                engine.nokb.ypug.ktct(config, this.clusterView.pimm.phhk);
                throw new Exception("EASE.Base.GLL.GenSystemConfigImEx.ImportFromStreamReader() failed. " + errDescr.qgxh);
            }

            string vEr;
            bool vRes;
            try
            {
                // dndb reports failure through its return value and vEr rather than by throwing;
                // both paths are turned into an Exception below.
                vRes = this.engine.nokb.dndb(this.clusterView.pimm, m, out vEr);
            }
            catch (Exception exc)
            {
                engine.nokb.ypug.ktct(config, this.clusterView.pimm.phhk);
                throw new Exception("EASE.Base.GLL.GenSystemInstance.TrySwitchToNewConfig() failed: " + exc.Message);
            }

            if (!vRes)
            {
                engine.nokb.ypug.ktct(config, this.clusterView.pimm.phhk);
                throw new Exception("EASE.Base.GLL.GenSystemInstance.TrySwitchToNewConfig() failed: " + vEr);
            }

            // The imported configuration no longer comes from a preset, so the definition is
            // cleared.
            definition = null;
            // instantiate ctbox-population
            this.config = new FilterBankConfig();
            // Reads the entries back from the engine's own ktcs() result, so config matches what
            // the engine accepted.
            for (int vC = 0; vC < ((ArrayGeometryList<BoxTag>)this.engine.nokb.ypug.ktcs().nnws).vdhk; vC++)
            {
                string vNa = ((ArrayGeometryList<BoxTag>)this.engine.nokb.ypug.ktcs().nnws).get_vdhk(vC).xfvt;

                double vPx = ((ArrayGeometryList<BoxTag>)this.engine.nokb.ypug.ktcs().nnws).get_vdhk(vC).xfvt.afyh.get_mkmw(0);
                double vPy = ((ArrayGeometryList<BoxTag>)this.engine.nokb.ypug.ktcs().nnws).get_vdhk(vC).xfvt.afyh.get_mkmw(1);
                double vPz = ((ArrayGeometryList<BoxTag>)this.engine.nokb.ypug.ktcs().nnws).get_vdhk(vC).xfvt.afyh.get_mkmw(2);
                double vXd = ((ArrayGeometryList<BoxTag>)this.engine.nokb.ypug.ktcs().nnws).get_vdhk(vC).xfvt.afyh.get_wlys(0);
                double vYd = ((ArrayGeometryList<BoxTag>)this.engine.nokb.ypug.ktcs().nnws).get_vdhk(vC).xfvt.afyh.get_wlys(1);
                double vZd = ((ArrayGeometryList<BoxTag>)this.engine.nokb.ypug.ktcs().nnws).get_vdhk(vC).xfvt.afyh.get_wlys(2);

                string vCl = ((ArrayGeometryList<BoxTag>)this.engine.nokb.ypug.ktcs().nnws).get_vdhk(vC).xfvu;

                BoxTag vDi = new BoxTag(vNa, vPx, vPy, vPz, vXd, vYd, vZd, vCl);
                this.config.nnws.lrpp(vDi);
            }
            // let the instance use the descriptor...
            this.engine.nokb.ypug.ktct(this.config, this.clusterView.pimm.phhk);
            // instantiate GLL interns according to the new config
            SyncBoxes();

            RaiseChanged("XglcConfig", typeof(ISystemBuilder));
        }
    }

    /// <summary>
    /// Sum of Leader.Damping over all boxes; 0 when there are none.
    /// </summary>
    public double Duration
    {
        get { return Enumerable.Sum(this.boxes, x => x.Leader.Damping); }
    }

    /// <summary>
    /// None of the builder methods below touches this model's fields. Each returns a Change object
    /// holding its arguments and this model.
    /// </summary>
    public Change AddVector(Point point)
    {
        return new SetReferenceChange(point, this);
    }

    public Change AddRange(Orientation newOrientation)
    {
        return new SetBoundsChange(newOrientation, this);
    }

    public Change AddDefinition(IDefinition newDefinition)
    {
        return new SetDefinitionChange(newDefinition, this);
    }

    public Change AddCount(int index)
    {
        return new AddIndexChange(index, this);
    }

    public Change AddSystem(string boxName, ISystemSource source, Point boxPosition, Orientation boxOrientation)
    {
        return new AddSystemChange(boxName, source, boxPosition, boxOrientation, this);
    }

    public Change AddPayload(byte[] payload)
    {
        return new SetPayloadChange(payload, this);
    }

    /// <summary>
    /// Same compare-exchange loop as the other event accessors: retry until no other thread
    /// replaced the delegate between read and write.
    /// </summary>
    public event ItemsChangedHandler BoxesAdded
    {
        add
        {
            ItemsChangedHandler vComp;
            var vCurr = boxesAdded;

            do
            {
                vComp = vCurr;
                var vNew = (ItemsChangedHandler)System.Delegate.Combine(vComp, value);

                vCurr = System.Threading.Interlocked.CompareExchange(ref boxesAdded, vNew, vComp);
            } while ((object)vCurr != (object)vComp);
        }
        remove
        {
            ItemsChangedHandler vComp;
            var vCurr = boxesAdded;

            do
            {
                vComp = vCurr;
                var vNew = (ItemsChangedHandler)System.Delegate.Remove(vComp, value);

                vCurr = System.Threading.Interlocked.CompareExchange(ref boxesAdded, vNew, vComp);
            } while ((object)vCurr != (object)vComp);
        }
    }

    public event ItemsChangedHandler BoxesRemoved
    {
        add
        {
            ItemsChangedHandler vComp;
            var vCurr = boxesRemoved;

            do
            {
                vComp = vCurr;
                var vNew = (ItemsChangedHandler)System.Delegate.Combine(vComp, value);

                vCurr = System.Threading.Interlocked.CompareExchange(ref boxesRemoved, vNew, vComp);
            } while ((object)vCurr != (object)vComp);
        }
        remove
        {
            ItemsChangedHandler vComp;
            var vCurr = boxesRemoved;

            do
            {
                vComp = vCurr;
                var vNew = (ItemsChangedHandler)System.Delegate.Remove(vComp, value);

                vCurr = System.Threading.Interlocked.CompareExchange(ref boxesRemoved, vNew, vComp);
            } while ((object)vCurr != (object)vComp);
        }
    }

    public event PropertyChangedHandler Changed
    {
        add
        {
            PropertyChangedHandler vComp;
            var vCurr = changed;

            do
            {
                vComp = vCurr;
                var vNew = (PropertyChangedHandler)System.Delegate.Combine(vComp, value);

                vCurr = System.Threading.Interlocked.CompareExchange(ref changed, vNew, vComp);
            } while ((object)vCurr != (object)vComp);
        }
        remove
        {
            PropertyChangedHandler vComp;
            var vCurr = changed;

            do
            {
                vComp = vCurr;
                var vNew = (PropertyChangedHandler)System.Delegate.Remove(vComp, value);

                vCurr = System.Threading.Interlocked.CompareExchange(ref changed, vNew, vComp);
            } while ((object)vCurr != (object)vComp);
        }
    }

    /// <summary>
    /// Returns a separate list, so callers iterating it are unaffected when SyncBoxes later changes
    /// boxes.
    /// </summary>
    public System.Collections.Generic.IEnumerable<INode> EnumerateBoxes()
    {
        var vRet = new System.Collections.Generic.List<INode>();
        foreach (var vSp in boxes)
        {
            vRet.Add(vSp);
        }

        return vRet;
    }

    /// <summary>
    /// The two type keys that RaiseChanged passes with every property notification.
    /// </summary>
    public System.Collections.Generic.IEnumerable<System.Type> GetSupportedTypes()
    {
        return new System.Collections.Generic.List<System.Type>() { typeof(ISystemBuilder), typeof(IBounds) };
    }

    /// <summary>
    /// Calls LockForClone on every box; UnlockAfterCloneImpl calls UnlockAfterClone on the same boxes.
    /// </summary>
    protected override void LockForCloneImpl()
    {
        foreach (var vSp in boxes)
        {
            vSp.LockForClone();
        }

        return;
    }

    protected override void UnlockAfterCloneImpl()
    {
        foreach (var vSp in boxes)
        {
            vSp.UnlockAfterClone();
        }

        return;
    }

    protected override object GetEmptyClone()
    {
        return new SystemModel();
    }

    /// <summary>
    /// Subscribers to the events are not copied, so the clone starts with no handlers. Each cloned
    /// box is subscribed to the clone's OnBoxChanged. SetConfig and SetParentSource then give it
    /// the entries at the same index from the clone's engine tables and config list.
    /// </summary>
    protected override void FillEmptyClone(object target, System.Collections.Generic.IDictionary<CloneKey, object> clones)
    {
        var qPr = target as SystemModel;
        qPr.clusterView = this.clusterView;
        qPr.engine = this.engine.okuj();
        qPr.position = new Point(position.sseb());
        qPr.orientation = new Orientation(orientation.vglj());
        // Clone programs
        qPr.definition = definition;
        qPr.config = new FilterBankConfig();
        for (int vC = 0; vC < ((ArrayGeometryList<BoxTag>)config.nnws).vdhk; vC++)
        {
            qPr.config.nnws.lrpp(((ArrayGeometryList<BoxTag>)config.nnws).get_vdhk(vC));
        }
        qPr.boxes = new List<SoundSource>();
        for (int vS = 0; vS < boxes.Count; vS++)
        {
            // The clones dictionary is passed through to Clone for every box.
            qPr.boxes.Add(boxes[vS].Clone(clones) as SoundSource);
            qPr.boxes[vS].Changed += new PropertyChangedHandler(qPr.OnBoxChanged);
            qPr.boxes[vS].SetConfig(((ArrayGeometryList<ArrayGeometryTable>)qPr.engine.nokb.ypug.dyat).get_vdhk(vS));
            qPr.boxes[vS].SetParentSource(((ArrayGeometryList<BoxTag>)qPr.engine.nokb.ypug.ktcs().nnws).get_vdhk(vS));
        }
    }

    // Event trigger

    private void RaiseChanged(string propertyName, Type type)
    {
        // Copied to a local so a handler removed on another thread between the null check and the
        // call cannot leave a null delegate to invoke.
        PropertyChangedHandler vDo = changed;
        if (vDo != null)
        {
            vDo(type, this, new PropertyChangedEventArgs(propertyName));
        }
    }

    private void RaiseBoxesAdded(INode sender, IEnumerable<INode> items)
    {
        ItemsChangedHandler vDo = boxesAdded;
        if (vDo != null)
        {
            vDo(sender, items);
        }
    }

    private void RaiseBoxesRemoved(INode sender, IEnumerable<INode> items)
    {
        ItemsChangedHandler vDo = boxesRemoved;
        if (vDo != null)
        {
            vDo(sender, items);
        }
    }

    #region Init child systems on spawn
    /// <summary>
    /// The engine is created, given clusterView.pimm through dndb, and then reset, in that order.
    /// </summary>
    private void CreateEngine()
    {
        // first, instantiate new system instance
        engine = new ArraySolver();
        engine.nokb.dndb(clusterView.pimm);
        ResetEngine();
    }

    internal void ResetEngine()
    {
        // re-instantiate GLL interns according to user system params
        engine.okuk();
        // okuk, okul and then dndc run in this fixed order each time the engine is reset.
        engine.okul();
        // let the instance use the descriptor...
        engine.nokb.dndc(clusterView.pimm);
    }
    #endregion

    // Private methods
    private void SyncBoxes()
    {
        // SyncBoxes reuses SoundSource objects by position, appends missing ones and trims surplus
        // ones from the end. For example, with 4 boxes and 2 config entries, boxes 0 and 1 get
        // ReplaceBoxState, boxes 3 and 2 are removed, and BoxesRemoved fires. With 5 entries, 4
        // are refreshed, one new box at index 4 is subscribed, and BoxesAdded fires. vT keeps the
        // old count for the final comparison.
        var vT = boxes.Count;

        // first, sync GLL boxes, keep subscription
        var vSy = Math.Min(boxes.Count, ((ArrayGeometryList<BoxTag>)config.nnws).vdhk);
        for (var vS = 0; vS < vSy; vS++)
        {
            // The system source of each entry is looked up in clusterView.pimm by the tag's xfvu
            // name.
            var vB = clusterView.pimm[((ArrayGeometryList<BoxTag>)config.nnws).get_vdhk(vS).xfvu];
            boxes[vS].ReplaceBoxState(((ArrayGeometryList<ArrayGeometryTable>)engine.nokb.ypug.dyat).get_vdhk(vS), ((ArrayGeometryList<BoxTag>)config.nnws).get_vdhk(vS), vS, vB);
        }
        // second, add missing boxes (add subscription)
        List<SoundSource> _rems = new List<SoundSource>();
        List<SoundSource> _adds = new List<SoundSource>();
        for (var vS = boxes.Count; vS < ((ArrayGeometryList<BoxTag>)config.nnws).vdhk; vS++)
        {
            var vNwIt = new SoundSource(Mode.Box, vS, this.clusterView.pimm, ((ArrayGeometryList<ArrayGeometryTable>)engine.nokb.ypug.dyat).get_vdhk(vS), this.clusterView.pimm, false, ((ArrayGeometryList<BoxTag>)config.nnws).get_vdhk(vS), null);
            // New boxes are subscribed so that their changes raise XglcConfig on this model;
            // refreshed boxes keep their existing subscription.
            vNwIt.Changed += new PropertyChangedHandler(OnBoxChanged);
            _adds.Add(vNwIt);
            boxes.Add(vNwIt);
        }
        // finally, remove surplus boxes
        for (var vS = this.boxes.Count; vS > ((ArrayGeometryList<BoxTag>)config.nnws).vdhk; vS--)
        {
            // Removes from the end, so _rems lists the removed boxes in reverse index order.
            _rems.Add(boxes[this.boxes.Count - 1]);
            boxes.RemoveAt(this.boxes.Count - 1);
        }
        // Notify relevant GLL stuff has been changed...
        if (_rems.Count > 0)
        {
            // Removal is reported before addition, and the three property notifications only
            // follow when the box count actually changed.
            RaiseBoxesRemoved(this, _rems);
        }
        if (_adds.Count > 0)
        {
            RaiseBoxesAdded(this, _adds);
        }
        if (vT != ((ArrayGeometryList<BoxTag>)config.nnws).vdhk)
        {  // number of boxes has changed
            RaiseChanged("Boxes", typeof(ISystemBuilder));
            RaiseChanged("NumberOfBoxes", typeof(ISystemBuilder));
            RaiseChanged("XglcConfig", typeof(ISystemBuilder));
        }
    }
    #region ctbox core of management
    internal void RemoveBoxAt(int index)
    {
        // The index is checked against the config entries, so out-of-range values are ignored
        // without any notification.
        if (index < 0 || index >= ((ArrayGeometryList<BoxTag>)config.nnws).vdhk)
        {
            return; // do nothing in case of invalid parameter
        }

        ((ArrayGeometryList<BoxTag>)config.nnws).vqgd(index);
        // After vqgd edits config, the engine and boxes follow the usual order. Because SyncBoxes
        // works by position, the SoundSource objects after index take the state of the shifted
        // entries, and any object dropped is taken from the end.
        engine.nokb.ypug.ktct(config, this.clusterView.pimm.phhk);
        SyncBoxes();
    }

    internal void AddBox(string boxName, ISystemSource source, Point boxPosition, Orientation boxOrientation)
    {
        string vUt;
        // A null source falls back to the first system source in clusterView.Sources.
        if (source != null)
        {
            vUt = source.Name;
        }
        else
        {
            vUt = Enumerable.ElementAt<ISystemSource>(this.clusterView.Sources.Values, 0).Name;
        }

        BoxTag vNe = new BoxTag(boxName, boxPosition.get_mkmw(0), boxPosition.get_mkmw(1), boxPosition.get_mkmw(2), boxOrientation.get_wlys(0), boxOrientation.get_wlys(1), boxOrientation.get_wlys(2), vUt);
        // The new tag goes into config through lrpp; the engine is then updated and boxes synced,
        // which raises BoxesAdded for the new SoundSource.
        config.nnws.lrpp(vNe);
        engine.nokb.ypug.ktct(config, this.clusterView.pimm.phhk);
        SyncBoxes();
    }

    // GLL maintenance

    private void OnBoxChanged(Type type, INode sender, PropertyChangedEventArgs e)
    {
        // Any property change on any box is reported the same way, as XglcConfig on this model.
        RaiseChanged("XglcConfig", typeof(ISystemBuilder));
    }
    #endregion

    internal Change CreateSnapshot()
    {
        // Returns a ResetChange bound to this model; SystemDocument uses it as the first entry of
        // its history.
        return new ResetChange(this);
    }
}
