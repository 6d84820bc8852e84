/*
 * Treats a collection of loudspeaker boxes as one sound source, mirroring the single-box model but
 * indexing every call by box. The constructor wires a CommandHistory and document list the same
 * way, so item or property changes raise Flushed. Each box's ArraySolver comes from the Lower list
 * of the collection read back through the history, and each input's index array comes from that
 * box's group. The combined response is built by computing every box separately and merging the
 * results in order; level tables and positions are built per box and gathered into outer lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A set of loudspeaker boxes used as one sound source.
/// </summary>
public partial class LoudspeakerArrays : ISeriesResult, IProcessor
{
    #region Private Fields

    private readonly ModelList<IDocument> _documents;

    private readonly BoxCollection _boxes;

    private readonly CommandHistory _history;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="LoudspeakerArrays"/> class.
    /// </summary>
    /// <param name="view">The view the boxes belong to.</param>
    internal LoudspeakerArrays(LoudspeakerView view)
    {
        _boxes = new BoxCollection(view);
        _history = new CommandHistory();
        _history.Register((INode)_boxes);
        Change source = _boxes.CreateCollectionSource();
        _history.Views = new List<Change>() { source };
        _documents = _history.GetStream<IDocument>();
        _documents.pkcn += OnItemsChanged;
        _documents.pkco += OnItemsChanged;
        _documents.pkcq += OnChanged;
        _documents.Activate();
    }

    #region Public Properties

    internal List<ArraySolver> Solvers
    {
        get
        {
            var solvers = new List<ArraySolver>();
            _history.Enter();
            try
            {
                // okuj runs once per box solver, giving one result per box in collection order.
                solvers.AddRange(GetBoxSolvers().Select(solver => solver.okuj()));
            }
            finally
            {
                _history.Exit();
            }

            return solvers;
        }
    }

    /// <inheritdoc />
    public IChartSeries Source
    {
        get { return _boxes; }
    }

    /// <inheritdoc />
    public CommandHistory Header
    {
        get { return _history; }
    }

    /// <inheritdoc />
    public byte[] Data
    {
        // Byte data is not supported here, so both accessors throw.
        get { throw new Exception("LoudspeakerArrays dont have a XglcConfig!"); }
        set { throw new Exception("LoudspeakerArrays dont have a XglcConfig!"); }
    }

    /// <summary>
    /// Raised when the arrays changed.
    /// </summary>
    public event Action Flushed;

    #endregion

    #region Public Methods

    /// <inheritdoc />
    public void Process(Point position, ForceInput input, bool flag, Filter filter, out Response response)
    {
        _history.Enter();
        try
        {
            // An empty collection throws instead of returning a response.
            if (_boxes.Count == 0)
            {
                throw new Exception("NumberOfBoxes is zero.");
            }

            IList<ArraySolver> solvers = GetBoxSolvers();
            // The first box's response replaces this initial value.
            response = new Response(filter);
            for (int i = 0; i < solvers.Count; i++)
            {
                Response boxResponse;
                double distance;
                solvers[i].okuj(0, position, (ForceDirection)input, flag, filter, out boxResponse, out distance);
                ((Accumulator)boxResponse).xkal(distance);
                // The first box's response becomes the running total and later ones are merged
                // into it with aouj; with three boxes, that is box 0, then aouj(box 1), then
                // aouj(box 2).
                if (i == 0)
                {
                    response = boxResponse;
                }
                else
                {
                    ((Mixer)response).aouj((Mixer)boxResponse);
                }
            }
        }
        finally { _history.Exit(); }
    }

    /// <inheritdoc />
    public void Process(int boxIndex, Point position, ForceInput input, bool flag, Filter filter,
        out Response response, out double distance)
    {
        _history.Enter();
        try
        {
            // The same boxIndex indexes both the Items list and the solver list.
            if (boxIndex >= _boxes.Items.Count)
            {
                throw new Exception("Function parameter iBox out of bounds.");
            }

            // Here boxIndex is passed to okuj, while the per-input overload below passes 0.
            GetBoxSolvers()[boxIndex].okuj(boxIndex, position, (ForceDirection)input, flag, filter, out response,
                out distance);
        }
        finally { _history.Exit(); }
    }

    /// <inheritdoc />
    public void Process(int boxIndex, int iInput, Point position, ForceInput input, bool flag, Filter filter,
        out Response response, out double distance)
    {
        _history.Enter();
        try
        {
            IList<ArraySolver> solvers = GetBoxSolvers();
            if (boxIndex >= _boxes.Items.Count)
            {
                throw new Exception("Function parameter iBox out of bounds.");
            }

            // The iInput limit is that box's own group count.
            if (iInput >= _boxes.Items[boxIndex].Group.itpp.Count)
            {
                throw new Exception("Function parameter iInput out of bounds.");
            }

            // The point passed to okuj comes from this box's solver, through nokb.afyh.sseb().
            Point center = solvers[boxIndex].nokb.afyh.sseb();
            solvers[boxIndex].okuj(0, position, (ForceDirection)input, flag, center,
                GetInputIndices(boxIndex, iInput), filter, out response, out distance);
        }
        finally { _history.Exit(); }
    }

    /// <inheritdoc />
    public void Process(int boxIndex, int[] iInput, bool flag, Filter filter, Policy policy, out Level tfPartR,
        out Level tfPartV, out double rDistance, out double vDistance)
    {
        _history.Enter();
        try
        {
            int[] newIinput;
            if (iInput.Length == 1)
            {
                newIinput = GetInputIndices(boxIndex, iInput[0]);
            }
            else
            {
                // Same concatenation as in the single-box model: the total length is summed first,
                // then the arrays are copied at a running offset.
                int lengthN = iInput.Sum(index => GetInputIndices(boxIndex, index).Length);
                newIinput = new int[lengthN];
                lengthN = 0;
                foreach (int input in iInput)
                {
                    GetInputIndices(boxIndex, input).CopyTo(newIinput, lengthN);
                    lengthN += GetInputIndices(boxIndex, input).Length;
                }
            }

            // The Solvers property runs okuj for every box before one result is chosen by
            // boxIndex; box index 0 is passed on.
            Solvers[boxIndex].okuj(0, newIinput, flag, filter, policy, out tfPartR, out tfPartV, out rDistance,
                out vDistance);
        }
        finally { _history.Exit(); }
    }

    /// <inheritdoc />
    public IList<IList<IDocument>> GetGroups()
    {
        var listGroups = new List<IList<IDocument>>();
        _history.Enter();
        try
        {
            IList<SoundSource> sources = _boxes.Items;
            // One group per box, in box order, each listing that box's input links as IDocument.
            listGroups.AddRange(sources.Select(source => source.Group.itpp
                .Cast<InputFilterLink>().Select(link => (IDocument)link).ToList()));
            return listGroups;
        }
        finally { _history.Exit(); }
    }

    /// <inheritdoc />
    public IList<IList<IList<double>>> GetMatrix()
    {
        _history.Enter();
        try
        {
            var levels = new List<IList<IList<double>>>();
            for (int i = 0; i < _boxes.Items.Count; i++)
            {
                // One level table per box, built by GetValues for that box.
                levels.Add(GetValues(i));
            }

            return levels;
        }
        finally { _history.Exit(); }
    }

    /// <inheritdoc />
    public IList<IList<double>> GetValues(int boxIndex)
    {
        ArraySolver solver = GetBoxSolvers()[boxIndex];
        IDocument[] documents = _boxes.Items[boxIndex].Group.itpp.ToArray();
        // Level sums are built by LevelTableBuilder from this box's inputs. It gets an index
        // lookup bound to boxIndex and a getter for the geometry table at that same position.
        return LevelTableBuilder.ComputeLevelTable(_history, documents,
            iInput => GetInputIndices(boxIndex, iInput),
            () => ((ArrayGeometryList<ArrayGeometryTable>)solver.nokb.ypug.dyat)[boxIndex]);
    }

    /// <inheritdoc />
    public IList<IList<IList<Point>>> GetLabels()
    {
        _history.Enter();
        try
        {
            var positions = new List<IList<IList<Point>>>();
            for (int i = 0; i < _boxes.Items.Count; i++)
            {
                positions.Add(GetVectors(i));
            }

            return positions;
        }
        finally { _history.Exit(); }
    }

    /// <inheritdoc />
    public IList<IList<Point>> GetVectors(int boxIndex)
    {
        _history.Enter();
        try
        {
            SoundSource source = _boxes.Items[boxIndex];
            // The translation comes from the three components of Minimum, and the Euler rotation
            // from the three components of Maximum.
            Transform translation = new Transform(new Vector3(source.Minimum[0], source.Minimum[1], source.Minimum[2]));
            CompositeTransform transform = new CompositeTransform(
                (IRotation)new AxisRotation((IRotation)Euler.fmeg(source.Maximum[0], source.Maximum[1], source.Maximum[2])),
                (IAngle)translation);

            var positions = new List<IList<Point>>();
            IList<IDocument> documents = source.Group.itpp;
            for (int j = 0; j < documents.Count; j++)
            {
                int[] auxInputs = GetInputIndices(boxIndex, j);
                var points = new List<Point>(new Point[auxInputs.Length]);
                positions.Add(points);

                for (int i = 0; i < auxInputs.Length; i++)
                {
                    Point point = source.Leader.rxvp.ToArray()[auxInputs[i]].uuin;
                    // Each stored input position is passed through wdlw, and the components quht,
                    // quhu and quhv form the returned point.
                    Vector3 moved = transform.wdlw(new Vector3(point[0], point[1], point[2]));
                    points[i] = new Point(moved.quht, moved.quhu, moved.quhv);
                }
            }

            return positions;
        }
        finally { _history.Exit(); }
    }

    /// <inheritdoc />
    public IList<double> GetValues()
    {
        _history.Enter();
        try
        {
            // One Mean per box, in box order.
            return _boxes.Items.Select(source => source.Mean).ToList();
        }
        finally { _history.Exit(); }
    }

    #endregion

    #region Private Methods

    private void OnChanged()
    {
        EventInvoker.remn(Flushed);
    }

    private void OnItemsChanged(IEnumerable<IDocument> items)
    {
        EventInvoker.remn(Flushed);
    }

    private int[] GetInputIndices(int boxIndex, int iInput)
    {
        return _boxes.Items[boxIndex].Group.itpp[iInput].Header.xkan;
    }

    private IList<ArraySolver> GetBoxSolvers()
    {
        // Solvers are read from the first entry of the history's list, cast to BoxCollection,
        // rather than from _boxes.
        return ((BoxCollection)_history.GetModels()[0]).Lower;
    }

    #endregion
}
