/*
 * Wraps one loudspeaker box as a sound source. The constructor registers the box with a
 * CommandHistory, seeds its Views change list and subscribes to the document list taken from that
 * history, so any item or property change raises Flushed. Every computing or listing method
 * brackets its work between _history.Enter() and _history.Exit(), with Exit in a finally so it runs
 * even when the body throws. Responses and levels are delegated to the box's ArraySolver through
 * okuj, after input numbers are expanded into the index arrays stored on each input's Header.xkan.
 * Only box index 0 exists; other indices are rejected or yield null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A single loudspeaker box used as a sound source.
/// </summary>
public class LoudspeakerModel : IFilteredResult, IProcessor
{
    #region Private Fields

    private readonly ModelList<IDocument> _documents;

    private readonly SingleBox _box;

    private readonly CommandHistory _history;

    private readonly LoudspeakerView _view;

    // A dummy object used for the lock statements.
    private readonly object _lock = new object();

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="LoudspeakerModel"/> class.
    /// </summary>
    /// <param name="view">The view the box belongs to.</param>
    internal LoudspeakerModel(LoudspeakerView view)
    {
        _view = view;
        _box = new SingleBox(view);
        _history = new CommandHistory();
        // The box is registered with the history before the source change is built, and the
        // document list below is then obtained from that same history.
        _history.Register((INode)_box);
        Change source = _box.CreateViewSource();
        _history.Views = new List<Change>() { source };
        _documents = _history.GetStream<IDocument>();
        _documents.pkcn += OnItemsChanged;
        _documents.pkco += OnItemsChanged;
        _documents.pkcq += OnChanged;
        // Activate is called only after all three handlers are attached.
        _documents.Activate();
    }

    #region Public Properties

    internal ArraySolver Solver
    {
        get
        {
            _history.Enter();
            try
            {
                // Reads the box back through the first entry of the history's list rather than
                // through _box, and returns what okuj yields for its Statistics; the finally runs
                // Exit after that value is computed.
                return (_history.GetModels()[0] as SingleBox).Statistics.okuj();
            }
            finally
            {
                _history.Exit();
            }
        }
    }

    /// <inheritdoc />
    public IBinarySeries Filter
    {
        // The box itself serves as the filter series.
        get { return _box; }
    }

    /// <inheritdoc />
    public CommandHistory Header
    {
        get { return _history; }
    }

    /// <inheritdoc />
    public byte[] Data
    {
        get => _box.Payload;
        set
        {
            // Writing bytes goes through the box, and the Change it returns is handed to the
            // history.
            Change change = _box.Write(value);
            _history.Load(change);
        }
    }

    /// <summary>
    /// Raised when the model changed.
    /// </summary>
    public event Action Flushed;

    #endregion

    #region Public Methods

    /// <inheritdoc />
    public ISeriesStatistics GetResult(int boxIndex)
    {
        // GetResult is the only member that takes _lock; any index other than 0, negative ones
        // included, gives null rather than an exception.
        lock (_lock)
        {
            if (boxIndex != 0)
            {
                return null;
            }

            return _box.Statistics;
        }
    }

    /// <inheritdoc />
    public void Process(Point position, ForceInput input, bool flag, Filter filter, out Response response)
    {
        _history.Enter();
        try
        {
            (_history.GetModels()[0] as SingleBox).Statistics.okuj(position, (ForceDirection)input, flag, filter, out response);
        }
        finally { _history.Exit(); }
    }

    /// <inheritdoc />
    public void Process(bool flag, Filter filter, Policy policy, out Level tfPartR, out Level tfPartV,
        out double rDistance, out double vDistance)
    {
        _history.Enter();
        try
        {
            // The Solver getter calls Enter and Exit itself, so this call nests a second bracket
            // inside the outer one.
            Solver.okuj(flag, filter, policy, out tfPartR, out tfPartV, out rDistance, out vDistance);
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
            // Only indices of 1 or more are rejected here; index 0 goes on to okuj.
            if (boxIndex >= 1)
            {
                throw new Exception("Function parameter iBox out of bounds.");
            }

            (_history.GetModels()[0] as SingleBox).Statistics.okuj(boxIndex, position, (ForceDirection)input, flag, filter,
                out response, out distance);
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
            ArraySolver solver = (_history.GetModels()[0] as SingleBox).Statistics;
            if (boxIndex >= 1)
            {
                throw new Exception("Function parameter iBox out of bounds.");
            }

            // iInput must be below the group's input count; the chosen input is then replaced by
            // its whole index array.
            if (iInput >= _box.Statistics.Group.itpp.Count)
            {
                throw new Exception("Function parameter iInput out of bounds.");
            }

            // The point passed to okuj comes from the solver's nokb.afyh.sseb().
            Point center = solver.nokb.afyh.sseb();
            solver.okuj(boxIndex, position, (ForceDirection)input, flag, center, GetInputIndices(iInput), filter,
                out response, out distance);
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
            if (boxIndex != 0)
            {
                throw new Exception("Function parameter boxIndex out of bounds.");
            }

            int[] newIinput;
            // With one input its index array is used directly; otherwise the arrays are
            // concatenated in the order given. For example, inputs {2, 5} with index arrays of
            // lengths 3 and 2 give lengthN = 5; input 2 fills slots 0 to 2 and input 5 fills slots
            // 3 and 4.
            if (iInput.Length == 1)
            {
                newIinput = GetInputIndices(iInput[0]);
            }
            else
            {
                int lengthN = 0;
                for (int i = 0; i < iInput.Length; i++)
                {
                    lengthN = lengthN + GetInputIndices(iInput[i]).Length;
                }

                newIinput = new int[lengthN];
                // lengthN is reset so it can serve as the write offset for each copied array.
                lengthN = 0;
                for (int i = 0; i < iInput.Length; i++)
                {
                    GetInputIndices(iInput[i]).CopyTo(newIinput, lengthN);
                    lengthN = lengthN + GetInputIndices(iInput[i]).Length;
                }
            }

            Solver.okuj(boxIndex, newIinput, flag, filter, policy, out tfPartR, out tfPartV, out rDistance,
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
            // A single group, holding each input link of the box cast to IDocument, in group
            // order.
            List<IDocument> documents = _box.Statistics.Group.itpp
                .Cast<InputFilterLink>().Select(link => (IDocument)link).ToList();
            listGroups.Add(documents);
            return listGroups;
        }
        finally { _history.Exit(); }
    }

    /// <inheritdoc />
    public IProcessor Clone()
    {
        // The clone gets a new box on the same view and its own history; this model's Data bytes
        // are written into the clone's box and the resulting change goes to the clone's history.
        var clone = new LoudspeakerModel(_view);
        Change change = clone._box.Write(Data);
        clone.Header.Load(change);
        return clone;
    }

    /// <inheritdoc />
    public IList<IList<IList<double>>> GetMatrix()
    {
        _history.Enter();
        try
        {
            var levels = new List<IList<double>>();
            IList<IDocument> documents = _box.Statistics.Group.itpp;

            for (int j = 0; j < documents.Count; j++)
            {
                // Each input gets one level slot per entry in its index array, and every slot
                // starts at 0.
                int[] auxInputs = GetInputIndices(j);
                var level = new List<double>(new double[auxInputs.Length]);
                levels.Add(level);

                ArraySolver solver = (_history.GetModels()[0] as SingleBox).Statistics;

                // The registry's tydu selects the first bank: Shared reads from the first table of
                // the solver's geometry list, Indexed from the registry's own tydw entry, and any
                // other kind adds nothing here.
                switch (documents[j].Registry.tydu)
                {
                    case SortKind.Shared:
                        {
                            for (int i = 0; i < auxInputs.Length; i++)
                            {
                                FilterBank bank = ((ArrayGeometryList<ArrayGeometryTable>)solver.nokb.ypug.dyat)[0]
                                    .hnvd(auxInputs[i]);
                                for (int l = 0; l < ((SampleList<ForceValue>)bank.vysm).vdhk; l++)
                                {
                                    // A slot's level is the sum of nrtv over every sample of the
                                    // bank.
                                    level[i] = level[i] + ((SampleList<ForceValue>)bank.vysm)[l].nrtv;
                                }
                            }

                            break;
                        }
                    case SortKind.Indexed:
                        {
                            for (int i = 0; i < auxInputs.Length; i++)
                            {
                                FilterBank bank = documents[j].Registry.tydw[auxInputs[i]].rvij;
                                for (int l = 0; l < ((SampleList<ForceValue>)bank.vysm).vdhk; l++)
                                {
                                    level[i] = level[i] + ((SampleList<ForceValue>)bank.vysm)[l].nrtv;
                                }
                            }

                            break;
                        }
                }

                // The model bank's sum is added to every slot of the input; for example, a
                // registry bank summing to 2.0 and a model bank summing to 0.5 give 2.5.
                FilterBank modelBank = documents[j].Model.tkpb;
                for (int i = 0; i < auxInputs.Length; i++)
                {
                    for (int l = 0; l < ((SampleList<ForceValue>)modelBank.vysm).vdhk; l++)
                    {
                        level[i] = level[i] + ((SampleList<ForceValue>)modelBank.vysm)[l].nrtv;
                    }
                }
            }

            // Wrapped in an outer list of one entry, for the single box.
            return new List<IList<IList<double>>>() { levels };
        }
        finally { _history.Exit(); }
    }

    /// <inheritdoc />
    public IList<IList<IList<Point>>> GetLabels()
    {
        _history.Enter();
        try
        {
            var positions = new List<IList<Point>>();
            IList<IDocument> documents = _box.Statistics.Group.itpp;

            for (int j = 0; j < documents.Count; j++)
            {
                int[] auxInputs = GetInputIndices(j);
                var points = new List<Point>(new Point[auxInputs.Length]);
                positions.Add(points);

                for (int i = 0; i < auxInputs.Length; i++)
                {
                    // Positions are used as stored in Leader.rxvp, with no transform applied.
                    Point point = _box.Statistics.Leader.rxvp.ToArray()[auxInputs[i]].uuin;
                    points[i] = point;
                }
            }

            return new List<IList<IList<Point>>>() { positions };
        }
        finally { _history.Exit(); }
    }

    /// <inheritdoc />
    public IList<double> GetValues()
    {
        _history.Enter();
        try
        {
            // A one-element list holding the box's Mean.
            return new List<double>() { _box.Statistics.Mean };
        }
        finally { _history.Exit(); }
    }

    /// <summary>
    /// Computes the response of a single input of the box.
    /// </summary>
    public void ComputeOne(int iInput, Point position, ForceInput input, bool flag, Filter filter,
        out Response response, out double distance)
    {
        _history.Enter();
        try
        {
            ArraySolver solver = (_history.GetModels()[0] as SingleBox).Statistics;
            // ComputeOne always uses box 0 and expands the input number through GetInputIndices.
            if (iInput >= _box.Statistics.Group.itpp.Count)
            {
                throw new Exception("Function parameter iInput out of bounds.");
            }

            // The point comes from Statistics.Minimum, not from nokb.afyh.sseb() as in the
            // per-input Process overload.
            Point center = _box.Statistics.Minimum;
            solver.okuj(0, position, (ForceDirection)input, flag, center, GetInputIndices(iInput), filter,
                out response, out distance);
        }
        finally { _history.Exit(); }
    }

    #endregion

    #region Private Methods

    private int[] GetInputIndices(int iInput)
    {
        // Looks up the input in the box's group and returns the xkan array on its Header.
        return _box.Statistics.Group.itpp[iInput].Header.xkan;
    }

    private void OnChanged()
    {
        // Both handlers ignore their arguments and raise Flushed through EventInvoker.remn.
        EventInvoker.remn(Flushed);
    }

    private void OnItemsChanged(IEnumerable<IDocument> items)
    {
        EventInvoker.remn(Flushed);
    }

    #endregion
}
