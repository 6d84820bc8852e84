/*
 * Stand-in for the Drarovo optimiser's outside plug-in component (its input-data view, not in the
 * repository), as 005_jalverix's DrarovoOptimizerRun builds it: a plug-in host that makes the
 * component, its settings, its data object and its areas. The component shows the settings and
 * the areas it is handed; each object raises PropertyChanged when a value changes, as the view
 * would when the user edits it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

/// <summary>
/// Hands out a new instance of one of four private classes for each requested interface type, and
/// throws ArgumentException for any other type. Settings and areas share a Notifier base whose Set
/// raises PropertyChanged only when the new value differs by the default equality comparer, so
/// assigning an equal value is silent. The component and data object only store what they are given
/// and raise no events.
/// </summary>
public enum AreaTypeValue
{
    Target,
    DontCare,
    Avoid
}

public interface IPluginHost
{
    object CreateObject(Type type);
}

public interface IHostComponent
{
    object Settings { get; }

    object DataObject { get; }

    void SetSettings(object settings);

    void SetDataObject(object dataObject);
}

public interface IHostSettings : INotifyPropertyChanged
{
    bool ImplicitDontCare { get; set; }

    double OptimizationAccuracy { get; set; }
}

public interface IHostDataObject
{
    IList<object> Areas { get; }

    void ClearAreas();

    void AddArea(object area);
}

public interface IHostArea : INotifyPropertyChanged
{
    AreaTypeValue AreaType { get; set; }

    Bound RelativeLevel { get; set; }

    Bound SplDecay { get; set; }

    AreaSurface Geometry { get; }

    void SetGeometry(AreaSurface geometry);
}

public class PluginHost : IPluginHost
{
    public object CreateObject(Type type)
    {
        if (type == typeof(IHostComponent)) return new HostComponent();
        if (type == typeof(IHostSettings)) return new HostSettings();
        if (type == typeof(IHostDataObject)) return new HostDataObject();
        if (type == typeof(IHostArea)) return new HostArea();
        throw new ArgumentException("The plug-in host makes no " + type.Name + ".");
    }

    private abstract class Notifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Set<T>(ref T field, T value, string name)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    private class HostComponent : IHostComponent
    {
        public object Settings { get; private set; }

        public object DataObject { get; private set; }

        public void SetSettings(object settings) => Settings = settings;

        public void SetDataObject(object dataObject) => DataObject = dataObject;
    }

    private class HostSettings : Notifier, IHostSettings
    {
        private bool implicitDontCare;
        private double accuracy;

        public bool ImplicitDontCare { get => implicitDontCare; set => Set(ref implicitDontCare, value, "ImplicitDontCare"); }

        public double OptimizationAccuracy { get => accuracy; set => Set(ref accuracy, value, "OptimizationAccuracy"); }
    }

    private class HostDataObject : IHostDataObject
    {
        public IList<object> Areas { get; } = new List<object>();

        public void ClearAreas() => Areas.Clear();

        public void AddArea(object area) => Areas.Add(area);
    }

    private class HostArea : Notifier, IHostArea
    {
        private AreaTypeValue areaType;
        private Bound relativeLevel;
        private Bound splDecay;

        public AreaTypeValue AreaType { get => areaType; set => Set(ref areaType, value, "AreaType"); }

        public Bound RelativeLevel { get => relativeLevel; set => Set(ref relativeLevel, value, "RelativeLevel"); }

        public Bound SplDecay { get => splDecay; set => Set(ref splDecay, value, "SplDecay"); }

        public AreaSurface Geometry { get; private set; }

        public void SetGeometry(AreaSurface geometry) => Geometry = geometry;
    }
}
