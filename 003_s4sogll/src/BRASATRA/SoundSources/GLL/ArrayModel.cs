/*
 * Exposes one linear array as a processor. It wraps an ArraySystem registered with a
 * CommandHistory and forwards response and level queries to the solver of the history's first
 * object. It also reads per-box statistics, input groups, summed filter values and world positions
 * from the system's Config.Results. Almost every public call puts its work between _history.Enter()
 * and _history.Exit(), with Exit in a finally block so it runs even when the body throws.
 * Configuration bytes pass through Data, whose setter records a change in the history instead of
 * writing the system directly. All three document-list notifications from the history end in the
 * single Flushed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using BRASATRA.Geometry;

namespace BRASATRA.SoundSources.GLL
{
    /// <summary>
    /// Implements an <see cref="IProcessor"/> for use with S3: A general linear array.
    /// </summary>
    public class ArrayModel : ISeriesSource, IProcessor
    {
        /// <summary>
        /// Only GetResult takes this lock; the other readers rely on the Enter/Exit pairing instead.
        /// </summary>
        private object _lock = new object();
        private readonly ModelList<IDocument> _documents;
        private readonly ArraySystem _system;
        private readonly CommandHistory _history;
        private readonly LinearrayView _view;
        private Action _flushed;

        /// <summary>
        /// The order matters: the system is registered with the history before its initial
        /// FinishChange is installed as Views. The document list is taken from the history only
        /// after that, and its three events are subscribed before Activate() is called on it.
        /// </summary>
        internal ArrayModel(LinearrayView view)
        {
            _view = view;
            _system = new ArraySystem(view);
            _history = new CommandHistory();
            _history.Register(_system);
            var initialChange = _system.CreateInitialCommand();
            _history.Views = new List<Change> { initialChange };
            _documents = _history.GetStream<IDocument>();
            // Each list event is routed to a RaiseFlushed overload; both overloads ignore their
            // arguments and only raise Flushed.
            _documents.pkcn += RaiseFlushed;
            _documents.pkco += RaiseFlushed;
            _documents.pkcq += RaiseFlushed;
            _documents.Activate();
        }
        /// <summary>
        /// Returns what okuj() gives for the solver of the history's first object, not for the
        /// _solver field seen through _system. The cast assumes index 0 of GetModels() is an
        /// ArraySystem.
        /// </summary>
        internal ArraySolver Solver
        {
            get
            {
                _history.Enter();
                try
                {
                    return ((ArraySystem)_history.GetModels()[0]).Solver.okuj();
                }
                finally { _history.Exit(); }
            }
        }

        public IChannelBuilder Reader
        {
            get
            {
                return _system;
            }
        }

        public CommandHistory Header
        {
            get
            {
                return _history;
            }
        }
        /// <summary>
        /// The getter reads the serialized payload straight from _system. The setter does not load
        /// the bytes itself: it wraps them in a SetDataChange through AddPayload and hands that
        /// change to the history.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return _system.Payload;
            }
            set
            {
                var change = _system.AddPayload(value);
                _history.Load(change);
            }
        }

        /// <summary>
        /// Lock-free subscription: read the current delegate, combine, then CompareExchange. If
        /// another thread replaced _flushed in between, the returned value differs from the one
        /// combined against and the loop retries with it.
        /// </summary>
        public event Action Flushed
        {
            add
            {
                Action original, computed;
                original = _flushed;
                do
                {
                    computed = original;
                    Action newv = (Action)Delegate.Combine(computed, value);
                    original = System.Threading.Interlocked.CompareExchange(ref _flushed, newv, computed);
                } while (original != computed);
            }
            remove
            {
                Action original, computed;
                original = _flushed;
                do
                {
                    computed = original;
                    Action newv = (Action)Delegate.Remove(computed, value);
                    original = System.Threading.Interlocked.CompareExchange(ref _flushed, newv, computed);
                } while (original != computed);
            }
        }

        /// <summary>
        /// Returns null instead of throwing for an out-of-range index; with three boxes, index 3 or
        /// -1 gives null.
        /// </summary>
        public ISeriesStatistics GetResult(int index)
        {
            lock (_lock)
            {
                if (index < 0 | index >= _system.Config.Results.Count) return null;
                return _system.Config.Results[index];
            }
        }
        /// <summary>
        /// Response of the whole array at one point; the ForceInput value is cast to ForceDirection
        /// for the solver.
        /// </summary>
        public void Process(Point point, ForceInput input, bool flag, Filter filter, out Response response)
        {
            _history.Enter();
            try
            {
                ((ArraySystem)_history.GetModels()[0]).Solver.okuj(point, (ForceDirection)input, flag, filter, out response);
            }
            finally { _history.Exit(); }
        }
        /// <summary>
        /// Response of one box; a box number equal to or above Results.Count throws before the
        /// solver is called.
        /// </summary>
        public void Process(int box, Point point, ForceInput input, bool flag, Filter filter, out Response response, out double value)
        {
            _history.Enter();
            try
            {
                if (box >= _system.Config.Results.Count) throw new Exception("Function parameter iBox out of bounds.");
                ((ArraySystem)_history.GetModels()[0]).Solver.okuj(box, point, (ForceDirection)input, flag, filter, out response, out value);
            }
            finally { _history.Exit(); }
        }
        /// <summary>
        /// Narrows the response to one input of one box. Both numbers are checked against Results
        /// and that box's itpp list. The solver receives sseb() of its own nokb.afyh as position
        /// and the element indices from GetIndices.
        /// </summary>
        public void Process(int box, int inputIndex, Point point, ForceInput input, bool flag, Filter filter, out Response response, out double value)
        {
            _history.Enter();
            try
            {
                var solver = ((ArraySystem)_history.GetModels()[0]).Solver;
                if (box >= _system.Config.Results.Count) throw new Exception("Function parameter iBox out of bounds.");
                if (inputIndex >= _system.Config.Results[box].Group.itpp.Count) throw new Exception("Function parameter iInput out of bounds.");
                var position = solver.nokb.afyh.sseb();
                solver.okuj(box, point, (ForceDirection)input, flag, position, GetIndices(box, inputIndex), filter, out response, out value);
            }
            finally { _history.Exit(); }
        }
        /// <summary>
        /// The Solver property does its own Enter/Exit pairing, nested inside this one.
        /// </summary>
        public void Process(bool flag, Filter filter, Policy policy, out Level first, out Level second, out double firstValue, out double secondValue)
        {
            _history.Enter();
            try
            {
                Solver.okuj(flag, filter, policy, out first, out second, out firstValue, out secondValue);
            }
            finally { _history.Exit(); }
        }
        /// <summary>
        /// Flattens the element indices of all given inputs into one array. A first pass counts
        /// them and a second copies each block after the previous one. For inputs {0, 2} with index
        /// arrays of lengths 3 and 2, the result has 5 entries: input 0's at positions 0 to 2 and
        /// input 2's at 3 to 4. An empty inputs array yields an empty index array.
        /// </summary>
        public void Process(int box, int[] inputs, bool flag, Filter filter, Policy policy, out Level first, out Level second, out double firstValue, out double secondValue)
        {
            _history.Enter();
            try
            {
                int[] indices;
                if (inputs.Length == 1)
                {
                    indices = GetIndices(box, inputs[0]);
                }
                else
                {
                    int count = 0;
                    for (int i = 0; i < inputs.Length; i++) count += GetIndices(box, inputs[i]).Length;
                    indices = new int[count];
                    count = 0;
                    for (int i = 0; i < inputs.Length; i++)
                    {
                        GetIndices(box, inputs[i]).CopyTo(indices, count);
                        count += GetIndices(box, inputs[i]).Length;
                    }
                }
                Solver.okuj(box, indices, flag, filter, policy, out first, out second, out firstValue, out secondValue);
            }
            finally { _history.Exit(); }
        }
        /// <summary>
        /// Builds one inner list per box, holding that box's itpp entries cast to InputFilterLink
        /// and exposed as IDocument. Cast throws if an entry is not an InputFilterLink.
        /// </summary>
        public IList<IList<IDocument>> GetGroups()
        {
            List<IList<IDocument>> groups = new List<IList<IDocument>>();
            _history.Enter();
            try
            {
                IList<ISeriesStatistics> results = _system.Config.Results;
                groups.AddRange(results.Select(x => x.Group.itpp.Cast<InputFilterLink>().Select(y => (IDocument)y).ToList()));
                return groups;
            }
            finally { _history.Exit(); }
        }
        /// <summary>
        /// The clone gets a fresh model on the same view. This model's Data bytes are then applied
        /// through the clone's own history as a change.
        /// </summary>
        public IProcessor Clone()
        {
            var clone = new ArrayModel(_view);
            var change = clone._system.AddPayload(this.Data);
            clone.Header.Load(change);
            return clone;
        }
        /// <summary>
        /// Indexed as [box][input][element] and filled box by box from GetValues(box).
        /// </summary>
        public IList<IList<IList<double>>> GetMatrix()
        {
            _history.Enter();
            try
            {
                List<IList<IList<double>>> matrix = new List<IList<IList<double>>>();
                for (int i = 0; i < _system.Config.Results.Count; i++)
                    matrix.Add(this.GetValues(i));
                return matrix;
            }
            finally { _history.Exit(); }
        }
        /// <summary>
        /// For each input of the box, computes one sum per element index. Each sum is the total of
        /// nrtv over the vysm entries (vdhk of them) of a per-element bank picked by the input's
        /// Registry.tydu, plus the same total taken from the input's Model.tkpb bank.
        /// </summary>
        public IList<IList<double>> GetValues(int box)
        {
            _history.Enter();
            try
            {
                List<IList<double>> values = new List<IList<double>>();
                IList<IDocument> documents = this._system.Config.Results[box].Group.itpp;
                for (int i = 0; i < documents.Count; i++)
                {
                    var indices = GetIndices(box, i);
                    List<double> sums = new List<double>(new double[indices.Length]);
                    values.Add(sums);

                    var solver = ((ArraySystem)_history.GetModels()[0]).Solver;
                    FilterBank modelBank;
                    SortKind kind = documents[i].Registry.tydu;
                    // Shared takes the bank from the solver's ypug.dyat[box] by element index, and
                    // Indexed takes it from the registry's own tydw entry. Any other kind adds no
                    // per-element part.
                    switch (kind)
                    {
                        case SortKind.Shared:
                            for (int j = 0; j < indices.Length; j++)
                            {
                                var bank = solver.nokb.ypug.dyat[box].hnvd(indices[j]);
                                for (int k = 0; k < bank.vysm.vdhk; k++) sums[j] += bank.vysm[k].nrtv;
                            }
                            break;

                        case SortKind.Indexed:
                            for (int j = 0; j < indices.Length; j++)
                            {
                                var indexedBank = documents[i].Registry.tydw[indices[j]].rvij;
                                for (int k = 0; k < indexedBank.vysm.vdhk; k++) sums[j] += indexedBank.vysm[k].nrtv;
                            }
                            break;
                    }
                    // The model bank total is the same for every element of this input, so it
                    // shifts all of its sums by the same amount.
                    modelBank = documents[i].Model.tkpb;
                    for (int j = 0; j < indices.Length; j++)
                        for (int k = 0; k < modelBank.vysm.vdhk; k++) sums[j] += modelBank.vysm[k].nrtv;

                }
                return values;
            }
            finally { _history.Exit(); }
        }

        /// <summary>
        /// Same shape as GetMatrix, [box][input][element], but it holds world points from
        /// GetVectors.
        /// </summary>
        public IList<IList<IList<Point>>> GetLabels()
        {
            _history.Enter();
            try
            {
                List<IList<IList<Point>>> labels = new List<IList<IList<Point>>>();
                for (int i = 0; i < _system.Config.Results.Count; i++) labels.Add(this.GetVectors(i));
                return labels;
            }
            finally { _history.Exit(); }
        }
        /// <summary>
        /// The box's Minimum values act as a translation and its Maximum values as Euler angles for
        /// Euler.fmeg. Both are combined in a CompositeTransform that maps each element's local
        /// uuin point into world coordinates.
        /// </summary>
        public IList<IList<Point>> GetVectors(int box)
        {
            _history.Enter();
            try
            {
                ISeriesStatistics stats = this._system.Config.Results[box];
                Transform translation = new Transform(new Vector3(stats.Minimum[0], stats.Minimum[1], stats.Minimum[2]));
                CompositeTransform transform = new CompositeTransform(new AxisRotation(Euler.fmeg(stats.Maximum[0], stats.Maximum[1], stats.Maximum[2])), translation);
                List<IList<Point>> vectors = new List<IList<Point>>();
                IList<IDocument> documents = stats.Group.itpp;
                for (int i = 0; i < documents.Count; i++)
                {
                    int[] indices = this.GetIndices(box, i);
                    List<Point> points = new List<Point>(new Point[indices.Length]);
                    vectors.Add(points);
                    for (int j = 0; j < indices.Length; j++)
                    {
                        // The element is picked from rxvp by the index GetIndices gives, not by
                        // the loop counter.
                        Point local = stats.Leader.rxvp.ToArray()[indices[j]].uuin;
                        //Including the (external) rotation and translation coordinate-transform:
                        var global = transform.wdlw(new Vector3(local[0], local[1], local[2]));
                        points[j] = new Point(global.quht, global.quhu, global.quhv);
                    }
                }
                return vectors;
            }
            finally { _history.Exit(); }
        }

        /// <summary>
        /// Returns each box's Mean, in Results order.
        /// </summary>
        public IList<double> GetValues()
        {
            _history.Enter();
            try
            {
                List<double> means = new List<double>();
                for (int i = 0; i < _system.Config.Results.Count; i++)
                    means.Add(_system.Config.Results[i].Mean);
                return means;
            }
            finally { _history.Exit(); }
        }
        /// <summary>
        /// Copying _flushed to a local first means a concurrent unsubscribe cannot change the
        /// delegate between the read and the call.
        /// </summary>
        private void RaiseFlushed()
        {
            Action handler = _flushed;
            EventInvoker.remn(handler);
        }
        private void RaiseFlushed(IEnumerable<IDocument> documents)
        {
            Action handler = _flushed;
            EventInvoker.remn(handler);
        }
        /// <summary>
        /// Element indices of one input of one box, read from that input's Header.xkan. Every
        /// per-input method above maps inputs to elements through here, and an out-of-range box or
        /// input throws from the list indexers.
        /// </summary>
        private int[] GetIndices(int box, int input)
        {
            return _system.Config.Results[box].Group.itpp[input].Header.xkan;
        }
    }
}
