/*
 * Keeps two settings in step between the optimisation settings and a host settings object made by
 * the plug-in host: how unspecified regions are handled, and the optimisation accuracy. A change
 * on either side raises PropertyChanged, which the matching handler turns into a push to the host
 * or a pull into the settings. The constructor subscribes to both sides and then pushes both
 * values, so the host starts with the current settings.
 */
using System;
using System.ComponentModel;

internal class OptimizationSettingsBridge
{
    /// <summary>
    /// Pulled accuracy is clamped to the range 0.1 to 1: a host value of 1.5 becomes 1, and 0.05
    /// becomes 0.1.
    /// </summary>
    private const double MinimumOptimizationAccuracy = 0.1;
    private const double MaximumOptimizationAccuracy = 1d;

    private readonly IHostSettings hostSettings;
    private readonly OptimizationSettings optimizationSettings;

    internal OptimizationSettingsBridge(IPluginHost pluginHost, OptimizationSettings optimizationSettings)
    {
        hostSettings = (IHostSettings)pluginHost.CreateObject(typeof(IHostSettings));
        this.optimizationSettings = optimizationSettings;
        hostSettings.PropertyChanged += ProcessHostSettingsChanged;
        this.optimizationSettings.PropertyChanged += ProcessOptimizationSettingsChanged;
        PushAll();
    }

    internal object GetHostSettings()
    {
        return hostSettings;
    }

    /// <summary>
    /// Any host property other than the three named cases throws, so a new host setting needs a
    /// case here.
    /// </summary>
    private void ProcessHostSettingsChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case "TimeAignmentPoint":
                throw new Exception("TimeAlignmentPoint setting modifications not yet supported. This setting is currently hard-coded in DrarovoInputDataAgent.");
            case "ImplicitDontCare":
                PullDontCareMode();
                return;
            case "OptimizationAccuracy":
                PullOptimizationAccuracy();
                return;
        }
        throw new Exception("Unknown property name: " + e.PropertyName);
    }

    /// <summary>
    /// Unlike the host side, unknown settings properties are ignored here.
    /// </summary>
    private void ProcessOptimizationSettingsChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case "UnspecifiedRegionsHandlingMode":
                PushDontCareMode();
                break;
            case "OptimizationAccuracy":
                PushOptimizationAccuracy();
                break;
        }
    }

    /// <summary>
    /// True maps to Implicit and false always maps to Explicit, so the None mode cannot be set from
    /// the host.
    /// </summary>
    private void PullDontCareMode()
    {
        if (hostSettings.ImplicitDontCare)
        {
            optimizationSettings.UnspecifiedRegionsHandlingMode = DontCareMode.Implicit;
            return;
        }
        optimizationSettings.UnspecifiedRegionsHandlingMode = DontCareMode.Explicit;
    }

    private void PullOptimizationAccuracy()
    {
        // The clamped value is written only to the settings; the host keeps the value it was given
        // unless the settings' change notification pushes it back.
        double accuracy = hostSettings.OptimizationAccuracy;
        if (accuracy < MinimumOptimizationAccuracy)
        {
            accuracy = MinimumOptimizationAccuracy;
        }
        if (accuracy > MaximumOptimizationAccuracy)
        {
            accuracy = MaximumOptimizationAccuracy;
        }
        optimizationSettings.OptimizationAccuracy = accuracy;
    }

    private void PushAll()
    {
        PushDontCareMode();
        PushOptimizationAccuracy();
    }

    private void PushDontCareMode()
    {
        // Explicit and None both push false, so the host only tells Implicit apart from the rest.
        hostSettings.ImplicitDontCare = optimizationSettings.UnspecifiedRegionsHandlingMode == DontCareMode.Implicit;
    }

    private void PushOptimizationAccuracy()
    {
        // Pushed unclamped; only values coming from the host are limited to the range.
        hostSettings.OptimizationAccuracy = optimizationSettings.OptimizationAccuracy;
    }
}
