/*
 * Exposes one SystemInstance through an IContext and reads its boxes, layers and renderer results
 * for callers. The constructor registers the instance, seeds the context with a single commit
 * snapshot and listens on the layer stream, turning additions, removals and resets into Refreshed.
 * Reads and evaluations run between context.Enter and context.Exit, some through the first model
 * in the context and others through the instance field. Configuration bytes go in as an Encode
 * operation loaded into the context. Clone builds a fresh wrapper from the same definition and
 * loads this wrapper's bytes into it.
 */
namespace s4sogll
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using eaba;

    using s3;

    using Core;
    using Geometry;
    using s4ob;


    public class SystemWrapper : IGridWithPoints, IProcessor
    {

        #region ** data fields

        private readonly ObjectStream<ILayerNode> layerStream;
        private readonly SystemInstance instance;
        private readonly IContext context;
        private readonly LinearArraySystem arraySystem;

        #endregion

        #region ** ctor/dtor


        internal SystemWrapper(LinearArraySystem definition)
        {
            // syncRoot is readonly and is assigned first. It guards ItemAt.
            syncRoot = new object();

            arraySystem = definition;

            instance = new SystemInstance(definition);
            context = new IContext();
            context.Register(instance);

            // The context starts with exactly one view, the instance's CommitOperation.
            IBoxView snapshot = instance.CreateSnapshot();
            context.Views = new List<IBoxView> { snapshot };

            layerStream = context.GetStream<ILayerNode>();
            layerStream.Added += OnLayersChanged;
            layerStream.Removed += OnLayersChanged;
            layerStream.Reset += OnObjectsChanged;
            // The stream is activated only after all three handlers are attached.
            layerStream.Activate();

        }

        #endregion

        #region ** properties

        private readonly object syncRoot;

        /// <summary>
        /// Returns a snapshot of the first context model's core, so Compare and Project evaluate on
        /// a copy. The return inside try still runs the finally block and exits the context.
        /// </summary>
        internal IRendererCore CoreCopy
        {
            get
            {
                context.Enter();
                try
                {
                    return (this.context.GetModels()[0] as SystemInstance).Core.Snapshot();
                }
                finally
                {
                    context.Exit();
                }
            }
        }

        public IPathSource Engine { get { return instance; } }

        public IContext Context { get { return context; } }

        #endregion

        #region ** interface IProcessor

        public byte[] Data
        {
            get
            {
                return instance.Data;
            }
            set
            {
                // Bytes are not written to the instance directly. They are wrapped in an Encode
                // operation and loaded through the context.
                IBoxView operation = instance.Encode(value);

                context.Load(operation);
            }
        }

        public event Action Refreshed;

        /// <summary>
        /// ItemAt alone takes syncRoot, in addition to entering the context.
        /// </summary>
        public IItemSource ItemAt(int index)
        {
            lock (syncRoot)
            {
                context.Enter();
                try
                {
                    // An index out of range, whether negative or too large, gives null rather than
                    // an exception.
                    if (index < 0 || index >= instance.Sequence.Items.Count) return null;

                    return instance.Sequence.Items[index];
                }
                finally
                {
                    context.Exit();
                }
            }
        }

        /// <summary>
        /// Measure evaluates on the live core of the first context model, not on a copy as Compare
        /// and Project do.
        /// </summary>
        public void Measure(Vector3 point, s3.Direction direction, bool option, Precision precision, out AudioBuffer response)
        {
            context.Enter();
            try
            {
                (this.context.GetModels()[0] as SystemInstance).Core.Evaluate(point, direction, option, precision, out response);
            }
            finally
            {
                context.Exit();
            }
        }

        public void Evaluate(int box, Vector3 point, s3.Direction direction, bool option, Precision precision, out AudioBuffer response, out double level)
        {
            context.Enter();
            try
            {
                if (box >= instance.Sequence.Items.Count) throw new Exception("Function parameter iBox out of bounds.");

                (this.context.GetModels()[0] as SystemInstance).Core.Evaluate(box, point, direction, option, precision, out response, out level);
            }
            finally
            {
                context.Exit();
            }
        }

        public void Aggregate(int box, int input, Vector3 point, s3.Direction direction, bool option, Precision precision, out AudioBuffer response,
            out double level)
        {
            context.Enter();
            try
            {
                IRendererCore core = (this.context.GetModels()[0] as SystemInstance).Core;
                if (box >= instance.Sequence.Items.Count) throw new Exception("Function parameter iBox out of bounds.");
                if (input >= instance.Sequence.Items[box].Group.Rows.Count)
                    throw new Exception("Function parameter iInput out of bounds.");

                // The core's current position is passed as the origin, together with the index
                // codes of the chosen input row.
                Vector3 origin = core.fykx.Position;
                core.Evaluate(box, point, direction, option, origin, GetIndices(box, input), precision, out response, out level);
            }
            finally
            {
                context.Exit();
            }

        }

        public void Compare(bool option, Precision precision, RenderSettings settings, out Bounds first, out Bounds second, out double minimum, out double maximum)
        {
            context.Enter();
            try
            {
                CoreCopy.Evaluate(option, precision, settings, out first, out second, out minimum, out maximum);
            }
            finally
            {
                context.Exit();
            }
        }

        public void Project(int box, int[] inputs, bool option, Precision precision, RenderSettings settings, out Bounds first, out Bounds second,
            out double minimum, out double maximum)
        {
            context.Enter();
            try
            {
                int[] indices;
                // A single input uses its codes array as is. Several inputs are concatenated in
                // input order in two passes, one to size the array and one to copy. For example,
                // inputs [0, 2] with 3 and 2 codes give 5 entries, with input 2's codes at offsets
                // 3 and 4.
                if (inputs.Length == 1) indices = GetIndices(box, inputs[0]);
                else
                {
                    int total = 0;
                    for (int i = 0; i < inputs.Length; i++)
                    {
                        total += this.GetIndices(box, inputs[i]).Length;
                    }

                    indices = new int[total];

                    total = 0;
                    for (int i = 0; i < inputs.Length; i++)
                    {
                        this.GetIndices(box, inputs[i]).CopyTo(indices, total);
                        total += this.GetIndices(box, inputs[i]).Length;
                    }
                }

                CoreCopy.Evaluate(box, indices, option, precision, settings, out first, out second, out minimum, out maximum);
            }
            finally
            {
                context.Exit();
            }
        }

        public IList<IList<ILayerNode>> Layers()
        {
            List<IList<ILayerNode>> result = new List<IList<ILayerNode>>();

            context.Enter();
            try
            {
                IList<IItemSource> items = instance.Sequence.Items;
                // One inner list per box, holding that box's rows. Cast<FilterChannel> throws
                // InvalidCastException if a row is not a FilterChannel.
                result.AddRange(from item in items select item.Group.Rows.Cast<FilterChannel>().Select(channel => (ILayerNode) channel).ToList());

                return result;

            }
            finally
            {
                context.Exit();
            }
        }

        public IProcessor Clone()
        {
            // The copy is built from the same definition and then receives this wrapper's
            // serialized Data through its own context.
            SystemWrapper copy = new SystemWrapper(arraySystem);
            IBoxView operation = copy.instance.Encode(this.Data);
            copy.Context.Load(operation);

            return copy;
        }

        /// <summary>
        /// The result is indexed by box, layer and code position, and each entry is a summed gain
        /// from CoordinateRows.
        /// </summary>
        public IList<IList<IList<double>>> Cube()
        {
            context.Enter();
            try
            {
                List<IList<IList<double>>> result = new List<IList<IList<double>>>();

                for (int box = 0; box < instance.Sequence.Items.Count; box++)
                {
                    result.Add(CoordinateRows(box));
                }
                return result;
            }
            finally
            {
                context.Exit();
            }
        }

        public IList<IList<double>> CoordinateRows(int box)
        {
            context.Enter();
            try
            {
                List<IList<double>> result = new List<IList<double>>();
                IList<ILayerNode> layers = instance.Sequence.Items[box].Group.Rows;

                for (int layer = 0; layer < layers.Count; layer++)
                {
                    // Each row gets one sum per index code. Every sum starts at zero and is filled
                    // in by the footer and body gains below.
                    int[] indices = GetIndices(box, layer);
                    List<double> sums = new List<double>(new double[indices.Length]);
                    result.Add(sums);

                    IRendererCore core = (this.context.GetModels()[0] as SystemInstance).Core;

                    BoxGain bodyGain;
                    // Ascending footers take their gain from the core's memf.hdgw bank for this
                    // box, and Descending ones from the footer's own ByIndex table. Any other
                    // direction adds no footer gain.
                    switch (layers[layer].Footer.Forward)
                    {
                        case Direction.Ascending:
                            for (int i = 0; i < indices.Length; i++)
                            {
                                BoxGain gain = core.fykx.memf.hdgw[box].FilterBank(indices[i]);
                                // A gain contributes the sum of nmnn over its first xaqz efnm
                                // entries, so entries 1.5 and -0.5 add 1.0.
                                for (int p = 0; p < gain.efnm.xaqz; p++) sums[i] += gain.efnm[p].nmnn;
                            }
                            break;

                        case Direction.Descending:
                            for (int i = 0; i < indices.Length; i++)
                            {
                                BoxGain gain = layers[layer].Footer.ByIndex[indices[i]].Key;
                                for (int p = 0; p < gain.efnm.xaqz; p++) sums[i] += gain.efnm[p].nmnn;
                            }
                            break;
                    }

                    // The body gain is the same for every code of the row and is added to each
                    // sum. A footer sum of 1.0 plus a body entry of 2.0 gives 3.0.
                    bodyGain = layers[layer].Body.Key;
                    for (int i = 0; i < indices.Length; i++)
                    {
                        for (int p = 0; p < bodyGain.efnm.xaqz; p++) sums[i] += bodyGain.efnm[p].nmnn;
                    }
                }
                return result;
            }
            finally
            {
                context.Exit();
            }
        }

        /// <summary>
        /// The result is indexed by box, layer and code position, and each entry is a global point
        /// from MomentRows.
        /// </summary>
        public IList<IList<IList<Vector3>>> Lattice()
        {
            context.Enter();
            try
            {
                List<IList<IList<Vector3>>> result = new List<IList<IList<Vector3>>>();

                for (int box = 0; box < instance.Sequence.Items.Count; box++)
                {
                    result.Add(MomentRows(box));
                }
                return result;
            }
            finally
            {
                context.Exit();
            }
        }

        public IList<IList<Vector3>> MomentRows(int box)
        {
            context.Enter();
            try
            {
                IItemSource item = instance.Sequence.Items[box];

                // Each box's transform chains a step built from the Euler angles in item.Finish
                // with the rotation built from item.Start.
                RotationMatrix rotation = new RotationMatrix(new Point3(item.Start[0], item.Start[1], item.Start[2]));
                TransformChain chain = new TransformChain(new TransformStep(MatrixFactory.FromEulerAngles(item.Finish[0], item.Finish[1], item.Finish[2])), rotation);

                List<IList<Vector3>> result = new List<IList<Vector3>>();
                IList<ILayerNode> layers = item.Group.Rows;
                for (int layer = 0; layer < layers.Count; layer++)
                {
                    int[] indices = GetIndices(box, layer);
                    List<Vector3> points = new List<Vector3>(new Vector3[indices.Length]);
                    result.Add(points);

                    for (int i = 0; i < indices.Length; i++)
                    {
                        // The index code selects a product of the item's record, and that
                        // product's local position is mapped through the chain.
                        Vector3 local = item.Record.Products.ToArray()[indices[i]].Position;
                        Point3 global = chain.Forward(new Point3(local[0], local[1], local[2]));
                        points[i] = new Vector3(global.X, global.Y, global.Z);
                    }
                }
                return result;
            }
            finally
            {
                context.Exit();
            }
        }

        /// <summary>
        /// One Low value per box, in box order.
        /// </summary>
        public IList<double> Weights()
        {
            context.Enter();
            try
            {
                List<double> result = new List<double>();
                for (int box = 0; box < instance.Sequence.Items.Count; box++)
                {
                    result.Add(instance.Sequence.Items[box].Low);
                }

                return result;

            }
            finally
            {
                context.Exit();
            }
        }

        #endregion



        #region ** implementation
        /// <summary>
        /// Resets, additions and removals all raise the same Refreshed event, with no detail passed
        /// on.
        /// </summary>
        private void OnObjectsChanged()
        {
            DelegateExtensions.SafeInvoke(Refreshed);
        }

        private void OnLayersChanged(IEnumerable<ILayerNode> nodes)
        {
            DelegateExtensions.SafeInvoke(Refreshed);
        }

        /// <summary>
        /// Index codes of one row: the Head.Codes array of that layer of the box. Aggregate,
        /// Project, CoordinateRows and MomentRows all use it.
        /// </summary>
        private int[] GetIndices(int box, int layer)
        {
            return instance.Sequence.Items[box].Group.Rows[layer].Head.Codes;
        }
        #endregion

    }
}
