/*
 * Binds one data source to one host area in both directions. Pushing copies the area type,
 * relative level, SPL decay and geometry to the host, and pulling copies the first three back when
 * the host raises a change. Level and decay are clamped on both paths. When clamping alters a
 * value, it is also written back to the side it came from, so both sides hold the clamped number.
 * VenueItemTracker calls Detach on every binder before dropping it during a rebuild.
 */
using System;
using System.ComponentModel;

internal class AreaSettingsBinder
{
    /// <summary>
    /// Relative level is limited to -30 to 30 and decay to 0 to 10, on both push and pull.
    /// </summary>
    private const double MinimumRelativeLevel = -30d;
    private const double MaximumRelativeLevel = 30d;
    private const double MinimumSplDecay = 0d;
    private const double MaximumSplDecay = 10d;

    private readonly IHostArea hostArea;
    private readonly DataSource dataSource;

    public AreaSettingsBinder(IPluginHost pluginHost, DataSource dataSource)
    {
        hostArea = (IHostArea)pluginHost.CreateObject(typeof(IHostArea));
        hostArea.PropertyChanged += ProcessHostAreaChanged;
        this.dataSource = dataSource;
        this.dataSource.PropertyChanged += ProcessDataSourceChanged;
        PushAll();
    }

    public object GetHostArea()
    {
        return hostArea;
    }

    /// <summary>
    /// Without this, a dropped binder would keep reacting to events from both the host area and the
    /// data source.
    /// </summary>
    public void Detach()
    {
        hostArea.PropertyChanged -= ProcessHostAreaChanged;
        dataSource.PropertyChanged -= ProcessDataSourceChanged;
    }

    private void PushAll()
    {
        PushAreaType();
        PushRelativeLevel();
        PushSplDecay();
        // Geometry is pushed once, here; neither change handler pushes it again.
        PushGeometry();
    }

    /// <summary>
    /// Any host property other than the three handled here throws.
    /// </summary>
    private void ProcessHostAreaChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case "AreaType":
                PullAreaType();
                return;
            case "RelativeLevel":
                PullRelativeLevel();
                return;
            case "SplDecay":
                PullSplDecay();
                return;
        }
        throw new Exception("Unknown property name: " + e.PropertyName + ".");
    }

    /// <summary>
    /// Data source properties have different names from the host's: RelativeTargetLevel maps to
    /// RelativeLevel, and LevelDecreaseFromFrontToBack maps to SplDecay. Other names are ignored.
    /// </summary>
    private void ProcessDataSourceChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case "AreaType":
                PushAreaType();
                break;
            case "RelativeTargetLevel":
                PushRelativeLevel();
                break;
            case "LevelDecreaseFromFrontToBack":
                PushSplDecay();
                break;
        }
    }

    /// <summary>
    /// An area type outside the three known values throws rather than being mapped.
    /// </summary>
    private void PullAreaType()
    {
        switch (hostArea.AreaType)
        {
            case AreaTypeValue.Target:
                dataSource.AreaType = AreaKind.Target;
                return;
            case AreaTypeValue.DontCare:
                dataSource.AreaType = AreaKind.DontCare;
                return;
            case AreaTypeValue.Avoid:
                dataSource.AreaType = AreaKind.Avoid;
                return;
            default:
                throw new Exception("Unknown area type.");
        }
    }

    /// <summary>
    /// Clamps the host value, stores it in the data source and, only if clamping happened, writes
    /// it back to the host. A host level of 42 becomes 30 in both places, while 12 is copied and
    /// the host is left untouched. If the write-back raises a change, the second pass finds 30 in
    /// range and stops.
    /// </summary>
    private void PullRelativeLevel()
    {
        Bound level = hostArea.RelativeLevel;
        bool clamped = false;
        if (level.Decibels < MinimumRelativeLevel)
        {
            level = new Bound(MinimumRelativeLevel);
            clamped = true;
        }
        if (level.Decibels > MaximumRelativeLevel)
        {
            level = new Bound(MaximumRelativeLevel);
            clamped = true;
        }
        dataSource.RelativeTargetLevel = level;
        if (clamped)
        {
            hostArea.RelativeLevel = level;
        }
    }

    /// <summary>
    /// Same pattern as PullRelativeLevel with the 0 to 10 range: -2 becomes 0 on both sides.
    /// </summary>
    private void PullSplDecay()
    {
        Bound decay = hostArea.SplDecay;
        bool clamped = false;
        if (decay.Decibels < MinimumSplDecay)
        {
            decay = new Bound(MinimumSplDecay);
            clamped = true;
        }
        if (decay.Decibels > MaximumSplDecay)
        {
            decay = new Bound(MaximumSplDecay);
            clamped = true;
        }
        dataSource.LevelDecreaseFromFrontToBack = decay;
        if (clamped)
        {
            hostArea.SplDecay = decay;
        }
    }

    /// <summary>
    /// The reverse of PullAreaType. The two enums are mapped case by case, so a new area type needs
    /// a case in both switches.
    /// </summary>
    private void PushAreaType()
    {
        switch (dataSource.AreaType)
        {
            case AreaKind.Target:
                hostArea.AreaType = AreaTypeValue.Target;
                return;
            case AreaKind.DontCare:
                hostArea.AreaType = AreaTypeValue.DontCare;
                return;
            case AreaKind.Avoid:
                hostArea.AreaType = AreaTypeValue.Avoid;
                return;
            default:
                throw new Exception("Unknown area type.");
        }
    }

    /// <summary>
    /// Clamped before it reaches the host, and the clamped value replaces an out-of-range value in
    /// the data source: -45 becomes -30 on both sides.
    /// </summary>
    private void PushRelativeLevel()
    {
        Bound level = dataSource.RelativeTargetLevel;
        bool clamped = false;
        if (level.Decibels < MinimumRelativeLevel)
        {
            level = new Bound(MinimumRelativeLevel);
            clamped = true;
        }
        if (level.Decibels > MaximumRelativeLevel)
        {
            level = new Bound(MaximumRelativeLevel);
            clamped = true;
        }
        hostArea.RelativeLevel = level;
        if (clamped)
        {
            dataSource.RelativeTargetLevel = level;
        }
    }

    /// <summary>
    /// Same as PushRelativeLevel, using the decay range instead.
    /// </summary>
    private void PushSplDecay()
    {
        Bound decay = dataSource.LevelDecreaseFromFrontToBack;
        bool clamped = false;
        if (decay.Decibels < MinimumSplDecay)
        {
            decay = new Bound(MinimumSplDecay);
            clamped = true;
        }
        if (decay.Decibels > MaximumSplDecay)
        {
            decay = new Bound(MaximumSplDecay);
            clamped = true;
        }
        hostArea.SplDecay = decay;
        if (clamped)
        {
            dataSource.LevelDecreaseFromFrontToBack = decay;
        }
    }

    private void PushGeometry()
    {
        hostArea.SetGeometry(dataSource.Geometry);
    }
}
