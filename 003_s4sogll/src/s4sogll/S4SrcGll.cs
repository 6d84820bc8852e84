using System;
using System.Collections.Generic;
using System.Linq;

namespace s4sogll
{
    /// <summary>
    /// Reference object containing geometrical and various other information on the radiator.
    /// </summary>
    public class InputModel : IDataSet
    {
        private readonly eaba.Amount timing;

        private readonly Vector3 boundingBox;
        private readonly double sphereRadius;
        private readonly Dictionary<string, IRegionInfo> sources;
        private readonly string name;
        private readonly string objectType;
        private readonly int inputCount;
        private readonly Vector3 startState;
        private readonly Vector3 finalState;
        private readonly List<BoxSnapshot> segmentList;
        private readonly Dictionary<string, BoxSnapshot> segments;
        private readonly double transitionPeriod;
        private readonly double endTime;

        private eaba.LinkedNode linkedNode;

        internal InputModel(eaba.ProjectModel project, eaba.LinkedNode node)
        {
            this.segmentList = new List<BoxSnapshot>();
            this.segments = new Dictionary<string, BoxSnapshot>();

            this.linkedNode = node;
            name = node.Name;
            objectType = node.ObjectType;
            startState = node.StartState;
            finalState = node.FinalState;
            endTime = node.EndTime;
            boundingBox = node.BoundingBox;
            sphereRadius = node.SphereRadius;
            transitionPeriod = node.TransitionPeriod;
            timing = node.Timing;
            inputCount = node.Segments.Count;


            for (int i = 0; i < node.Segments.Count; i++)
            {
                var component = new BoxSnapshot(i, node.Segments[i]);
                this.segments.Add(node.Segments[i].Name, component);

                this.segmentList.Add(component);
            }

            sources = new Dictionary<string, IRegionInfo>();
            for (int i = 0; i < node.Sources.Count; i++)
            {
                sources.Add(node.Sources[i].Name,
                    new InputDefinition(project, node.Sources[i], node));
            }

            // if there is only one input named noinput, set to number of inputs to zero
            if (node.Sources.Count == 1 &&
            node.Sources[0].Name == "noinput")
            {
                inputCount = 0;
            }
        }

        /// <summary>
        /// Name of the radiator.
        /// </summary>
        public string Title
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// Timing for the radiator.
        /// </summary>
        public eaba.Amount Amount
        {
            get
            {
                return this.timing;
            }
        }

