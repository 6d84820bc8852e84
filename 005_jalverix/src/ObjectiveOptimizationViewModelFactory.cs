/*
 * An MEF-exported factory that keeps the fifteen services OptimizationViewModel needs and creates
 * a new view model on each Create call. The constructor only stores the services. Create adds the
 * eight per-run inputs and passes everything on in the view model constructor's parameter order.
 * Nothing is validated here, so a null service is caught only by the checks in
 * OptimizationViewModel's constructor during Create.
 */
using System.ComponentModel.Composition;

/// <summary>
/// Exported under its own class type, so importers ask for ObjectiveOptimizationViewModelFactory
/// rather than IOptimizationFactory.
/// </summary>
[Export]
public class ObjectiveOptimizationViewModelFactory : FactoryBase, IOptimizationFactory
{
    /// <summary>
    /// All fields are readonly and set only in the constructor, so every view model this factory
    /// creates receives the same stored services.
    /// </summary>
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
    private readonly ISessionFactory sessionFactory;
    private readonly DistributionFactory distributionFactory;

    #region Constructors
    /// <summary>
    /// Stores the services without checking them; a missing service surfaces only when Create is
    /// called.
    /// </summary>
    [ImportingConstructor]
    public ObjectiveOptimizationViewModelFactory(
                                    OptimizationStatusFactory optimizationStatusFactory,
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
                                    ISessionFactory sessionFactory,
                                    DistributionFactory distributionFactory)
    {
        this.distributionFactory = distributionFactory;
        this.sessionFactory = sessionFactory;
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
    }
    #endregion

    #region IOptimizationFactory Members
    /// <summary>
    /// Returns a new view model on each call. Its constructor runs the whole occlusion, reflection,
    /// simulation and filter-design chain and opens a session, so that work happens inside Create,
    /// and any exception it raises comes out of Create.
    /// </summary>
    public IOptimizationViewModel Create(IOptimalIirFilters optimalIirFilters, OptimizationSettings settings, ReceiverAreas receiverAreas, IOptimizerInputs targetInfosDataObject, FilterChannelGroups filterChannelGroups, SimulationModel simulationModel, SimulationEngine simulationEngine, AvailableIirFilters availableIirFilters)
    {
        // The argument order must match OptimizationViewModel's constructor, which interleaves
        // services and inputs: for example, optimalIirFilters comes second and settings ninth.
        return new OptimizationViewModel(optimizationStatusFactory, optimalIirFilters, filterBankProvider, optimizationStateFactory, neverWarnFactory, progressStateFactory, renderJobProvider, canStartStateFactory, settings, receiverAreas, targetInfosDataObject, occlusionModel, filterChannelGroups, simulationModel, simulationEngine, reflectionModel, roomSimulator, sceneProvider, availableIirFilters, filterDesigner, optimizerHostProvider, sessionFactory, distributionFactory);
    }
    #endregion
}
