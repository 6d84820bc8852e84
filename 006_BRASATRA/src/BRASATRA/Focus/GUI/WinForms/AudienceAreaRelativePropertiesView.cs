/*
 * A WinForms user control that edits one audience area's settings: a label, front and back rows of
 * D, Z, length and angle, and an ear-height choice. The presenter pushes values in through the
 * Set* methods, and user edits flow back out as events raised through SafeUiInvoker. Angles cross
 * the interface in radians but are shown in degrees, so both directions convert. Length boxes are
 * bound to the unit system manager right after InitializeComponent, and the column headers are
 * rebuilt whenever the unit system changes. The hover observables report mouse enter and leave for
 * the eight numeric boxes; the two for the remove button and the label never emit.
 */
using Core;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.GUI.Interfaces;
using BRASATRA.GUI.WinForms;
using BRASATRA.GUI.WinForms.ExtendedControls;
using BRASATRA.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Forms;
using BRASATRA.Utils;
using SafeUiInvoker = Core.DelegateExtensions;
using TextBoxHelper = BRASATRA.Focus.GUI.WinForms.ControlUtils;

namespace BRASATRA.Focus.GUI.WinForms
{
    public partial class AudienceAreaRelativePropertiesView : UserControl, IAudienceAreaRelativePropertiesView
    {
        /// <summary>
        /// Unit name passed both to GetUnit for the header text and to every length box's UnitName,
        /// so the headers and the boxes show the same unit.
        /// </summary>
        private const string c_Length = "Length";

        /// <summary>
        /// Display strings for each EarHeight. The combo holds these strings, and the selection is
        /// mapped back by value, so every enum member needs an entry (the constructor's indexer
        /// lookup throws KeyNotFoundException otherwise) and the strings must differ from one
        /// another.
        /// </summary>
        private readonly IDictionary<EarHeight, string> m_EarHeights = new Dictionary<EarHeight, string>
        {
            {EarHeight.NoInnerEarSimulation,  GuiStrings.NoEarSimulation},
            {EarHeight.StandingPosition, GuiStrings.StandingPosition},
            {EarHeight.SittingPosition, GuiStrings.SittingPosition}
        };

        /// <summary>
        /// Hover sequences returned by the public properties below; each is assigned once in the
        /// constructor.
        /// </summary>
        private readonly IObservable<bool> m_TextBoxFrontDMouseHoverResetter;
        private readonly IObservable<bool> m_TextBoxFrontZMouseHoverResetter;
        private readonly IObservable<bool> m_TextBoxFrontLengthMouseHoverResetter;
        private readonly IObservable<bool> m_TextBoxFrontAngleMouseHoverResetter;
        private readonly IObservable<bool> m_TextBoxBackDMouseHoverResetter;
        private readonly IObservable<bool> m_TextBoxBackZMouseHoverResetter;
        private readonly IObservable<bool> m_TextBoxBackLengthMouseHoverResetter;
        private readonly IObservable<bool> m_TextBoxBackAngleMouseHoverResetter;
        private readonly IObservable<bool> m_RemoveAreaButtonMouseHoverResetter;
        private readonly IObservable<bool> m_LabelMouseHoverResetter;
        private readonly IUnitSystemManager m_UnitSystemManager;

        public event Action RemoveAreaButtonClicked;

        public event Action<string> LabelChanged;

        public event Action<double> FrontDChanged;

        public event Action<double> FrontZChanged;

        public event Action<double> FrontLengthChanged;

        public event Action<double /*[rad]*/> FrontAngleChanged;

        public event Action<double> BackDChanged;

        public event Action<double> BackZChanged;

        public event Action<double> BackLengthChanged;

        public event Action<double /*[rad]*/> BackAngleChanged;

        public event Action<EarHeight> EarHeightChanged;

