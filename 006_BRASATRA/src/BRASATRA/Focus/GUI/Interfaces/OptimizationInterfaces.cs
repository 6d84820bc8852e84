using System;

namespace BRASATRA.Focus.GUI.Interfaces
{
    /// <summary>
    /// What the start button does: nothing (Disabled), start a run (Optimize) or cancel it (Stop).
    /// </summary>
    public enum OptimizationControlButtonMode
    {
        Disabled,
        Optimize,
        Stop
    }

    /// <summary>
    /// The icon beside the status message.
    /// </summary>
    public enum StatusDescription
    {
        Ok,
        Information,
        Warning,
        Error
    }

    /// <summary>
    /// Drives an optimisation run (OptimizationForm, built by GuiFactory.CreateOptimizationForm).
    /// </summary>
    public interface IOptimizationControlInterface
    {
        string ResultName { get; set; }
        double ProgressStatus { set; }
        OptimizationControlButtonMode OptimizationButtonMode { set; }
        StatusDescription SettingStatus { set; }
        string MessageText { set; }
        event Action OptimizationStarted;
        event Action<string> ResultNameEntered;
        event Action RestoreDefaultVariableSettings;
        event Action CancelOptimization;
        event Action CancelClicked;
    }

    /// <summary>
    /// The two panels of the optimisation form that take the settings views.
    /// </summary>
    public interface IOptimizationFormInterface
    {
        void AddToFocusOptimizationSettingsControl(object controlObject);
        void AddToOptimizationControlPanel(object controlObject);
    }
}
