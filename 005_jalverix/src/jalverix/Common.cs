/*
 * Tracks receiver stages for a dispatcher-driven GUI, builds normalizers that turn receiver
 * responses into normalized responses, and chooses one item per filter slot to minimize a summed
 * cost. FilterNormalizationController asks an IFieldCalculator for the normalizer that matches
 * settings.Normalization and rebuilds it on mode changes until Run, which prepares the step inputs
 * and runs the CoherenceMapSink before updating the normalizer. The normalizers read
 * ReceiverResponseSet.ReceiverResponses and write NormalizedResponseData.NormalizedResponses.
 * AnnealingOptimizer writes item indices into input.Filters and scores them through the
 * IFilterCost results held by an IOptimizationContext such as OptimizationInput.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using BRASATRA.Core;
using BRASATRA.FunctionBuilder;
using BRASATRA.LoadSave;
using BRASATRA.ObjectModel;
using BRASATRA.ObjectModel.Interfaces;
using BRASATRA.Simulation.SoundSystemOptimization;
using BRASATRA.Simulation.SoundSystemOptimization.GUI.Interfaces;
using BRASATRA.Simulation.SoundSystemOptimization.Tn.GUI.Interfaces;
using BRASATRA.SignalProc;
using Complex = System.Numerics.Complex;

namespace jalverix
{
    #region Private classes
    /// <summary>
    /// Keeps a copy of the model's Stages reference and tells subscribers about it through the
    /// dispatcher, once at construction and again on each "ReceiversInAreas" change.
    /// </summary>
    public class AreaReceiverTracker : IStageSource
    {
        private readonly IStageModel dataObject;
        private readonly IDispatcher guiFrameWork;
        private System.Collections.Generic.IList<AreaReceivers> stages;
        private System.Action changed;

        public AreaReceiverTracker
        (   IStageModel dataObject
        ,   IDispatcher guiFrameWork   )
        {   s4ut.Guard.NotNull(dataObject, "dataObject");
            s4ut.Guard.NotNull(guiFrameWork, "guiFrameWork");
            this.dataObject = dataObject;
            this.guiFrameWork = guiFrameWork;

            // Subscribing comes before the first Refresh, so Stages is filled as soon as
            // construction ends and no later change is missed.
            this.dataObject.PropertyChanged += OnDataObjectPropertyChanged;
            Refresh();
        }

        public System.Collections.Generic.IList<AreaReceivers> Stages
        {   get
            {   return stages; }
        }

        /// <summary>
        /// Add and remove are lock-free: each reads the delegate, builds a new combined or reduced
        /// one, and writes it back only if the field still holds the value it read; if another
        /// thread changed the field in between, it retries with the newer value.
        /// </summary>
        public event System.Action Changed
        {   add
            {   System.Action current, previous;
                current = changed;
                do
                {   previous = current;
                    System.Action combined = (System.Action)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref changed, combined, previous);
                }
                while ((object) current != previous);
            }
            remove
            {   System.Action current, previous;
                current = changed;
                do
                {   previous = current;
                    System.Action reduced = (System.Action)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref changed, reduced, previous);
                }
                while ((object) current != previous);
            }
        }

        /// <summary>
        /// Only an exact, case-sensitive match on "ReceiversInAreas" triggers a refresh; every
        /// other property change is ignored.
        /// </summary>
        private void OnDataObjectPropertyChanged
        (   object sender
        ,   System.ComponentModel.PropertyChangedEventArgs args   )
        {   if (args.PropertyName == "ReceiversInAreas")
            {   Refresh(); }
        }

        /// <summary>
        /// stages is updated on the thread that raised the change, but Changed fires later on the
        /// dispatcher, so handlers read whatever stages holds at that point, which may come from an
        /// even later refresh.
        /// </summary>
        private void Refresh()
        {   stages = dataObject.Stages;
            guiFrameWork.Post(RaiseChanged);
        }

        private void RaiseChanged()
        {   s4co.EventRaiser.Raise(changed);
        }
    }

    /// <summary>
    /// Exported for composition; each Create returns a new tracker that shares this factory's
    /// dispatcher.
    /// </summary>
    [Export]
    public class AreaReceiverTrackerFactory : IStageSourceFactory
    {
        private readonly IDispatcher dispatcher;

        public AreaReceiverTrackerFactory(IDispatcher dispatcher)
            : base()
        {   this.dispatcher = dispatcher; }

        public IStageSource Create(IStageModel stageModel)
        {   return new AreaReceiverTracker(stageModel, dispatcher); }
    }

    /// <summary>
    /// Holds a mutable list of compute nodes and a selection; the setter does not check that the
    /// selected node is in Receivers.
    /// </summary>
    internal class ReceiverCollection
    {
        private readonly System.Collections.Generic.List<s4ob.IComputeNode> receivers = new System.Collections.Generic.List<s4ob.IComputeNode>();
        private s4ob.IComputeNode selectedReceiver;

        public System.Collections.Generic.ICollection<s4ob.IComputeNode> Receivers
        {   get
            {   return receivers; }
        }

        public s4ob.IComputeNode SelectedReceiver
        {   get
            {   return selectedReceiver; }
            set
            {   selectedReceiver = value; }
        }
    }
    #endregion

    #region AlternatingProjection core classes
    /// <summary>
    /// Maps each calculation entry point to a normalizer type: CalculateFull to BandLimitingSink,
    /// CalculateSimple to MaxGainNormalizer and CalculateRange to GlobalEqualizationNormalizer.
    /// Every call builds a new instance.
    /// </summary>
    internal class FilterNormalizerFactory : IFieldCalculator
    {
        public s4ob.INormalizer CalculateFull
        (   BandDataObject band
        ,   ReceiverResponseSet responses
        ,   ISpeakerArrayCollection arrays
        ,   IObjectiveSettings settings
        ,   NormalizedResponseData output   )
        {   return new BandLimitingSink
            (   band
            ,   responses
            ,   arrays
            ,   settings
            ,   output    ); }

        public s4ob.INormalizer CalculateSimple
        (   ReceiverResponseSet responses
        ,   ISpeakerArrayCollection arrays
        ,   IObjectiveSettings settings
        ,   NormalizedResponseData output   )
        {   return new MaxGainNormalizer(responses, arrays, settings, output); }

        public s4ob.INormalizer CalculateRange
        (   SpectrumDataObject spectrum
        ,   ReceiverResponseSet responses
        ,   IObjectiveSettings settings
        ,   NormalizedResponseData output   )
        {   return new GlobalEqualizationNormalizer(spectrum, responses, settings, output); }
    }

    /// <summary>
    /// Owns the current normalizer. Before Run it swaps the normalizer whenever
    /// FilterNormalizationMode changes. Run freezes the choice and drives a single pass in a fixed
    /// order.
    /// </summary>
    internal class FilterNormalizationController : IStartable
    {
        private readonly IObjectiveSettings settings;
        private readonly ISpeakerArrayCollection speakerArrays;
        private readonly IFieldCalculator fieldCalculator;
        private readonly IStepController stepController;
        private readonly IInputProvider inputProvider;
        private readonly IStepRunner stepRunner;
        private s4ob.INormalizer normalizer;
        private bool running;
        public FilterNormalizationController
        (   IObjectiveSettings settings
        ,   ISpeakerArrayCollection speakerArrays

        ,   IFieldCalculator fieldCalculator
        ,   IStepController stepController
        ,   IInputProvider inputProvider
        ,   IStepRunner stepRunner   )
        {   this.settings = settings;
            this.speakerArrays = speakerArrays;

            this.fieldCalculator = fieldCalculator;
            this.stepController = stepController;
            this.inputProvider = inputProvider;
            this.stepRunner = stepRunner;

            // The handler is attached before the first Rebuild, so the normalizer always matches
            // the mode at construction time.
            this.settings.PropertyChanged += OnSettingsPropertyChanged;
            Rebuild();
        }

        public void Run()
        {   running = true;
            // Setting running and unsubscribing both stop later mode changes from rebuilding the
            // normalizer while the pass uses it.
            settings.PropertyChanged -= OnSettingsPropertyChanged;

            // stepController, inputProvider and stepRunner supply the objects the normalizer was
            // built from; they are prepared in this order so that normalizer.Update reads a Step
            // that stepRunner.Execute has just filled.
            stepController.Begin();
            inputProvider.Reset();
            stepRunner.Execute();
            normalizer.Update();
        }

        internal s4ob.INormalizer GetCurrentNormalizer()
        {   return normalizer; }

        private void OnSettingsPropertyChanged
        (   object sender
        ,   System.ComponentModel.PropertyChangedEventArgs args )
        {   if (   !running
                   && args.PropertyName == "FilterNormalizationMode"   )
            {   Rebuild(); }
        }

        /// <summary>
        /// The old normalizer is updated and waited on before a new one replaces it. If
        /// settings.Normalization matches no case in CreateNormalizer, the previous normalizer
        /// stays in place.
        /// </summary>
        private void Rebuild()
        {   StopCurrentNormalizer();
            CreateNormalizer();
        }

        private void StopCurrentNormalizer()
        {   if (normalizer != null)
            {   normalizer.Update();
                WaitForCompletion();
            }
        }

        /// <summary>
        /// Yields with Sleep(0) in a busy loop on the calling thread until the optimizer reports
        /// Idle; a normalizer that is not an OptimizerBase returns at once.
        /// </summary>
        private void WaitForCompletion()
        {   s4ob.OptimizerBase optimizer = normalizer as s4ob.OptimizerBase;
            if (optimizer != null)
            {   while (optimizer.State != s4ob.OptimizerBase.RunState.Idle)
                {   System.Threading.Thread.Sleep(0);
                } 
            }
        }

        /// <summary>
        /// Both global-equalization modes build the same normalizer type, because
        /// GlobalEqualizationNormalizer reads settings.Normalization itself on each update to
        /// decide whether to apply rolloff. Every case writes into stepRunner.Step.
        /// </summary>
        private void CreateNormalizer()
        {   switch (settings.Normalization)
            {   case FilterNormalizationModes.RetainReferenceReceiverResponse:
                {   this.normalizer = this.fieldCalculator.CalculateFull
                    (   inputProvider.Input
                    ,   stepController.Input
                    ,   this.speakerArrays
                    ,   settings
                    ,   stepRunner.Step   );
                    break;
                }
                case FilterNormalizationModes.GlobalEqualization:
                case FilterNormalizationModes.GlobalEqualizationWithRolloff:
                {   this.normalizer = this.fieldCalculator.CalculateRange
                    (   stepController.Output
                    ,   stepController.Input
                    ,   settings
                    ,   stepRunner.Step   );
                    break;
                }
                case FilterNormalizationModes.UnityMaxGain:
                {   this.normalizer = this.fieldCalculator.CalculateSimple
                    (   stepController.Input
                    ,   speakerArrays
                    ,   settings
                    ,   stepRunner.Step   );
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Creates one NormalizedResponseData and a CoherenceMapSink bound to it. Step returns that
    /// same instance for the object's whole life, so a normalizer built on Step shares the data the
    /// runner fills in Execute.
    /// </summary>
    internal class NormalizationContext : IStepRunner
    {
        private readonly NormalizedResponseData step;
        private readonly CoherenceMapSink runner;
        public NormalizationContext
        (   ISpeakerArrayCollection arrays
        ,   IOptimizationConfig config   )
        {   step = new NormalizedResponseData();
            runner = new CoherenceMapSink(step, arrays, config);
        }

        public NormalizedResponseData Step
        {   get
            {   return step; }
        }

        public void Execute()
        {   runner.Update(); }

        public CoherenceMapSink GetRunner()
        {   return runner; }
    }

    /// <summary>
    /// Chooses filter items in two stages: a seeded random search gives a starting cost, then
    /// repeated per-slot exhaustive passes refine it. The step, scale and scaleStep fields only
    /// shape the progress values reported to input.
    /// </summary>
    internal class AnnealingOptimizer : s4ob.OptimizerBase
    {
        private IOptimizationContext context;
        private ISpeakerArrayCollection speakerArrays;
        private IFilterChain filterChain;
        private IOptimizationInput input;
        private System.Random random;
        /// <summary>Step counter</summary>
        private int step;
        /// <summary>Maximum number of steps</summary>
        private int maxSteps;
        /// <summary>Value to which to decay</summary>
        private float decayTarget;
        /// <summary>Current scale factor for random perturbation of filter 
        /// coefficients</summary>
        private float scale;
        /// <summary>Scale factor for perturbating filter</summary>
        private float scaleStep;

        /// <summary>
        /// This constructor attaches the sources and then calls Initialize; Create attaches the
        /// same sources but does not call Initialize.
        /// </summary>
        public AnnealingOptimizer(IOptimizationContext context, ISpeakerArrayCollection speakerArrays, IFilterChain filterChain, IOptimizationInput input)
            : base(input)
        {   this.Attach(context, speakerArrays, filterChain, input);
            Initialize();
        }

        private AnnealingOptimizer(IOptimizationInput input)
            : base(input)
        {   }

        public static AnnealingOptimizer Create
        (   OptimizationInput context
        ,   ISpeakerArrayCollection speakerArrays
        ,   IFilterChain filterChain
        ,   IOptimizationInput input   )
        {   AnnealingOptimizer optimizer = new AnnealingOptimizer(input);
            optimizer.Attach(context, speakerArrays, filterChain, input);
            return optimizer;
        }

        /// <summary>
        /// One update zeros all weights, runs RandomSearch for a baseline, then runs up to 10
        /// ExhaustiveSearch rounds and stops at the first round that does not strictly lower the
        /// cost. For example, baseline 5.0, round 1 gives 4.2 and round 2 gives 4.2, so the loop
        /// stops after two rounds.
        /// </summary>
        protected override void UpdateSink(System.Collections.Generic.IList<s4ob.IComputeNode> nodes)
        {   input.BeginUpdate();
            input.SetProgress(0.01f);

            this.SeedRandom();    //Seed random number generator
            this.InitializeWeights();    //Initialize W
            // With these arguments scaleStep = 0.8 * (0.95 - 0.1) / 4 = 0.17, so reported progress
            // starts in the band 0.1 to 0.27.
            this.InitializePerturbation(0.1f, 0.95f, 4);  //Initialize random filter perturbation

            double bestCost = InitialCost();
            for (int round = 0, rounds = 10; round < rounds; ++round)
            {   this.AdvancePerturbation();
                double cost = RefineCost();
                // A cancelled round returns double.MaxValue, which is never below bestCost, so
                // cancellation also ends the loop here.
                if (cost >= bestCost)
                {   break; }
                bestCost = cost;
            }

            // On cancellation the update is aborted with no final progress report; otherwise
            // progress goes to 0.999, the thread blocks for 200 ms, and then progress reaches 1.0
            // before EndUpdate.
            if (base.CancellationPending)
            {   input.AbortUpdate();
            }
            else
            {   input.SetProgress(0.999f);

                System.Threading.Tasks.Task.Delay(200).Wait(); //ms

                input.SetProgress(1.0f);
                input.EndUpdate();
            }
        }

        protected override void Terminate()
        {   }

        /// <summary>
        /// Registers the context, the speaker arrays and the filter chain as base sources and keeps
        /// references to all four arguments; input is stored but not registered as a source.
        /// </summary>
        private void Attach
        (   IOptimizationContext context
        ,   ISpeakerArrayCollection speakerArrays
        ,   IFilterChain filterChain
        ,   IOptimizationInput input   )
        {   this.AddSource(context);
            this.AddSource(speakerArrays);
            this.AddSource(filterChain);
            this.context = context;
            this.speakerArrays = speakerArrays;
            this.filterChain = filterChain;
            this.input = input;
        }

        private void InitializePerturbation
        (   float start
        ,   float end
        ,   int steps    )
        {   step = 0;
            decayTarget = end;
            scale = start;
            maxSteps = steps;
            scaleStep = 0.8f * (end - start) / steps;
        }

        /// <summary>
        /// scale grows by 0.17 per round: 0.27, 0.44, 0.61, 0.78. From the fourth round on,
        /// scaleStep becomes half the remaining gap to decayTarget, so the next values are 0.865
        /// and then 0.9075, approaching 0.95 without passing it.
        /// </summary>
        private void AdvancePerturbation()
        {   scale += scaleStep;
            step++;
            if (step >= maxSteps)
            {   scaleStep = 0.5f * (decayTarget - scale);
            }
        }

        /// <summary>
        /// Maps a fraction in 0..1 onto the band from scale to scale + scaleStep; for example, at
        /// scale 0.1 a fraction of 0.5 reports 0.185.
        /// </summary>
        private void ReportProgress(float fraction)
        {   input.SetProgress(scale + fraction * scaleStep);
        }

        #region Initialization

        /// <summary>
        /// Creates one WeightSet per speaker array, with one zero index per array element. The
        /// searches index these sets by filter and slot, so the set counts and index counts must
        /// match the filter chain's groups and item lists. With no arrays, input.Filters is not
        /// assigned.
        /// </summary>
        private void InitializeWeights()
        {   System.Collections.Generic.List<WeightSet> weightSets = new System.Collections.Generic.List<WeightSet>();
            foreach (ISpeakerArray array in speakerArrays.Arrays)
            {   WeightSet weightSet = new WeightSet();
                for (int index = 0; index < array.Count; ++index)
                {   weightSet.Indices.Add(0); }
                weightSets.Add(weightSet);
                // This assigns the same list on every iteration, so after the loop input.Filters
                // holds every set.
                input.Filters = weightSets;
            }
        }
        #endregion

        #region Helper functions
        private double InitialCost()
        {   if (base.CancellationPending)
            {   return double.MaxValue; }
            else
            {   return RandomSearch(); }
        }
        #endregion

        #region Quantization algorithm - choosing filter taps

        /// <summary>
        /// The fixed seed makes every update try the same sequence of random trials.
        /// </summary>
        private void SeedRandom()
        {   random = new System.Random(123); }    //Deterministic RNG

        /// <summary>
        /// For each filter, runs as many trials as the filter has items across all its lists. Each
        /// trial resamples one random slot, plus each slot with a chance of about 1 in listCount,
        /// and keeps the change only if the full cost falls to best * 0.999999999 or lower;
        /// otherwise it restores the snapshot. The method returns the sum of the per-filter best
        /// costs, each of which is a full-cost figure.
        /// </summary>
        private double RandomSearch()
        {   double total = 0;
            int filterCount = filterChain.Filters.Count;
            for (int filterIndex = 0; filterIndex < filterCount; ++filterIndex)
            {   double best = EvaluateCost();
                ItemListGroup group = filterChain.Filters[filterIndex];
                int trialCount = group.ItemLists.Sum(list => list.Items.Count);
                for (int trial = 0; trial < trialCount;  ++trial)
                {   ReportProgress((float) (filterIndex + 1) * (float) (trial + 1)
                       * 1.0f / (filterCount * trialCount)); 

                    // The snapshot lets a rejected trial restore every slot, including the extra
                    // slots resampled below.
                    List<int> previous = input.Filters[filterIndex].Indices.ToList();
                    int listCount = group.ItemLists.Count;
                    // A group with no item lists, or a list with no items, makes the modulo throw
                    // DivideByZeroException.
                    int listIndex = random.Next() % listCount;
                    int itemCount = group.ItemLists[listIndex].Items.Count;
                    input.Filters[filterIndex].Indices[listIndex] = random.Next() % itemCount;
                    for (int slot = 0; slot < listCount; ++slot)
                    {   if (base.CancellationPending)
                        {   return double.MaxValue; }

                        itemCount = group.ItemLists[slot].Items.Count;
                        // With listCount 4, each slot is redrawn when Next() % 4 is 0, about one
                        // time in four, so a trial changes on average one extra slot besides the
                        // forced one.
                        if (random.Next() % listCount == 0)
                        {   input.Filters[filterIndex].Indices[slot] = random.Next() % itemCount; }
                    }
                    double cost = EvaluateCost();
                    if (best * 0.999999999 < cost)
                    {   for (int restore = 0; restore < listCount; ++restore)
                        {   input.Filters[filterIndex].Indices[restore] = previous[restore]; }
                    }
                    else
                    {   best = cost; }
                }
                total += best;
            }
            return total;
        }

        private double RefineCost()
        {   if (base.CancellationPending)
            {   return double.MaxValue; }
            else
            {   return ExhaustiveSearch(); }
        }

        /// <summary>
        /// Coordinate descent: for each filter and each slot in turn, tries every item while the
        /// other slots stay fixed, then writes back the cheapest item. The result of one slot
        /// carries into the search of the next slot.
        /// </summary>
        private double ExhaustiveSearch()
        {   double total = 0;
            int filterCount = filterChain.Filters.Count;
            for (int filterIndex = 0; filterIndex < filterCount; ++filterIndex)
            {   ItemListGroup group = filterChain.Filters[filterIndex];
                double best = Double.MaxValue;
                int listCount = group.ItemLists.Count;
                for (int slot = 0; slot < listCount; ++slot)
                {   ReportProgress((float) (filterIndex + 1) * (float) (slot + 1)
                       * 1.0f / (filterCount * listCount));

                    if (base.CancellationPending)
                    {   return double.MaxValue; }

                    // best is reset for each slot, so a filter contributes the best cost found for
                    // its last slot to the total.
                    best = double.MaxValue;
                    int bestItem = 0;
                    int itemCount = group.ItemLists[slot].Items.Count;
                    for (int item = 0; item < itemCount; ++item)
                    {   input.Filters[filterIndex].Indices[slot] = item;
                        double cost = EvaluateCost();
                        // A later item must beat the current best by more than a relative 1e-9, so
                        // on a tie the lower item index wins. With no items, bestItem stays 0.
                        if (cost * 1.000000001 < best)
                        {   best = cost;
                            bestItem = item;
                        }
                    }
                    input.Filters[filterIndex].Indices[slot] = bestItem;  //Restore optimum value
                }
                total += best;
            }
            return total;
        }

        /// <summary>
        /// Each entry of context.Results is cast to IFilterCost, so an entry that does not
        /// implement it throws InvalidCastException. The entry's position is also the frequency
        /// index passed to GetCoefficients, so every item must have at least Results.Count samples.
        /// </summary>
        private double EvaluateCost()
        {   double total = 0;
            for (int resultIndex = 0; resultIndex < context.Results.Count; ++resultIndex)
            {   total += ((s4fub.IFilterCost) context.Results[resultIndex]).Evaluate(this.GetCoefficients(resultIndex)); }
            return total;
        }
        
        /// <summary>
        /// Flattens the chosen items at one frequency into interleaved real and imaginary parts,
        /// ordered filter by filter and slot by slot; for example, 2 filters with 3 and 2 slots
        /// give 10 doubles: re, im of filter 0 slot 0, then filter 0 slot 1, and so on.
        /// </summary>
        private double[] GetCoefficients(int frequencyIndex)
        {   System.Collections.Generic.List<double> values = new System.Collections.Generic.List<double>();
            for (int filterIndex = 0; filterIndex < input.Filters.Count; ++filterIndex)
            {   WeightSet weightSet = input.Filters[filterIndex];
                for (int slot = 0; slot < weightSet.Indices.Count; ++slot)
                {   int item = weightSet.Indices[slot];
                    Complex value = this.filterChain.Filters[filterIndex].ItemLists[slot].Items[item][frequencyIndex];
                    values.Add(value.Real);
                    values.Add(value.Imaginary);
                }
            }
            return values.ToArray();
        }
        #endregion
    }

    /// <summary>
    /// Exported for composition; each Start builds a new optimizer through the public constructor,
    /// so Initialize runs.
    /// </summary>
    [Export]
    public class OptimizerFactory : ISimulationStarter
    {
        public s4ob.INormalizer Start
        (   IOptimizationContext context
        ,   ISpeakerArrayCollection speakerArrays
        ,   IFilterChain filterChain
        ,   IOptimizationInput input   )
        {   return new AnnealingOptimizer(context, speakerArrays, filterChain, input); }
    }

    /// <summary>
    /// A persistent holder for the receiver responses. The normalizers take the frequency axis from
    /// ReceiverResponses[0], so the list must be non-empty, with all entries on that axis, before
    /// they update.
    /// </summary>
    internal class ReceiverResponseSet : s4ob.DataObjectBase
    {
        private double offset;
        private System.Collections.Generic.List<s4si.IFilterCoefficient> receiverResponses;

        public ReceiverResponseSet()
            : base(BRASATRA.ObjectModel.Interfaces.DataObjectType.Persistent)
        {   ResetData();
        }

        public System.Collections.Generic.List<s4si.IFilterCoefficient> ReceiverResponses
        {   get
            {   return receiverResponses; }
            set
            {   receiverResponses = value; }
        }
    }

    /// <summary>
    /// Divides each receiver response by a shared spectrum, holds values flat outside
    /// settings.Range, can apply a fixed band-limiting rolloff, and finally scales everything so
    /// the largest magnitude is 1. Rolloff runs before peak normalization, so the final peak is
    /// measured after rolloff.
    /// </summary>
    internal class GlobalEqualizationNormalizer : s4ob.OptimizerBase
    {
        private readonly SpectrumDataObject spectrum;
        private readonly ReceiverResponseSet responses;
        private readonly IObjectiveSettings settings;
        private readonly NormalizedResponseData output;

        private int startIndex;
        private int endIndex;  //Staring and ending index for trimming

        public GlobalEqualizationNormalizer
        (   SpectrumDataObject spectrum
        ,   ReceiverResponseSet responses
        ,   IObjectiveSettings settings
        ,   NormalizedResponseData output   ) : base((s4ob.IComputeNode) output)
        {   this.spectrum = spectrum;
            this.responses = responses;
            this.settings = settings;
            this.output = output;

            // The sources are registered before Initialize, so the base class sees all three.
            base.AddSource(this.spectrum);
            base.AddSource(this.responses);
            base.AddSource(this.settings);

            base.Initialize();
        }

        protected override void Terminate()
        {   }

        protected override void UpdateSink(System.Collections.Generic.IList<s4ob.IComputeNode> nodes)
        {   output.BeginUpdate();

            DivideBySpectrum();
            FindTrimRange();
            ExtendBeyondRange();

            if (settings.Normalization == FilterNormalizationModes
                    .GlobalEqualizationWithRolloff)
            {   ApplyRolloff(); }

            NormalizeToPeak();

            output.EndUpdate();
        }

        /// <summary>
        /// startIndex is the first sample at or above Range.Item1, and endIndex is the last sample
        /// at or below Range.Item2. For example, with axis 50, 100, 200, 400, 800 and range (90,
        /// 500), startIndex is 1 and endIndex is 3.
        /// </summary>
        private void FindTrimRange()
        {   startIndex = 0;
            while (responses.ReceiverResponses[0].Frequencies[startIndex] < settings.Range.Item1)
            {   startIndex++; }

            endIndex = this.responses.ReceiverResponses[0].Frequencies.Count - 1;
            while (responses.ReceiverResponses[0].Frequencies[endIndex] > settings.Range.Item2)
            {   endIndex--; }
        }

        /// <summary>
        /// Replaces output.NormalizedResponses with a new list holding each response divided by
        /// spectrum.Spectrum, in the same order.
        /// </summary>
        private void DivideBySpectrum()
        {   System.Collections.Generic.List<s4si.IFilterCoefficient> divided 
                = new System.Collections.Generic.List<s4si.IFilterCoefficient>();
            foreach (s4si.IFilterCoefficient response in responses.ReceiverResponses)
            {   divided.Add(response / spectrum.Spectrum); }
            output.NormalizedResponses = divided;
        }

        /// <summary>
        /// Divides every sample by the global peak magnitude; for example, with peak 4 a sample of
        /// 2+2i becomes 0.5+0.5i.
        /// </summary>
        private void NormalizeToPeak()
        {   double peak = FindPeakMagnitude();
            for (int index = 0; index < output.NormalizedResponses[0].Length; ++index)
            {   foreach (s4si.IFilterCoefficient response in output.NormalizedResponses)
                {   response[index] = response[index] / peak; }
            }
        }

        /// <summary>
        /// Adding the running peak to each column through Concat carries the maximum across
        /// indices. Because the peak starts at 0, the result is never negative. The column count
        /// comes from the first response.
        /// </summary>
        private double FindPeakMagnitude()
        {   double peak = 0;
            for (int index = 0;  index < output.NormalizedResponses[0].Length; ++index)
            {   peak = output.NormalizedResponses
                        .Select(response => response[index].Magnitude)
                        .Concat(new double[] { peak })
                        .Max();
            }
            return peak;
        }

        /// <summary>
        /// Copies the edge values outward: below startIndex each sample takes the value at
        /// startIndex, and above endIndex each takes the value at endIndex; with the example range,
        /// index 0 copies index 1 and index 4 copies index 3.
        /// </summary>
        private void ExtendBeyondRange()
        {   for (int index = 0; index < startIndex; ++index)
            {   foreach (s4si.IFilterCoefficient response in output.NormalizedResponses)
                {   response[index] = response[startIndex]; }
            }
            for (int index = endIndex + 1; index < output.NormalizedResponses[0].Frequencies.Count; ++index)
            {   foreach (s4si.IFilterCoefficient response in output.NormalizedResponses)
                {   response[index] = response[endIndex]; }
            }
        }

        /// <summary>
        /// Multiplies by two factors of the form 1/sqrt(1 + x^n): (f/8000)^8 for the upper side and
        /// (125/f)^4 for the lower side. Each factor is 1/sqrt(2) at its own corner (f = 8000 and f
        /// = 125) and is close to 1 at f = 1000. At f = 0 the second term becomes infinite, so the
        /// gain is 0.
        /// </summary>
        private void ApplyRolloff()
        {   s4si.FrequencyAxis frequencies = output.NormalizedResponses[0].Frequencies;
            for (int index = 0; index < frequencies.Count; ++index)
            {   foreach (s4si.IFilterCoefficient response in output.NormalizedResponses) 
                {   response[index]
                    =   response[index] * (double)System.Math.Sqrt
                        (1.0 / (1.0 + System.Math.Pow(frequencies[index] / 8000.0, 8.0)
                    ));
                    response[index]
                    =   response[index] * (double)System.Math.Sqrt
                        (1.0 / (1.0 + System.Math.Pow(125.0 / frequencies[index], 4.0)
                    ));
                }
            }
        }
    }

    /// <summary>
    /// Samples an index with probability proportional to its weight. NextIndex walks the running
    /// sum of probabilities until it reaches a uniform sample. For example, weights 1 and 3 give
    /// 0.25 and 0.75, so a sample of 0.2 returns 0 and a sample of 0.6 returns 1.
    /// </summary>
    internal class DiscreteDistribution
    {
        private readonly System.Random random;
        private System.Collections.Generic.List<double> probabilities;

        internal DiscreteDistribution
        (   System.Random random
        ,   System.Collections.Generic.IList<double> weights   )
        {   this.random = random;
            SetProbabilities(weights);
        }
        
        /// <summary>
        /// An empty list or any negative weight throws before any probabilities are stored;
        /// otherwise each weight is divided by the total.
        /// </summary>
        private void SetProbabilities(System.Collections.Generic.IList<double> weights)
        {   if (weights.Count < 1)
            {   throw new System.Exception
                (   "There must be at least one entry in the list of "
                    + "probabilities."   );
            }
            double sum = 0;
            foreach (double weight in weights)
            {   if (weight < 0)
                {   throw new System.Exception
                    ("Probabilities must be nonnegative."); }
                sum += weight;
            }

            probabilities = new System.Collections.Generic.List<double>();
            foreach (double weight in weights)
            {   probabilities.Add(weight / sum); }
        }

        internal int NextIndex()
        {   double sample = random.NextDouble();
            double cumulative = probabilities[0];
            int index = 0;
            // The comparison uses >, so a sample exactly equal to a running sum stays at the
            // current index.
            while (sample > cumulative)
            {   index++;
                cumulative += probabilities[index];
            }
            return index;
        }
    }

    /// <summary>
    /// Within the trim range, divides each receiver's response at each frequency by the largest
    /// magnitude any receiver has there, so the strongest receiver reaches magnitude 1; for
    /// example, magnitudes 2 and 0.5 become 1 and 0.25. Outside the range, edge values are copied
    /// outward. arrays is registered as a source but not stored.
    /// </summary>
    internal class MaxGainNormalizer : s4ob.OptimizerBase
    {
        private readonly ReceiverResponseSet responses;
        private readonly NormalizedResponseData output;
        private readonly IObjectiveSettings settings;

        private int startIndex;
        private int endIndex;  //Staring and ending index for trimming

        public MaxGainNormalizer
        (   ReceiverResponseSet responses
        ,   ISpeakerArrayCollection arrays
        ,   IObjectiveSettings settings
        ,   NormalizedResponseData output   ) : base((s4ob.IComputeNode) output)
        {   this.responses = responses;
            this.settings = settings;
            this.output = output;

            base.AddSource(this.responses);
            base.AddSource(arrays);
            base.AddSource(this.settings);

            base.Initialize();
        }

        protected override void Terminate()
        {   }

        protected override void UpdateSink
        (   System.Collections.Generic.IList<s4ob.IComputeNode> nodes   )
        {   output.BeginUpdate();

            CreateOutput();
            FindTrimRange();
            NormalizeToMaxGain();
            ExtendBeyondRange();

            output.EndUpdate();
        }

        /// <summary>
        /// Creates one output coefficient per receiver on the first response's frequency axis, so
        /// every response must have at least that many samples.
        /// </summary>
        private void CreateOutput()
        {   output.NormalizedResponses = new System.Collections.Generic.List<s4si.IFilterCoefficient>();
            for (int index = 0; index < this.responses.ReceiverResponses.Count; ++index)
            {   output.NormalizedResponses.Add(new s4si.IFilterCoefficient(this.responses.ReceiverResponses[0].Frequencies)); }
        }

        private void FindTrimRange()
        {   startIndex = 0;
            while
            (   responses.ReceiverResponses[0].Frequencies[startIndex] < settings.Range.Item1
            )   {   startIndex++; }

            endIndex = this.responses.ReceiverResponses[0].Frequencies.Count - 1;
            while
            (   responses.ReceiverResponses[0].Frequencies[endIndex] > settings.Range.Item2
            )   {   endIndex--; }
        }

        private void NormalizeToMaxGain()
        {   for (int index = startIndex; index <= endIndex; ++index)
            {   double maxMagnitude = 0;
                // The output count equals the response count after CreateOutput, so both lists are
                // indexed by the same receiver number.
                for (int receiver = 0; receiver < output.NormalizedResponses.Count; ++receiver)
                {   double magnitude = responses.ReceiverResponses[receiver][index].Magnitude;
                    if (magnitude > maxMagnitude)
                    {   maxMagnitude = magnitude; }
                }

                for (int receiver = 0; receiver < output.NormalizedResponses.Count; ++receiver)
                {   output.NormalizedResponses[receiver][index]
                    =   responses.ReceiverResponses[receiver][index] / maxMagnitude;
                }
            }
        }

        private void ExtendBeyondRange()
        {   for (int index = 0; index < startIndex; ++index)
            {   foreach (s4si.IFilterCoefficient response in output.NormalizedResponses)
                {   response[index] = response[startIndex]; }
            }

            for (int index = endIndex + 1; index < output.NormalizedResponses[0].Frequencies.Count; ++index)
            {   foreach (s4si.IFilterCoefficient response in output.NormalizedResponses)
                {   response[index] = response[endIndex]; }
            }
        }
    }
    #endregion

    #region Concrete AlternatingProjection classes
    /// <summary>
    /// A transient holder for the normalized responses; whichever normalizer updates last replaces
    /// or fills the list.
    /// </summary>
    internal class NormalizedResponseData : s4ob.DataObjectBase
    {
        private System.Collections.Generic.List<s4si.IFilterCoefficient> normalizedResponses;

        internal NormalizedResponseData()
            : base(BRASATRA.ObjectModel.Interfaces.DataObjectType.Transient)
        {   }

        internal System.Collections.Generic.List<s4si.IFilterCoefficient> NormalizedResponses
        {   get
            {   return normalizedResponses; }
            set
            {   normalizedResponses = value; }
        }
    }

    /// <summary>
    /// A transient context for AnnealingOptimizer. Results and Constraints are created once and
    /// returned by reference, so callers fill them in place. Each Results entry must also implement
    /// IFilterCost, because EvaluateCost casts it.
    /// </summary>
    internal class OptimizationInput : s4ob.DataObjectBase, IOptimizationContext
    {
        private readonly System.Collections.Generic.List<s4fub.FilterModel> results
           = new System.Collections.Generic.List<s4fub.FilterModel>();
        private readonly System.Collections.Generic.List<TargetHolder> constraints
            = new System.Collections.Generic.List<TargetHolder>();
        private s4si.FrequencyAxis config;
        private int iterations;
        private int stride;
        private int maxIterations;

        public OptimizationInput()
            : base(BRASATRA.ObjectModel.Interfaces.DataObjectType.Transient)
        {   }

        public s4si.FrequencyAxis Config
        {   get
            {   return config; }
            set
            {   config = value; }
        }

        public int Iterations
        {   get
            {   return iterations; }
            set
            {   iterations = value; }
        }

        public int Stride
        {   get
            {   return stride; }
            set
            {   stride = value; }
        }

        public int MaxIterations
        {   get
            {   return maxIterations; }
            set
            {   maxIterations = value; }
        }

        public System.Collections.Generic.List<s4fub.FilterModel> Results
        {   get
            {   return results; }
        }

        public System.Collections.Generic.List<TargetHolder> Constraints
        {   get
            {   return constraints; }
        }   
    }
    #endregion
}
