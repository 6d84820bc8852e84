/*
 * Mirrors the optimiser's data sources into a host data object as host areas, one binder per area.
 * The constructor subscribes to the venue item collection and the optimizer inputs, then builds
 * the areas once. A rebuild clears the host areas, detaches and drops the old binders, and makes a
 * fresh binder for each data source that has venue items or is included without them. A snapshot
 * of the per-area venue item counts lets count changes that cannot alter the included areas skip
 * the rebuild.
 */
using System.Collections.Generic;
using System.ComponentModel;

internal class VenueItemTracker
{
    private readonly IPluginHost pluginHost;
    private readonly IHostDataObject hostDataObject;
    private readonly VenueItemCollection venueItems;
    private readonly IOptimizerInputs optimizerInputs;
    private readonly OptimizationSettings optimizationSettings;
    private readonly List<AreaSettingsBinder> areaBinders = new List<AreaSettingsBinder>();
    /// <summary>
    /// Counts per area at the last rebuild; HasRelevantChange compares the current counts with it.
    /// </summary>
    private List<int> lastIndices = new List<int>();

    internal VenueItemTracker(IPluginHost pluginHost, VenueItemCollection venueItems, IOptimizerInputs optimizerInputs, OptimizationSettings optimizationSettings)
    {
        this.pluginHost = pluginHost;
        hostDataObject = (IHostDataObject)this.pluginHost.CreateObject(typeof(IHostDataObject));
        this.venueItems = venueItems;
        this.optimizerInputs = optimizerInputs;
        this.optimizationSettings = optimizationSettings;
        this.venueItems.PropertyChanged += ProcessVenueItemsChanged;
        this.optimizerInputs.PropertyChanged += ProcessOptimizerInputsChanged;
        RebuildAreas();
    }

    internal object GetHostObject()
    {
        return hostDataObject;
    }

    private void ProcessVenueItemsChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "NumberOfVenueItemsInArea" && HasRelevantChange())
        {
            RebuildAreas();
        }
    }

    private void ProcessOptimizerInputsChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "TargetInfosDataObject")
        {
            RebuildAreas();
        }
    }

    private void RebuildAreas()
    {
        lastIndices = new List<int>(venueItems.Indices);
        hostDataObject.ClearAreas();
        DetachAreaBinders();
        // Walks the data sources from last to first, so host areas are added in reverse index
        // order, and an index with no matching venue count is skipped. For example, with counts
        // [2, 0] and mode None, source 0 is added, and source 1 is added only if it is an Avoid
        // area.
        for (int index = optimizerInputs.TargetInfos.Count - 1; index >= 0; index--)
        {
            if (venueItems.Indices.Count > index)
            {
                if (venueItems.Indices[index] > 0 || IsIncludedWithoutVenueItems(index))
                {
                    AreaSettingsBinder binder = new AreaSettingsBinder(pluginHost, optimizerInputs.TargetInfos[index]);
                    areaBinders.Add(binder);
                    hostDataObject.AddArea(binder.GetHostArea());
                }
            }
        }
    }

    private void DetachAreaBinders()
    {
        foreach (AreaSettingsBinder binder in areaBinders)
        {
            binder.Detach();
        }
        areaBinders.Clear();
    }

    /// <summary>
    /// True when the number of areas changed, or a count changed for an area whose inclusion
    /// depends on counts; areas included regardless are ignored. For example, counts [0, 3]
    /// changing to [0, 5] for a Target area at index 1 are relevant, even though that area was
    /// already included.
    /// </summary>
    private bool HasRelevantChange()
    {
        if (lastIndices.Count != venueItems.Indices.Count)
        {
            return true;
        }
        for (int index = 0; index < lastIndices.Count; index++)
        {
            if (lastIndices[index] != venueItems.Indices[index] && !IsIncludedWithoutVenueItems(index))
            {
                return true;
            }
        }
        return false;
    }

    private bool IsIncludedWithoutVenueItems(int index)
    {
        // && binds tighter than ||, so this reads: Implicit mode with a DontCare area, or None
        // mode with an Avoid area. In Explicit mode, no area is included without venue items.
        return optimizationSettings.UnspecifiedRegionsHandlingMode == DontCareMode.Implicit && optimizerInputs.TargetInfos[index].AreaType == AreaKind.DontCare
            || optimizationSettings.UnspecifiedRegionsHandlingMode == DontCareMode.None && optimizerInputs.TargetInfos[index].AreaType == AreaKind.Avoid;
    }
}
