/*
 * An MEF-exported factory with the same Create signature as ObjectiveOptimizationViewModelFactory,
 * but it builds an OptimizationController instead. It stores seventeen services and takes no
 * session factory. Three of those services, a coefficient source, a material resolver and an
 * acoustic lookup, are absent from the other factory. Create passes the stored services and the
 * caller's eight inputs to OptimizationController in one fixed order.
 */
using System.ComponentModel.Composition;

/// <summary>
/// Exported under its own class type. Both factories implement IOptimizationFactory, but neither is
/// exported under that interface, so importers pick one by its concrete type.
/// </summary>
[Export]
public class ObjectiveOptimizationFactory : IFactoryBase, IOptimizationFactory
{
    private readonly OptimizationStatusFactory optimizationStatusFactory;
    private readonly IFilterBankProvider filterBankProvider;
    private readonly OptimizationStateFactory optimizationStateFactory;
    private readonly NeverWarnFactory neverWarnFactory;
    private readonly ProgressStateFactory progressStateFactory;
    private readonly IRenderJobProvider renderJobProvider;
    private readonly CanStartStateFactory2 canStartStateFactory;
    private readonly IOcclusionModel occlusionModel;
    private readonly IReflectionModel reflectionModel;
    private readonly IRoomSimulator roomSimulator;
    private readonly ISceneProvider sceneProvider;
    private readonly IFilterDesigner filterDesigner;
    private readonly IOptimizerHostProvider optimizerHostProvider;
    /// <summary>
    /// These three services exist only in this factory and are forwarded to OptimizationController
    /// right after optimizerHostProvider.
    /// </summary>
    private readonly ICoefficientSource coefficientSource;
    private readonly IMaterialResolver materialResolver;
    private readonly IAcousticLookup acousticLookup;
    private readonly DistributionFactory distributionFactory;

    #region Constructors
    /// <summary>
    /// Only stores references; no argument is checked here, so a null is passed on to
    /// OptimizationController as it is.
    /// </summary>
    [ImportingConstructor]
    public ObjectiveOptimizationFactory(OptimizationStatusFactory optimizationStatusFactory,
                                        IFilterBankProvider filterBankProvider,
                                        OptimizationStateFactory optimizationStateFactory,
                                        NeverWarnFactory neverWarnFactory,
                                        ProgressStateFactory progressStateFactory,
                                        IRenderJobProvider renderJobProvider,
                                        CanStartStateFactory2 canStartStateFactory,
                                        IOcclusionModel occlusionModel,
                                        IReflectionModel reflectionModel,
                                        IRoomSimulator roomSimulator,
                                        ISceneProvider sceneProvider,
                                        IFilterDesigner filterDesigner,
                                        IOptimizerHostProvider optimizerHostProvider,
                                        ICoefficientSource coefficientSource,
                                        IMaterialResolver materialResolver,
                                        IAcousticLookup acousticLookup,
                                        DistributionFactory distributionFactory)
    {
        #region Initialize
        this.acousticLookup = acousticLookup;
        this.distributionFactory = distributionFactory;
        this.materialResolver = materialResolver;
        this.coefficientSource = coefficientSource;
        this.optimizerHostProvider = optimizerHostProvider;
        this.filterDesigner = filterDesigner;
        this.sceneProvider = sceneProvider;
        this.roomSimulator = roomSimulator;
        this.reflectionModel = reflectionModel;
        this.occlusionModel = occlusionModel;
        this.canStartStateFactory = canStartStateFactory;
        this.renderJobProvider = renderJobProvider;
        this.progressStateFactory = progressStateFactory;
        this.neverWarnFactory = neverWarnFactory;
        this.optimizationStateFactory = optimizationStateFactory;
        this.filterBankProvider = filterBankProvider;
        this.optimizationStatusFactory = optimizationStatusFactory;
        #endregion
    }
    #endregion

    #region IOptimizationFactory Members
    /// <summary>
    /// Each call builds a new OptimizationController from the same stored services; only the eight
    /// inputs differ between calls. The result is returned through the IOptimizationViewModel
    /// interface.
    /// </summary>
    public IOptimizationViewModel Create(IOptimalIirFilters optimalIirFilters, OptimizationSettings settings, ReceiverAreas receiverAreas, IOptimizerInputs targetInfosDataObject, FilterChannelGroups filterChannelGroups, SimulationModel simulationModel, SimulationEngine simulationEngine, AvailableIirFilters availableIirFilters)
    {
        // The order follows OptimizationViewModel's constructor up to optimizerHostProvider; after
        // that, the three extra services take sessionFactory's place, and distributionFactory
        // stays last.
        return new OptimizationController(optimizationStatusFactory, optimalIirFilters, filterBankProvider, optimizationStateFactory, neverWarnFactory, progressStateFactory, renderJobProvider, canStartStateFactory, settings, receiverAreas, targetInfosDataObject, occlusionModel, filterChannelGroups, simulationModel, simulationEngine, reflectionModel, roomSimulator, sceneProvider, availableIirFilters, filterDesigner, optimizerHostProvider, coefficientSource, materialResolver, acousticLookup, distributionFactory);
    }
    #endregion
}
