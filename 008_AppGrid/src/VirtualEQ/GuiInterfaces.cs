// The virtual EQ's GUI interfaces (BRASATRA.GUI.VirtualEQ.GuiInterfaces, s4gvg), worked out from their
// implementers in 009_Editors and their callers in this part. 008's ServiceResolver, DisplayService,
// ExportService, CurveFactory, BandStyle and BandSelectionHost are these interfaces (Aliases.cs).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BRASATRA.Drawing.Themes.Interfaces;

namespace BRASATRA.GUI.VirtualEQ.GuiInterfaces
{
    /// <summary>Makes each view from its interface type.</summary>
    public interface IViewFactory
    {
        object GetService(Type objectType);
    }

    /// <summary>The control that hosts the chart: its size and cursors.</summary>
    public interface IGraphHost
    {
        object GetCursor(string name);
        void SetContent(object content);
        int GetWidth();
        int GetHeight();
    }

    public interface IContainerView
    {
        object GetContent();
        void HostContent(object content);
        int GetWidth();
        int GetHeight();
    }

    public interface IContainerView2
    {
        void ShowExpandedLayout(object masterEditor, IList<object> filterEditors);
        void ShowCompactLayout(object masterViewer, IList<object> filterViewers);
        object GetControl();
    }

    public interface IExpandableContainer : INotifyPropertyChanged
    {
        bool IsExpanded { get; set; }
        object GetCursor(string cursorType);
        object GetControl();
        void SetGraphContent(object componentGraph);
        void SetBottomContent(object content);
    }

    public interface IHostedControl
    {
        int ContentWidth { set; }
        int ContentHeight { set; }
        void DockContent(object content);
    }

    /// <summary>Edits one band.</summary>
    public interface IFilterEditor
    {
        ColorPalette Resolver { get; set; }
        event EventHandler SoloActivated;
        void BindModel(BandSettings filterModel);
        object GetContent();
    }

    /// <summary>Shows one band as text; bound again on each change of the band.</summary>
    public interface IFilterViewer
    {
        ColorPalette Resolver { get; set; }
        void BindModel(BandSettings filterModel);
        object GetContent();
    }

    /// <summary>Shows the master strip: follows the host one way.</summary>
    public interface IMasterViewer
    {
        double Gain { get; set; }
        double Delay { get; set; }
        bool Bypass { get; set; }
        bool InvertPolarity { get; set; }
        object GetControl();
    }

    /// <summary>Edits the master strip and the Y axis; raises the file actions of its menu.</summary>
    public interface IMasterEditor : IMasterViewer, INotifyPropertyChanged
    {
        event EventHandler ViewLimitsChanged;
        event EventHandler ViewSpacesChanged;
        event EventHandler FileActionRequested;
        IEnumerable<IAxisLimit> AxisLimits { get; set; }
        IEnumerable<IAxisSpace> AxisSpaces { get; set; }
        int SelectedAxisLimitIndex { get; set; }
        int SelectedAxisSpaceIndex { get; set; }
    }

    /// <summary>A limit of the gain axis, shown in the View menu.</summary>
    public interface IAxisLimit
    {
        double GainDb { get; }
        double BoostDb { get; }
    }

    /// <summary>A spacing of the gain grid lines, shown in the View menu.</summary>
    public interface IAxisSpace
    {
        double LevelDb { get; }
    }

    /// <summary>A band's response in dB at a frequency.</summary>
    public interface IFilterResponse
    {
        double TransferFunction(double frequency, double scale);
    }
}
