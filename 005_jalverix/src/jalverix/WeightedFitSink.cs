/*
 * Builds an optimization problem with one objective expression per frequency bin. Each update
 * first checks that designs, session items and channel counts agree and that the settings range
 * selects at least one bin, invalidating the context otherwise. It then writes the axis and bin
 * range into the context, sizes its arrays from the session, derives a log weight and a target per
 * group, builds a log-response term for every group and bin, and fills context.Results with the
 * summed objective of each selected bin. The steps communicate through instance fields, so their
 * order in UpdateSink matters, and groups are numbered in session order throughout.
 */
using s4fub;
using s4ob;
using s4si;
using System;
using System.Collections.Generic;
using System.Linq;

namespace jalverix
{
    internal class WeightedFitSink : OptimizerBase
    {
        private IOptimizationSession session;
        private IFilterDesignCollection designs;
        private IObjectiveSettings settings;
        private IOptimizationContext context;
        /// <summary>
        /// FilterResponseObjective per group and bin, indexed [group, bin].
        /// </summary>
        private ObjectiveFunctionBase[,] responseTerms;
        /// <summary>
        /// Natural log of the matching response term; the objectives combine these rather than the
        /// raw responses.
        /// </summary>
        private ObjectiveFunctionBase[,] transformedTerms;
        /// <summary>
        /// Total coefficient count over the channels of the first non-empty group; every
        /// ConstantFunction receives twice this value.
        /// </summary>
        private int coefficientCount;
        private int groupCount;
        /// <summary>
        /// Groups of non-Reference designs; they feed the mean, level and deviation terms.
        /// </summary>
        private int weightedGroupCount;
        /// <summary>
        /// Groups of Reference designs; only the reference term uses them.
        /// </summary>
        private int referenceGroupCount;
        private int frequencyCount;
        /// <summary>
        /// Per-group log weight, used as the offset in the deviation term; Reference groups keep
        /// the default 0.
        /// </summary>
        private double[] weights;
        /// <summary>
        /// Per-group Scale of the group's design; the deviation term weights each squared deviation
        /// by it.
        /// </summary>
        private double[] targets;
        /// <summary>
        /// True for groups of Reference designs, aligned with weights, targets and the term arrays.
        /// </summary>
        private bool[] isReference;
        /// <summary>
        /// Mean of the non-Reference log terms at the current bin; rebuilt only when
        /// weightedGroupCount is positive, the same condition the terms reading it require.
        /// </summary>
        private ProductFunction meanTerm;
        /// <summary>
        /// Built per bin with 2 × coefficientCount; transformedSum is its logarithm.
        /// </summary>
        private SumOfSquaresObjective sumOfSquares;
        private LogarithmFunction transformedSum;
        /// <summary>
        /// The six terms of the bin being built; BindExp sets each to null when its weight or group
        /// count disables it, and Sum adds only the non-null ones.
        /// </summary>
        private ObjectiveFunctionBase levelTerm;
        private ObjectiveFunctionBase deviationTerm;
        private ObjectiveFunctionBase referenceTerm;
        private ObjectiveFunctionBase normTerm;
        private ObjectiveFunctionBase slopeTerm;
        private ObjectiveFunctionBase squaredTerm;
        /// <summary>
        /// When true the squared log term is left out; WeightedFitSinkFactory passes true.
        /// </summary>
        private bool omitSquaredTerm;
        /// <summary>
        /// Filled by Initialize with the session, designs and settings as receivers and the context
        /// as output.
        /// </summary>
        private readonly ReceiverCollection inputLinks = new ReceiverCollection();

        public WeightedFitSink(IOptimizationSession session, IFilterDesignCollection designs, IObjectiveSettings settings, IOptimizationContext context,
            bool omitSquaredTerm = false)
            : base(context)
        {
            // Unlike Create, this path also calls RegisterHandler after Initialize.
            Initialize(session, designs, settings, context, omitSquaredTerm);
            RegisterHandler();
        }

        /// <summary>
        /// Fills no fields itself, so Create calls Initialize right after it.
        /// </summary>
        private WeightedFitSink(OptimizationInput context)
            : base(context)
        {

        }

        internal ReceiverCollection InputLinks
        {
            get
            {
                return inputLinks;
            }
        }

