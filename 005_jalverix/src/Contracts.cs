/*
 * Written from their callers (the first commit has no copy): the factory and run contracts of the
 * optimiser. The settings views' presenters and their views are joined in Presenters.cs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

/// <summary>A run as the host holds it: its result (a view or the host's state), start, stop, reset, status and release.</summary>
public interface IOptimizationViewModel
{
	object GetOptimizerState();

	void StartComputation();

	void StopComputation();

	void Reset();

	Computation GetOptimizationResult();

	void ReleaseAgents();
}

public interface IOptimizerFactory
{
	string DisplayName { get; }

	IOptimizationViewModel CreateRun(IOptimizerInputs inputs, ReceiverAreas receiverAreas, IOptimizationOptions options, FilterChannelGroups channelGroups, SimulationModel model, SimulationEngine engine, IRunSettings runSettings, OptimizationSettings settings);
}

public interface IOptimizationFactory
{
	IOptimizationViewModel Create(IOptimalIirFilters optimalIirFilters, OptimizationSettings settings, ReceiverAreas receiverAreas, IOptimizerInputs targetInfosDataObject, FilterChannelGroups filterChannelGroups, SimulationModel simulationModel, SimulationEngine simulationEngine, AvailableIirFilters availableIirFilters);
}

public interface IFactoryBase
{
}

public abstract class FactoryBase
{
}

public interface CanStartStateFactory2
{
	ICanStartState CreateCanStartState(IPlayable receiverDistribution);
}

public interface IReceiversInAreasTracker
{
	IList<ReceiverArea> ReceiversInAreas { get; }

	event Action AreasChanged;
}

public interface DistributionFactory
{
	IReceiversInAreasTracker CreateReceiversInAreasTracker(IFilterSet receiverDistributionDataObject);
}

public interface IMemoryWarningStateFactory
{
	IMemoryWarningState CreateMemoryWarningState(FilterChannelGroups filterChannelGroups, IFilterSet receiverDistributionDataObject);
}

public interface IVenueItemFactory
{
	ChannelGroupDefinition CreateReceiverSet(IEnumerable<ChannelInfo> channels, string name);
}

/// <summary>The settings view of an IIR-selection run: it shows the parts attached to it.</summary>
public interface IOptimizerHost
{
	bool IsStartEnabled { get; set; }

	void Attach(object part);

	object GetState();
}

public interface IOptimizerHostProvider
{
	IOptimizerHost GetHost();
}

/// <summary>Result of ICostEvaluator (no implementation in the part).</summary>
public class ProcessingResult
{
}

/// <summary>How a target's values are spread (TargetInfo).</summary>
public class Distribution
{
}

/// <summary>The settings view of an IIR-selection run: the attached parts, in order.</summary>
internal class OptimizerHost : IOptimizerHost
{
	private readonly List<object> parts = new List<object>();

	public bool IsStartEnabled { get; set; }

	public void Attach(object part) => parts.Add(part);

	public object GetState() => parts.AsReadOnly();
}

[Export(typeof(IOptimizerHostProvider))]
public class OptimizerHostProvider : IOptimizerHostProvider
{
	public IOptimizerHost GetHost() => new OptimizerHost();
}
