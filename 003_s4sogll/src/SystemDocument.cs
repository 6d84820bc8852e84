/*
 * Wraps a SystemModel in a CommandHistory so that a loudspeaker cluster can be edited through
 * Change objects and queried for responses, level tables, loop levels and input positions. The
 * constructor registers the model with the history and seeds history.Views with a reset snapshot.
 * It also subscribes to the history's IDocument list so that any add, remove or reset raises
 * Flushed. Writes go through Data, which hands a payload Change to history.Load. Most reads run
 * between history.Enter() and history.Exit() in a try/finally, so Exit runs even when the body
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SystemDocument : IResultSet, IProcessor
{
    /// <summary>
    /// The model this document edits; the same instance is registered with history in the
    /// constructor and receives the payload changes built by Data.
    /// </summary>
    private readonly SystemModel model;
    private readonly ModelList<IDocument> documents;
    private readonly CommandHistory history;

    /// <summary>
    /// Guards only GetResult; every other query here relies on the Enter/Exit bracket instead.
    /// </summary>
    private readonly object syncRoot = new object();

    private readonly ClusterView clusterView;

    /// <summary>
    /// Backing delegate for Flushed, changed lock-free by the event accessors and raised whenever
    /// the document list reports an add, a remove or a reset.
    /// </summary>
    private System.Action flushed;

    internal SystemDocument(ClusterView pUsedVenues)
    {
        // Generate resources
        clusterView = pUsedVenues;
        // The model is built before the history so it can be registered and snapshotted right
        // away.
        model = new SystemModel(pUsedVenues);

        history = new CommandHistory();
        history.Register((INode)model);
        // The first entry of history.Views is the ResetChange created by
        // SystemModel.CreateSnapshot.
        Change eggvData = model.CreateSnapshot();
        history.Views = new List<Change>() { eggvData };

        // register for access to mPrograms
        documents = history.GetStream<IDocument>();
        // Both item notifications and the reset notification are wired before documents.Activate() is
        // called, so anything that call raises already reaches the handlers.
        documents.pkcn += new ItemHandler<IDocument>(OnDocumentsChanged);
        documents.pkco += new ItemHandler<IDocument>(OnDocumentsChanged);
        documents.pkcq += new Handler(OnDocumentsReset);

        documents.Activate(); // fetch currently stored gen source programs
    }

    internal ArraySolver Engine
    {
        get
        {
            history.Enter();
            try
            {
                // The solver is taken from the model held by the history through GetEngine, and
                // its okuj() result is returned; Exit still runs in finally if okuj throws.
                return GetEngine().okuj();
            }
            finally
            {
                history.Exit();
            }
        }
    }

    /// <summary>
    /// The getter returns the serialized configuration and is null when the export does not
    /// succeed. The setter does not write the model directly: it wraps the bytes in a
    /// SetPayloadChange and passes that to history.Load.
    /// </summary>
    public byte[] Data
    {
        get
        {
            return model.Payload;
        }
        set
        {
            Change egcXfgData = model.AddPayload(value);
            history.Load(egcXfgData);
        }
    }

    public ISystemBuilder Builder
    {
        get
        {
            return model;
        }
    }

    public CommandHistory Header
    {
        get
        {
            return history;
        }
    }

    /// <summary>
    /// Each accessor reads the current delegate, builds a combined or reduced copy, and stores it
    /// with CompareExchange. If another thread replaced the delegate in between, the returned value
    /// differs from the one read, and the loop retries with it.
    /// </summary>
    public event System.Action Flushed
    {
        add
        {
            System.Action vComp;
            var vCurr = flushed;

            do
            {
                vComp = vCurr;
                var vNew = (System.Action)System.Delegate.Combine(vComp, value);

                vCurr = System.Threading.Interlocked.CompareExchange(ref flushed, vNew, vComp);
            } while ((object)vCurr != (object)vComp);
        }
        remove
        {
            System.Action vComp;
            var vCurr = flushed;

            do
            {
                vComp = vCurr;
                var vNew = (System.Action)System.Delegate.Remove(vComp, value);

                vCurr = System.Threading.Interlocked.CompareExchange(ref flushed, vNew, vComp);
            } while ((object)vCurr != (object)vComp);
        }
    }

    /// <summary>
    /// Returns one list per box, in box order, holding that box's Group.itpp entries.
    /// Cast&lt;InputFilterLink&gt; throws on an entry of another type, while the following
    /// as-conversion yields null for a link that is not an IDocument.
    /// </summary>
    public System.Collections.Generic.IList<System.Collections.Generic.IList<IDocument>> GetGroups()
    {
        var vRet = new System.Collections.Generic.List<System.Collections.Generic.IList<IDocument>>();

        history.Enter();
        try
        {
            var vProgCodes = model.Results;

            vRet.AddRange(vProgCodes.Select(ax => ax.Group.itpp.Cast<InputFilterLink>().Select(input => input as IDocument).ToList()));

            return vRet;
        }
        finally
        {
            history.Exit();
        }
    }

    /// <summary>
    /// The copy shares clusterView. Its configuration arrives through its own history: this
    /// document's exported payload is wrapped in a SetPayloadChange of the new model and pushed to
    /// the new CommandHistory.
    /// </summary>
    public IProcessor Clone()
    {
        // Create a duplicate source. 
        var vRet = new SystemDocument(clusterView);
        // Copy binary representation
        var vConfigGen =vRet.model.AddPayload(this.Data);
        // Use binary representation to init and copy all relevant parameters
        vRet.Header.Load(vConfigGen);

        return vRet;
    }

    /// <summary>
    /// Builds one level table per box by calling GetValues(boxIndex) for each index, all inside a
    /// single Enter/Exit bracket.
    /// </summary>
    public System.Collections.Generic.IList<System.Collections.Generic.IList<System.Collections.Generic.IList<double>>> GetMatrix()
    {
        var vRet = new System.Collections.Generic.List<System.Collections.Generic.IList<System.Collections.Generic.IList<double>>>();

        history.Enter();
        try
        {
            var vProgCodes = model.Results;

            for (var vIndex = 0; vIndex < vProgCodes.Count; vIndex++)
            {
                vRet.Add(GetValues(vIndex));
            }

            return vRet;
        }
        finally
        {
            history.Exit();
        }
    }

    /// <summary>
    /// Delegates to LevelTableBuilder.ComputeLevelTable. It passes the box's inputs, a callback
    /// that maps an input to its output indices, and a callback returning the engine's geometry
    /// table at boxIndex. The engine is fetched once here and captured by that callback.
    /// </summary>
    public System.Collections.Generic.IList<System.Collections.Generic.IList<double>> GetValues(int boxIndex)
    {
        var vEngine = GetEngine();
        var vInputs = model.Results[boxIndex].Group.itpp.ToArray();

        return LevelTableBuilder.ComputeLevelTable(history, vInputs
            , input => GetInputIndices(boxIndex, input)
            , () => ((ArrayGeometryList<ArrayGeometryTable>)vEngine.nokb.ypug.dyat).get_vdhk(boxIndex));
    }

    public System.Collections.Generic.IList<System.Collections.Generic.IList<System.Collections.Generic.IList<Point>>> GetLabels()
    {
        var vRet = new System.Collections.Generic.List<System.Collections.Generic.IList<System.Collections.Generic.IList<Point>>>();

        history.Enter();
        try
        {
            var vProgCodes = model.Results;

            for (var vIndex = 0; vIndex < vProgCodes.Count; vIndex++)
            {
                vRet.Add(GetVectors(vIndex));
            }

            return vRet;
        }
        finally
        {
            history.Exit();
        }
    }

    /// <summary>
    /// Returns world positions of each input's outputs: one list per input, one Point per output
    /// index that GetInputIndices reports for it.
    /// </summary>
    public System.Collections.Generic.IList<System.Collections.Generic.IList<Point>> GetVectors(int boxIndex)
    {
        history.Enter();
        try
        {
            var vProgCode = model.Results[boxIndex];

            // Get absolute positions of the vSystem.
            var vTrafoSys = new Transform(new Vector3(vProgCode.Minimum.get_mkmw(0), vProgCode.Minimum.get_mkmw(1), vProgCode.Minimum.get_mkmw(2)));
            // The box placement combines a rotation built with Euler.fmeg from the three Maximum
            // angles and a translation from the three Minimum coordinates. Every output position
            // goes through this one transform.
            var vTrafoTotal = new CompositeTransform(new AxisRotation(Euler.fmeg(vProgCode.Maximum.get_wlys(0), vProgCode.Maximum.get_wlys(1), vProgCode.Maximum.get_wlys(2))), vTrafoSys);

            var vGeoLoopPos = new System.Collections.Generic.List<System.Collections.Generic.IList<Point>>();

            var vVect = vProgCode.Group.itpp;
            for (var vS = 0; vS < vVect.Count; vS++)
            {
                // For example, an input whose indices are [2, 5] produces two points: the
                // transformed positions of outputs 2 and 5 of Leader.OutputList.
                var vIndices = GetInputIndices(boxIndex, vS);

                // Pre-filled with default Points because the List indexer can only replace
                // existing elements; the assignment below would throw on an empty list.
                var vCurr_lata_vec = new System.Collections.Generic.List<Point>(new Point[vIndices.Length]);
                vGeoLoopPos.Add(vCurr_lata_vec);
                for (int vB = 0; vB < vIndices.Length; vB++)
                {
                    var orig = vProgCode.Leader.OutputList.ToArray()[vIndices[vB]].uuin;
                    var trafo = vTrafoTotal.wdlw(new Vector3(orig.get_mkmw(0), orig.get_mkmw(1), orig.get_mkmw(2)));
                    vCurr_lata_vec[vB] = new Point(trafo.quht, trafo.quhu, trafo.quhv); // avoid implicit conversion
                }
            }

            return vGeoLoopPos;
        }
        finally
        {
            history.Exit();
        }
    }

    /// <summary>
    /// Mean of every box, in box order; an empty list when there are no boxes.
    /// </summary>
    public System.Collections.Generic.IList<double> GetValues()
    {
        history.Enter();
        try
        {
            return model.Results.Select(ax => ax.Mean).ToList();
        }
        finally
        {
            history.Exit();
        }
    }

    /// <summary>
    /// Out-of-range indices yield null instead of an exception. Results builds a new list on every
    /// access, so the count check and the lookup read separate copies of the same boxes.
    /// </summary>
    public ISeriesStatistics GetResult(int boxIndex)
    {
        lock (syncRoot)
        {
            history.Enter();
            try
            {
                if (boxIndex < 0 || boxIndex >= model.Results.Count)
                    return null;

                return model.Results[boxIndex];
            }
            finally
            {
                history.Exit();
            }
        }
    }

    /// <summary>
    /// Response of the whole cluster at position, computed by the engine held in the history.
    /// </summary>
    public void Process(Point position, ForceInput direction, bool useDirect, Filter filter, out Response response)
    {
        history.Enter();
        try
        {
            GetEngine().okuj(position, direction, useDirect, filter, out response);
        }
        finally
        {
            history.Exit();
        }
    }

    /// <summary>
    /// Throws System.Exception when boxIndex is at or beyond the box count; the finally block still
    /// calls Exit.
    /// </summary>
    public void Process(int boxIndex, Point position, ForceInput direction, bool useDirect, Filter filter, out Response response, out double offset)
    {
        history.Enter();
        try
        {
            if (boxIndex >= model.Results.Count)
                throw new System.Exception("Function parameter iBox out of bounds.");

            GetEngine().okuj(boxIndex, position,direction, useDirect, filter, out response, out offset);
        }
        finally
        {
            history.Exit();
        }
    }

    /// <summary>
    /// Checks the box and then the input against their counts. The engine call gets the value of
    /// vRad.nokb.afyh.sseb() and the output indices mapped to this one input.
    /// </summary>
    public void Process(int boxIndex, int inputIndex, Point position, ForceInput direction, bool useDirect, Filter filter, out Response response, out double offset)
    {
        history.Enter();
        try
        {
            var vRad = GetEngine();

            if (boxIndex >= model.Results.Count)
                throw new System.Exception("Function parameter iBox out of bounds.");

            if (inputIndex >= model.Results[boxIndex].Group.itpp.Count)
                throw new System.Exception("Function parameter iInput out of bounds.");

            var nonRotSource = vRad.nokb.afyh.sseb();
            vRad.okuj(boxIndex, position, direction, useDirect, nonRotSource, GetInputIndices(boxIndex, inputIndex), filter, out response, out offset);
        }
        finally
        {
            history.Exit();
        }
    }

    /// <summary>
    /// Loop level of the whole cluster, computed through the Engine property rather than GetEngine.
    /// </summary>
    public void Process(bool useDirect, Filter filter, Policy policy, out Level omni, out Level directional, out double offset, out double length)
    {
        history.Enter();
        try
        {
            Engine.okuj(useDirect, filter, policy, out omni, out directional, out offset, out length);
        }
        finally
        {
            history.Exit();
        }
    }

    /// <summary>
    /// Merges the output indices of all requested inputs into one array. For example, inputs [0, 2]
    /// mapping to [1, 2] and [5] give a length of 3 and vInds = [1, 2, 5]. Duplicates are kept, an
    /// empty inputIndices gives an empty array, and a null one throws at .Length.
    /// </summary>
    public void Process(int boxIndex, int[] inputIndices, bool useDirect, Filter filter, Policy policy, out Level omni, out Level directional, out double offset, out double length)
    {
        history.Enter();
        try
        {
            int[] vInds;

            if (inputIndices.Length == 1)
                vInds = GetInputIndices(boxIndex, inputIndices[0]);
            else
            {
                var _nLen = inputIndices.Sum(ax => GetInputIndices(boxIndex, ax).Length);
                
                vInds = new int[_nLen];

                _nLen = 0;
                foreach (var item in inputIndices)
                {
                    // CopyTo copies the mapped indices into vInds, so the arrays held by the input
                    // headers are not modified.
                    GetInputIndices(boxIndex, item).CopyTo(vInds, _nLen);
                    _nLen += GetInputIndices(boxIndex, item).Length;
                }
            }

            Engine.okuj(boxIndex, vInds, useDirect, filter, policy, out omni, out directional, out offset, out length);
        }
        finally
        {
            history.Exit();
        }
    }

    /// <summary>
    /// Resets and changes of the document list are reported the same way: Flushed is raised through
    /// EventInvoker.remn.
    /// </summary>
    private void OnDocumentsReset()
    {
        EventInvoker.remn(flushed);
    }

    private void OnDocumentsChanged(IEnumerable<IDocument> items)
    {
        EventInvoker.remn(flushed);
    }

    /// <summary>
    /// Returns the xkan array stored on the input's Header itself, not a copy. Indices out of range
    /// fail in the indexers, since nothing is checked here.
    /// </summary>
    private int[] GetInputIndices(int boxIndex, int inputIndex)
    {
        return model.Results[boxIndex].Group.itpp[inputIndex].Header.xkan;
    }

    /// <summary>
    /// Reads the model back from the first element that history.GetModels() returns and takes its
    /// Engine.
    /// </summary>
    private ArraySolver GetEngine()
    {
        return ((SystemModel)history.GetModels()[0]).Engine;
    }
}