        /// <summary>
        /// Creates a new instance without registering the update handler.
        /// </summary>
        public static WeightedFitSink Create(ResultSource results, IFilterDesignCollection designs, IObjectiveSettings settings, OptimizationInput context, bool omitSquaredTerm = false)
        {
            WeightedFitSink instance = new WeightedFitSink(context);
            // The ResultSource takes the session slot in Initialize.
            instance.Initialize(results, designs, settings, context, omitSquaredTerm);
            return instance;
        }

        protected override void Terminate()
        {
        }

        protected override void UpdateSink(IList<IComputeNode> inputs)
        {
            if (!Consistent())
            {
                // The context is only invalidated; nothing is built for inconsistent input.
                context.Invalidate();
                return;
            }
            FrequencyAxis frequencyAxis;
            int sliceStart, sliceEnd;
            if (!FrequencyRange(out frequencyAxis, out sliceStart, out sliceEnd))
            {
                context.Invalidate();
                return;
            }

            context.BeginUpdate();
            // Iterations carries the first selected bin and Stride the last, inclusive, and
            // BuildTree reads them back as its loop bounds.
            context.Config = frequencyAxis;
            context.Iterations = sliceStart;
            context.Stride = sliceEnd;

            // Must run first: it sets coefficientCount, groupCount and frequencyCount, which size
            // every later array and constant.
            BuildArrays();

            context.MaxIterations = coefficientCount;

            BuildWeightsAndTarget();

            // BuildIndices must precede BuildTree, whose terms read transformedTerms, weights and
            // targets.
            BuildIndices();

            BuildTree();

            context.EndUpdate();
        }

        private void Initialize(IOptimizationSession session, IFilterDesignCollection designs, IObjectiveSettings settings,
            IOptimizationContext context, bool omitSquaredTerm)
        {
            // Shared by the public constructor and Create: stores the inputs, passes each to the
            // base Update and records them in InputLinks.
            this.session = session;
            this.designs = designs;
            this.settings = settings;
            this.context = context;

            Update(this.session);
            Update(this.designs);
            Update(this.settings);

            inputLinks.Receivers.Add(this.session);
            inputLinks.Receivers.Add(this.designs);
            inputLinks.Receivers.Add(this.settings);
            inputLinks.Output = this.context;
            this.omitSquaredTerm = omitSquaredTerm;
        }