        public AudienceAreaRelativePropertiesView(IUnitSystemManager unitSystemManager)
        {
            if (unitSystemManager == null)
            {
                throw new ArgumentNullException(nameof(unitSystemManager));
            }

            m_UnitSystemManager = unitSystemManager;
            // Must run before any of the steps below, because they touch designer-created controls
            // that are null until InitializeComponent has run.
            InitializeComponent();

            SetUnitsToTextBoxes();
            UpdateLengthLabels();
            // Items are added in the order Enum.GetValues returns, so combo indices follow that
            // order rather than the dictionary's order.
            foreach (var item in (EarHeight[]) Enum.GetValues(typeof(EarHeight)))
            {
                m_ComboBoxEarHeight.Items.Add(m_EarHeights[item]);
            }

            // Handlers are attached only after the units and combo items are in place, so the
            // setup steps above run with no handlers attached.
            LinkEvents();

            m_TextBoxFrontDMouseHoverResetter = CreateSubscriptionToMouseLeaveAndEnter(m_TextBoxFrontD);
            m_TextBoxFrontZMouseHoverResetter = CreateSubscriptionToMouseLeaveAndEnter(m_TextBoxFrontZRelative);
            m_TextBoxFrontLengthMouseHoverResetter = CreateSubscriptionToMouseLeaveAndEnter(m_TextBoxFrontLength);
            m_TextBoxFrontAngleMouseHoverResetter = CreateSubscriptionToMouseLeaveAndEnter(m_TextBoxFrontAngle);
            m_TextBoxBackDMouseHoverResetter = CreateSubscriptionToMouseLeaveAndEnter(m_TextBoxBackD);
            m_TextBoxBackZMouseHoverResetter = CreateSubscriptionToMouseLeaveAndEnter(m_TextBoxBackZRelative);
            m_TextBoxBackLengthMouseHoverResetter = CreateSubscriptionToMouseLeaveAndEnter(m_TextBoxBackLength);
            m_TextBoxBackAngleMouseHoverResetter = CreateSubscriptionToMouseLeaveAndEnter(m_TextBoxBackAngle);
            // Observable.Never neither emits nor completes, so subscribers get no hover changes
            // for the remove button or the label text box.
            m_RemoveAreaButtonMouseHoverResetter = Observable.Never<bool>();
            m_LabelMouseHoverResetter = Observable.Never<bool>();
        }

        public void SetLabel(string label)
        {
            m_TextBoxLabel.Text = label;
            // The same label also goes into the group box caption through the format string, so
            // both always show the latest value.
            m_GroupBoxBorder.Text = String.Format(GuiStrings.AudienceAreaRelativePropertiesView_GroupBoxName, label);
        }

        public void SetFrontD(double value)
        {
            m_TextBoxFrontD.Value = value;
        }

        public void SetFrontZ(double value)
        {
            // SetPropertyWithTwoDecimalValue only assigns Value, exactly as SetFrontD does
            // directly.
            SetPropertyWithTwoDecimalValue(m_TextBoxFrontZRelative, value);
        }

        public void SetFrontLength(double value)
        {
            SetPropertyWithTwoDecimalValue(m_TextBoxFrontLength, value);
        }

        public void SetFrontAngle(double value)
        {
            // Radians to degrees, e.g. π/2 becomes 90. The front box is periodic and uses
            // ClipToNormalizedPositivePeriod. The back box also has a designer range of -360 to 0.
            m_TextBoxFrontAngle.Value = value * 180.0 / Math.PI; // convert to deg
        }

        public void SetBackD(double value)
        {
            SetPropertyWithTwoDecimalValue(m_TextBoxBackD, value);
        }

        public void SetBackZ(double value)
        {
            SetPropertyWithTwoDecimalValue(m_TextBoxBackZRelative, value);
        }

        public void SetBackLength(double value)
        {
            SetPropertyWithTwoDecimalValue(m_TextBoxBackLength, value);
        }

        public void SetBackAngle(double value)
        {
            m_TextBoxBackAngle.Value = value * 180.0 / Math.PI; // convert to deg
        }

        public void SetEarHeight(EarHeight earHeight)
        {
            // Selection is made by display string. A key missing from m_EarHeights throws
            // KeyNotFoundException. When the index actually changes, the combo raises
            // SelectedIndexChanged, which raises EarHeightChanged in turn.
            m_ComboBoxEarHeight.SelectedItem = m_EarHeights[earHeight];
        }

        public void SetFrontLabel(string text)
        {
            m_LabelFront.Text = text;
        }

        public void SetBackLabel(string text)
        {
            m_LabelBack.Text = text;
        }

        public void ShowSelectionIndicator()
        {
            // The indicator is a colored label spanning all five rows of the right column. Only
            // its visibility changes here.
            m_SelectionIndicator.Visible = true;
        }

        public void HideSelectionIndicator()
        {
            m_SelectionIndicator.Visible = false;
        }

        public void ShowRemoveAreaButton()
        {
            m_ButtonRemoveArea.Visible = true;
        }

        public void HideRemoveAreaButton()
        {
            m_ButtonRemoveArea.Visible = false;
        }

        public  IObservable<bool> TextBoxFrontDMouseHoverResetter
        {
            get { return m_TextBoxFrontDMouseHoverResetter;}
        }

        public IObservable<bool> TextBoxFrontZMouseHoverResetter
        {
            get { return m_TextBoxFrontZMouseHoverResetter;}
        }

        public IObservable<bool> TextBoxFrontLengthMouseHoverResetter
        {
            get { return m_TextBoxFrontLengthMouseHoverResetter;}
        }

