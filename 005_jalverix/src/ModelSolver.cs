/*
 * Turns simulated per-area curves and optimizer settings into one composite objective per
 * frequency inside the selected band, and writes them into the scene. UpdateSink first checks that
 * the counts agree and locates the band. It then counts curves, derives per-curve delays and
 * weights, wraps every curve and frequency in function objects, and assembles each frequency's
 * objective from weighted terms. Curves are flattened area by area and entry by entry, and that
 * one index order ties delays, weights, isAcausal and both function grids together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATRA.ObjectModel;
using BRASATRA.ObjectModel.Data_Processing_Abstraction;
using BRASATRA.ObjectModel.Data_Processing_Logic;

internal class ModelSolver : SinkBase
{
    private readonly ItemHolder dependencies = new ItemHolder();
    private IRenderJob setup;
    private IOptimizerInputs inputs;
    private OptimizationSettings settings;
    private IScene scene;
    /// <summary>
    /// Indexed as [flat curve index, frequency index].
    /// </summary>
    private ObjectiveFunction[,] curveFunctions;
    private ObjectiveFunction[,] conjugatedFunctions;
    private int variableCount;
    private int curveCount;
    private int causalCount;
    private int acausalCount;
    private int frequencyCount;
    private double[] delays;
    private double[] weights;
    private bool[] isAcausal;
    /// <summary>
    /// average, sumOfSquares, conjugate and the six term fields below are rebuilt for each
    /// frequency and read by SumTerms. Objectives must therefore be built one frequency at a time.
    /// </summary>
    private ProductFunction average;
    private SumOfSquaresFunction sumOfSquares;
    private LogarithmFunction conjugate;
    private ObjectiveFunction deviationTerm;
    private ObjectiveFunction spreadTerm;
    private ObjectiveFunction acausalTerm;
    private ObjectiveFunction normTerm;
    private ObjectiveFunction powerTerm;
    private ObjectiveFunction stabilityTerm;
    /// <summary>
    /// When true, no stability term is added; SolverFactory always passes true.
    /// </summary>
    private bool bypassOptimization;

    public ModelSolver(IRenderJob loudspeakerSetup, IOptimizerInputs soundSource, OptimizationSettings objectiveParameters, IScene output, bool bypassOptimization = false) : base (output)
    {
        Initialize(loudspeakerSetup, soundSource, objectiveParameters, output, bypassOptimization);
        base.SubscribeForAllInputsInputChanged();
    }

    private ModelSolver(FilterDesignData upperBands) : base(upperBands)
    {
    }

    internal ItemHolder Dependencies
    {
        get { return dependencies; }
    }

    /// <summary>
    /// Uses the private constructor, whose base receives the FilterDesignData, and then registers
    /// the inputs through Initialize.
    /// </summary>
    public static ModelSolver Create(ResultSink loudspeakerSetup, IOptimizerInputs soundSource, OptimizationSettings objectiveParameters, FilterDesignData output, bool bypassOptimization = false)
    {
        ModelSolver optimizationHoleBase = new ModelSolver(output);

        optimizationHoleBase.Initialize(loudspeakerSetup, soundSource, objectiveParameters, output, bypassOptimization);

        return optimizationHoleBase;
    }

    protected override void Terminate()
    {
    }

    /// <summary>
    /// Either failed check calls scene.CancelUpdate and returns before BeginUpdate, so nothing in the scene is
    /// written. After BeginUpdate the order matters: CountCurves sizes the arrays used by ComputeDelays
    /// and BuildFunctions, and BuildObjectives reads Depth, Height and the conjugated functions.
    /// </summary>
    protected override void UpdateSink(IList<IDataObject> notificationSources)
    {
        if (!HasConsistentShapes())
        {
            scene.CancelUpdate();
            return;
        }
        if(!TryGetFrequencyRange(out ListenerState frequencyVector, out int loIdx, out int hiIdx))
        {
            scene.CancelUpdate();
            return;
        }
        scene.BeginUpdate();
        scene.Listener = frequencyVector;
        scene.Depth = loIdx;
        scene.Height = hiIdx;
        CountCurves();
        scene.Width = variableCount;
        ComputeDelays();
        BuildFunctions();
        BuildObjectives();
        scene.EndUpdate();
    }

    /// <summary>
    /// The inputs are added to the item CurrentItem holds before CurrentItem is switched to the
    /// scene, so these lines must keep their order.
    /// </summary>
    private void Initialize(IRenderJob loudspeakerSetup, IOptimizerInputs soundSource, OptimizationSettings objectiveParameters, IScene output, bool bypassOptimization)
    {
        setup = loudspeakerSetup;
        inputs = soundSource;
        settings = objectiveParameters;
        scene = output;
        base.BindInputTo(setup);
        base.BindInputTo(inputs);
        base.BindInputTo(settings);
        dependencies.Items.Add(setup);
        dependencies.Items.Add(inputs);
        dependencies.Items.Add(settings);
        dependencies.CurrentItem = scene;
        this.bypassOptimization = bypassOptimization;
    }

    /// <summary>
    /// Requires one TargetInfos entry per area, the same ChannelGroupWeights count in every entry, and that many Channels
    /// in every curve. Later steps index TargetInfos by area position, and DistanceLog pairs ChannelGroupWeights[k] with
    /// channel k.
    /// </summary>
    private bool HasConsistentShapes()
    {
        if (inputs.TargetInfos.Count != setup.Elements.Count)
        {
            return false;
        }
        int nCoeff = inputs.TargetInfos[0].ChannelGroupWeights.Count;
        if (inputs.TargetInfos.Any(x => x.ChannelGroupWeights.Count != nCoeff))
        {
            return false;
        }
        foreach (AreaResult vv in setup.Elements)
        {
            foreach (ChannelResult r in vv.Entries)
            {
                if(r.Channels.Count != nCoeff)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Uses the frequencies of the first area with entries and returns an inclusive index range,
    /// taking the smaller and larger OptimizationFrequencyRange item as bounds. With frequencies 100, 200, 400, 800 and
    /// OptimizationFrequencyRange (300, 150), loIdx is 1; the second loop stops at 400 &gt; 300, so hiIdx is 1. Bounds
    /// (250, 300) give loIdx 2 and hiIdx 1, so the method returns false.
    /// </summary>
    private bool TryGetFrequencyRange(out ListenerState frequencyVector, out int loIdx, out int hiIdx)
    {
        loIdx = 0;
        hiIdx = 0;
        frequencyVector = setup.Elements.Where(vv => vv.Entries.Count > 0).Select(v => v.Entries[0].Channels[0].Responses[0].Frequencies).FirstOrDefault();
        if(frequencyVector == null)
        {
            return false;
        }
        int i = 0;
        while(frequencyVector[i] < Math.Min(settings.OptimizationFrequencyRange.Item1, settings.OptimizationFrequencyRange.Item2) && i < frequencyVector.Count - 1)
        {
            ++i;
        }
        loIdx = i;
        while (frequencyVector[i] <= Math.Max(settings.OptimizationFrequencyRange.Item1, settings.OptimizationFrequencyRange.Item2) && i < frequencyVector.Count - 1)
        {
            ++i;
        }
        // The loop may stop on the first frequency above the bound or on the last index while
        // still inside the band; this test tells the two cases apart.
        if(frequencyVector[i] <= Math.Max(settings.OptimizationFrequencyRange.Item1, settings.OptimizationFrequencyRange.Item2))
        {
            hiIdx = i;
        }
        else
        {
            hiIdx = i - 1;
        }
        return loIdx <= hiIdx;
    }

    /// <summary>
    /// Surfaces[n] and Sources[n] both belong to frequency index Depth + n.
    /// </summary>
    private void BuildObjectives()
    {
        scene.Surfaces.Clear();
        scene.Sources.Clear();
        for (int i = scene.Depth; i <= scene.Height; ++i)
        {
            TargetHolder diffVector = new TargetHolder();
            scene.Surfaces.Add(diffVector);
            scene.Sources.Add(BuildObjective(i, diffVector));
        }
    }

    private SoundSource BuildObjective(int fIdx, TargetHolder cVector)
    {
        CheckWeights();
        BuildTerms(fIdx, cVector);
        return SumTerms();
    }

    /// <summary>
    /// A negative weight throws before any term of the current frequency is built; zero is allowed
    /// and disables the matching term.
    /// </summary>
    private void CheckWeights()
    {
        if (new[] { settings.ObjectiveFunctionWeights.PowerEfficiency, settings.ObjectiveFunctionWeights.SoundLevelDistribution, settings.ObjectiveFunctionWeights.NonAudienceAreaAvoidance, settings.ObjectiveFunctionWeights.Headroom, settings.ObjectiveFunctionWeights.FilterSmoothness }.Any(x => x < 0))
        {
            throw new Exception("Objective function weight factors must not be negative.");
        }
    }

    private void BuildTerms(int fIdx, TargetHolder cVector)
    {
        BuildBase(fIdx);
        BuildWeightedTerms(fIdx, cVector);
    }

    /// <summary>
    /// average is rebuilt only when causal curves exist; otherwise it is not read, because every
    /// term that uses it also needs causalCount &gt; 0. Every ConstantFunction constant has dimension 2 *
    /// variableCount, matching the SumOfSquaresFunction.
    /// </summary>
    private void BuildBase(int fIdx)
    {
        if (causalCount > 0)
        {
            List<ObjectiveFunction> sourceExprs = new List<ObjectiveFunction>();
            for (int j = 0; j < curveCount; ++j)
            {
                if (!isAcausal[j])
                {
                    sourceExprs.Add(conjugatedFunctions[j, fIdx]);
                }
            }
            average = new ProductFunction(new SumFunction(sourceExprs), new ConstantFunction(2 * variableCount, 1d / causalCount));
        }
        sumOfSquares = new SumOfSquaresFunction(variableCount * 2);
        conjugate = new LogarithmFunction(sumOfSquares);
    }

    /// <summary>
    /// The first four weights are divided by MaxWeight: with PowerEfficiency 2 and SoundLevelDistribution 4, the deviation
    /// factor is 0.5 and the spread factor is 1. FilterSmoothness is passed unscaled. If only FilterSmoothness is positive,
    /// MaxWeight is 0, but no division by it runs.
    /// </summary>
    private void BuildWeightedTerms(int fIdx, TargetHolder cVector)
    {
        double max = MaxWeight();
        deviationTerm = settings.ObjectiveFunctionWeights.PowerEfficiency > 0 && causalCount > 0 ? CreateDeviationTerm(conjugate, average, settings.ObjectiveFunctionWeights.PowerEfficiency / max) : null;
        spreadTerm = settings.ObjectiveFunctionWeights.SoundLevelDistribution > 0 && causalCount > 0 ? CreateSpreadTerm(average, fIdx, settings.ObjectiveFunctionWeights.SoundLevelDistribution / max) : null;
        acausalTerm = settings.ObjectiveFunctionWeights.NonAudienceAreaAvoidance > 0 && acausalCount > 0 ? CreateAcausalTerm(conjugate, fIdx, settings.ObjectiveFunctionWeights.NonAudienceAreaAvoidance / max) : null;
        normTerm = settings.ObjectiveFunctionWeights.Headroom > 0 ? CreateNormTerm(sumOfSquares, settings.ObjectiveFunctionWeights.Headroom / max) : null;
        powerTerm = settings.ObjectiveFunctionWeights.FilterSmoothness > 0 ? CreatePowerTerm(sumOfSquares, cVector, settings.ObjectiveFunctionWeights.FilterSmoothness) : null;
        stabilityTerm = !bypassOptimization ? CreateStabilityTerm(sumOfSquares) : null;
    }

    /// <summary>
    /// With every weight 0 and bypassOptimization set, SumFunction receives an empty list.
    /// </summary>
    private ObjectiveFunction SumTerms()
    {
        List<ObjectiveFunction> terms = new List<ObjectiveFunction>();
        if (deviationTerm != null)
        {
            terms.Add(deviationTerm);
        }
        if (spreadTerm != null)
        {
            terms.Add(spreadTerm);
        }
        if (acausalTerm != null)
        {
            terms.Add(acausalTerm);
        }
        if (normTerm != null)
        {
            terms.Add(normTerm);
        }
        if (powerTerm != null)
        {
            terms.Add(powerTerm);
        }
        if (stabilityTerm != null)
        {
            terms.Add(stabilityTerm);
        }
        return new SumFunction(terms);
    }

    private double MaxWeight()
    {
        double max = settings.ObjectiveFunctionWeights.PowerEfficiency;
        if (max < settings.ObjectiveFunctionWeights.SoundLevelDistribution)
        {
            max = settings.ObjectiveFunctionWeights.SoundLevelDistribution;
        }
        if (max < settings.ObjectiveFunctionWeights.NonAudienceAreaAvoidance)
        {
            max = settings.ObjectiveFunctionWeights.NonAudienceAreaAvoidance;
        }
        if (max < settings.ObjectiveFunctionWeights.Headroom)
        {
            max = settings.ObjectiveFunctionWeights.Headroom;
        }
        return max;
    }

    private ObjectiveFunction CreateDeviationTerm(ObjectiveFunction xconj, ObjectiveFunction filterExpr, double factor)
    {
        DifferenceFunction conjMulAbsx = new DifferenceFunction(xconj, filterExpr);
        return new ProductFunction(new ConstantFunction(2 * variableCount, factor), conjMulAbsx);
    }

    /// <summary>
    /// xconj receives the causal combination average, not the conjugate. Each causal curve's term
    /// uses delays[j] and weights[j]. The sum is paired with 1 / total causal weight inside a SquareRootFunction;
    /// for weights 1 and 3, that constant is 0.25.
    /// </summary>
    private ObjectiveFunction CreateSpreadTerm(ObjectiveFunction xconj, int ifs, double factor)
    {
        List<ObjectiveFunction> mmAbs2 = new List<ObjectiveFunction>();
        double absOfBW = 0;
        for (int j = 0; j < curveCount; ++j)
        {
            if (!isAcausal[j])
            {
                DifferenceFunction conjMulAbsx = new DifferenceFunction(conjugatedFunctions[j, ifs], xconj);
                ConstantFunction absOfTauDirOfMm = new ConstantFunction(2 * variableCount, delays[j]);
                DifferenceFunction mulAbsOfTauDir = new DifferenceFunction(conjMulAbsx, absOfTauDirOfMm);
                ProductFunction squaredMulAbsOfTauDir = new ProductFunction(mulAbsOfTauDir, mulAbsOfTauDir);
                ConstantFunction absOfBM = new ConstantFunction(2 * variableCount, weights[j]);
                absOfBW += weights[j];
                ProductFunction mmAbs2expr = new ProductFunction(absOfBM, squaredMulAbsOfTauDir);
                mmAbs2.Add(mmAbs2expr);
            }
        }
        SumFunction sumOfMmAbs2 = new SumFunction(mmAbs2);
        SquareRootFunction sumSquareMag = new SquareRootFunction(new ProductFunction(new ConstantFunction(2 * variableCount, 1d / absOfBW), sumOfMmAbs2));
        return new ProductFunction(new ConstantFunction(2 * variableCount, factor), sumSquareMag);
    }

    /// <summary>
    /// Mirrors BuildBase for acausal curves: their conjugated functions go into a SumFunction paired with
    /// 1 / acausalCount, then into a DifferenceFunction with the conjugate.
    /// </summary>
    private ObjectiveFunction CreateAcausalTerm(ObjectiveFunction xconj, int ifs, double factor)
    {
        List<ObjectiveFunction> acausalMms = new List<ObjectiveFunction>();
        for (int j = 0; j < curveCount; ++j)
        {
            if (isAcausal[j])
            {
                acausalMms.Add(conjugatedFunctions[j, ifs]);
            }
        }
        SumFunction sumOfMms = new SumFunction(acausalMms);
        ProductFunction massAmp = new ProductFunction(sumOfMms, new ConstantFunction(2 * variableCount, 1d / acausalCount));
        DifferenceFunction conjMassMulAmp = new DifferenceFunction(massAmp, xconj);

        return new ProductFunction(new ConstantFunction(2 * variableCount, factor), conjMassMulAmp);
    }

    private ObjectiveFunction CreateNormTerm(ObjectiveFunction xconj, double factor)
    {
        CompositionFunction correls = new CompositionFunction(new PNormFunction(variableCount, 20), xconj);
        LogarithmFunction absCorrels = new LogarithmFunction(correls);
        return new ProductFunction(new ConstantFunction(2 * variableCount, factor), absCorrels);
    }

    /// <summary>
    /// Slot 0 holds the sum of squares, and each later slot pairs the previous slot with itself.
    /// The TargetHolder passed in is the same object BuildObjectives adds to scene.Surfaces.
    /// </summary>
    private ObjectiveFunction CreatePowerTerm(ObjectiveFunction xconj, TargetHolder cVector, double factor)
    {
        SpeakerPowerFunction diffMatrix = new SpeakerPowerFunction(variableCount, cVector, 3);

        ObjectiveFunction[] powerMultipliers = new ObjectiveFunction[3];
        powerMultipliers[0] = xconj;
        for (int i = 1; i < 3; ++i)
        {
            powerMultipliers[i] = new ProductFunction(powerMultipliers[i - 1], powerMultipliers[i - 1]);
        }

        CompositionFunction cVectorMatMulPower = new CompositionFunction(diffMatrix, powerMultipliers[2]);
        return new ProductFunction(new ConstantFunction(2 * variableCount, factor), cVectorMatMulPower);
    }

    private ObjectiveFunction CreateStabilityTerm(ObjectiveFunction xconj)
    {
        LogarithmFunction abs2X = new LogarithmFunction(xconj);
        return new ProductFunction(abs2X, abs2X);
    }

    /// <summary>
    /// Sizes come from the first curve of the first non-empty area, which exists because
    /// TryGetFrequencyRange has already succeeded. Channel groups with 2 and 3 levels give
    /// variableCount 5. Areas of 3 and 2 entries, the second of kind Avoid, give curveCount 5,
    /// causalCount 3 and acausalCount 2.
    /// </summary>
    private void CountCurves()
    {
        foreach (AreaResult area in setup.Elements)
        {
            if (area.Entries.Count > 0)
            {
                frequencyCount = area.Entries[0].Channels[0].Responses[0].Frequencies.Count;
                variableCount = 0;
                foreach(ChannelGroupResult seg in area.Entries[0].Channels)
                {
                    variableCount += seg.Responses.Count;
                }
                break;
            }
        }
        curveCount = 0;
        causalCount = 0;
        acausalCount = 0;
        for (int areaIdx = 0; areaIdx < setup.Elements.Count; ++areaIdx)
        {
            int areaCurveCount = setup.Elements[areaIdx].Entries.Count;
            curveCount += areaCurveCount;
            if (inputs.TargetInfos[areaIdx].AreaType == AreaKind.Avoid)
            {
                acausalCount += areaCurveCount;
            }
            else
            {
                causalCount += areaCurveCount;
            }
        }
    }

    /// <summary>
    /// For causal areas, raw delays are stored first; dstIdx is then rewound to areaStart so
    /// NormalizeDelays rewrites the same slots rather than the next area's.
    /// </summary>
    private void ComputeDelays()
    {
        delays = new double[curveCount];
        weights = new double[curveCount];
        isAcausal = new bool[curveCount];

        double avMagnitude = AverageMagnitude();
        int dstIdx = 0;

        for (int i = 0; i < setup.Elements.Count; ++i)
        { 
            int areaStart = dstIdx;
            AreaResult area = setup.Elements[i];
            if (inputs.TargetInfos[i].AreaType == AreaKind.Avoid)
            {
                MarkAcausal(area, ref dstIdx, i);
                continue;
            }
            for (int j = 0; j < area.Entries.Count; ++j)
            {
                ComputeDelay(area, j, ref dstIdx, i);
            }
            dstIdx = areaStart;
            NormalizeDelays(area, ref dstIdx, i, avMagnitude);
        }
    }

    private void MarkAcausal(AreaResult areaToCopy, ref int dstIdx, int areaIdx)
    {
        for (int j = 0; j < areaToCopy.Entries.Count; ++j)
        {
            isAcausal[dstIdx] = true;
            weights[dstIdx] = inputs.TargetInfos[areaIdx].Weight;
            ++dstIdx;
        }
    }

    private void ComputeDelay(AreaResult area, int curvIdx, ref int dstIdx, int areaIdx)
    {
        ChannelResult curve = area.Entries[curvIdx];
        double[] corrLines = new double[curve.Channels.Count];
        for (int k = 0; k < curve.Channels.Count; ++k)
        {
            corrLines[k] = curve.Channels[k].Level;
        }
        delays[dstIdx] = DistanceLog(areaIdx, corrLines);
        weights[dstIdx] = inputs.TargetInfos[areaIdx].Weight;
        isAcausal[dstIdx] = false;
        ++dstIdx;
    }

    /// <summary>
    /// Weights RelativeTargetLevel by curve count: 3 curves at 2 and 1 curve at 5 give (6 + 5) / 4 = 2.75. With no
    /// causal area the result is NaN, and then NormalizeDelays never runs.
    /// </summary>
    private double AverageMagnitude()
    {
        int count = 0;
        double sumOfMagnitudes = 0;
        for (int i = 0; i < inputs.TargetInfos.Count; ++i)
        {
            if (inputs.TargetInfos[i].AreaType != AreaKind.Avoid)
            {
                int curveCount = setup.Elements[i].Entries.Count;
                sumOfMagnitudes += inputs.TargetInfos[i].RelativeTargetLevel.Decibels * curveCount;
                count += curveCount;
            }
        }
        return sumOfMagnitudes / count;
    }

    /// <summary>
    /// The area's mean raw delay is taken once before the loop. The added term 0.1 * ln 10 *
    /// difference equals ln(10^(difference / 10)), so a difference of 10 leaves the area's delays
    /// averaging ln 10, about 2.303.
    /// </summary>
    private void NormalizeDelays(AreaResult area, ref int dstIdx, int areaIdx, double avMagnitude)
    {
        double currentAvDelay = AverageDelay(area, dstIdx);
        double log10 = Math.Log(10);
        for (int j = 0; j < area.Entries.Count; ++j)
        {
            delays[dstIdx] += -currentAvDelay + 0.1 * log10 * (inputs.TargetInfos[areaIdx].RelativeTargetLevel.Decibels - avMagnitude);
            ++dstIdx;
        }
    }

    /// <summary>
    /// An area without entries yields NaN, but the NormalizeDelays loop then does not run.
    /// </summary>
    private double AverageDelay(AreaResult area, int srcIdx)
    {
        double av = 0;
        for (int j = 0; j < area.Entries.Count; ++j)
        {
            av += delays[srcIdx];
            ++srcIdx;
        }
        return av / area.Entries.Count;
    }

    /// <summary>
    /// With one group, ChannelGroupWeights 1, corrLine 4 and LevelDecreaseFromFrontToBack.Decibels 10: log2 4 = 2, so the term is 10^-2 = 0.01
    /// and the result is ln 0.01, about -4.605.
    /// </summary>
    private double DistanceLog(int areaIdx, double[] corrLine)
    {
        double sqDist = 0;
        for (int k = 0; k < corrLine.Length; ++k)
        {
            sqDist += inputs.TargetInfos[areaIdx].ChannelGroupWeights[k] * Math.Pow(10, -Math.Log(corrLine[k], 2) * inputs.TargetInfos[areaIdx].LevelDecreaseFromFrontToBack.Decibels / 10);
        }
        return Math.Log(sqDist);
    }

    /// <summary>
    /// Row j of both grids matches delays[j], weights[j] and isAcausal[j].
    /// </summary>
    private void BuildFunctions()
    {
        curveFunctions = new ObjectiveFunction[curveCount, frequencyCount];
        conjugatedFunctions = new ObjectiveFunction[curveCount, frequencyCount];
        int count = 0;
        foreach (AreaResult area in setup.Elements)
        {
            foreach (ChannelResult curve in area.Entries)
            {
                for (int fs = 0; fs < frequencyCount; ++fs)
                {
                    curveFunctions[count, fs] = new GroupedComplexFunction(curve, fs);
                    conjugatedFunctions[count, fs] = new LogarithmFunction(curveFunctions[count, fs]);
                }
                ++count;
            }
        }
    }

}