        private bool Consistent()
        {
            // Requires one session item per design, the same Gains count in every design, and that
            // many channels in every group. Reads Designs[0], so at least one design is needed.
            // ComputeWeight relies on the channel count matching Gains, since it indexes Gains by
            // channel.
            if (designs.Designs.Count != session.Items.Count)
            {
                return false;
            }

            int expectedPointCount = designs.Designs[0].Gains.Count;

            if (designs.Designs.Any(x => x.Gains.Count != expectedPointCount))
            {
                return false;
            }

            foreach (ReceiverGroup i in session.Items)
            {
                foreach (ChannelGroupResult j in i.Groups)
                {
                    if (j.Channels.Count != expectedPointCount)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private bool FrequencyRange(out FrequencyAxis frequencyAxis, out int sliceStart, out int sliceEnd)
        {
            sliceStart = 0;
            sliceEnd = 0;
            // Takes the axis of the first coefficient of the first channel of the first group in
            // the first item that has groups; no such item means false.
            frequencyAxis = session.Items.Where(x => x.Groups.Count > 0).Select(x => x.Groups[0].Channels[0].Coefficients[0].Frequencies).FirstOrDefault();

            if (frequencyAxis == null)
            {
                return false;
            }

            int count = ((IReadOnlyCollection<double>)frequencyAxis).Count;

            // The frequency axis is assumed to be sorted.
            int iter = 0;
            // The range ends may come in either order; Min and Max sort them. Example: axis 50,
            // 100, 200, 400 and range 250 to 90: the first loop stops at index 1, the second
            // passes 100 and 200 and stops at 400, index 3.
            while (frequencyAxis[iter] < Math.Min(settings.Range.Item1, settings.Range.Item2) && iter < count - 1)
            {
                ++iter;
            }
            sliceStart = iter;
            while (frequencyAxis[iter] <= Math.Max(settings.Range.Item1, settings.Range.Item2) && iter < count - 1)
            {
                ++iter;
            }

            // Both loops stop at the last index, so this check decides whether the point where the
            // scan stopped lies inside the range; in the example 400 exceeds 250, so sliceEnd
            // becomes 2.
            if (frequencyAxis[iter] <= Math.Max(settings.Range.Item1, settings.Range.Item2))
            {
                sliceEnd = iter;
            }
            else
            {
                sliceEnd = iter - 1;
            }
            // False when no bin lies in the range. Example: axis 50, 100 with range 60 to 80 gives
            // sliceStart 1 and sliceEnd 0.
            return sliceStart <= sliceEnd;
        }

        /// <summary>
        /// Builds one objective function for each frequency bin of the selected range.
        /// </summary>
        private void BuildTree()
        {
            // Both lists are cleared so they hold only the bins of this update.
            context.Constraints.Clear();
            context.Results.Clear();

            // Each bin gets its own TargetHolder in Constraints at the same position as its
            // expression in Results.
            for (int iter = context.Iterations; iter <= context.Stride; ++iter)
            {
                TargetHolder holder = new TargetHolder();
                context.Constraints.Add(holder);
                context.Results.Add(ConstructExpression(iter, holder));
            }
        }

        private FilterModel ConstructExpression(int frequencyIndex, TargetHolder holder)
        {
            // SetValues stores the terms in fields and Sum reads them, so these calls must stay in
            // this order.
            CheckWeights();
            SetValues(frequencyIndex, holder);
            return Sum();
        }

        private void CheckWeights()
        {
            // Any negative weight, SlopeWeight included, aborts the update with an exception.
            if (new double[] { settings.Objective.LevelWeight, settings.Objective.DeviationWeight, settings.Objective.ReferenceWeight, settings.Objective.NormWeight, settings.Objective.SlopeWeight }.Any(x => x < 0))
            {
                throw new Exception("Objective function weight factors must not be negative.");
            }
        }

        private void SetValues(int frequencyIndex, TargetHolder holder)
        {
            BindBlueprints(frequencyIndex);
            BindExp(frequencyIndex, holder);
        }

        private void BindBlueprints(int frequencyIndex)
        {
            if (weightedGroupCount > 0)
            {
                List<ObjectiveFunctionBase> addends = new List<ObjectiveFunctionBase>();
                for (int i = 0; i < groupCount; ++i)
                {
                    if (!isReference[i])
                    {
                        addends.Add(transformedTerms[i, frequencyIndex]);
                    }
                }

                // Mean of the non-Reference log responses at this bin: their sum times
                // 1/weightedGroupCount. Example: logs 2 and 4 give 3.
                meanTerm = new ProductFunction(new SumFunction(addends, null), new ConstantFunction(2 * coefficientCount, 1d / weightedGroupCount, null), null);
            }

            // A new sum of squares and its logarithm are built for every bin, so bins do not share
            // these nodes.
            sumOfSquares = new SumOfSquaresObjective(coefficientCount * 2);
            transformedSum = new LogarithmFunction(sumOfSquares, null);
        }

        private void BindExp(int frequencyIndex, TargetHolder holder)
        {
            // Every weight but SlopeWeight is divided by the largest of the first four, so the
            // strongest of those terms gets factor 1. Example: weights 2, 4, 1, 0 give 0.5, 1,
            // 0.25, and the norm term is skipped. If all four are zero, none of those terms is
            // built, so the division is never used.
            double dominantWeight = DominantWeight();
            levelTerm = settings.Objective.LevelWeight > 0d && weightedGroupCount > 0 ? ConstructObjective(transformedSum, meanTerm, settings.Objective.LevelWeight / dominantWeight) : null;
            deviationTerm = settings.Objective.DeviationWeight > 0d && weightedGroupCount > 0 ? CorrigatePtot(meanTerm, frequencyIndex, settings.Objective.DeviationWeight / dominantWeight) : null;
            referenceTerm = settings.Objective.ReferenceWeight > 0d && referenceGroupCount > 0 ? CorrigateMaxMin(transformedSum, frequencyIndex, settings.Objective.ReferenceWeight / dominantWeight) : null;
            normTerm = settings.Objective.NormWeight > 0d ? CorrigateEf(sumOfSquares, settings.Objective.NormWeight / dominantWeight) : null;
            // The slope term takes SlopeWeight unscaled.
            slopeTerm = settings.Objective.SlopeWeight > 0d ? BuiltSquared(sumOfSquares, holder, settings.Objective.SlopeWeight) : null;
            squaredTerm = !omitSquaredTerm ? EfSquared(sumOfSquares) : null;
        }

        /// <summary>
        /// Builds the sum of all active terms.
        /// </summary>
        private ObjectiveFunctionBase Sum()
        {
            // Terms are added in a fixed order; with every term disabled the sum has no addends.
            List<ObjectiveFunctionBase> expressions = new List<ObjectiveFunctionBase>();

            if (levelTerm != null)
            {
                expressions.Add(levelTerm);
            }
            if (deviationTerm != null)
            {
                expressions.Add(deviationTerm);
            }
            if (referenceTerm != null)
            {
                expressions.Add(referenceTerm);
            }
            if (normTerm != null)
            {
                expressions.Add(normTerm);
            }
            if (slopeTerm != null)
            {
                expressions.Add(slopeTerm);
            }
            if (squaredTerm != null)
            {
                expressions.Add(squaredTerm);
            }

            return new SumFunction(expressions, null);
        }

        /// <summary>
        /// Gets the largest of the first four weight factors.
        /// </summary>
        private double DominantWeight()
        {
            double iter = settings.Objective.LevelWeight;

            if (iter < settings.Objective.DeviationWeight)
            {
                iter = settings.Objective.DeviationWeight;
            }
            if (iter < settings.Objective.ReferenceWeight)
            {
                iter = settings.Objective.ReferenceWeight;
            }
            if (iter < settings.Objective.NormWeight)
            {
                iter = settings.Objective.NormWeight;
            }

            return iter;
        }

        private ObjectiveFunctionBase ConstructObjective(ObjectiveFunctionBase first, ObjectiveFunctionBase second, double weight)
        {
            // Gives weight × (first − second); for the level term, the log of the sum of squares
            // minus the mean log response.
            DifferenceFunction difference = new DifferenceFunction(first, second, null);
            return new ProductFunction(new ConstantFunction(2 * coefficientCount, weight, null), difference, null);
        }

        private ObjectiveFunctionBase CorrigatePtot(ObjectiveFunctionBase reference, int frequencyIndex, double weight)
        {
            // Weighted root mean square over non-Reference groups of (log response − mean − group
            // weight), each square multiplied by the group's target and the total divided by the
            // sum of targets, then scaled by weight. Example: targets 1 and 3 with deviations 2
            // and 0 give √((1·4 + 3·0)/4) = 1.
            List<ObjectiveFunctionBase> addends = new List<ObjectiveFunctionBase>();
            double targetTotal = 0d;
            SumFunction sum;
            SquareRootFunction root;

            for (int i = 0; i < groupCount; ++i)
            {
                if (!isReference[i])
                {
                    DifferenceFunction deviation = new DifferenceFunction(transformedTerms[i, frequencyIndex], reference, null);
                    ConstantFunction offset = new ConstantFunction(2 * coefficientCount, this.weights[i], null);
                    DifferenceFunction corrected = new DifferenceFunction(deviation, offset, null);
                    ProductFunction squared = new ProductFunction(corrected, corrected, null);
                    ConstantFunction target = new ConstantFunction(2 * coefficientCount, targets[i], null);
                    targetTotal += targets[i];
                    ProductFunction weighted = new ProductFunction(target, squared, null);
                    addends.Add(weighted);
                }
            }

            sum = new SumFunction(addends, null);
            root = new SquareRootFunction(new ProductFunction(new ConstantFunction(2 * coefficientCount, 1d / targetTotal, null), sum, null), null);
            return new ProductFunction(new ConstantFunction(2 * coefficientCount, weight, null), root, null);
        }

        private ObjectiveFunctionBase CorrigateMaxMin(ObjectiveFunctionBase reference, int frequencyIndex, double weight)
        {
            // Gives weight × (mean log response of the Reference groups − reference), where
            // reference is the log of the sum of squares. Example: Reference logs 1 and 3 against
            // a reference of 1 give weight × 1.
            List<ObjectiveFunctionBase> addends = new List<ObjectiveFunctionBase>();
            DifferenceFunction difference;
            for (int i = 0; i < groupCount; ++i)
            {
                if (isReference[i])
                {
                    addends.Add(transformedTerms[i, frequencyIndex]);
                }
            }

            difference = new DifferenceFunction(new ProductFunction(new SumFunction(addends, null), new ConstantFunction(2 * coefficientCount, 1d / referenceGroupCount, null), null), reference, null);
            return new ProductFunction(new ConstantFunction(2 * coefficientCount, weight, null), difference, null);
        }

        private ObjectiveFunctionBase CorrigateEf(ObjectiveFunctionBase argument, double weight)
        {
            // Log of a PNormObjective built from coefficientCount and 20, composed with the sum of
            // squares, then scaled by weight.
            LogarithmFunction norm = new LogarithmFunction(new CompositionFunction(new PNormObjective(coefficientCount, 20d), argument, null), null);
            return new ProductFunction(new ConstantFunction(2 * coefficientCount, weight, null), norm, null);
        }

        private ObjectiveFunctionBase BuiltSquared(ObjectiveFunctionBase argument, TargetHolder holder, double weight)
        {
            // powers[0] is the argument, powers[1] its square and powers[2] the square of that,
            // the fourth power; the SpeakerPositionObjective on the bin's holder is composed with
            // that fourth power and scaled by weight.
            SpeakerPositionObjective positions = new SpeakerPositionObjective(coefficientCount, holder, 3);
            ObjectiveFunctionBase[] powers = new ObjectiveFunctionBase[3];
            powers[0] = argument;
            CompositionFunction composition;

            for (int iter = 1; iter < 3; ++iter)
            {
                powers[iter] = new ProductFunction(powers[iter - 1], powers[iter - 1], null);
            }
            composition = new CompositionFunction(positions, powers[2], null);

            return new ProductFunction(new ConstantFunction(2 * coefficientCount, weight, null), composition, null);
        }

        private ObjectiveFunctionBase EfSquared(ObjectiveFunctionBase argument)
        {
            // Square of the log of the argument; the same LogarithmFunction node serves as both
            // factors.
            LogarithmFunction logarithm = new LogarithmFunction(argument, null);
            return new ProductFunction(logarithm, logarithm, null);
        }

        /// <summary>
        /// Determines the array sizes.
        /// </summary>
        private void BuildArrays()
        {
            // frequencyCount and coefficientCount come from the first item with groups, so every
            // group is taken to share that layout.
            foreach (ReceiverGroup i in session.Items)
            {
                if (i.Groups.Count > 0)
                {
                    frequencyCount = ((IReadOnlyCollection<double>)i.Groups[0].Channels[0].Coefficients[0].Frequencies).Count;
                    coefficientCount = 0;

                    foreach (ChannelResponse j in i.Groups[0].Channels)
                    {
                        coefficientCount = coefficientCount + j.Coefficients.Count;
                    }
                    break;
                }
            }
            groupCount = 0;
            weightedGroupCount = 0;
            referenceGroupCount = 0;
            // Each item's groups count toward the reference or the weighted total by its design's
            // Kind; every Kind other than Reference counts as weighted. Example: items with 2 and
            // 3 groups, the second Reference, give 5, 2 and 3.
            for (int iter = 0; iter < session.Items.Count; ++iter)
            {
                int count = session.Items[iter].Groups.Count;
                groupCount = groupCount + count;
                if (designs.Designs[iter].Kind == InputKind.Reference)
                {
                    referenceGroupCount = referenceGroupCount + count;
                }
                else
                {
                    weightedGroupCount = weightedGroupCount + count;
                }
            }
        }

        /// <summary>
        /// Builds the weights and target arrays.
        /// </summary>
        private void BuildWeightsAndTarget()
        {
            weights = new double[groupCount];
            targets = new double[groupCount];
            isReference = new bool[groupCount];

            // The average Low level is needed before any weight can be finalized.
            double averageLevel = ComputeAverageTargetLevel();

            int index1 = 0;

            for (int iter = 0; iter < session.Items.Count; ++iter)
            {
                // index2 marks where this item's groups start, so the finalize step can revisit
                // the slots ComputeWeightAndTarget just filled.
                int index2 = index1;
                ReceiverGroup group = session.Items[iter];

                if (designs.Designs[iter].Kind == InputKind.Reference)
                {
                    ComputeReferenceTargets(group, ref index1, iter);
                }
                else
                {
                    for (int jter = 0; jter < group.Groups.Count; ++jter)
                    {
                        ComputeWeightAndTarget(group, jter, ref index1, iter);
                    }

                    // Rewinding is required: FinalizeWeightsAndTarget advances index1 again by the
                    // item's group count, leaving it at the next item's start.
                    index1 = index2;

                    FinalizeWeightsAndTarget(group, ref index1, iter, averageLevel);
                }
            }
        }

        private void ComputeReferenceTargets(ReceiverGroup group, ref int index, int designIndex)
        {
            // Reference groups get only the flag and a target; their weight stays 0.
            for (int i = 0; i < group.Groups.Count; ++i)
            {
                isReference[index] = true;
                targets[index] = designs.Designs[designIndex].Scale;
                index = index + 1;
            }
        }

        private void ComputeWeightAndTarget(ReceiverGroup group, int groupIndex, ref int index, int designIndex)
        {
            ChannelGroupResult result = group.Groups[groupIndex];

            // Each channel's Offset feeds ComputeWeight, which pairs it with the Gains entry of
            // the same index.
            double[] offsets = new double[result.Channels.Count];

            for (int i = 0; i < result.Channels.Count; ++i)
            {
                offsets[i] = result.Channels[i].Offset;
            }

            weights[index] = ComputeWeight(designIndex, offsets);
            targets[index] = designs.Designs[designIndex].Scale;

            isReference[index] = false;
            index = index + 1;
        }

        /// <summary>
        /// Computes the average target level.
        /// </summary>
        private double ComputeAverageTargetLevel()
        {
            // Group-count-weighted mean of Low.Value over the non-Reference designs. Example: Low
            // 60 with one group and 70 with three give (60 + 210) / 4 = 67.5. With no such groups
            // it yields NaN, but then no weight reads it.
            int groups = 0;
            double level = 0d;

            for (int iter = 0; iter < designs.Designs.Count; ++iter)
            {
                if (designs.Designs[iter].Kind != InputKind.Reference)
                {
                    int count = session.Items[iter].Groups.Count;
                    level = level + designs.Designs[iter].Low.Value * (double)count;
                    groups = groups + count;
                }
            }
            return level / groups;
        }

        private void FinalizeWeightsAndTarget(ReceiverGroup group, ref int index, int designIndex, double averageLevel)
        {
            // Centers the item's log weights on their mean, then adds 0.1 · ln 10 · (Low − average
            // Low), the natural log of 10^((Low − average)/10). Example: Low 3 above the average
            // adds about 0.69, close to ln 2.
            double average = AverageWeight(group, index);
            double logTen = Math.Log(10d);

            for (int iter = 0; iter < group.Groups.Count; ++iter)
            {
                weights[index] += -average + 0.1 * logTen * (designs.Designs[designIndex].Low.Value - averageLevel);
                index = index + 1;
            }
        }

        private double AverageWeight(ReceiverGroup group, int index)
        {
            // index is a copy here, so the caller's position is unchanged; an item without groups
            // divides 0 by 0, but the finalize loop then writes nothing.
            double sum = 0d;

            for (int iter = 0; iter < group.Groups.Count; ++iter)
            {
                sum += weights[index];
                ++index;
            }
            return sum / group.Groups.Count;
        }

        private double ComputeWeight(int designIndex, double[] offsets)
        {
            // Natural log of Σ Gains[k] · 10^(−log2(offset k) · Mid / 10) over the channels.
            // Example: one channel with gain 1, offset 2 and Mid 10 gives 10^(−1) = 0.1 and a
            // weight of ln 0.1 ≈ −2.30.
            double res = 0d;

            for (int iter = 0; iter < offsets.Length; ++iter)
            {
                res += designs.Designs[designIndex].Gains[iter] * Math.Pow(10d, -Math.Log(offsets[iter], 2d) * designs.Designs[designIndex].Mid.Value / 10d);
            }

            return Math.Log(res);
        }

        /// <summary>
        /// Builds the per-group and per-frequency terms.
        /// </summary>
        private void BuildIndices()
        {
            // Rows follow the same session order as BuildArrays and BuildWeightsAndTarget, so row
            // i matches weights[i], targets[i] and isReference[i]; terms cover every bin, not only
            // the selected range.
            responseTerms = new ObjectiveFunctionBase[groupCount, frequencyCount];
            transformedTerms = new ObjectiveFunctionBase[groupCount, frequencyCount];

            int index = 0;
            foreach (ReceiverGroup i in session.Items)
            {
                foreach (ChannelGroupResult j in i.Groups)
                {
                    for (int iter = 0; iter < frequencyCount; ++iter)
                    {
                        responseTerms[index, iter] = new FilterResponseObjective(j, iter);
                        transformedTerms[index, iter] = new LogarithmFunction(responseTerms[index, iter], null);
                    }
                    ++index;
                }
            }
        }
    }
}
