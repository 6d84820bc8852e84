using System;
using System.Collections.Generic;

namespace BRASATRA.Focus.GUI.Interfaces
{
    /// <summary>How the auto-splay places the boxes of an array.</summary>
    public enum AutoSplayStrategy
    {
        Conventional,
        Arcuate,
        Spiral
    }

    /// <summary>A sub-area of an audience area: its name and id.</summary>
    public interface IAutoSplaySubArea
    {
        string Name { get; }
        ulong Id { get; }
    }

    /// <summary>An audience area with its sub-areas, offered as auto-splay targets.</summary>
    public interface IAutoSplayTargetArea
    {
        string Name { get; }
        IEnumerable<IAutoSplaySubArea> SubAreas { get; }
    }

    /// <summary>The auto-splay dialog (sicx).</summary>
    public interface IAutoSplayDialog
    {
        List<string> BoxTypeLabels { set; }
        IList<IAutoSplayTargetArea> TargetAreas { set; }
        int FirstBox { get; set; }
        int LastBox { get; set; }
        AutoSplayStrategy Strategy { get; set; }
        bool ArcStrategyDisabled { set; }
        IList<ulong> SelectedAreas { get; set; }
        bool KeepArrayTiltAngle { get; set; }
        bool KeepArrayTiltAngleEnable { set; }
        bool RequestDispatchingShowPanel { get; set; }
        bool AreasSelectionShowPanel { get; set; }
        event Action AutoSplay;
        event Action Cancel;
        void ShowGui();
        void CloseGui();
    }

    public interface IAutoSplayDialogFactory
    {
        IAutoSplayDialog CreateAutoSplayDialog();
    }

    /// <summary>What the optimisation start button does: nothing, start a run, or stop it.</summary>
    public enum OptimizationRunState
    {
        Disabled,
        Ready,
        Running
    }

    /// <summary>The icon beside the optimisation status message.</summary>
    public enum OptimizationWarningLevel
    {
        None,
        Information,
        Warning,
        Error
    }

    /// <summary>The two places of the optimisation panel that take the settings views.</summary>
    public interface hxvm
    {
        void ghis(object view);
        void SetOptimizationControl(object view);
    }

    /// <summary>The optimisation run panel (sicp): result name, progress, state, status; five events.</summary>
    public interface IOptimizationRunPanel
    {
        string ResultName { get; set; }
        double Progress { set; }
        OptimizationRunState State { set; }
        OptimizationWarningLevel WarningLevel { set; }
        string WarningText { set; }
        event Action CancelClicked;
        event Action<string> ResultNameChanged;
        event Action StartClicked;
        event Action StopClicked;
        event Action DefaultClicked;
    }

    public interface IOptimizationRunPanelFactory
    {
        IOptimizationRunPanel CreateOptimizationPanel();
    }

    /// <summary>The move/turn step tool (sibu): step sizes and one event per button or key.</summary>
    public interface IStepTool
    {
        object GetView();
        double MoveStep { get; set; }
        double TurnStep { get; set; }
        event Action CloseRequested;
        event Action MovePlusX;
        event Action MovePlusY;
        event Action MovePlusZ;
        event Action MoveMinusX;
        event Action MoveMinusY;
        event Action MoveMinusZ;
        event Action MoveStepChanged;
        event Action TurnMinus;
        event Action TurnPlus;
        event Action TurnStepChanged;
    }

    public interface IStepToolFactory
    {
        IStepTool CreateStepTool();
    }

    public interface IResultFilterFactory
    {
        BRASATRA.Sync.UI.Interfaces.IResultFilter CreateResultFilter();
    }

    public interface ISelectSystemDefinitionViewFactory
    {
        ISelectSystemDefinitionView CreateSelectSystemDefinitionView();
    }

    public interface IChangeSystemViewFactory
    {
        IChangeSystemView CreateChangeSystemView();
    }

    public interface IArrayPropertiesViewFactory
    {
        IArrayPropertiesView CreateArrayPropertiesView();
    }

    /// <summary>The expandable colour legend beside a map view (sibk).</summary>
    public interface IColorLegendView
    {
        event Action OpenedChanged;
        event Action LegendClicked;
        void SetColorLegend(BRASATRA.GUI.ColorLegend legend);
        object GetView();
        bool LegendVisible { get; set; }
        bool ArrowsShifted { get; set; }
        bool LegendOpened { get; set; }
    }

    /// <summary>The FIR generation settings dialog (sicm): sample rate in Hz, number of taps.</summary>
    public interface IFirGenerationSettingsDialog
    {
        event Action SettingsAccepted;
        event Action SettingsCancelled;
        event Action SampleRateChanged;
        event Action NumTapsChanged;
        double SampleRate { get; set; }
        int NumTaps { get; set; }
        void ShowSettingsDialog();
        void SetUpperControl(object control);
        void SetLowerControl(object control);
        void Complete();
    }

    /// <summary>
    /// The audience-zones list (sidr): add / copy requests, the coordinate toggle, the reference
    /// height, and the area rows.
    /// </summary>
    public interface IAudienceZonesView
    {
        event Action RequestAddArea;
        event Action RequestCopyAreas;
        event Action RequestPolarCoordinates;
        event Action RequestCartesianCoordinates;
        event Action<double> ReferenceHeightValueChanged;
        void EnableCopyAreas();
        void DisableCopyAreas();
        void RemoveArea(IAudienceAreaRelativePropertiesView area);
        void AddArea(IAudienceAreaRelativePropertiesView area);
        void OrderAreas(IEnumerable<IAudienceAreaRelativePropertiesView> areas);
        void ShowPolarCoordinates();
        void ShowCartesianCoordinates();
        void SetReferenceHeight(double referenceHeight);
    }

    public interface IAudienceZonesViewFactory
    {
        IAudienceZonesView CreateAudienceZonesView();
    }
}

namespace BRASATRA.Sync.UI.Interfaces
{
    /// <summary>The result filter (sibm): standard results or the sub results only.</summary>
    public interface IResultFilter
    {
        object View { get; }
        bool FilterResults { get; set; }
        event Action FilterResultsChanged;
    }
}