        public IObservable<bool> TextBoxFrontAngleMouseHoverResetter
        {
            get { return m_TextBoxFrontAngleMouseHoverResetter;}
        }

        public IObservable<bool> TextBoxBackDMouseHoverResetter
        {
            get { return m_TextBoxBackDMouseHoverResetter;}
        }

        public IObservable<bool> TextBoxBackZMouseHoverResetter
        {
            get { return m_TextBoxBackZMouseHoverResetter;}
        }

        public IObservable<bool> TextBoxBackLengthMouseHoverResetter
        {
            get { return m_TextBoxBackLengthMouseHoverResetter;}
        }

        public IObservable<bool> TextBoxBackAngleMouseHoverResetter
        {
            get { return m_TextBoxBackAngleMouseHoverResetter;}
        }

        public IObservable<bool> RemoveAreaButtonMouseHoverResetter
        {
            get { return m_RemoveAreaButtonMouseHoverResetter;}
        }
        public IObservable<bool> LabelMouseHoverResetter
        {
            get { return m_LabelMouseHoverResetter;}
        }

        /// <summary>
        /// Called once from the constructor and again on every UnitSystemChanged. Each header
        /// formats the current unit for "Length" into its own format string. The angle header is
        /// not touched.
        /// </summary>
        private void UpdateLengthLabels()
        {
            m_LabelZ.Text = String.Format(GuiStrings.AudienceAreaRelativePropertiesView_Z, m_UnitSystemManager.GetUnit(c_Length));
            m_LabelD.Text = String.Format(GuiStrings.AudienceAreaRelativePropertiesView_D, m_UnitSystemManager.GetUnit(c_Length));
            m_LabelLength.Text = String.Format(GuiStrings.AudienceAreaRelativePropertiesView_Length, m_UnitSystemManager.GetUnit(c_Length));
        }

        private void SetPropertyWithTwoDecimalValue(LengthTextBoxGui textBox, double value)
        {
            textBox.Value = value;
        }

        private static IObservable<bool> CreateSubscriptionToMouseLeaveAndEnter(IDisposable control)
        {
            // The events are looked up by name through reflection, so the control must expose
            // public "MouseEnter" and "MouseLeave" events. The sequence emits true on MouseEnter
            // and false on MouseLeave, and subscribes to the control again for each observer.
            var first = Observable.FromEventPattern<EventArgs>(control, "MouseEnter").Select(p => true);
            var second = Observable.FromEventPattern<EventArgs>(control, "MouseLeave").Select(p => false);
            // Merge forwards both sources in arrival order, so entering and then leaving the box
            // yields true, then false.
            return first.Merge(second);
        }

        private void OnRemoveAreaButtonClicked(object sender, EventArgs e)
        {
            SafeUiInvoker.SafeInvoke(RemoveAreaButtonClicked);
        }

        /// <summary>
        /// Only the six length boxes are bound to the manager. The two angle boxes are
        /// AngleTextBoxGui and stay in degrees, converted by this class.
        /// </summary>
        private void SetUnitsToTextBoxes()
        {
            SetUnit(m_TextBoxFrontD);
            SetUnit(m_TextBoxFrontZRelative);
            SetUnit(m_TextBoxFrontLength);
            SetUnit(m_TextBoxBackD);
            SetUnit(m_TextBoxBackZRelative);
            SetUnit(m_TextBoxBackLength);
        }
        private void LinkEvents()
        {
            // The label is committed either on Enter or on leaving the box, and both paths raise
            // LabelChanged with the text.
            TextBoxHelper.HitEnter(m_TextBoxLabel, OnLabelEntered);
            TextBoxHelper.Leave(m_TextBoxLabel, OnLabelLeft);

            // Length box handlers take no parameters, while the angle and combo handlers take
            // (sender, e), matching the ValueChanged signatures of the different control types.
            m_TextBoxFrontD.ValueChanged += m_TextBoxFrontD_ValueChanged;

            m_TextBoxFrontZRelative.ValueChanged += m_TextBoxFrontZRelative_ValueChanged;

            m_TextBoxFrontLength.ValueChanged += m_TextBoxFrontLength_ValueChanged;
            m_TextBoxFrontAngle.ValueChanged += m_TextBoxFrontAngle_ValueChanged;

            m_TextBoxBackD.ValueChanged += m_TextBoxBackD_ValueChanged;

            m_TextBoxBackZRelative.ValueChanged += m_TextBoxBackZRelative_ValueChanged;

            m_TextBoxBackLength.ValueChanged += m_TextBoxBackLength_ValueChanged;
            m_TextBoxBackAngle.ValueChanged += m_TextBoxBackAngle_ValueChanged;

            m_ComboBoxEarHeight.SelectedIndexChanged += m_ComboBoxEarHeight_SelectedIndexChanged;

            // The manager is passed in from outside and holds this handler, so UnlinkEvents
            // removes it when the view is disposed.
            m_UnitSystemManager.UnitSystemChanged += UpdateLengthLabels;
        }

