/*
 * Declares the contracts of a sound-system optimization layer, plus a string hasher, build
 * constants and a native binding. FnvHasher reduces a string to a 32-bit FNV-1a hash of its UTF-16
 * code units, and BuildInfo holds compile-time constants. Enums supply the option values that
 * settings and filter designs carry. Interfaces describe factories for optimizers, readiness,
 * triggers and measurements, and a chain of stage, writer and solver contracts, many of which
 * return an INormalizer built from shared collections such as speaker arrays, objective settings
 * and filter designs. NelsonInterop and three blittable structs bind exported native functions
 * that are reached only through pointer arguments in unsafe code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BRASATRA.Simulation.SoundSystemOptimization;

/// <summary>
/// The result depends only on the input string, because the class keeps no state and its one member
/// is static.
/// </summary>
internal sealed class FnvHasher
{
    /// <summary>
    /// Null returns 0, and an empty string returns the offset basis 2166136261. Each character is
    /// XORed into the hash before the multiply, which is the FNV-1a order. For "a" (97): 0x811C9DC5
    /// ^ 0x61 = 0x811C9DA4, and times 16777619 mod 2^32 that gives 0xE40C292C.
    /// </summary>
    internal static uint ComputeHash(string text)
    {
        // Starting at default(uint) means a null string hashes to 0 rather than to the offset
        // basis an empty string gets.
        uint hash = default(uint);
        if (text != null)
        {
            hash = 2166136261u;
            for (int i = 0; i < text.Length; i++)
            {
                // The char and the uint promote to uint, so the product wraps modulo 2^32 under
                // the default unchecked context. A build with checked arithmetic would throw
                // OverflowException here. The loop hashes 16-bit code units, so non-ASCII text
                // hashes differently from byte-wise FNV over UTF-8.
                hash = (text[i] ^ hash) * 16777619u;
            }
        }
        return hash;
    }
}

/// <summary>
/// Const strings are copied into every assembly that references them at compile time, so changing a
/// value takes effect only after the consumers are rebuilt. Even the numeric parts are strings and
/// need parsing before arithmetic.
/// </summary>
internal static class BuildInfo
{
    internal const string Version = "1.33.0.209";
    internal const string Label = "";
    internal const string BuildYear = "2021";
    internal const string BuildMonth = "5";
    internal const string BuildDay = "10";
}

namespace BRASATRA.Simulation.SoundSystemOptimization
{
    /// <summary>
    /// Members take the values 0 to 3 in declaration order, so default(FilterNormalizationModes) is
    /// GlobalEqualization, and reordering changes any stored integer value.
    /// </summary>
    public enum FilterNormalizationModes
    {
        GlobalEqualization,
        UnityMaxGain,
        GlobalEqualizationWithRolloff,
        RetainReferenceReceiverResponse
    }

    /// <summary>
    /// Custom sits last, at value 4. The default value is HighLevel.
    /// </summary>
    public enum ObjectiveFunctionWeightPresets
    {
        HighLevel,
        HighSmoothness,
        Balanced,
        StrongAvoidance,
        Custom
    }
}

/// <summary>
/// This enum and the declarations that follow are in the global namespace. Only the two enums above
/// sit inside the namespace that the using directive imports.
/// </summary>
public enum InputKind
{
    Measured,
    Simulated,
    Imported
}

public enum TriggerKind
{
    Manual,
    Automatic,
    Continuous
}

public enum ResponseMode
{
    Linear,
    Logarithmic
}

public interface IFilterChain : IComputeNode
{
    IList<ItemListGroup> Filters { get; }
}

/// <summary>
/// Receivers are exposed by index next to Count rather than as an enumerable collection.
/// </summary>
public interface ISpeakerArray
{
    string Name { get; }
    ColorVector Position { get; }
    ColorVector Orientation { get; }
    int Count { get; }
    IReceiverEntry GetReceiver(int index);
}

public interface ISpeakerArrayFactory
{
    ISpeakerArray CreateArray(IEnumerable<IReceiverEntry> entries, string name);
}

public interface IOptimizerFactory
{
    /// <summary>
    /// Every shared collection, together with the profile, the field solver and the filter chain,
    /// goes into one call that yields a controllable IOptimizationResult.
    /// </summary>
    IOptimizationResult CreateOptimizer(IOptimizationInput input, IObjectiveSettings settings, IFrequencyGroupCollection groups, IFilterDesignCollection designs, ISpeakerArrayCollection arrays, IObjectiveProfile profile, IFieldSolver solver, IFilterChain chain);
}

public interface IOptimizationInput : IComputeNode
{
    IList<IFilterSlot> Filters { get; set; }
}

/// <summary>
/// Start, Pause, Stop and Reset drive the run, and GetStatus hands back an ISpeakerFilterState
/// whose changes arrive through PropertyChanged.
/// </summary>
public interface IOptimizationResult
{
    object GetOutput();
    void Start();
    void Pause();
    void Stop();
    ISpeakerFilterState GetStatus();
    void Reset();
}

public interface IOptimizerSetup
{
    string Label { get; }
    /// <summary>
    /// Takes the same kind of inputs as IOptimizerFactory, but a speaker group model and an
    /// optimization config replace the optimization input and the filter chain.
    /// </summary>
    IOptimizationResult Create(IFilterDesignCollection designs, IFrequencyGroupCollection groups, ISpeakerGroupModel groupModel, ISpeakerArrayCollection arrays, IObjectiveProfile profile, IFieldSolver solver, IOptimizationConfig config, IObjectiveSettings settings);
}

public enum ReceiverLayout
{
    Front,
    Lateral,
    Rear,
    Overhead,
    Subwoofer
}

public interface ISpeakerFilterState
{
    bool IsEnabled { get; }
    double Gain { get; }
    TriggerKind Trigger { get; }
    ReceiverLayout Level { get; }
    event PropertyChangedEventHandler PropertyChanged;
}

public interface ISpeakerChannel
{
    string Title { get; }
    ColorVector Target { get; }
    event PropertyChangedEventHandler Changed;
}

/// <summary>
/// Two separate events carry channel lists, alongside Started and Finished notifications that carry
/// no arguments.
/// </summary>
public interface ISpeakerGroupModel
{
    IList<ISpeakerChannel> Channels { get; }
    int Index { get; set; }
    event Action<IList<ISpeakerChannel>> ChannelsChanged;
    event Action<IList<ISpeakerChannel>> ChannelsReplaced;
    event Action Started;
    event Action Finished;
}

public enum SmoothnessMode
{
    Smooth,
    Detailed
}

public enum RolloffMode
{
    Gradual,
    Steep
}

/// <summary>
/// Range is a Tuple, which cannot be changed in place, so a new range must be assigned through the
/// setter as a whole pair.
/// </summary>
public interface IObjectiveSettings : IComputeNode
{
    double LowFrequency { get; set; }
    double HighFrequency { get; set; }
    SmoothnessMode Smoothness { get; set; }
    ObjectiveFunctionWeightPresets Preset { get; set; }
    FilterNormalizationModes Normalization { get; set; }
    IObjectiveWeights Objective { get; }
    Tuple<double, double> Range { get; set; }
    RolloffMode Rolloff { get; set; }
    double Gain { get; set; }
    void CopyFrom(IObjectiveSettings other);
    void Reset();
}

public interface IReceiverEntry
{
    ISignal Source { get; }
    IList<IReceiverSpec> Receivers { get; }
    ISpeakerId Position { get; }
}

public interface IFilterTransform
{
    IFilterCoefficient Transform { get; set; }
    void Apply(IFilterCoefficient coefficient);
    IFilterCoefficient Invert(IFilterCoefficient coefficient);
}

public interface ISpeakerArrayCollection : IComputeNode
{
    IList<ISpeakerArray> Arrays { get; }
    ISpeakerArray Primary { get; }
}

/// <summary>
/// Lookups use EqualityComparer&lt;ISpeakerId&gt;.Default, so a key matches only under the equality
/// that the id type itself defines. The setter replaces the whole dictionary.
/// </summary>
public interface IOptimizationConfig : IComputeNode
{
    Dictionary<ISpeakerId, IFilterTransform> Configs { get; set; }
}

public interface IFrequencyGroup
{
    IList<IFrequencyBand> Frequencies { get; }
}

public interface IFrequencyGroupCollection : IComputeNode
{
    IList<IFrequencyGroup> Groups { get; }
}

public interface IFilterDesign
{
    string Name { get; }
    InputKind Kind { get; set; }
    double Scale { get; set; }
    DecibelValue Low { get; set; }
    DecibelValue Mid { get; set; }
    DecibelValue High { get; set; }
    ResponseMode Mode { get; set; }
    IList<double> Gains { get; set; }
    event PropertyChangedEventHandler Changed;
    void Validate();
}

public interface IFilterDesignCollection : IComputeNode
{
    IList<IFilterDesign> Designs { get; }
}

/// <summary>
/// The reference argument pairs one speaker id with its signal. The result comes back as an array
/// rather than a list.
/// </summary>
public interface IFieldSolver
{
    ISignal[] Solve(IObjectiveProfile profile, ISpeakerSpec[] speakers, Tuple<ISpeakerId, ISignal> reference);
}

public interface IReceiverSpec
{
    ColorVector Position { get; }
    IGainCurve Spec { get; }
    ColorVector Direction { get; }
}

public interface IDispatcher
{
    void Post(Action action);
}

/// <summary>
/// Offers both a flag that can be polled and an event, so a consumer can check IsDone as well as
/// subscribe.
/// </summary>
public interface ICompletable
{
    bool IsDone { get; }
    event Action Completed;
}

public interface IEventSourceFactory
{
    ICompletable Create(IProgressNotifier notifier);
}

public interface IReadyState
{
    bool IsReady { get; }
    event Action Ready;
}

public interface IReadyStateFactory
{
    IReadyState Create(ISpeakerArrayCollection arrays, IStageModel stageModel);
}

public interface IReadyStateProvider
{
    IReadyState Get();
}

public interface ITriggerSource
{
    TriggerKind Kind { get; }
    event Action Fired;
}

public interface ITriggerFactory
{
    ITriggerSource Create(IComputeNode first, IComputeNode second);
}

/// <summary>
/// Combines a measurement, a completion source, a trigger and a readiness state into one filter
/// state object.
/// </summary>
public interface IFilterStateFactory
{
    ISpeakerFilterState Create(IMeasurement measurement, ICompletable completion, ITriggerSource trigger, IReadyState readyState);
}

public interface IMeasurement
{
    double Value { get; }
    event Action Updated;
}

public interface IMeasurementFactory
{
    IMeasurement Create(IComputeNode node);
}

public interface IStageSource
{
    IList<AreaReceivers> Stages { get; }
    event Action Changed;
}

public interface IStageSourceFactory
{
    IStageSource Create(IStageModel stageModel);
}

/// <summary>
/// C# structs default to sequential layout, and every field here is an int or an IntPtr. The struct
/// is therefore blittable and its address can go straight to native code, but field order and types
/// must match the native declaration exactly.
/// </summary>
internal struct NativeSfHeader
{
    public int Channels;
    public int Frames;
    public int Flags;
    public IntPtr InputData;
    public IntPtr OutputData;
    public IntPtr Handle;
    public IntPtr Context;
    public IntPtr Buffer;
}

/// <summary>
/// The two channel structs are embedded by value, so their fields are laid out inline ahead of
/// Count.
/// </summary>
internal struct NativeSfIoInfo
{
    public NativeSfIoChannel Input;
    public NativeSfIoChannel Output;
    public int Count;
}

internal struct NativeSfIoChannel
{
    public int Channels;
    public int Frames;
    public IntPtr Data;
    public IntPtr Header;
    public IntPtr Handle;
}

/// <summary>
/// Each DllImport resolves the library on first call. A missing DLL raises DllNotFoundException,
/// and a missing export raises EntryPointNotFoundException.
/// </summary>
internal static class NelsonInterop
{
    [System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_MatLabInit")]
    internal static extern int Nelson_MatLabInit();

    /// <summary>
    /// The caller owns the byte buffer and supplies its length alongside it.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Get_Error")]
    internal static extern unsafe int Nelson_Get_Error(byte* buffer, int length);

    [System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_MatLabClose")]
    internal static extern void Nelson_MatLabClose();

    [System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Initial_Check")]
    internal static extern int Nelson_Initial_Check();

    [System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Setup_Speaker")]
    internal static extern int Nelson_Setup_Speaker(double value);

    /// <summary>
    /// Pointer arguments must reference unmanaged memory, or managed arrays pinned with fixed for
    /// the whole call, because the native side accesses them directly.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Get_Frequencies")]
    internal static extern unsafe int Nelson_Get_Frequencies(int count, int* indices, double* frequencies);

    /// <summary>
    /// Takes scalar parameters plus one pointer to an array of doubles, and returns only an int
    /// status.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Optimizer")]
    internal static extern unsafe int Nelson_Optimizer(double lowFrequency, double highFrequency, int count, int mode, double* weights, double gain, double range, double smoothness, double rolloff, double tolerance);

    /// <summary>
    /// The four double pointers must each stay valid and pinned until the call returns.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Greens")]
    internal static extern unsafe int Nelson_Greens(double frequency, double speed, double* source, double* receiver, int count, double density, double damping, double* realPart, double* imaginaryPart);

    /// <summary>
    /// Paths are passed as raw byte pointers, so the caller has to convert and pin the managed
    /// strings, because no string marshalling applies.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Write_Files")]
    internal static extern unsafe int Nelson_Write_Files(byte* inputPath, byte* outputPath);

    /// <summary>
    /// Takes two int pointers, so the caller passes the addresses of locals or pinned fields.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Get_Nchannels")]
    internal static extern unsafe int Nelson_Get_Nchannels(int* inputChannels, int* outputChannels);

    [System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_SF_Response")]
    internal static extern unsafe int Nelson_SF_Response(NativeSfHeader* header);

    /// <summary>
    /// Passes the address of a NativeSfIoInfo, which works only because the struct and its nested
    /// channels are blittable.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Nelson_Dll.dll", EntryPoint = "Nelson_Get_SFIO")]
    internal unsafe static extern int Nelson_Get_SFIO(NativeSfIoInfo* info);
}

public interface ISimulationStarter
{
    INormalizer Start(IOptimizationContext context, ISpeakerArrayCollection arrays, IFilterChain chain, IOptimizationInput input);
}

public interface IProgressNotifier
{
    bool IsActive { get; }
    event Action Progress;
}

internal interface IStartable
{
    void Run();
}

/// <summary>
/// The three calculations differ by input: Full takes a band and arrays, Simple takes arrays but no
/// band, and Range takes a spectrum and no arrays.
/// </summary>
internal interface IFieldCalculator
{
    INormalizer CalculateFull(BandDataObject band, ReceiverResponseSet responses, ISpeakerArrayCollection arrays, IObjectiveSettings settings, NormalizedResponseData data);
    INormalizer CalculateSimple(ReceiverResponseSet responses, ISpeakerArrayCollection arrays, IObjectiveSettings settings, NormalizedResponseData data);
    INormalizer CalculateRange(SpectrumDataObject spectrum, ReceiverResponseSet responses, IObjectiveSettings settings, NormalizedResponseData data);
}

internal interface IStepRunner
{
    NormalizedResponseData Step { get; }
    void Execute();
}

/// <summary>
/// Merges the compute-node and progress contracts with count bounds and a replaceable list of
/// stages.
/// </summary>
public interface IStageModel : IComputeNode, IProgressNotifier
{
    int MinCount { get; }
    int MaxCount { get; }
    IList<AreaReceivers> Stages { get; set; }
}

internal interface IStateProvider
{
    AreaSource State { get; }
    void Refresh();
}

internal interface IInputProvider
{
    BandDataObject Input { get; }
    void Reset();
}

/// <summary>
/// Begin, Advance and End bracket a stepping sequence, and Input and Output expose the current
/// response set and spectrum.
/// </summary>
internal interface IStepController
{
    ReceiverResponseSet Input { get; }
    SpectrumDataObject Output { get; }

    void Begin();
    void Advance();
    void End();
}

internal interface ISolverFactory
{
    INormalizer Solve(NormalizedResponseData data, ISpeakerArrayCollection arrays, IOptimizationConfig config);
}

public interface ISolverRunner
{
    INormalizer Run(IOptimizationSession session, IFilterDesignCollection designs, IObjectiveSettings settings, IOptimizationContext context);
}

internal interface IResultBuilder
{
    INormalizer Build(OptimizationInput input, ReceiverResponseSet responses);
}

public interface IProcessor
{
    INormalizer Process(IStageModel stageModel, ISpeakerArrayCollection arrays, IObjectiveProfile profile, IFieldSolver solver, IOptimizationSession session);
}

internal interface IPipelineStage
{
    INormalizer Execute(ResultSource source, IFilterDesignCollection designs, ReceiverResponseSet responses, ISpeakerArrayCollection arrays, IObjectiveSettings settings, NormalizedResponseData data);
}

internal interface IOutputWriter
{
    INormalizer Write(ReceiverResponseSet responses, ISpeakerArrayCollection arrays, IObjectiveSettings settings, NormalizedResponseData data);
}

public interface IFilterPipeline
{
    INormalizer Apply(IFrequencyGroupCollection groups, IFilterDesignCollection designs, ISpeakerArrayCollection arrays, IObjectiveSettings settings, IStageModel stageModel);
}

internal interface IWorker
{
    INormalizer Work(BandDataObject band, ReceiverResponseSet responses, ISpeakerArrayCollection arrays, IObjectiveSettings settings, NormalizedResponseData data);
}

internal interface IStageExecutor
{
    INormalizer Execute(ModelDataObject model, ISpeakerArrayCollection arrays, IObjectiveProfile profile, IFieldSolver solver, BandDataObject band);
}

/// <summary>
/// Results and Constraints are get-only List properties, so callers change their contents instead
/// of replacing them. The iteration limits and the stride are plain settable integers.
/// </summary>
public interface IOptimizationContext : IComputeNode
{
    FrequencyAxis Config { get; set; }
    List<FilterModel> Results { get; }
    int MaxIterations { get; set; }
    int Stride { get; set; }
    int Iterations { get; set; }
    List<TargetHolder> Constraints { get; }
}

public interface IContextFactory
{
    IOptimizationContext Create();
}

public interface IStageModelFactory
{
    IStageModel Create();
}

/// <summary>
/// Open and Close bracket use of the session's settable item list.
/// </summary>
public interface IOptimizationSession : IComputeNode
{
    IList<ReceiverGroup> Items { get; set; }

    void Open();

    void Close();
}

public interface ISessionFactory
{
    IOptimizationSession Open();
}

/// <summary>
/// Combines a replaceable index list and entry list with progress notification. Length is exposed
/// separately from both lists.
/// </summary>
internal interface IStageBuffer : IComputeNode, IProgressNotifier
{
    List<int> Indices { get; set; }
    int Length { get; }
    IList<FilterChannel> Entries { get; set; }
}

public interface IStageBuilder
{
    IRunController Build(IFilterDesignCollection designs);
}

public interface IFilterBuilder
{
    IDisposableResult Build(IObjectiveSettings settings);
}

public interface IStageFactory
{
    IReportBuilder Create(IFilterDesignCollection designs, IStageSource source);
}

public interface IFilterDesignFactory
{
    IFilterDesignHandle Create(IFilterDesign design);
}

/// <summary>
/// Inherits IDisposable so a using block can release the handle, and Value returns object, which
/// callers must cast.
/// </summary>
internal interface IDisposableHandle : IDisposable
{
    object Value();
}

internal interface IHandleFactory
{
    IDisposableHandle Create(IFilterDesign design);
}

/// <summary>
/// Public counterpart of IDisposableHandle, with the same Value and Dispose shape.
/// </summary>
public interface IDisposableProvider : IDisposable
{
    object Value();
}

public interface IDisposableFactory
{
    IDisposableProvider Create(IFilterDesignCollection designs, IStageSource source);
}

/// <summary>
/// Get hands out an object and Return takes no argument, so the implementation itself must track
/// what was handed out.
/// </summary>
internal interface IPoolable
{
    object Get();
    void Return();
}

/// <summary>
/// Begin, Current and End form a bracketed run, and Current returns an untyped object.
/// </summary>
public interface IRunController
{
    void Begin();
    object Current();
    void End();
}

public interface IDisposableResult : IDisposable
{
    object Result();
}

/// <summary>
/// Same three-step shape as IRunController, but internal and named Initialize and Finish.
/// </summary>
internal interface ILifecycle
{
    void Initialize();
    object Current();
    void Finish();
}

/// <summary>
/// Report returns the built object as an untyped value, and Flush is a separate step.
/// </summary>
public interface IReportBuilder
{
    object Report();
    void Flush();
}
