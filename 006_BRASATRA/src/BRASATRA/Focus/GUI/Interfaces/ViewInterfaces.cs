/*
 * Declares the contract between each view and the code that drives it. Properties and Set, Show
 * and Hide methods push state into a view, and Action events carry the user's input back out,
 * often with the new value as argument. Controls are handed over as object (AsControl, GetControl,
 * View, GUI), so callers need no WinForms types and cast where they host them. Enums and small
 * data classes such as SystemDefinitionInfo, MessageTypeTextPair and BoxMeasurement are the values
 * passed across these members.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATRA.Focus.GUI.Interfaces
{
    // The views' interfaces (their presenters are not in the repo): each holds the public members
    // of the view that implements it.

    /// <summary>DC attenuation as a linear factor: 1 none, 0.501 (-6 dB), 0.251 (-12 dB), 0 full.</summary>
    public interface IDCAttenuationEditor
    {
        /// <summary>
        /// Readable and writable, and DCAttenuationChanged carries no value, so a handler reads the
        /// new factor back through this property.
        /// </summary>
        double DCAttenuation { get; set; }
        event Action DCAttenuationChanged;
    }

    public interface IFilterNormalizationEditor
    {
        bool EnableFilterNormalization { get; set; }
        /// <summary>
        /// The event has no argument, so a handler reads EnableFilterNormalization to learn the new
        /// state.
        /// </summary>
        event Action FilterNormalisationChanged;
    }

    /// <summary>Which time the encoder progress label shows.</summary>
    public enum TimeDisplayMode
    {
        /// <summary>
        /// Members without explicit values number from 0 in order, so ShowEstimatedTime is 0 and is
        /// what an unset field of this type holds.
        /// </summary>
        ShowEstimatedTime,
        ShowRemainingTime
    }

    public interface IEncoderProgressIndicator
    {
        void Activate();
        void Decativate();
        /// <summary>
        /// Each update carries both the remaining and the estimated total time, so the label can
        /// show either TimeDisplayMode choice from the same call.
        /// </summary>
        void UpdateMappingProgress(double percent, double requestedFramesPerSecond, TimeSpan remainingTime, TimeSpan estimatedTotalTime);
    }

    /// <summary>The optimiser's run state (~ OptimizationControlButtonMode).</summary>
    public enum OptState
    {
        /// <summary>
        /// NotStarted is 0 and therefore the default of an OptState field.
        /// </summary>
        NotStarted,
        Running,
        Stopping
    }

    /// <summary>The icon beside the optimiser's status (~ StatusDescription).</summary>
    public enum OptIcon
    {
        /// <summary>
        /// None is the value 0 and the default here, where StatusDescription starts with Ok.
        /// </summary>
        None,
        Information,
        Warning,
        Error
    }

    public interface IOptimizationProgressView
    {
        /// <summary>
        /// Set-only: the view shows progress and status text, but the interface gives no way to
        /// read them back.
        /// </summary>
        double Progress { set; }
        string Status { set; }
    }

    public interface IFilterOptimizationView
    {
        /// <summary>
        /// Set-only state pushed in by the presenter, while the events below report the user's
        /// button presses back out.
        /// </summary>
        OptState OptimizerState { set; }
        OptIcon StatusIcon { set; }
        event Action startOptimization;
        event Action cancelOptimization;
        event Action setDefaultParameters;
        event Action stopOptimization;
        /// <summary>
        /// Takes the parameter panel as object for the view to host, and View returns the whole
        /// view as object in the same way.
        /// </summary>
        void setControlPanel(object parameterPanel);
        object View();
    }

    /// <summary>How FIR filters are applied: bypassed, from the active preset, or not at all.</summary>
    public enum FirMode
    {
        /// <summary>
        /// Bypass is 0, so a FirMode field left unset reads as Bypass, not Unavailable.
        /// </summary>
        Bypass,
        Unavailable,
        Preset
    }

    public interface IFirCoefficientLauncherView
    {
        /// <summary>
        /// Set-only list of presets as pairs of a ulong id and a display text; the id has the same
        /// type as ActiveFirPresetId and the Action&lt;ulong&gt; events.
        /// </summary>
        IList<Tuple<ulong, string>> FirPresets { set; }
        ulong ActiveFirPresetId { get; set; }
        bool ExportEnabled { get; set; }
        FirMode FirMode { get; set; }
        event Action<ulong> ActiveFirPresetChanged;
        event Action<ulong> ActivateFirPresetRequested;
        event Action ComputeFirRequested;
        event Action<ulong> RemoveFirPresetRequested;
        event Action ExportFirRequested;
        event Action<FirMode> FirModeChangeRequested;
        event Action<string> SaveFirPresetRequested;
        object GetControl();
    }

    public interface IInputConfigurationsEditorView
    {
        /// <summary>
        /// Reports the newly chosen configuration as a string, the same type given to
        /// SetAvailableInputConfigurations and SetSelectedInputConfiguration.
        /// </summary>
        event Action<string> SelectionChanged;
        void SetAvailableInputConfigurations(IEnumerable<string> newValue);
        void SetSelectedInputConfiguration(string newValue);
        /// <summary>
        /// Takes the filter settings view as object, such as the control from an
        /// IInputFilterSettingsEditorView's AsControl; ClearInputFilterSettingsPanel and
        /// ShowNoInputFilterSettingsMessage are the calls for when there is none.
        /// </summary>
        void SetInputFilterSettingsView(object inputFilterSettingsViewAsObject);
        void ClearInputFilterSettingsPanel();
        void ShowNoInputFilterSettingsMessage();
        object AsControl();
    }

    public interface IInputFilterSettingsEditorView
    {
        /// <summary>
        /// Unlike the configurations editor, this event has no argument, so a handler reads
        /// SelectedIndex or Input for the new choice.
        /// </summary>
        event Action SelectionChanged;
        void SetAvailableInputFilters(IEnumerable<string> newValue);
        string Input { get; set; }
        int SelectedIndex { get; set; }
        object AsControl();
    }

    public interface ILockToolStripItems
    {
        bool IsLocked { get; set; }
        event Action LockItemClicked;
        void SetLabelText(string text);
        /// <summary>
        /// Returns the tool strip items as objects, so a toolbar, for example through
        /// IToolbar.InitializeWithToolbarItems, can take them without a WinForms type in the
        /// signature.
        /// </summary>
        IEnumerable<object> GetItems();
    }

    public interface ISideViewToolStripItems
    {
        event Action SideViewItemClicked;
        void EnableSideViewItem();
        void DisableSideViewItem();
        IEnumerable<object> GetItems();
    }

    public interface IManageSbDefinitionsView
    {
        /// <summary>
        /// Each Add...Menu method takes any object to place at its named side of the view.
        /// </summary>
        void AddBottomMenu(object o);
        void AddLeftMenu(object o);
        void AddTopMenu(object o);
        void EnableRemoveButton();
        void DisableRemoveButton();
        void EnableExportButton();
        void DisableExportButton();
        object GUI { get; }
        event Action AllSavedAndCloseRequested;
        event Action ExportRequested;
        event Action RemoveRequested;
    }

    /// <summary>A system definition found in a file: what it shows and whether it can be imported.</summary>
    public class SystemDefinitionInfo
    {
        public string ImportId { get; set; }
        /// <summary>The definition's name.</summary>
        public string Name { get; set; }
        /// <summary>The file it was read from.</summary>
        public string FileName { get; set; }
        /// <summary>Its version.</summary>
        public string Version { get; set; }
        /// <summary>
        /// Stays null, the default of a reference property, unless a banner is set.
        /// </summary>
        public Image Banner { get; set; }
        /// <summary>The file holds a readable definition.</summary>
        public bool IsValid { get; set; }
        /// <summary>This program version can use it.</summary>
        public bool IsSupported { get; set; }
    }

    public interface ISbDefinitionsView
    {
        event Action<string> DeleteSystem;
        event Action SaveAll;
        event Action AllSavedAndCloseRequested;
        void DisableSaveAll();
        object GUI { get; }
    }

    public interface ISbDefinitionsViewFactory
    {
        /// <summary>
        /// Takes the definitions when it is created, so each view is built for one set of
        /// definitions.
        /// </summary>
        ISbDefinitionsView Create(IEnumerable<SystemDefinitionInfo> unknownSystemDefinitions);
    }

    /// <summary>
    /// Progress has no matching counter setter in IMessagesToolbarView, which counts errors,
    /// warnings, information and confirmations.
    /// </summary>
    public enum MessageTypes
    {
        Ok,
        Info,
        Warning,
        Error,
        Progress
    }

    /// <summary>
    /// Immutable: both values are set once in the constructor and the get-only properties have no
    /// setter, so a message cannot change after it is listed.
    /// </summary>
    public class MessageTypeTextPair
    {
        public MessageTypeTextPair(MessageTypes messageType, string text)
        {
            MessageType = messageType;
            Text = text;
        }

        public MessageTypes MessageType { get; }
        public string Text { get; }
    }

    public interface IWarningsPanelView
    {
        /// <summary>
        /// The whole list is replaced through the setter rather than grown one message at a time.
        /// </summary>
        IEnumerable<MessageTypeTextPair> Messages { get; set; }
        object ControlAsObject { get; }
    }

    public interface IMessagesToolbarView
    {
        void SetErrors(int errors);
        void SetWarnings(int warnings);
        void SetInformation(int informations);
        /// <summary>
        /// Each setter takes a count, so the caller does the counting and the toolbar only shows
        /// the numbers; ClickEvent carries no argument.
        /// </summary>
        void SetConfirmation(int confirmations);
        event Action ClickEvent;
        object View { get; }
    }

    public interface ISecondaryPropertiesView
    {
        object AsControl();
    }

    public interface ISecondaryPropertiesViewFactory
    {
        ISecondaryPropertiesView CreateSecondaryPropertiesView();
    }

    public interface IPasteSetupWithOptionsView
    {
        /// <summary>
        /// Thirteen independent bools, one per part of a setup that can be pasted; OptionsChanged
        /// carries no value, so a handler reads the flags back.
        /// </summary>
        bool PasteX { get; set; }
        bool PasteY { get; set; }
        bool PasteZ { get; set; }
        bool PasteHorizontal { get; set; }
        bool PasteVertical { get; set; }
        bool PasteHeightLimit { get; set; }
        bool PastePrimaryStructure { get; set; }
        bool PasteGainsAndGainGroups { get; set; }
        bool PasteSplayAngles { get; set; }
        bool PasteInputConfigs { get; set; }
        bool PasteVirtualEQ { get; set; }
        bool PasteFilters { get; set; }
        bool PastePinPoints { get; set; }
        void CloseView();
        event Action OkClicked;
        event Action OptionsChanged;
        event Action DefaultClicked;
        event Action CancelClicked;
        void ShowNote();
        void HideNote();
        void ShowFilterOption();
        void HideFilterOption();
        void ShowView();
    }

    /// <summary>
    /// Takes WinForms KeyEventArgs and MouseEventArgs, so an implementer receives input events
    /// raised on another control and handles them as its own.
    /// </summary>
    public interface IInputForwarder
    {
        void ForwardKeyEvent(KeyEventArgs e);
        void ForwardMouseEvent(MouseEventArgs e);
    }

    public interface ISelectSystemDefinitionView
    {
        event Action CancelSelection;
        event Action UseSelectedItems;
        object View { get; }
        /// <summary>
        /// Takes a bool, unlike the Enable/Disable pairs in other views, so one call both enables
        /// and disables.
        /// </summary>
        void EnableUseSelectedItems(bool enabled);
        /// <summary>
        /// Each Show...View method takes a finished sub-view as object and places it in the
        /// selection view.
        /// </summary>
        void ShowSearchTermFilterView(object searchTermBoxView);
        void ShowPrefilterView(object prefilterView);
        void ShowQueryResultView(object queryResultView);
        void ShowFlagFilterView(object flagFilterView);
    }

    /// <summary>The same view used to change the system of an existing array.</summary>
    public interface IChangeSystemView : ISelectSystemDefinitionView
    {
    }

    /// <summary>What changed on a box node.</summary>
    [Flags]
    public enum BoxNodeChanges
    {
        /// <summary>
        /// Powers of two so the flags combine: ConfigChanged | InputsChanged is 3, and None (0)
        /// means neither; test with HasFlag or a bitwise and.
        /// </summary>
        None = 0,
        ConfigChanged = 1,
        InputsChanged = 2
    }

    /// <summary>One selectable filter of a box input; shown by its ToString.</summary>
    public interface IBoxInputConfigEntry
    {
        string Value { get; }
    }

    /// <summary>One input configuration of a box.</summary>
    public interface IBoxFilterConfigEntry
    {
        int CurrentIndex { get; }
        string Label { get; }
    }

    public interface IBoxInput
    {
        string Title { get; }
        /// <summary>
        /// Options is a list of entries while SelectedValue is a string, and OnOptionsChanged
        /// reports that the list itself changed.
        /// </summary>
        IList<IBoxInputConfigEntry> Options { get; }
        string SelectedValue { get; set; }
        event Action OnOptionsChanged;
    }

    /// <summary>A loudspeaker box with its input configurations and the inputs' filters.</summary>
    public interface IBoxNode
    {
        IList<IBoxInput> Inputs { get; }
        IList<IBoxFilterConfigEntry> ConfigEntries { get; }
        int CurrentConfig { get; set; }
        /// <summary>
        /// Passes which parts changed as BoxNodeChanges, which may hold both flags at once.
        /// </summary>
        event Action<BoxNodeChanges> OnUserOptionChanged;
    }

    public interface IBoxInputConfigPanel
    {
        /// <summary>
        /// Receives a filter index together with its label, and the current node as a whole.
        /// </summary>
        void OnBoxFilterIndexChanged(int index, string label);
        void OnCurrentNodeChanged(IBoxNode node);
        object GetControl();
    }

    public interface IToolbar
    {
        object GetToolbarControl();
        void InitializeWithToolbarItems(IEnumerable<object> items);
        void SetToolbarSeparatorPositions(IEnumerable<int> positions);
    }

    /// <summary>Ear height of an audience area's listeners.</summary>
    public enum EarHeight
    {
        /// <summary>
        /// SittingPosition is 0 and thus the default; NoInnerEarSimulation is 2.
        /// </summary>
        SittingPosition,
        StandingPosition,
        NoInnerEarSimulation
    }

    public interface IAudienceAreaRelativePropertiesView
    {
        event Action RemoveAreaButtonClicked;
        event Action<string> LabelChanged;
        /// <summary>
        /// Front and back each have D, Z, length and angle, each with its own double event and Set
        /// method, so a value goes in through SetX and comes out through XChanged.
        /// </summary>
        event Action<double> FrontDChanged;
        event Action<double> FrontZChanged;
        event Action<double> FrontLengthChanged;
        event Action<double> FrontAngleChanged;
        event Action<double> BackDChanged;
        event Action<double> BackZChanged;
        event Action<double> BackLengthChanged;
        event Action<double> BackAngleChanged;
        event Action<EarHeight> EarHeightChanged;
        void SetLabel(string label);
        void SetFrontD(double value);
        void SetFrontZ(double value);
        void SetFrontLength(double value);
        void SetFrontAngle(double value);
        void SetBackD(double value);
        void SetBackZ(double value);
        void SetBackLength(double value);
        void SetBackAngle(double value);
        void SetEarHeight(EarHeight earHeight);
        void SetFrontLabel(string text);
        void SetBackLabel(string text);
        void ShowSelectionIndicator();
        void HideSelectionIndicator();
        void ShowRemoveAreaButton();
        void HideRemoveAreaButton();
        /// <summary>
        /// Each member exposes a stream of bool values from the view for one control, which a
        /// subscriber follows through IObservable&lt;bool&gt;.Subscribe.
        /// </summary>
        IObservable<bool> TextBoxFrontDMouseHoverResetter { get; }
        IObservable<bool> TextBoxFrontZMouseHoverResetter { get; }
        IObservable<bool> TextBoxFrontLengthMouseHoverResetter { get; }
        IObservable<bool> TextBoxFrontAngleMouseHoverResetter { get; }
        IObservable<bool> TextBoxBackDMouseHoverResetter { get; }
        IObservable<bool> TextBoxBackZMouseHoverResetter { get; }
        IObservable<bool> TextBoxBackLengthMouseHoverResetter { get; }
        IObservable<bool> TextBoxBackAngleMouseHoverResetter { get; }
        IObservable<bool> RemoveAreaButtonMouseHoverResetter { get; }
        IObservable<bool> LabelMouseHoverResetter { get; }
    }

    /// <summary>One box of an array as the box table shows it.</summary>
    public class BoxMeasurement
    {
        /// <summary>The box number.</summary>
        public int Number { get; set; }
        /// <summary>Its position in metres.</summary>
        public Core.Vector3 Position { get; set; }
        /// <summary>Its delay in seconds.</summary>
        public double Delay { get; set; }
        /// <summary>Its total delay in seconds.</summary>
        public double TotalDelay { get; set; }
    }

    public interface IRulerFrame
    {
        void ShowRulers();
        void HideRulers();
        /// <summary>
        /// Takes the viewport as four doubles, two x and two y values.
        /// </summary>
        void SetViewport(double x1, double y1, double x2, double y2);
        void AddContent(object area);
        object GetControl();
        int PanelX { get; }
        void SetZoomFactor(double offset);
    }

    public interface IZoomCommands
    {
        /// <summary>
        /// Like the other GetItems members, returns tool strip items as objects.
        /// </summary>
        IEnumerable<object> GetItems();
        event Action ZoomIn;
        event Action ZoomOut;
        event Action ZoomReset;
    }

    public interface ILayoutPictureEditor
    {
        event Action Confirmed;
        event Action Cancelled;
        bool HasImage { get; }
        Core.Vector2 Origin { get; }
        Core.Vector2 PointA { get; }
        Core.Vector2 PointB { get; }
        double LineLength { get; }
        double OverlayOpacity { get; }
        Bitmap Image { get; }
        /// <summary>
        /// Sets every layout value in one call, while the getters above read them back one at a
        /// time; Confirmed and Cancelled report how the editor was left.
        /// </summary>
        void ApplyLayout(Bitmap newImage, double newOpacity, double newLineLength, double newReferenceLength, Core.Vector2 newOrigin, Core.Vector2 newPointA, Core.Vector2 newPointB);
        void ShowEditor();
        void CloseEditor();
    }
}