        /// <summary>
        /// The edit controls are disposed here rather than having their handlers detached one by
        /// one. Only the manager subscription is removed explicitly.
        /// </summary>
        private void UnlinkEvents()
        {
            m_TextBoxLabel.Dispose();
            m_TextBoxFrontD.Dispose();
            m_TextBoxFrontZRelative.Dispose();
            m_TextBoxFrontLength.Dispose();
            m_TextBoxFrontAngle.Dispose();
            m_TextBoxBackD.Dispose();
            m_TextBoxBackZRelative.Dispose();
            m_TextBoxBackLength.Dispose();
            m_TextBoxBackAngle.Dispose();
            m_ComboBoxEarHeight.Dispose();

            m_UnitSystemManager.UnitSystemChanged -= UpdateLengthLabels;
        }

        protected override void Dispose(bool disposing)
        {
            // Runs whatever the value of disposing. UnlinkEvents comes first, then the six length
            // boxes are disposed again, then the designer components, then the base control.
            UnlinkEvents();

            m_TextBoxFrontD.Dispose();
            m_TextBoxFrontZRelative.Dispose();
            m_TextBoxFrontLength.Dispose();
            m_TextBoxBackD.Dispose();
            m_TextBoxBackZRelative.Dispose();
            m_TextBoxBackLength.Dispose();

            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void SetUnit(LengthTextBoxGui textBox)
        {
            // The box reads its unit from this manager under the name set on the next line.
            textBox.UnitSystemManager = m_UnitSystemManager;
            textBox.UnitName = c_Length;
        }

        private void OnLabelEntered(String text)
        {
           // Raised when Enter is pressed in the label box, carrying the text as it is at that
           // moment.
           SafeUiInvoker.SafeInvoke(LabelChanged, text);
        }

        private void OnLabelLeft(String text)
        {
            SafeUiInvoker.SafeInvoke(LabelChanged, text);
        }

        private void m_TextBoxFrontZRelative_ValueChanged()
        { 
            // Forwards the value as the box reports it, with no conversion here.
            SafeUiInvoker.SafeInvoke(FrontZChanged, m_TextBoxFrontZRelative.Value);
        }

        private void m_TextBoxFrontAngle_ValueChanged(object sender, EventArgs e)
        {
            // Degrees to radians, e.g. 180 becomes π, matching the [rad] contract of
            // FrontAngleChanged.
            var angleInRad = m_TextBoxFrontAngle.Value * Math.PI / 180.0; // convert to rad
            SafeUiInvoker.SafeInvoke(FrontAngleChanged, angleInRad);
        }

        private void m_TextBoxFrontD_ValueChanged()
        {
            SafeUiInvoker.SafeInvoke(FrontDChanged, m_TextBoxFrontD.Value);
        }

        private void m_TextBoxFrontLength_ValueChanged()
        {
            SafeUiInvoker.SafeInvoke(FrontLengthChanged, m_TextBoxFrontLength.Value);
        }

        private void m_TextBoxBackZRelative_ValueChanged()
        {
            SafeUiInvoker.SafeInvoke(BackZChanged, m_TextBoxBackZRelative.Value);
        }

        private void m_TextBoxBackLength_ValueChanged()
        {
            SafeUiInvoker.SafeInvoke(BackLengthChanged, m_TextBoxBackLength.Value);
        }

        private void m_TextBoxBackAngle_ValueChanged(object sender, EventArgs e)
        {
            // Same conversion as the front angle. With the designer range of -360 to 0, a value of
            // -90 becomes -π/2.
            var angleInRad = m_TextBoxBackAngle.Value * Math.PI / 180.0; // convert to rad
            SafeUiInvoker.SafeInvoke(BackAngleChanged, angleInRad);
        }

        private void m_TextBoxBackD_ValueChanged()
        {
            SafeUiInvoker.SafeInvoke(BackDChanged, m_TextBoxBackD.Value);
        }

        private void m_ComboBoxEarHeight_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected item is a display string, cast and then mapped back to its enum value
            // before the event is raised.
            SafeUiInvoker.SafeInvoke(EarHeightChanged, ParseSelectedEarHeight((string) m_ComboBoxEarHeight.SelectedItem));
        }

        private EarHeight ParseSelectedEarHeight(string earHeight)
        {
            // A linear reverse lookup over the dictionary. If no value matches, for example when
            // SelectedItem is null, First throws InvalidOperationException.
            return m_EarHeights.Keys.First(x => m_EarHeights[x] == earHeight);
        }
    }
}
