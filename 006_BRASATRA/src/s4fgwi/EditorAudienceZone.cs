/*
 * Builds a WinForms panel that holds a stack of audience-area sub-views, buttons to add and copy
 * areas, a toggle between polar and Cartesian coordinates, and a reference-height box shown only
 * in polar mode. The control does not change areas or the coordinate mode by itself: clicks and
 * edits are raised as events, and the listener answers by calling AddArea, RemoveArea, OrderAreas,
 * ShowPolarCoordinates or ShowCartesianCoordinates. The injected unit system manager sets the unit
 * of the height box and the unit named in its label. AudienceZonesViewFactory creates one such
 * view per call, and every view it creates uses the same manager.
 */
namespace s4fgwi
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using BRASATRA.Focus.GUI.Interfaces;
    using IAudienceAreaRelativePropertiesView = BRASATRA.Focus.GUI.Interfaces.IAudienceAreaRelativePropertiesView;
    using LengthTextBoxGui = BRASATRA.GUI.WinForms.ExtendedControls.LengthTextBoxGui;
    using DelegateExtensions = Core.DelegateExtensions;
    using BRASATRA.Focus.GUI.WinForms;
    using IUnitSystemManager = BRASATRA.Units.IUnitSystemManager;

    /// <summary>
    /// Implements IAudienceZonesView; every area passed in must be a Control, since the area
    /// methods cast it to Control.
    /// </summary>
    public class sidr : UserControl, IAudienceZonesView
    {
        // Value constants
        private const string Length = "Length";


        /// <summary>
        /// Shared with the factory and every view it creates, so this view must unsubscribe from it
        /// in Dispose.
        /// </summary>
        private readonly IUnitSystemManager _unitSystemManager;

        /// <summary>
        /// Never assigned in InitializeComponent, so it stays null and the check in Dispose skips
        /// it.
        /// </summary>
        private IContainer components;
        private Button _buttonAddArea;
        private Button _buttonCopyAreas;
        private TableLayoutPanel _tableLayout;
        private Button _toggleButtonUsePolarCoordinates;
        private LengthTextBoxGui _textBoxReferenceHeight;
        private Label _labelReferenceHeight;
        private Panel _panelReferenceHeight;
        private Panel _stackPanelAreas;


        /// <summary>
        /// Initializes a new instance of the <see cref="sidr"/> class.
        /// </summary>
        /// <param name="unitSystemManager">The unit system manager.</param>
        /// <exception cref="ArgumentNullException">unitSystemManager</exception>
        public sidr(IUnitSystemManager unitSystemManager)
        {
            if (unitSystemManager == null)
            {
                throw new ArgumentNullException("unitSystemManager");
            }
            _unitSystemManager = unitSystemManager;

            // Must run before SetUnitQuantity and UpdateAreaLengthText, because both use controls
            // that InitializeComponent creates.
            InitializeComponent();
            SetUnitQuantity(_textBoxReferenceHeight, Length);

            // Sets the label once now. Afterwards it only changes when the manager raises UnitSystemChanged.
            UpdateAreaLengthText();
            // Attached only after InitializeComponent has set the box to 0, so that initial value
            // raises no ReferenceHeightValueChanged.
            _textBoxReferenceHeight.ValueChanged += OnReferenceHeightChanged;

            _unitSystemManager.UnitSystemChanged += UpdateAreaLengthText;
        }

        /// <summary>
        /// Occurs when [request add area].
        /// </summary>
        public event Action RequestAddArea;

        /// <summary>
        /// Occurs when [request copy areas].
        /// </summary>
        public event Action RequestCopyAreas;

        /// <summary>
        /// Occurs when [request coordinate type change].
        /// </summary>
        public event Action RequestPolarCoordinates;

        /// <summary>
        /// Raised by a toggle click while polar coordinates are shown, through OnPolarToggleClick.
        /// </summary>
        public event Action RequestCartesianCoordinates;

        /// <summary>
        /// Occurs when [reference height value changed].
        /// </summary>
        public event Action<Double> ReferenceHeightValueChanged;

        
        public void EnableCopyAreas()
        {
            _buttonCopyAreas.Enabled = true;
        }

        
        public void DisableCopyAreas()
        {
            _buttonCopyAreas.Enabled = false;
        }

        
        public void RemoveArea(IAudienceAreaRelativePropertiesView area)
        {
            // Single throws if the area is absent or present twice, so each area may appear in the
            // panel only once. The cast also throws if any panel child is not an IAudienceAreaRelativePropertiesView.
            Control b = (Control)_stackPanelAreas.Controls.Cast<IAudienceAreaRelativePropertiesView>().Single(sl => sl == area);

            // Removes the control from the panel before disposing it, so no disposed child stays
            // in the layout.
            _stackPanelAreas.Controls.Remove(b);

            // The view disposes the area it removes, so a caller must not reuse that area object
            // afterwards.
            b.Dispose();
        }

        
        /// <summary>
        /// Throws InvalidCastException if the area is not a Control. Docking to Top stacks the
        /// areas vertically, and a newly added area keeps its position only until OrderAreas is
        /// called.
        /// </summary>
        public void AddArea(IAudienceAreaRelativePropertiesView area)
        {
            Control control = (Control)area;

            control.Dock = DockStyle.Top;
            _stackPanelAreas.Controls.Add(control);
        }

        
        /// <summary>
        /// Docked children are laid out from the highest child index down, so the list is reversed.
        /// For areas A, B, C the loop gives C index 0, B index 1 and A index 2. A is docked first
        /// and shows at the top, followed by B and C.
        /// </summary>
        public void OrderAreas(IEnumerable<IAudienceAreaRelativePropertiesView> areas)
        {
            Int32 index = 0;
            foreach (Control control in areas.Reverse().Cast<Control>())
            {
                _stackPanelAreas.Controls.SetChildIndex(control, index++);
            }
        }

        
        public void ShowPolarCoordinates()
        {
            // In polar mode the height panel takes 30 pixels, and the toggle's next click asks for
            // Cartesian coordinates.
            _tableLayout.SetColumnSpan(_toggleButtonUsePolarCoordinates, 1);            
            _panelReferenceHeight.Visible = true;
            _panelReferenceHeight.Height = 30;
            _toggleButtonUsePolarCoordinates.Text = GuiStrings.vvnj;

            // The handler is removed before the other is added, so a click raises only one of RequestPolarCoordinates
            // and RequestCartesianCoordinates. The unsubscribe does nothing if that handler was not attached. Calling
            // ShowPolarCoordinates twice still leaves one handler.
            _toggleButtonUsePolarCoordinates.Click -= OnCoordinateTypeChangeClick;
            _toggleButtonUsePolarCoordinates.Click -= OnPolarToggleClick;
            _toggleButtonUsePolarCoordinates.Click += OnPolarToggleClick;
        }

        
        public void ShowCartesianCoordinates()
        {
            // In Cartesian mode the height panel is hidden and its height set to 0, so it takes no
            // room, and the toggle's next click asks for polar coordinates.
            _panelReferenceHeight.Visible = false;
            _panelReferenceHeight.Height = 0;
            _tableLayout.SetColumnSpan(_toggleButtonUsePolarCoordinates, 2);
            _toggleButtonUsePolarCoordinates.Text = GuiStrings.vvnk;

            _toggleButtonUsePolarCoordinates.Click -= OnPolarToggleClick;
            _toggleButtonUsePolarCoordinates.Click -= OnCoordinateTypeChangeClick;
            _toggleButtonUsePolarCoordinates.Click += OnCoordinateTypeChangeClick;
        }

        
        /// <summary>
        /// Sets the box's value in the current length unit context. Listeners react only through
        /// ValueChanged on the box, not through this method.
        /// </summary>
        public void SetReferenceHeight(Double referenceHeight)
        {
            _textBoxReferenceHeight.Value = referenceHeight;
        }

        
        private void UpdateAreaLengthText()
        {
            // Uses the same quantity name as the height box, so the unit in the label matches the
            // unit the box uses.
            _labelReferenceHeight.Text = String.Format(GuiStrings.vvoi, _unitSystemManager.GetUnit(Length));
        }

        
        private void OnAddAreaClick(Object sender, EventArgs e)
        {
            DelegateExtensions.SafeInvoke(RequestAddArea);
        }

        
        private void OnCopyAreasClick(object sender, EventArgs e)
        {
            DelegateExtensions.SafeInvoke(RequestCopyAreas);
        }

        
        /// <summary>
        /// Attached only while Cartesian coordinates are shown, so a click here asks for the polar
        /// mode.
        /// </summary>
        private void OnCoordinateTypeChangeClick(object sender, EventArgs e)
        {
            DelegateExtensions.SafeInvoke(RequestPolarCoordinates);
        }

        
        private void OnPolarToggleClick(object sender, EventArgs e)
        {
            DelegateExtensions.SafeInvoke(RequestCartesianCoordinates);
        }

        
        /// <summary>
        /// Both the manager and the quantity name are set here. The box needs both to choose its
        /// unit.
        /// </summary>
        private void SetUnitQuantity(LengthTextBoxGui textBox, String quantity)
        {
            textBox.UnitSystemManager = _unitSystemManager;
            textBox.UnitName = quantity;
        }

        
        protected override void Dispose(Boolean disposing)
        {
            // Runs whatever the value of disposing, so the shared manager never keeps a reference
            // to this view or calls UpdateAreaLengthText on it after disposal.
            _unitSystemManager.UnitSystemChanged -= UpdateAreaLengthText;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.Windows.Forms.Control.set_Text(System.String)", Justification = "Values are resources.")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(sidr));
            _buttonAddArea = new System.Windows.Forms.Button();
            _buttonCopyAreas = new System.Windows.Forms.Button();
            _stackPanelAreas = new System.Windows.Forms.Panel();
            _tableLayout = new System.Windows.Forms.TableLayoutPanel();
            _textBoxReferenceHeight = new LengthTextBoxGui();
            _toggleButtonUsePolarCoordinates = new System.Windows.Forms.Button();
            _labelReferenceHeight = new System.Windows.Forms.Label();
            _panelReferenceHeight = new System.Windows.Forms.Panel();

            _tableLayout.SuspendLayout();
            _panelReferenceHeight.SuspendLayout();
            SuspendLayout();
            resources.ApplyResources(_buttonAddArea, "_buttonAddArea");
            _buttonAddArea.Name = "_buttonAddArea";
            _buttonAddArea.UseVisualStyleBackColor = true;
            _buttonAddArea.Click += new System.EventHandler(this.OnAddAreaClick);
            resources.ApplyResources(_buttonCopyAreas, "_buttonCopyAreas");
            _buttonCopyAreas.Name = "_buttonCopyAreas";
            _buttonCopyAreas.UseVisualStyleBackColor = true;
            _buttonCopyAreas.Click += new System.EventHandler(this.OnCopyAreasClick);
            resources.ApplyResources(_stackPanelAreas, "_stackPanelAreas");
            _stackPanelAreas.BackColor = System.Drawing.SystemColors.Control;
            _stackPanelAreas.Name = "_stackPanelAreas";
            resources.ApplyResources(_tableLayout, "_tableLayout");
            _tableLayout.Controls.Add(_buttonAddArea, 0, 0);
            _tableLayout.Controls.Add(_buttonCopyAreas, 1, 0);
            _tableLayout.Name = "_tableLayout";
            resources.ApplyResources(_textBoxReferenceHeight, "_textBoxReferenceHeight");
            _textBoxReferenceHeight.Name = "_textBoxReferenceHeight";
            _textBoxReferenceHeight.Value = 0D;
            resources.ApplyResources(_toggleButtonUsePolarCoordinates, "_toggleButtonUsePolarCoordinates");
            _toggleButtonUsePolarCoordinates.Name = "_toggleButtonUsePolarCoordinates";
            _toggleButtonUsePolarCoordinates.UseVisualStyleBackColor = true;
            resources.ApplyResources(_labelReferenceHeight, "_labelReferenceHeight");
            _labelReferenceHeight.Name = "_labelReferenceHeight";
            _panelReferenceHeight.BackColor = System.Drawing.SystemColors.Control;
            _panelReferenceHeight.Controls.Add(_textBoxReferenceHeight);
            _panelReferenceHeight.Controls.Add(_labelReferenceHeight);
            resources.ApplyResources(_panelReferenceHeight, "_panelReferenceHeight");
            _panelReferenceHeight.Name = "_panelReferenceHeight";
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(_panelReferenceHeight);
            Controls.Add(_tableLayout);
            Controls.Add(_toggleButtonUsePolarCoordinates);
            Controls.Add(_stackPanelAreas);
            DoubleBuffered = true;
            MinimumSize = new System.Drawing.Size(260, 50);
            Name = "AudienceZonePropertiesView";
            _tableLayout.ResumeLayout(false);
            _panelReferenceHeight.ResumeLayout(false);
            _panelReferenceHeight.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Passes the box's current value along, so listeners need not read it back from the
        /// control.
        /// </summary>
        private void OnReferenceHeightChanged()
        {
            DelegateExtensions.SafeInvoke<Double>(ReferenceHeightValueChanged, _textBoxReferenceHeight.Value);
        }
    }

    /// <summary>
    /// MEF export. Each CreateAudienceZonesView call builds a new sidr that shares the injected manager.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    public class AudienceZonesViewFactory : IAudienceZonesViewFactory
    {
        /// <summary>
        /// Passed unchanged to each sidr that CreateAudienceZonesView builds.
        /// </summary>
        private readonly IUnitSystemManager _unitSystemManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="AudienceZonesViewFactory"/> class.
        /// </summary>
        /// <param name="unitSystemManager">The unit system manager.</param>
        /// <exception cref="ArgumentNullException">unitSystemManager</exception>
        [System.ComponentModel.Composition.ImportingConstructor]
        public AudienceZonesViewFactory(IUnitSystemManager unitSystemManager)
        {
            if (unitSystemManager == null)
            {
                throw new ArgumentNullException("unitSystemManager");
            }

            _unitSystemManager = unitSystemManager;
        }

        
        /// <summary>
        /// Each call returns a new control that the caller owns and must dispose.
        /// </summary>
        public IAudienceZonesView CreateAudienceZonesView()
        {
            return new sidr(_unitSystemManager);
        }
    }
}