        /// <summary>
        /// Geometry: lines as a list of [x1, y1, z1, x2, y2, z2] (e.g. the first element
        /// of the list contains the start and end coordinates of the first line),
        /// followed by the mirrored lines.
        /// </summary>
        public IEnumerable<Tuple<double, double, double, double, double, double>> Points
        {
            get
            {
                List<Tuple<double, double, double, double, double, double>> result =
                new List<Tuple<double, double, double, double, double, double>>();

                eaba.Wireframe wireframe = this.timing.Wireframe;
                var line = wireframe.Lines;
                var nodes = wireframe.Nodes;
                for (int i = 0; i < line.Count; i++)
                {
                    var startNodeNr = System.Math.Abs(line[i][0]) - 1;
                    var endNodeNr = System.Math.Abs(line[i][1]) - 1;

                    var startNode = nodes[startNodeNr];
                    var endNode = nodes[endNodeNr];

                    double startNodeX = -startNode.Position[1];
                    double startNodeY = (line[System.Math.Abs(i)][0] > 0 ? 1 : -1) * startNode.Position[0];
                    double startNodeZ = startNode.Position[2];

                    double endNodeX = -endNode.Position[1];
                    double endNodeY = (line[System.Math.Abs(i)][1] > 0 ? 1 : -1) * endNode.Position[0];
                    double endNodeZ = endNode.Position[2];

                    result.Add(
                        new Tuple<double, double, double, double, double, double>(
                        startNodeX, startNodeY, startNodeZ, endNodeX, endNodeY, endNodeZ));
                }

                for (int i = 0; i < line.Count; i++)
                {
                    if (line[i].IsMirrored)
                    {
                        var startNodeNr = System.Math.Abs(line[i][0]) - 1;
                        var endNodeNr = System.Math.Abs(line[i][1]) - 1;

                        var startNode = nodes[startNodeNr];
                        var endNode = nodes[endNodeNr];

                        double startNodeX = -startNode.Position[1];
                        double startNodeY = (line[System.Math.Abs(i)][0] > 0 ? -1 : 1) * startNode.Position[0];
                        double startNodeZ = startNode.Position[2];

                        double endNodeX = -endNode.Position[1];
                        double endNodeY = (line[System.Math.Abs(i)][1] > 0 ? -1 : 1) * endNode.Position[0];
                        double endNodeZ = endNode.Position[2];

                        result.Add(
                            new Tuple<double, double, double, double, double, double>(
                            startNodeX, startNodeY, startNodeZ, endNodeX, endNodeY, endNodeZ));
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Bounding box.
        /// </summary>
        public Vector3 Start
        {
            get
            {
                return this.boundingBox;
            }
        }

        /// <summary>
        /// Transition period of excitation function in seconds.
        /// </summary>
        public double Minimum
        {
            get
            {
                return this.transitionPeriod;
            }
        }

        /// <summary>
        /// Enclosing sphere radius.
        /// </summary>
        public double Maximum
        {
            get
            {
                return this.sphereRadius;
            }
        }

        /// <summary>
        /// Object type.
        /// </summary>
        public string Unit
        {
            get
            {
                return this.objectType;
            }
        }

        /// <summary>
        /// Information on starting position in simulation space, orientation and velocity.
        /// </summary>
        public Vector3 Finish
        {
            get
            {
                return this.startState;
            }
        }

        /// <summary>
        /// Information on final position in simulation space, orientation and velocity.
        /// </summary>
        public Vector3 Anchor
        {
            get
            {
                return this.finalState;
            }
        }

        /// <summary>
        /// Determines whether or not an object has input signal(s)
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return this.inputCount > 0;
            }
        }

        /// <summary>
        /// End time of simulation interval.
        /// </summary>
        public double Scale
        {
            get
            {
                return this.endTime;
            }
        }

        /// <summary>
        /// Number of inputs.
        /// </summary>
        public int Revision
        {
            get
            {
                return this.inputCount;
            }
        }

        /// <summary>
        /// Segment information by name.
        /// </summary>
        public IDictionary<string, BoxSnapshot> ProductsByName
        {
            get
            {
                return this.segments;
            }
        }

        /// <summary>
        /// Enumerates the <see cref="BoxSnapshot"/> objects in their original order.
        /// </summary>	
        public IEnumerable<BoxSnapshot> Products
        {
            get
            {
                return this.segmentList;
            }
        }

        /// <summary>
        /// Source objects.
        /// </summary>
        public IDictionary<string, IRegionInfo> RoutesByName
        {
            get
            {
                return this.sources;
            }
        }
    }

    /// <summary>
    /// Object for simulation of sound sources with time-varying
    /// vibration patterns.
    /// Its state can be stored as a snapshot and restored from it.
    /// </summary>
    public class ModelRunner : IGridModel, IProcessor
    {
        private readonly BoxCluster cluster;
        private readonly s4ob.ObjectStream<ILayerNode> layerStream;
        private readonly s4ob.IContext context;
        private readonly ClusterLoader loader;
        private readonly object syncRoot = new object();

        internal ModelRunner(ClusterLoader loader)
        {
            this.loader = loader;
            this.cluster = new BoxCluster(loader);

            context = new s4ob.IContext();

            context.Register(cluster);

            var cache = cluster.CreateExportConfigAction();
            context.Views = new List<s4ob.IBoxView> { cache };

            layerStream = context.GetStream<ILayerNode>();

            layerStream.Added += OnChanged;
            layerStream.Removed += OnChanged;
            layerStream.Reset += OnChanged;

            layerStream.Activate();
        }

        internal eaba.IRendererCore Engine
        {
            get
            {
                context.Enter();

                try
                {
                    return GetCore().Snapshot();
                }
                finally
                {
                    context.Exit();
                }
            }
        }

        #region ModelRunner members
        /// <summary>
        /// Serialized state of the model.
        /// </summary>
        public byte[] snapshot
        {
            get
            {
                return cluster.Payload;
            }

            set
            {
                var cache = cluster.Encode(value);
                context.Load(cache);
            }
        }

        /// <summary>
        /// Gets the batch of boxes of this model.
        /// </summary>
        public IProductBatch Batch
        {
            get
            {
                return cluster;
            }
        }

        /// <summary>
        /// Gets a member of type <see cref="s4ob.IContext"/> that
        /// can be used to ensure thread-safe access. Access by using
        /// its Enter and Exit methods.
        /// </summary>
        public s4ob.IContext Context
        {
            get
            {
                return context;
            }
        }

        /// <summary>
        /// Triggered whenever input changes are made to the model.
        /// </summary>
        public event Action Refreshed;

        /// <summary>
        /// Obtains a list of relevant points specified for every box.
        /// </summary>
        /// <returns>
        /// A list of lists containing all points, for all
        /// boxes in the current excitation.
        /// </returns>
        public IList<IList<ILayerNode>> Layers()
        {
            List<IList<ILayerNode>> result = new List<IList<ILayerNode>>();
            Context.Enter();
            try
            {
                IList<IItemSource> items = cluster.Items;
                // extract relevant points
                result.AddRange(items.Select(item => item.Group.Rows.Cast<FilterChannel>().Select<FilterChannel, ILayerNode>(channel => channel).ToList()));

                return result;
            }
            finally { Context.Exit(); }
        }

        /// <summary>
        /// Creates a copy of the current model.
        /// </summary>
        /// <returns>A copy of the current <see cref="ModelRunner"/> object.</returns>
        public IProcessor Clone()
        {
            var copy = new ModelRunner(loader);
            var cache = copy.cluster.Encode(this.snapshot);
            copy.Context.Load(cache);
            return copy;
        }

        /// <summary>
        /// Obtains a list of all global coordinates specified for all points.
        /// </summary>
        /// <returns>
        /// A list of lists of lists containing all input coordinates, for all
        /// boxes in the current excitation.
        /// </returns>
        /// <seealso cref="CoordinateRows(int)"/>
        public IList<IList<IList<double>>> Cube()
        {
            Context.Enter();
            try
            {
                List<IList<IList<double>>> result = new List<IList<IList<double>>>();
                for (int boxIndex = 0; boxIndex < cluster.Items.Count; boxIndex++)
                {
                    result.Add(CoordinateRows(boxIndex));
                }
                return result;
            }
            finally { Context.Exit(); }
        }

        /// <summary>
        /// Obtains a list of all global coordinates specified for all points contained
        /// within the box with index <paramref name="boxIndex"/>.
        /// </summary>
        /// <param name="boxIndex">
        /// Index of the box.
        /// </param>
        /// <returns>
        /// A list of lists containing all input coordinates of the box.
        /// </returns>
        /// <seealso cref="Cube()"/>
        public IList<IList<double>> CoordinateRows(int boxIndex)
        {
            eaba.IRendererCore core = GetCore();
            ILayerNode[] nodes = cluster.Items[boxIndex].Group.Rows.ToArray();
            // function for retrieving original input index
            Func<int, int[]> indices = input => GetInputIndices(boxIndex, input);
            // function for mapping sources
            Func<eaba.BoxPool> pool = () => core.fykx.memf.hdgw[boxIndex];
            return GainSumCalculator.ComputeSums(this.context, nodes, indices, pool);
        }

        /// <summary>
        /// Obtains a list of all local coordinates specified for all points.
        /// </summary>
        /// <returns>
        /// A list of lists of lists containing all source coordinates, for all
        /// boxes in the current excitation.
        /// </returns>
        /// <seealso cref="MomentRows(int)"/>
        public IList<IList<IList<Vector3>>> Lattice()
        {
            Context.Enter();
            try
            {
                var result = new List<IList<IList<Vector3>>>();
                for (int boxIndex = 0; boxIndex < cluster.Items.Count; boxIndex++)
                {
                    result.Add(MomentRows(boxIndex));
                }

                return result;
            }
            finally { Context.Exit(); }
        }

        /// <summary>
        /// Obtains a list of all transformed source coordinates specified for all points contained
        /// within the box with index <paramref name="boxIndex"/>.
        /// </summary>
        /// <param name="boxIndex">
        /// Index of the box.
        /// </param>
        /// <returns>
        /// A list of lists containing the coordinates for every input of the box.
        /// </returns>
        /// <seealso cref="Lattice()"/>
        public IList<IList<Vector3>> MomentRows(int boxIndex)
        {
            Context.Enter();
            try
            {
                var item = cluster.Items[boxIndex];


                var rotation = new RotationMatrix(new Point3(item.Start[0], item.Start[1], item.Start[2]));
                var transform = new TransformChain(
                    new TransformStep(
                        MatrixFactory.FromEulerAngles(item.Finish[0], item.Finish[1],
                        item.Finish[2])), rotation);

                var result = new List<IList<Vector3>>();
                var nodes = item.Group.Rows;

                for (int input = 0; input < nodes.Count; input++)
                {
                    var indices = GetInputIndices(boxIndex, input);
                    var row = new List<Vector3>(new Vector3[indices.Length]);

                    result.Add(row);

                    var products = item.Record.Products.ToArray();
                    for (int k = 0; k < indices.Length; k++)
                    {
                        var position = products[indices[k]].Position;
                        var point = transform.Forward(new Point3(position[0], position[1], position[2]));

                        row[k] = new Vector3(point.X, point.Y, point.Z);
                    }
                }
                return result;
            }
            finally { Context.Exit(); }
        }

        /// <summary>
        /// Retrieves source delay information.
        /// </summary>
        /// <returns>
        /// A list of corresponding delay times for all boxes.
        /// </returns>
        public IList<double> Weights()
        {
            Context.Enter();
            try
            {
                return cluster.Items.Select(item => item.Low).ToList();
            }
            finally { Context.Exit(); }
        }

        /// <summary>
        /// Retrieves a box description by index.
        /// </summary>
        /// <param name="boxIndex">
        /// Index of object to retrieve.
        /// </param>
        /// <returns>
        /// Description of object with index <paramref name="boxIndex"/>
        /// or <see langword="null"/>, if no such index exists.
        /// </returns>
        public IItemSource ItemAt(int boxIndex)
        {
            lock (syncRoot)
            {
                Context.Enter();
                try
                {
                    if (boxIndex < 0 || boxIndex >= cluster.Items.Count) return null;
                    return cluster.Items[boxIndex];
                }
                finally { Context.Exit(); }
            }
        }

        /// <summary>
        /// Calculates the scattered pressure in a point from all signals in all
        /// boxes.
        /// </summary>
        /// <param name="position">Global spatial position for receiver point.</param>
        /// <param name="direction">Direction towards the receiver point.</param>
        /// <param name="useLayout">Whether or not to apply a layout index.</param>
        /// <param name="time">Time for which to calculate the input.</param>
        /// <param name="pressure">
        /// Returns scattered pressure in Pascal.
        /// </param>
        public void Measure(Vector3 position, s3.Direction direction, bool useLayout,
            s3.Precision time, out s3.AudioBuffer pressure)
        {
            Context.Enter();
            try
            {
                GetCore().Evaluate(position, direction, useLayout, time, out pressure);
            }
            finally { Context.Exit(); }
        }

        /// <summary>
        /// Evaluates the signals of the box with index <paramref name="boxIndex"/> at time
        /// <paramref name="time"/>, calculating their contribution at point
        /// <paramref name="position"/>.
        /// </summary>
        /// <param name="boxIndex">Index of the box.</param>
        /// <param name="position">Global spatial position for receiver point.</param>
        /// <param name="direction">Direction towards the receiver point.</param>
        /// <param name="useLayout">Whether or not to apply a layout index.</param>
        /// <param name="time">Time for which to calculate the input.</param>
        /// <param name="pressure">Returns scattered signals in Pascal.</param>
        /// <param name="proportion">
        /// Returns transition proportion.
        /// </param>
        public void Evaluate(int boxIndex, Vector3 position, s3.Direction direction, bool useLayout,
            s3.Precision time, out s3.AudioBuffer pressure, out double proportion)
        {
            Context.Enter();
            try
            {
                if (boxIndex >= cluster.Items.Count)
                    throw new Exception("Function parameter iBox out of bounds.");

                GetCore().Evaluate(boxIndex, position, direction, useLayout, time, out pressure, out proportion);
            }
            finally { Context.Exit(); }
        }

        /// <summary>
        /// Evaluates the indicated input signal of the box with index <paramref name="boxIndex"/>
        /// at time <paramref name="time"/>, calculating its contribution at point
        /// <paramref name="position"/>.
        /// </summary>
        /// <param name="boxIndex">Index of the box.</param>
        /// <param name="inputIndex">Index of the input within the box.</param>
        /// <param name="position">Global spatial position for receiver point.</param>
        /// <param name="direction">Direction towards the receiver point.</param>
        /// <param name="useLayout">Whether or not to apply a layout index.</param>
        /// <param name="time">Time for which to calculate the input.</param>
        /// <param name="pressure">Returns scattered pressure in Pascal.</param>
        /// <param name="proportion">
        /// Returns transition proportion.
        /// </param>
        public void Aggregate(int boxIndex, int inputIndex, Vector3 position, s3.Direction direction,
            bool useLayout, s3.Precision time, out s3.AudioBuffer pressure, out double proportion)
        {
            Context.Enter();
            try
            {
                var core = GetCore();
                if (boxIndex >= cluster.Items.Count)
                    throw new Exception("Function parameter iBox out of bounds.");
                if (inputIndex >= cluster.Items[boxIndex].Group.Rows.Count)
                    throw new Exception("Function parameter iInput out of bounds.");

                var reference = core.fykx.Position;
                core.Evaluate(boxIndex, position, direction, useLayout, reference, GetInputIndices(boxIndex, inputIndex), time, out pressure, out proportion);
            }
            finally { Context.Exit(); }
        }

        /// <summary>
        /// Snapshot-based evaluation of all boxes.
        /// </summary>
        /// <param name="useLayout">Determines whether or not to apply a layout index.</param>
        /// <param name="time">Time for which to calculate the input.</param>
        /// <param name="settings">Render settings.</param>
        /// <param name="input">Returns the input bounds.</param>
        /// <param name="output">Returns the output bounds.</param>
        /// <param name="pressure">Returns scattered pressure in Pascal.</param>
        /// <param name="proportion">
        /// Returns transition proportion.
        /// </param>
        public void Compare(bool useLayout, s3.Precision time,
            eaba.RenderSettings settings, out s3.Bounds input, out s3.Bounds output, out double pressure, out double proportion)
        {
            Context.Enter();
            try
            {
                Engine.Evaluate(useLayout, time, settings, out input, out output, out pressure, out proportion);
            }
            finally { Context.Exit(); }
        }

        /// <summary>
        /// Snapshot-based evaluation of selected inputs of one box.
        /// </summary>
        /// <param name="boxIndex">Index of the box.</param>
        /// <param name="inputIndices">Indices of the inputs within the box.</param>
        /// <param name="useLayout">Determines whether or not to apply a layout index.</param>
        /// <param name="time">Time for which to calculate the input.</param>
        /// <param name="settings">Render settings.</param>
        /// <param name="input">Returns the input bounds.</param>
        /// <param name="output">Returns the output bounds.</param>
        /// <param name="pressure">Returns scattered pressure in Pascal.</param>
        /// <param name="proportion">
        /// Returns transition proportion.
        /// </param>
        public void Project(int boxIndex, int[] inputIndices,
            bool useLayout, s3.Precision time,
            eaba.RenderSettings settings, out s3.Bounds input, out s3.Bounds output, out double pressure, out double proportion)
        {
            Context.Enter();
            try
            {
                int[] indices;
                if (inputIndices.Length == 1)
                {
                    indices = GetInputIndices(boxIndex, inputIndices[0]);
                }
                else
                {
                    var offset = inputIndices.Sum(inputIndex => GetInputIndices(boxIndex, inputIndex).Length);
                    indices = new int[offset];
                    offset = 0;
                    foreach (int inputIndex in inputIndices)
                    {
                        GetInputIndices(boxIndex, inputIndex).CopyTo(indices, offset);
                        offset += GetInputIndices(boxIndex, inputIndex).Length;
                    }
                }

                Engine.Evaluate(boxIndex, indices, useLayout, time, settings, out input, out output, out pressure, out proportion);
            }
            finally { Context.Exit(); }
        }
        #endregion

        private void OnChanged()
        {
            Core.DelegateExtensions.SafeInvoke(Refreshed);
        }

        private void OnChanged(IEnumerable<ILayerNode> nodes)
        {
            Core.DelegateExtensions.SafeInvoke(Refreshed);
        }

        private int[] GetInputIndices(int boxIndex, int inputIndex)
        {
            return cluster.Items[boxIndex].Group.Rows[inputIndex].Head.Codes;
        }

        private eaba.IRendererCore GetCore()
        {
            return ((BoxCluster)context.GetModels()[0]).RendererCore;
        }
    }
}
