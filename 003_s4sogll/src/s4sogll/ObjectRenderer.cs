/*
 * Exposes a single sound source through the same guarded-context pattern and the same nested
 * result shapes as the multi-box renderer. The constructor wraps the system in a
 * SingleSourceModel, registers it with one source-edit view, and forwards layer-node stream
 * changes to Refreshed. Box index 0 is the only valid box. Per-input calls resolve a row to its
 * product indices through InputIndices. Configuration bytes are read from model.Data and written
 * by encoding them into a view that the context loads. Clone uses that same round trip to build an
 * equivalent renderer on the same loudspeaker system.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using s3;
using s4ob;
using eaba;
using Core;

namespace s4sogll
{
    public class ObjectRenderer : ISingleGrid, IProcessor
    {
        #region PrivateFields
        readonly s4ob.ObjectStream<ILayerNode> nodes;

        readonly SingleSourceModel model;
        readonly s4ob.IContext context;
        /// <summary>
        /// Kept so Clone can build a new renderer on the same system.
        /// </summary>
        readonly LoudspeakerSystem loudspeakerSystem;
        System.Action refreshed;
        #endregion PrivateFields

        #region ConstructorsAndFinalizers
        internal ObjectRenderer(LoudspeakerSystem system)
            : base()
        {
            this.loudspeakerSystem = system;
            this.model = new SingleSourceModel(system);

            this.context = new s4ob.IContext();
            this.context.Register(this.model);
            s4ob.IBoxView view = this.model.CreateSourceEdit();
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
        /// Returns the core's Snapshot() when the first registered model is a SingleSourceModel,
        /// and null otherwise. Compare and Project call methods on the result directly.
        /// </summary>
        internal IRendererCore ActiveRenderer
        {
            get
            {
                context.Enter();
                try
                {
                    if (context.GetModels()[0] is SingleSourceModel current)
                        return current.Core.Snapshot();
                    return null;
                }
                finally { context.Exit(); }
            }
        }

        public IPartSource Model
        {
            get { return this.model; }
        }
        #endregion

        #region RhoContextMembers
        /// <summary>
        /// Used only by ItemAt.
        /// </summary>
        private readonly object syncRoot = new object();

        public IContext Context
        {
            get { return this.context; }
        }

        /// <summary>
        /// Writing encodes the bytes into a view through the model and loads that view into the
        /// context, which can in turn raise the node stream's events.
        /// </summary>
        public byte[] ConfigurationData
        {
            get { return model.Data; }
            set
            {
                IBoxView view = this.model.Encode(value);
                this.context.Load(view);
            }
        }

        /// <summary>
        /// Lock-free add and remove: the updated delegate is stored only if the field still holds
        /// the value read. Otherwise the loop retries with the newer value returned by
        /// CompareExchange.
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
        /// Index 0 returns the single source, and every other index returns null.
        /// </summary>
        public IItemSource ItemAt(System.Int32 index)
        {
            lock (this.syncRoot)
            {
                if (index != 0)
                    return null;

                return this.model.Source;
            }
        }

        public void Measure(
                Vector3 position, s3.Direction direction,
                System.Boolean flag, Precision precision,
                out AudioBuffer buffer)
        {
            context.Enter();
            try
            {
                model.Core.Evaluate(position, (IDirectionPlugin)direction, flag, precision, out buffer);
            }
            finally { context.Exit(); }
        }

        public void Compare(
                bool flag, Precision precision, RenderSettings settings,
                out Bounds firstBounds, out Bounds secondBounds,
                out double firstValue, out double secondValue)
        {
            context.Enter();
            try
            {
                ActiveRenderer.Evaluate(flag, precision, settings, out firstBounds, out secondBounds, out firstValue, out secondValue);
            }
            finally { context.Exit(); }
        }

        /// <summary>
        /// Only the upper bound is checked; any box index of 1 or more throws.
        /// </summary>
        public void Evaluate(
                System.Int32 boxIndex,
                Vector3 position, s3.Direction direction,
                System.Boolean flag, Precision precision,
                out AudioBuffer buffer, out double gain)
        {
            context.Enter();
            try
            {
                if (boxIndex >= 1)
                    throw new System.Exception("Function parameter iBox out of bounds.");

                model.Core.Evaluate(boxIndex, position, (IDirectionPlugin)direction, flag, precision, out buffer, out gain);
            }
            finally { context.Exit(); }
        }

        /// <summary>
        /// The current model is read from the context, and its Source.Start serves as the origin.
        /// The row's index array limits evaluation to that one input.
        /// </summary>
        public void Aggregate(
                int boxIndex, int inputIndex,
                Vector3 position, s3.Direction direction,
                System.Boolean flag, Precision precision,
                out AudioBuffer buffer, out double gain)
        {
            context.Enter();
            try
            {
                var current = context.GetModels()[0] as SingleSourceModel;
                if (boxIndex >= 1)
                    throw new System.Exception("Function parameter iBox out of bounds.");
                if (inputIndex >= model.Source.Group.Rows.Count)
                    throw new System.Exception("Function parameter iInput out of bounds.");

                var start = current.Source.Start;
                current.Core.Evaluate(boxIndex, position, (IDirectionPlugin)direction, flag, start, InputIndices(inputIndex), precision, out buffer, out gain);
            }
            finally { context.Exit(); }
        }

        /// <summary>
        /// Concatenates the index arrays of the requested rows in the order given, then evaluates
        /// them together on the active renderer. The first loop totals the lengths and the second
        /// copies each array at a running offset. Rows with 2 and 5 indices produce 7 entries, the
        /// first row's at positions 0 and 1.
        /// </summary>
        public void Project(
                int boxIndex, int[] inputIndices,
                System.Boolean flag, Precision precision,
                RenderSettings settings,
                out Bounds firstBounds, out Bounds secondBounds,
                out double firstValue, out double secondValue)
        {
            context.Enter();
            try
            {
                if (boxIndex != 0)
                    throw new System.Exception("Function parameter boxIndex out of bounds.");

                int[] indices;
                if (inputIndices.Length == 1)
                    indices = InputIndices(inputIndices[0]);
                else
                {
                    int offset = 0;
                    for (int input = 0; input < inputIndices.Length; input++)
                        offset += InputIndices(inputIndices[input]).Length;
                    indices = new int[offset];
                    offset = 0;
                    for (int input = 0; input < inputIndices.Length; input++)
                    {
                        InputIndices(inputIndices[input]).CopyTo(indices, offset);
                        offset += InputIndices(inputIndices[input]).Length;
                    }
                }

                ActiveRenderer.Evaluate(boxIndex, indices, flag,
                        precision, settings, out firstBounds, out secondBounds, out firstValue, out secondValue);
            }
            finally { context.Exit(); }
        }

        /// <summary>
        /// Wraps the source's rows, cast to FilterChannel, in a single outer entry so the shape
        /// matches a one-box scene.
        /// </summary>
        public System.Collections.Generic.IList<System.Collections.Generic.IList<ILayerNode>> Layers()
        {
            var layers = new System.Collections.Generic.List<System.Collections.Generic.IList<ILayerNode>>();
            context.Enter();
            try
            {
                var channels = model.Source.Group.Rows.Cast<FilterChannel>().Select<FilterChannel, ILayerNode>(channel => channel).ToList();
                layers.Add(channels);
                return layers;
            }
            finally { context.Exit(); }
        }

        public IProcessor Clone()
        {
            var copy = new ObjectRenderer(loudspeakerSystem);

            IBoxView view = copy.model.Encode(this.ConfigurationData);
            copy.Context.Load(view);

            return copy;
        }

        /// <summary>
        /// For every index in each row, sums nmnn over a footer gain and over the row's body gain.
        /// When Footer.Forward is Ascending, the footer gain comes from the renderer's
        /// hdgw[0].FilterBank for that index. When it is Descending, it comes from the footer's
        /// ByIndex entry. Any other value adds no footer part. With footer points of 0.2 and 0.3
        /// and one body point of 0.5, the entry is 1.0. The body term is the same for every index
        /// in a row.
        /// </summary>
        public System.Collections.Generic.IList<System.Collections.Generic.IList<System.Collections.Generic.IList<double>>> Cube()
        {
            context.Enter();
            try
            {
                var rows = new System.Collections.Generic.List<System.Collections.Generic.IList<double>>();

                IList<ILayerNode> layers = model.Source.Group.Rows;
                for (int layer = 0; layer < layers.Count; layer++)
                {
                    int[] indices = this.InputIndices(layer);
                    // Preallocated with zeros so the loops below can accumulate into each slot.
                    var sums = new System.Collections.Generic.List<double>((new double[indices.Length]).AsEnumerable());
                    rows.Add(sums);

                    IRendererCore renderer = (context.GetModels()[0] as SingleSourceModel).Core;
                    for (int item = 0; item < indices.Length; item++)
                    {
                        switch (layers[layer].Footer.Forward)
                        {
                            case Direction.Ascending:
                                BoxGain boxGain = renderer.fykx.memf.hdgw[0].FilterBank(indices[item]);
                                for (int point = 0; point < boxGain.efnm.xaqz; point++)
                                    sums[item] += boxGain.efnm[point].nmnn;
                                break;

                            case Direction.Descending:
                                BoxGain footerGain = layers[layer].Footer.ByIndex[indices[item]].Key;
                                for (int footerPoint = 0; footerPoint < footerGain.efnm.xaqz; footerPoint++)
                                    sums[item] += footerGain.efnm[footerPoint].nmnn;
                                break;
                        }
                        // The body gain is added for every item, whichever footer branch ran.
                        var bodyGain = layers[layer].Body.Key;
                        for (int bodyPoint = 0; bodyPoint < bodyGain.efnm.xaqz; bodyPoint++)
                            sums[item] += bodyGain.efnm[bodyPoint].nmnn;
                    }
                }
                // A single outer entry, matching the one-box shape.
                return new System.Collections.Generic.List<System.Collections.Generic.IList<System.Collections.Generic.IList<double>>>() { rows };
            }
            finally { context.Exit(); }
        }

        /// <summary>
        /// Returns each indexed product position as stored, with no rotation or Euler transform,
        /// inside a single outer entry.
        /// </summary>
        public System.Collections.Generic.IList<System.Collections.Generic.IList<System.Collections.Generic.IList<Vector3>>> Lattice()
        {
            context.Enter();
            try
            {
                var rows = new System.Collections.Generic.List<System.Collections.Generic.IList<Vector3>>();

                IList<ILayerNode> layers = model.Source.Group.Rows;
                for (int layer = 0; layer < layers.Count; layer++)
                {
                    int[] indices = InputIndices(layer);
                    var row = new System.Collections.Generic.List<Vector3>((new Vector3[indices.Length]).AsEnumerable());
                    rows.Add(row);
                    for (int item = 0; item < indices.Length; item++)
                    {
                        Vector3 position = model.Source.Record.Products.ToArray()[indices[item]].Position;
                        row[item] = position;
                    }
                }
                return new System.Collections.Generic.List<System.Collections.Generic.IList<System.Collections.Generic.IList<Vector3>>>() { rows };
            }
            finally { context.Exit(); }
        }

        /// <summary>
        /// A single entry holding the source's Low value.
        /// </summary>
        public System.Collections.Generic.IList<double> Weights()
        {
            context.Enter();
            try
            {
                return new System.Collections.Generic.List<double>() { model.Source.Low };
            }
            finally { context.Exit(); }
        }

        /// <summary>
        /// Works like Aggregate for box 0 but reads the source and core from the model field. The
        /// origin is the source's Start.
        /// </summary>
        public void RenderInput(int inputIndex, Vector3 position, s3.Direction direction, bool flag, Precision precision, out AudioBuffer buffer, out double gain)
        {
            context.Enter();
            try
            {
                if (inputIndex >= model.Source.Group.Rows.Count)
                    throw new System.Exception("Function parameter iInput out of bounds.");
                Vector3 start = model.Source.Start;
                model.Core.Evaluate(0, position, (IDirectionPlugin)direction, flag, start, InputIndices(inputIndex), precision, out buffer, out gain);
            }
            finally { context.Exit(); }
        }
        #endregion RhoContextMembers

        #region PrivateMethods

        /// <summary>
        /// Head.Codes of the chosen row gives the product indices that make up that input.
        /// </summary>
        private int[] InputIndices(int inputIndex)
        {
            return model.Source.Group.Rows[inputIndex].Head.Codes;
        }

        void OnNodesChanged()
        {
            this.refreshed.SafeInvoke();
        }

        void OnNodesChanged(IEnumerable<ILayerNode> changedNodes)
        {
            this.refreshed.SafeInvoke();
        }
        #endregion PrivateMethods


    }
}
