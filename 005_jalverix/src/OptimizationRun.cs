/*
 * Presents one flexible-optimizer run to the user interface by passing each action to a part it
 * was given. GetState returns the combined status unchanged, GetResult reads through the
 * ResultAccessor, Refresh and Reset go to the cache cycle, and Start and Stop go to the processing
 * stage. The constructor takes the accessor's source from the cache cycle once, so results can be
 * read as soon as the object exists. Reset always calls Prepare on the cache cycle before it
 * resets the resettable part.
 */
using System.Linq;
using System.Numerics;
using sssogi;

/// <summary>
/// Optimization run that forwards its actions to a processing stage, a cache cycle and a resettable part.
/// </summary>
internal class OptimizationRun : IOptimizationViewModel
{
	private readonly Computation computation;
	
	private readonly ResultAccessor resultAccessor;
	
	private readonly ICacheCycle cacheCycle;

	private readonly IResettable resettable;
	
	private readonly IProcessingStage processingStage;

	public OptimizationRun(Computation filterChannelGroups, ResultAccessor sideMapping, ICacheCycle sideMappingOptimizer, IResettable optimizationScriptImplementation, IProcessingStage forwardedOptimizationScriptImplementation)
	{
		this.processingStage = forwardedOptimizationScriptImplementation;
		this.computation = filterChannelGroups;
		this.resultAccessor = sideMapping;
		this.resultAccessor.SetContent(sideMappingOptimizer.Take());
		this.cacheCycle = sideMappingOptimizer;
		this.resettable = optimizationScriptImplementation;
	}
	public object GetResult() => this.resultAccessor.GetControl();

	object IOptimizationViewModel.GetOptimizerState() => GetResult();
	void IOptimizationViewModel.StartComputation() => Start();
	void IOptimizationViewModel.StopComputation() => Stop();
	Computation IOptimizationViewModel.GetOptimizationResult() => GetState();
	void IOptimizationViewModel.ReleaseAgents() { } // the run holds no agents

	public void Start()
	{
		this.processingStage.Stop();
	}

	public void Stop()
	{
		this.processingStage.Pause();
	}

	public void Refresh()
	{
		this.cacheCycle.Finish();
	}

	public Computation GetState() => this.computation;
	
	public void Reset()
	{
		this.cacheCycle.Prepare();
		this.resettable.Reset();
	}
}
