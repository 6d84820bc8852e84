/*
 * Declares contracts only, with no behavior of their own, for the optimizer's stages and the
 * objects they exchange. Most stages take some mix of complex spectra, channel groups, settings
 * and normalized spectra and return an Agent. Providers, leases, sessions and cycles hand out
 * scenes, filter banks, render jobs and buffers. Internal contracts can be implemented and used
 * only inside this assembly.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Public, so a designer can be supplied from outside the assembly; it returns an Agent rather than
/// a filter set.
/// </summary>
public interface IFilterDesigner
{
    Agent Design(IScene scene, FilterChannelGroups channelGroups, AvailableIirFilters availableFilters, IOptimalIirFilters optimalFilters);
}

public interface IPlayable
{
    bool IsPlaying
    {
        get;
    }

    /// <summary>
    /// Action carries no arguments, so a handler that needs the finished object must capture it
    /// itself.
    /// </summary>
    event Action Completed;
}

internal interface IResettable
{
    void Reset();
}

/// <summary>
/// The solves take different inputs: weights need frames, magnitudes only spectra, and phases a
/// ResultHolder with no channel groups.
/// </summary>
internal interface IEqualizerSolver
{
    Agent SolveWeights(FrameHolder frames, ComplexSpectraData spectra, FilterChannelGroups channelGroups, OptimizationSettings settings, NormalizedSpectraData normalizedSpectra);
    Agent SolveMagnitudes(ComplexSpectraData spectra, FilterChannelGroups channelGroups, OptimizationSettings settings, NormalizedSpectraData normalizedSpectra);
    Agent SolvePhases(ResultHolder results, ComplexSpectraData spectra, OptimizationSettings settings, NormalizedSpectraData normalizedSpectra);
}

internal interface IPresetProvider
{
    NormalizedSpectraData Preset
    {
        get;
    }

    void Apply();
}

public interface IFilterSet : IDataObject, IPlayable
{
    int OrderCount
    {
        get;
    }

    int BandCount
    {
        get;
    }

    /// <summary>
    /// Replaceable as a whole, while OrderCount and BandCount are read-only and cannot be set
    /// alongside a new list.
    /// </summary>
    IList<ReceiverArea> Filters
    {
        get;
        set;
    }
}

internal interface IWeightProvider
{
    ReceiverAreaSink Weights
    {
        get;
    }

    void Recalculate();
}

internal interface ITargetCurve
{
    FrameHolder Target
    {
        get;
    }

    void Refresh();
}

internal interface IProcessingStage
{
    ComplexSpectraData Input
    {
        get;
    }

    ResultHolder Output
    {
        get;
    }

    void Start();
    void Stop();
    void Pause();
}

internal interface IDelayCalculator
{
    Agent CalculateDelay(NormalizedSpectraData normalizedSpectra, FilterChannelGroups channelGroups, IRunSettings runSettings);
}

public interface IRoomSimulator
{
    Agent Simulate(IRenderJob job, IOptimizerInputs inputs, OptimizationSettings settings, IScene scene);
}

internal interface IGainStage
{
    Agent ApplyGain(FilterDesignData designData, ComplexSpectraData spectra);
}

public interface IReflectionModel
{
    Agent Reflect(IFilterSet filterSet, FilterChannelGroups channelGroups, SimulationModel model, SimulationEngine engine, IRenderJob job);
}

internal interface IRenderPipeline
{
    Agent Render(ResultSink sink, IOptimizerInputs inputs, ComplexSpectraData spectra, FilterChannelGroups channelGroups, OptimizationSettings settings, NormalizedSpectraData normalizedSpectra);
}

internal interface ISpatialMixer
{
    Agent Mix(ComplexSpectraData spectra, FilterChannelGroups channelGroups, OptimizationSettings settings, NormalizedSpectraData normalizedSpectra);
}

public interface IOcclusionModel
{
    Agent Occlude(ReceiverAreas receiverAreas, IOptimizerInputs inputs, FilterChannelGroups channelGroups, OptimizationSettings settings, IFilterSet filterSet);
}

internal interface IAbsorptionModel
{
    Agent Absorb(FrameHolder frames, ComplexSpectraData spectra, FilterChannelGroups channelGroups, OptimizationSettings settings, NormalizedSpectraData normalizedSpectra);
}

internal interface IDiffusionModel
{
    Agent Diffuse(SignalHolder signals, FilterChannelGroups channelGroups, SimulationModel model, SimulationEngine engine, FrameHolder frames);
}

public interface IScene : IDataObject
{
    ListenerState Listener
    {
        get;
        set;
    }

    /// <summary>
    /// Getter only, so callers change sources through the returned list rather than replacing it;
    /// Surfaces works the same way.
    /// </summary>
    List<SoundSource> Sources
    {
        get;
    }

    int Width
    {
        get;
        set;
    }

    int Height
    {
        get;
        set;
    }

    int Depth
    {
        get;
        set;
    }

    List<TargetHolder> Surfaces
    {
        get;
    }
}

public interface ISceneProvider
{
    IScene GetScene();
}

public interface IFilterBankProvider
{
    IFilterSet GetFilterBank();
}

public interface IRenderJob : IDataObject
{
    IList<AreaResult> Elements
    {
        get;
        set;
    }

    void Begin();
    void End();
}

public interface IRenderJobProvider
{
    IRenderJob CreateJob();
}

/// <summary>
/// Has the same IDataObject and IPlayable bases as IFilterSet but is internal, and exposes Indices
/// and Bands as replaceable lists.
/// </summary>
internal interface IAdaptiveFilterBank : IDataObject, IPlayable
{
    List<int> Indices
    {
        get;
        set;
    }

    int Count
    {
        get;
    }

    IList<VenueItem> Bands
    {
        get;
        set;
    }
}

public interface IAcousticLookup
{
    IBufferCycle Lookup(IOptimizerInputs inputs);
}

public interface IMaterialResolver
{
    IBufferLease Resolve(OptimizationSettings settings);
}

public interface ICoefficientSource
{
    IResultSource Fetch(IOptimizerInputs inputs, IReceiversInAreasTracker tracker);
}

public interface ICostEvaluator
{
    ProcessingResult Evaluate(DataSource source);
}

/// <summary>
/// Disposable, so a using block ends the lease even when the work inside throws; Acquire returns
/// object, which callers must cast.
/// </summary>
internal interface ILease : IDisposable
{
    object Acquire();
}

internal interface ILeaseFactory
{
    ILease Lease(DataSource source);
}

public interface ISession : IDisposable
{
    object Open();
}

public interface ISessionFactory
{
    ISession CreateSession(IOptimizerInputs inputs, IReceiversInAreasTracker tracker);
}

internal interface IIterator
{
    object Current();
    void Advance();
}

/// <summary>
/// Has the same members as ICacheCycle, but the two are unrelated types, so neither can be passed
/// where the other is expected. Neither is disposable, so any cleanup in Finish runs only when it
/// is called explicitly.
/// </summary>
public interface IBufferCycle
{
    void Prepare();
    object Take();
    void Finish();
}

public interface IBufferLease : IDisposable
{
    object Get();
}

internal interface ICacheCycle
{
    void Prepare();
    object Take();
    void Finish();
}

/// <summary>
/// Release is a plain method, not Dispose, so a using block will not call it.
/// </summary>
public interface IResultSource
{
    object Result();
    void Release();
}
