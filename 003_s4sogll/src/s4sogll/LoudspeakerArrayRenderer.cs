/*
 * Exposes a multi-source loudspeaker scene through one guarded context. The constructor wraps the
 * system in a SoundSceneModel and registers it with a new context that holds a single scene-edit
 * view. It then subscribes to the context's layer-node stream, so any add, remove or reset raises
 * Refreshed. Public queries bracket their work with context.Enter and Exit, and reach per-box
 * renderers through BoxRenderers. Each box's input row resolves to an index array through
 * InputIndices. Grid results are nested as box, then input row, then index.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using s3;
using s4ob;
using eaba;
using Core;
using Geometry;

namespace s4sogll
{
    public class LoudspeakerArrayRenderer : IGridOutlines, IProcessor
    {
        #region PrivateFields
        /// <summary>
        /// Layer-node stream from the context; its Added, Removed and Reset events all forward to
        /// Refreshed.
        /// </summary>
        readonly s4ob.ObjectStream<ILayerNode> nodes;
        readonly SoundSceneModel model;
        readonly s4ob.IContext context;
        /// <summary>
        /// Backing delegate for Refreshed, updated only through the compare-exchange loops in the
        /// event accessors.
        /// </summary>
        System.Action refreshed;
        #endregion PrivateFields

        #region ConstructorsAndFinalizers
        /// <summary>
        /// Setup order matters: the model must be registered and the view list set before the
        /// stream is fetched and activated, so the stream sees the registered model.
        /// </summary>
        internal LoudspeakerArrayRenderer(LoudspeakerSystem system)
            : base()
        {
            this.model = new SoundSceneModel(system);

            this.context = new s4ob.IContext();
            this.context.Register(this.model);
            s4ob.IBoxView view = this.model.CreateSceneEdit();
            this.context.Views = (IList<s4ob.IBoxView>)new System.Collections.Generic.List<s4ob.IBoxView>() { view };

            this.nodes = this.context.GetStream<ILayerNode>();

            this.nodes.Added += this.OnNodesChanged;
            this.nodes.Removed += this.OnNodesChanged;
            this.nodes.Reset += this.OnNodesChanged;
            this.nodes.Activate();
        }
        #endregion ConstructorsAndFinalizers

        #region RhoBoxContextMembers
        /// <summary>
        /// Collects the Snapshot() of every box renderer in box order while the context is entered.
        /// Project relies on this list to pick one box by index.
        /// </summary>
        internal List<IRendererCore> ActiveRenderers
        {
            get
            {
                var renderers = new List<IRendererCore>();
                this.context.Enter();
                try
                {
                    renderers.AddRange(BoxRenderers().Select(renderer => renderer.Snapshot()));
                }
                finally { this.context.Exit(); }
                return renderers;
            }
        }

        public IPartBatch Model
        {
            get { return this.model; }
        }
        #endregion

        #region RhoContextMembers
        public IContext Context
        {
            get { return this.context; }
        }

        public byte[] ConfigurationData
        {
            get { throw new System.Exception("LoudspeakerArrays dont have a XglcConfig!"); }
            set { throw new System.Exception("LoudspeakerArrays dont have a XglcConfig!"); }
        }

        /// <summary>
        /// The add and remove accessors avoid a lock. Each reads the current delegate, builds the
        /// combined or reduced delegate, and stores it only if the field still equals what was
        /// read. If another thread changed the field in between, CompareExchange returns that newer
        /// value and the loop retries from it.
        /// </summary>
        public event System.Action Refreshed
        {
            add
            {
                System.Action current = this.refreshed;
                System.Action previous;
                do
                {
                    previous = current;
                    var combined = previous + value;
                    current = System.Threading.Interlocked.CompareExchange(ref this.refreshed, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                System.Action current = this.refreshed;
                System.Action previous;
                do
                {
                    previous = current;
                    var remaining = previous - value;
                    current = System.Threading.Interlocked.CompareExchange(ref this.refreshed, remaining, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Renders every box at the same position and direction. Each box is evaluated with first
        /// argument 0, and its buffer is passed through avdr with that box's gain. Box 0's buffer
        /// then becomes the result, and every later box is folded in with qngr. With three boxes,
        /// buffer is box 0's output, then qngr(box 1), then qngr(box 2).
        /// </summary>
        public void Measure(
                Vector3 position, s3.Direction direction, System.Boolean flag, Precision precision,
                out AudioBuffer buffer)
        {
            this.context.Enter();
            try
            {
                // An empty scene is rejected before any renderer is touched.
                if (this.model.Size == 0)
                    throw new System.Exception("NumberOfBoxes is zero.");
                IList<IRendererCore> renderers = this.BoxRenderers();
                buffer = new AudioBuffer(precision);
                for (int box = 0; box < renderers.Count; box++)
                {
                    AudioBuffer boxBuffer;
                    double boxGain;
                    renderers[box].Evaluate(0, position, (IDirectionPlugin)direction, flag, precision, out boxBuffer, out boxGain);
                    boxBuffer.avdr(boxGain);
                    if (box == 0)
                        buffer = boxBuffer;
                    else
                        buffer.qngr(boxBuffer);
                }
            }
            finally { this.context.Exit(); }
        }

        public void Compare(
                bool flag, Precision precision, RenderSettings settings,
                out Bounds firstBounds, out Bounds secondBounds,
                out double firstValue, out double secondValue)
        {
            this.context.Enter();
            try
            {
                throw new System.NotSupportedException();
            }
            finally { this.context.Exit(); }
        }

        public void Evaluate(
                int boxIndex, Vector3 position, s3.Direction direction,
                bool flag, Precision precision,
                out AudioBuffer buffer, out double gain)
        {
            this.context.Enter();
            try
            {
                // Only the upper bound is checked, against the number of parts.
                if (boxIndex >= this.model.Parts.Count)
                    throw new System.Exception("Function parameter iBox out of bounds.");

                this.BoxRenderers()[boxIndex].Evaluate(0, position, (IDirectionPlugin)direction, flag, precision, out buffer, out gain);
            }
            finally { this.context.Exit(); }
        }

        /// <summary>
        /// Renders a single input row of one box. The renderer's fykx.Position is used as the
        /// origin, and the row's index array limits evaluation to that input.
        /// </summary>
        public void Aggregate(
                int boxIndex, int inputIndex,
                Vector3 position, s3.Direction direction,
                bool flag, Precision precision,
                out AudioBuffer buffer, out double gain)
        {
            this.context.Enter();
            try
            {
                IList<IRendererCore> renderers = this.BoxRenderers();
                if (boxIndex >= this.model.Parts.Count)
                    throw new System.Exception("Function parameter iBox out of bounds.");
                if (inputIndex >= this.model.Parts[boxIndex].Group.Rows.Count)
                    throw new System.Exception("Function parameter iInput out of bounds.");

                // The renderers are read first, but the bounds checks above must pass before
                // indexing into them.
                Vector3 origin = renderers[boxIndex].fykx.Position;
                renderers[boxIndex].Evaluate(0, position, (IDirectionPlugin)direction, flag, origin, this.InputIndices(boxIndex, inputIndex), precision, out buffer, out gain);
            }
            finally { this.context.Exit(); }
        }

        /// <summary>
        /// Builds one index array from one or more input rows, then evaluates the box over all of
        /// them. A single row's array is used as is. For several rows, a first pass sums their
        /// lengths and a second copies each array in the given order. For rows with 3 and 4
        /// indices, the result has 7 entries: the first row fills positions 0 to 2 and the second
        /// fills 3 to 6.
        /// </summary>
        public void Project(
                int boxIndex, int[] inputIndices,
                bool flag, Precision precision,
                RenderSettings settings,
                out Bounds firstBounds, out Bounds secondBounds,
                out double firstValue, out double secondValue)
        {
            this.context.Enter();
            try
            {
                int[] indices;
                if (inputIndices.Length == 1)
                    indices = this.InputIndices(boxIndex, inputIndices[0]);
                else
                {
                    int offset = inputIndices.Sum(input => InputIndices(boxIndex, input).Length);
                    indices = new int[offset];
                    offset = 0;
                    foreach (int input in inputIndices)
                    {
                        this.InputIndices(boxIndex, input).CopyTo(indices, offset);
                        offset += this.InputIndices(boxIndex, input).Length;
                    }
                }

                this.ActiveRenderers[boxIndex].Evaluate(0, indices, flag, precision, settings,
                        out firstBounds, out secondBounds, out firstValue, out secondValue);
            }
            finally { this.context.Exit(); }
        }

        /// <summary>
        /// Returns one list per part, holding that part's rows cast to FilterChannel. LINQ Cast
        /// throws InvalidCastException if a row is not a FilterChannel.
        /// </summary>
        public IList<IList<ILayerNode>> Layers()
        {
            var layers = new List<IList<ILayerNode>>();
            this.context.Enter();
            try
            {
                IList<SoundSource> sources = this.model.Parts;
                layers.AddRange(sources.Select(source => source.Group.Rows.Cast<FilterChannel>().Select<FilterChannel, ILayerNode>(channel => channel).ToList()));
                return layers;
            }
            finally { this.context.Exit(); }
        }

        public IProcessor Clone()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// One entry per part, each built by CoordinateRows while this method holds the context.
        /// </summary>
        public IList<IList<IList<double>>> Cube()
        {
            this.context.Enter();
            try
            {
                var cube = new List<IList<IList<double>>>();

                for (int box = 0; box < this.model.Parts.Count; box++)
                    cube.Add(this.CoordinateRows(box));

                return cube;
            }
            finally { this.context.Exit(); }
        }

        /// <summary>
        /// Does not call Enter itself, so outside Cube the caller is responsible for entering the
        /// context. GainSumCalculator receives the row list, a way to map a row to its index array,
        /// and a getter for the renderer's fykx.memf.hdgw[0].
        /// </summary>
        public IList<IList<double>> CoordinateRows(int boxIndex)
        {
            IRendererCore renderer = this.BoxRenderers()[boxIndex];
            var layers = this.model.Parts[boxIndex].Group.Rows.ToArray();
            return GainSumCalculator.ComputeSums(this.context, layers, input => this.InputIndices(boxIndex, input), () => renderer.fykx.memf.hdgw[0]);
        }

        /// <summary>
        /// One entry per part from MomentRows, which enters the context again inside this method's
        /// own Enter.
        /// </summary>
        public IList<IList<IList<Vector3>>> Lattice()
        {
            this.context.Enter();
            try
            {
                var lattice = new List<IList<IList<Vector3>>>();

                for (int box = 0; box < this.model.Parts.Count; box++)
                    lattice.Add(this.MomentRows(box));

                return lattice;
            }
            finally { this.context.Exit(); }
        }

        /// <summary>
        /// Maps each indexed product position of the part into scene space. A rotation built from
        /// the part's Start and a step built from Euler angles in its Finish are chained together.
        /// Each row is preallocated with default vectors so the loop can assign by slot. Slot i
        /// holds the transformed position of product Head.Codes[i].
        /// </summary>
        public IList<IList<Vector3>> MomentRows(int boxIndex)
        {
            this.context.Enter();
            try
            {
                SoundSource source = this.model.Parts[boxIndex];
                var start = source.Start;
                var rotation = new RotationMatrix(new Point3(start[0], start[1], start[2]));
                TransformChain transform = new TransformChain(new TransformStep(MatrixFactory.FromEulerAngles(source.Finish[0],
                        source.Finish[1], source.Finish[2])), rotation);
                var rows = new System.Collections.Generic.List<IList<Vector3>>();
                IList<ILayerNode> layers = source.Group.Rows;
                for (int layer = 0; layer < layers.Count; layer++)
                {
                    int[] indices = this.InputIndices(boxIndex, layer);
                    var row = new System.Collections.Generic.List<Vector3>((new Vector3[indices.Length]).AsEnumerable());
                    rows.Add(row);
                    for (int item = 0; item < indices.Length; item++)
                    {
                        Vector3 position = source.Record.Products.ToArray()[indices[item]].Position;
                        Point3 transformed = transform.Forward(new Point3(position[0], position[1], position[2]));
                        row[item] = new Vector3(transformed.X, transformed.Y, transformed.Z);
                    }
                }
                return rows;
            }
            finally { this.context.Exit(); }
        }

        /// <summary>
        /// One Low value per part, in part order.
        /// </summary>
        public IList<double> Weights()
        {
            this.context.Enter();
            try
            {
                return this.model.Parts.Select(source => source.Low).ToList();
            }
            finally { this.context.Exit(); }
        }
        #endregion RhoContextMembers

        #region PrivateMethods

        void OnNodesChanged()
        {
            this.refreshed.SafeInvoke();
        }

        void OnNodesChanged(IEnumerable<ILayerNode> changedNodes)
        {
            this.refreshed.SafeInvoke();
        }

        /// <summary>
        /// A row's Head.Codes selects which products of the source belong to that input.
        /// </summary>
        int[] InputIndices(int boxIndex, int inputIndex)
        {
            return this.model.Parts[boxIndex].Group.Rows[inputIndex].Head.Codes;
        }

        /// <summary>
        /// Assumes the first registered model is the SoundSceneModel added in the constructor; the
        /// cast throws if it is not.
        /// </summary>
        IList<IRendererCore> BoxRenderers()
        {
            return ((SoundSceneModel)this.context.GetModels()[0]).BoxStates;
        }
        #endregion PrivateMethods


    }
}
