namespace s4sogll
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using eaba;

    using s3;

    using s4co;
    using s4ge;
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
            syncRoot = new object();

            arraySystem = definition;

            instance = new SystemInstance(definition);
            context = new IContext();
            context.xppu(instance);

            IBoxView snapshot = instance.CreateSnapshot();
            context.qkvj = new List<IBoxView> { snapshot };

            layerStream = context.xppu<ILayerNode>();
            layerStream.celq += OnLayersChanged;
            layerStream.celr += OnLayersChanged;
            layerStream.celt += OnObjectsChanged;
            layerStream.qimq();

        }

        #endregion

        #region ** properties

        private readonly object syncRoot;

        internal IRendererCore CoreCopy
        {
            get
            {
                context.xppu();
                try
                {
                    return (this.context.xppu()[0] as SystemInstance).Core.cmmg();
                }
                finally
                {
                    context.xppv();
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
                IBoxView operation = instance.Encode(value);

                context.xppu(operation);
            }
        }

        public event Action Refreshed;

        public IItemSource ItemAt(int index)
        {
            lock (syncRoot)
            {
                if (index < 0 || index >= instance.Sequence.Items.Count) return null;

                return instance.Sequence.Items[index];
            }
        }

        public void Measure(Vector3 point, s3.Direction direction, bool option, Precision precision, out AudioBuffer response)
        {
            context.xppu();
            try
            {
                (this.context.xppu()[0] as SystemInstance).Core.cmmg(point, direction, option, precision, out response);
            }
            finally
            {
                context.xppv();
            }
        }

        public void Evaluate(int box, Vector3 point, s3.Direction direction, bool option, Precision precision, out AudioBuffer response, out double level)
        {
            context.xppu();
            try
            {
                if (box >= instance.Sequence.Items.Count) throw new Exception("Function parameter iBox out of bounds.");

                (this.context.xppu()[0] as SystemInstance).Core.cmmg(box, point, direction, option, precision, out response, out level);
            }
            finally
            {
                context.xppv();
            }
        }

        public void Aggregate(int box, int input, Vector3 point, s3.Direction direction, bool option, Precision precision, out AudioBuffer response,
            out double level)
        {
            context.xppu();
            try
            {
                IRendererCore core = (this.context.xppu()[0] as SystemInstance).Core;
                if (box >= instance.Sequence.Items.Count) throw new Exception("Function parameter iBox out of bounds.");
                if (input >= instance.Sequence.Items[box].Group.tffw.Count)
                    throw new Exception("Function parameter iInput out of bounds.");

                Vector3 origin = core.fykx.sspy.qjug();
                core.cmmg(box, point, direction, option, origin, GetIndices(box, input), precision, out response, out level);
            }
            finally
            {
                context.xppv();
            }

        }

        public void Compare(bool option, Precision precision, RenderSettings settings, out Bounds first, out Bounds second, out double minimum, out double maximum)
        {
            context.xppu();
            try
            {
                CoreCopy.cmmg(option, precision, settings, out first, out second, out minimum, out maximum);
            }
            finally
            {
                context.xppv();
            }
        }

        public void Project(int box, int[] inputs, bool option, Precision precision, RenderSettings settings, out Bounds first, out Bounds second,
            out double minimum, out double maximum)
        {
            context.xppu();
            try
            {
                int[] indices;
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

                CoreCopy.cmmg(box, indices, option, precision, settings, out first, out second, out minimum, out maximum);
            }
            finally
            {
                context.xppv();
            }
        }

        public IList<IList<ILayerNode>> Layers()
        {
            List<IList<ILayerNode>> result = new List<IList<ILayerNode>>();

            context.xppu();
            try
            {
                IList<IItemSource> items = instance.Sequence.Items;
                result.AddRange(from item in items select item.Group.tffw.Cast<FilterChannel>().Select(channel => (ILayerNode) channel).ToList());

                return result;

            }
            finally
            {
                context.xppv();
            }
        }

        public IProcessor Clone()
        {
            SystemWrapper copy = new SystemWrapper(arraySystem);
            IBoxView operation = copy.instance.Encode(this.Data);
            copy.Context.xppu(operation);

            return copy;
        }

        public IList<IList<IList<double>>> Cube()
        {
            context.xppu();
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
                context.xppv();
            }
        }

        public IList<IList<double>> CoordinateRows(int box)
        {
            context.xppu();
            try
            {
                List<IList<double>> result = new List<IList<double>>();
                IList<ILayerNode> layers = instance.Sequence.Items[box].Group.tffw;

                for (int layer = 0; layer < layers.Count; layer++)
                {
                    int[] indices = GetIndices(box, layer);
                    List<double> sums = new List<double>(new double[indices.Length]);
                    result.Add(sums);

                    IRendererCore core = (this.context.xppu()[0] as SystemInstance).Core;

                    BoxGain bodyGain;
                    switch (layers[layer].Footer.gtbt)
                    {
                        case Direction.Ascending:
                            for (int i = 0; i < indices.Length; i++)
                            {
                                BoxGain gain = core.fykx.memf.hdgw[box].xfgl(indices[i]);
                                for (int p = 0; p < gain.efnm.xaqz; p++) sums[i] += gain.efnm[p].nmnn;
                            }
                            break;

                        case Direction.Descending:
                            for (int i = 0; i < indices.Length; i++)
                            {
                                BoxGain gain = layers[layer].Footer.gtbv[indices[i]].lbtw;
                                for (int p = 0; p < gain.efnm.xaqz; p++) sums[i] += gain.efnm[p].nmnn;
                            }
                            break;
                    }

                    bodyGain = layers[layer].Body.vpnq;
                    for (int i = 0; i < indices.Length; i++)
                    {
                        for (int p = 0; p < bodyGain.efnm.xaqz; p++) sums[i] += bodyGain.efnm[p].nmnn;
                    }
                }
                return result;
            }
            finally
            {
                context.xppv();
            }
        }

        public IList<IList<IList<Vector3>>> Lattice()
        {
            context.xppu();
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
                context.xppv();
            }
        }

        public IList<IList<Vector3>> MomentRows(int box)
        {
            context.xppu();
            try
            {
                IItemSource item = instance.Sequence.Items[box];

                RotationMatrix rotation = new RotationMatrix(new Point3(item.Start[0], item.Start[1], item.Start[2]));
                TransformChain chain = new TransformChain(new TransformStep(MatrixFactory.kdkx(item.Finish[0], item.Finish[1], item.Finish[2])), rotation);

                List<IList<Vector3>> result = new List<IList<Vector3>>();
                IList<ILayerNode> layers = item.Group.tffw;
                for (int layer = 0; layer < layers.Count; layer++)
                {
                    int[] indices = GetIndices(box, layer);
                    List<Vector3> points = new List<Vector3>(new Vector3[indices.Length]);
                    result.Add(points);

                    for (int i = 0; i < indices.Length; i++)
                    {
                        Vector3 local = item.Record.hoxr.ToArray()[indices[i]].Index;
                        Point3 global = chain.qcns(new Point3(local[0], local[1], local[2]));
                        points[i] = new Vector3(global.sede, global.sedf, global.sedg);
                    }
                }
                return result;
            }
            finally
            {
                context.xppv();
            }
        }

        public IList<double> Weights()
        {
            context.xppu();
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
                context.xppv();
            }
        }

        #endregion



        #region ** implementation
        private void OnObjectsChanged()
        {
            EventRaiser.ptqb(Refreshed);
        }

        private void OnLayersChanged(IEnumerable<ILayerNode> nodes)
        {
            EventRaiser.ptqb(Refreshed);
        }

        private int[] GetIndices(int box, int layer)
        {
            return instance.Sequence.Items[box].Group.tffw[layer].Head.hkye;
        }
        #endregion

    }
}
