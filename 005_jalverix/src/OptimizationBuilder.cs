/// <summary>
/// Wires the optimisation's data into a host plug-in component. The constructor creates one plug-in
/// host and builds a settings bridge and a venue item tracker on it. It then asks that host for the
/// component and hands it the bridged settings object and the tracked data object. GetHostComponent
/// returns that component as a plain object.
/// </summary>
internal class OptimizationBuilder
{
    private readonly VenueItemCollection venueItems;
    private readonly IOptimizerInputs optimizerInputs;
    private readonly OptimizationSettings optimizationSettings;
    private readonly OptimizationSettingsBridge settingsBridge;
    private readonly VenueItemTracker venueItemTracker;
    private readonly IHostComponent hostComponent;

    public OptimizationBuilder(VenueItemCollection venueItems, IOptimizerInputs optimizerInputs, OptimizationSettings optimizationSettings)
    {
        this.venueItems = venueItems;
        this.optimizerInputs = optimizerInputs;
        this.optimizationSettings = optimizationSettings;
        IPluginHost pluginHost = new PluginHost();
        settingsBridge = new OptimizationSettingsBridge(pluginHost, this.optimizationSettings);
        venueItemTracker = new VenueItemTracker(pluginHost, this.venueItems, this.optimizerInputs, this.optimizationSettings);
        hostComponent = (IHostComponent)pluginHost.CreateObject(typeof(IHostComponent));
        hostComponent.SetSettings(settingsBridge.GetHostSettings());
        hostComponent.SetDataObject(venueItemTracker.GetHostObject());
    }

    public object GetHostComponent()
    {
        return hostComponent;
    }
}
