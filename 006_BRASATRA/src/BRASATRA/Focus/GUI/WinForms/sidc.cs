/*
 * Shows and edits the settings of one array as a WinForms user control behind
 * IArrayPropertiesView: label, setup type, position and horizontal angle, box count, stack,
 * spacing, width and coverage angle, plus a per-box table and an optional embedded input
 * configuration control. Values come in through the public setters and Set methods, and user edits
 * go through the private handlers, which update the backing fields and then raise ValueChanged
 * with the changed property's name. The combo box and radio button setters write their backing
 * field before changing the control, so the handler that fires finds no difference and stays
 * silent. The constructor must build the controls before it wires units and fills the combo boxes.
 * The Load event finishes padding and scroll sizing once the layout is real.
 */
using s4fgwi;
using Vector3 = Core.Vector3;
using BoxTableControl = FilterEditor.Forms.BoxTableControl;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.GUI.WinForms.ExtendedControls;
using BRASATRA.Units;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BRASATRA.Focus.GUI.WinForms
{
    /// <summary>
    /// Configuration UI for a SUBARRAY.
    /// </summary>
    public class sidc : UserControl, IArrayPropertiesView
    {
        private const string QuantityLength = "Length";
        private const string QuantityAngle = "Angle";

        /// <summary>
        /// Supplies DesignDpi, the DPI the layout was designed at, which ScaleAutoScrollMinSize
        /// divides by.
        /// </summary>
        private readonly IDpiSettings m_dpiSettings;
        /// <summary>
        /// Mirrors which setup radio button is checked; the SetupType setter and both radio
        /// handlers compare against it to skip repeat work.
        /// </summary>
        private ArraySetupType m_positionType;
        /// <summary>
        /// Null until SetBoxes is first called. After that, m_panelBoxRows holds one
        /// BoxTableControl per element in the same order, which SetShowBasicProperties relies on
        /// when it casts rows by index.
        /// </summary>
        private BoxMeasurement[] m_configContainedBoxes;
        /// <summary>
        /// The most recent control passed to AddInputConfigControl; its height drives the height of
        /// m_groupBoxInputConfigs.
        /// </summary>
        private Control m_configContained;
        /// <summary>
        /// Vertical space the input configuration group box needs beyond its inner panel, measured
        /// on Load; zero before then.
        /// </summary>
        private int m_configContainedPadding;
        private System.ComponentModel.IContainer m_components;
        private CommitTextBox m_textBoxLabel;
        private Label m_modelName;
        private GroupBox m_groupBoxSystemParameters;
        private RadioButton m_radioButtonAsymmetricSetup;
        private RadioButton m_radioButtonSymetricSetup;
        private Label m_labelSetup;
        private Label m_labelLabel;
        private Label m_labelModel;
        private GroupBox m_groupBoxPositionOrientation;
        private Label m_labelZ;
        private Label m_labelY;
        private Label m_labelX;
        private LengthTextBoxGui m_textBoxHor;
        private LengthTextBoxGui m_textBoxZ;
        private LengthTextBoxGui m_textBoxY;
        private LengthTextBoxGui m_textBoxX;
        private Label m_labelHor;
        private GroupBox m_groupBoxConfiguration;
        private ComboBox m_comboBoxBoxCount;
        private Label m_labelBoxCount;
        private LengthTextBoxGui m_textBoxSpacing;
        private Label m_labelApproxFreqLimit;
        private Label m_labelSpacing;
        private Label m_labelCoverageAngle;
        private LengthTextBoxGui m_textBoxCoverageAngle;
        private LengthTextBoxGui m_textBoxArrayWidth;
        private Label m_labelArrayWidth;
        private GroupBox m_groupBoxLocationAndDelay;
        private TableLayoutPanel m_tableLayoutPanel1;
        private Panel m_panel1;
        private Panel m_panel2;
        private Label m_labelTableDelay;
        private Label m_labelTableY;
        private Label m_labelTableZ;
        private Label m_labelTableX;
        private Label m_labelTableNr;
        private Panel m_panelBoxRows;
        private TableLayoutPanel m_tableLayoutPanelBoxPropertiesHeaderRow;
        private Label m_delayLabelText;
        private Label m_labelTotalDelay;
        private ComboBox m_comboBoxStack;
        private Label label1;
        private GroupBox m_groupBoxInputConfigs;
        private Panel m_panelInputConfigs;
        private Panel m_spacerPanel1;
        private Panel m_spacerPanel2;
        private Panel m_spacerPanel3;
        private Panel m_spacerPanel4;
        private Panel m_panelAutoScrollAndPadding;
        private Panel m_spacerPanel0;
        /// <summary>
        /// Starts true to match InitializeComponent, which builds the header row with six columns
        /// including the total delay column.
        /// </summary>
        private bool m_showBasicProperties = true;
        private Vector3 m_position = new Vector3(0d, 0d, 0d);
        /// <summary>
        /// Backing value for BoxCount, kept equal to the box count combo selection; starts at 1,
        /// the item FillBoxCountComboBox selects.
        /// </summary>
        private int m_boxCountx = 1;
        /// <summary>
        /// Backing value for Stack, kept equal to the stack combo selection; starts at 1, the item
        /// FillStackComboBox selects.
        /// </summary>
        private int m_stackxy = 1;

        public sidc(IDpiSettings dpiSettings, IUnitSystemManager units)
        {
            m_dpiSettings = dpiSettings;
            // Must run first, because every following call reads or writes the child controls it
            // creates.
            InitializeComponent();
            // Runs after the designer code, so the shared units instance and the Angle quantity
            // replace the UnitSystemManager and Length settings that InitializeComponent gave each
            // text box.
            InitializeValueTextBoxes(units);
            FillBoxCountComboBox();
            UpdateUnitLabels();
            FillStackComboBox();

            // Padding and scroll-size scaling wait for Load, when group box heights and
            // CurrentAutoScaleDimensions reflect the real layout.
            Load += HandleLoad;
        }

        public void SetDelay(double value)
        {
            // F0 rounds to a whole number in the current culture, so 12.6 shows as 13.
            m_delayLabelText.Text = value.ToString("F0");
        }

        public void SetBoxes(IEnumerable<BoxMeasurement> boxes)
        {
            // Materialised once, so the sequence is enumerated a single time and can later be
            // indexed by UpdateBoxRows and SetShowBasicProperties.
            m_configContainedBoxes = boxes.ToArray();
            UpdateBoxRows();
        }

        public void SetModelName(string modelName)
        {
            m_modelName.Text = modelName;
        }

        public void SetShowBasicProperties(bool showBasicProperties)
        {
            // The early return matters: the branches below add or remove the sixth column style
            // and the total delay header label, so running either branch twice in a row would
            // unbalance the header.
            if (m_showBasicProperties == showBasicProperties)
                return;
            m_showBasicProperties = showBasicProperties;

            if (m_configContainedBoxes != null)
            {
                // Relies on UpdateBoxRows having made the panel hold exactly one row per stored
                // box.
                for (int index = 0; index < m_configContainedBoxes.Length; index++)
                {
                    BoxTableControl row = (BoxTableControl) m_panelBoxRows.Controls[index];
                    row.SetShowTotalDelay(showBasicProperties);
                }
            }

            if (m_showBasicProperties)
            {
                // With the delay column shown, widths sum to 12 + 4 × 15.75 + 25 = 100 percent.
                m_tableLayoutPanelBoxPropertiesHeaderRow.ColumnStyles[0] =
                    new ColumnStyle(SizeType.Percent, 12);
                m_tableLayoutPanelBoxPropertiesHeaderRow.ColumnStyles[1] =
                    new ColumnStyle(SizeType.Percent, 15.75f);
                m_tableLayoutPanelBoxPropertiesHeaderRow.ColumnStyles[2] =
                    new ColumnStyle(SizeType.Percent, 15.75f);
                m_tableLayoutPanelBoxPropertiesHeaderRow.ColumnStyles[3] =
                    new ColumnStyle(SizeType.Percent, 15.75f);
                m_tableLayoutPanelBoxPropertiesHeaderRow.ColumnStyles[4] =
                    new ColumnStyle(SizeType.Percent, 15.75f);
                m_tableLayoutPanelBoxPropertiesHeaderRow.ColumnStyles.Add(
                    new ColumnStyle(SizeType.Percent, 25));
                m_tableLayoutPanelBoxPropertiesHeaderRow.Controls.Add(m_labelTotalDelay);
                m_tableLayoutPanelBoxPropertiesHeaderRow.ColumnCount = 6;
            }
            else
            {
                m_tableLayoutPanelBoxPropertiesHeaderRow.Controls.Remove(m_labelTotalDelay);
                // Drops the sixth style that the true branch or InitializeComponent added.
                m_tableLayoutPanelBoxPropertiesHeaderRow.ColumnStyles.RemoveAt(5);
                // Without the delay column, the four value columns widen to 22 percent each: 12 +
                // 4 × 22 = 100.
                m_tableLayoutPanelBoxPropertiesHeaderRow.ColumnStyles[0] =
                    new ColumnStyle(SizeType.Percent, 12);
                m_tableLayoutPanelBoxPropertiesHeaderRow.ColumnStyles[1] =
                    new ColumnStyle(SizeType.Percent, 22);
                m_tableLayoutPanelBoxPropertiesHeaderRow.ColumnStyles[2] =
                    new ColumnStyle(SizeType.Percent, 22);
                m_tableLayoutPanelBoxPropertiesHeaderRow.ColumnStyles[3] =
                    new ColumnStyle(SizeType.Percent, 22);
                m_tableLayoutPanelBoxPropertiesHeaderRow.ColumnStyles[4] =
                    new ColumnStyle(SizeType.Percent, 22);
                m_tableLayoutPanelBoxPropertiesHeaderRow.ColumnCount = 5;
            }
        }

        public string Label
        {
            get
            {
                return m_textBoxLabel.Text;
            }
            set
            {
                m_textBoxLabel.Text = value;
            }
        }

        public int Stack
        {
            get
            {
                return m_stackxy;
            }
            set
            {
                // Accepts 1 to 3, the same values FillStackComboBox lists.
                if (value < 1 || value > 3)
                    throw new ArgumentOutOfRangeException();

                if (m_stackxy != value)
                {
                    // The field is written before SelectedItem, so OnStackSelectedIndexChanged,
                    // triggered by the selection change, finds them equal and raises no
                    // ValueChanged for a programmatic set.
                    m_stackxy = value;
                    m_comboBoxStack.SelectedItem = value;
                }
            }
        }

        public int BoxCount
        {
            get
            {
                return m_boxCountx;
            }
            set
            {
                // Accepts 1 to 99, the items FillBoxCountComboBox adds.
                if (value < 1 || value > 99)
                    throw new ArgumentOutOfRangeException();

                if (m_boxCountx != value)
                {
                    // Written before SelectedItem, so OnBoxCountSelectedIndexChanged sees no
                    // change and raises nothing.
                    m_boxCountx = value;
                    m_comboBoxBoxCount.SelectedItem = value;
                }
            }
        }

        public double Spacing
        {
            get
            {
                return m_textBoxSpacing.Value;
            }
            set
            {
                m_textBoxSpacing.Value = value;
            }
        }

        public Vector3 Position
        {
            get
            {
                return m_position;
            }
            // Keeps the stored position and the three text boxes in step. Each edit of a single
            // axis replaces m_position through the matching WithX, WithY or WithZ call.
            set
            {
                m_position = value;
                m_textBoxX.Value = m_position.X;
                m_textBoxY.Value = m_position.Y;
                m_textBoxZ.Value = m_position.Z;
            }
        }

        public double TotalWidth
        {
            get
            {
                return m_textBoxArrayWidth.Value;
            }
            set
            {
                m_textBoxArrayWidth.Value = value;
            }
        }

        public double HorAngle
        {
            get
            {
                return m_textBoxHor.Value;
            }
            set
            {
                m_textBoxHor.Value = value;
            }
        }

        public double CoverageAngle
        {
            get
            {
                return m_textBoxCoverageAngle.Value;
            }
            set
            {
                m_textBoxCoverageAngle.Value = value;
            }
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through an IArrayPropertiesView
        /// reference.
        /// </summary>
        ArraySetupType IArrayPropertiesView.SetupType
        {
            get
            {
                return m_positionType;
            }
            set
            {
                if (m_positionType == value)
                    return;

                // Stored before the radio button is checked, so the CheckedChanged handler finds
                // the type unchanged and raises no ValueChanged.
                m_positionType = value;
                if (m_positionType == ArraySetupType.Full)
                {
                    m_radioButtonSymetricSetup.Checked = true;
                    m_groupBoxPositionOrientation.Text =
                        "Position & Orientation of Center";
                }
                else
                {
                    m_radioButtonAsymmetricSetup.Checked = true;
                    m_groupBoxPositionOrientation.Text =
                        "Position & Orientation of First Box";
                }
            }
        }

        /// <summary>
        /// Raised with the name of the property the user changed, such as "Position" or "BoxCount".
        /// </summary>
        public event Action<string> ValueChanged;

        /// <summary>
        /// Rebuilds the axis, table and length labels with the current unit text from NumberConverter.LengthUnit.
        /// Call this again after the unit changes.
        /// </summary>
        public void UpdateUnitLabels()
        {
            m_labelX.Text = string.Format(GuiStrings.vvow, NumberConverter.LengthUnit);
            m_labelY.Text = string.Format(GuiStrings.vvoy, NumberConverter.LengthUnit);
            m_labelZ.Text = string.Format(GuiStrings.vvpa, NumberConverter.LengthUnit);

            m_labelTableX.Text = string.Format(GuiStrings.vvov, NumberConverter.LengthUnit);
            m_labelTableY.Text = string.Format(GuiStrings.vvox, NumberConverter.LengthUnit);
            m_labelTableZ.Text = string.Format(GuiStrings.vvoz, NumberConverter.LengthUnit);

            m_labelSpacing.Text = string.Format(GuiStrings.vvop, NumberConverter.LengthUnit);
            m_labelArrayWidth.Text = string.Format(GuiStrings.vvnd, NumberConverter.LengthUnit);
        }

        public void AddInputConfigControl(object control)
        {
            // The group becomes visible only once a control is supplied.
            m_groupBoxInputConfigs.Visible = true;
            m_configContained = (Control) control;
            m_panelInputConfigs.Controls.Add(m_configContained);
            // Docked to the top of m_panelInputConfigs, so it takes the panel's width while
            // keeping its own height, which UpdateInputConfigsHeight reads.
            m_configContained.Dock = DockStyle.Top;
            m_configContained.SizeChanged += OnConfigContainedSizeChanged;
            // Sizes the group once now. Before Load the padding is still zero, and HandleLoad
            // reapplies the height with the measured padding.
            OnConfigContainedSizeChanged(null, null);
        }

        #region Private Methods

        /// <summary>
        /// Each text box gets a quantity name and a handler. DetachValueTextBoxHandlers must list
        /// the same seven pairs so that Dispose unhooks every one.
        /// </summary>
        void InitializeValueTextBoxes(IUnitSystemManager units)
        {
            InitializeValueTextBox(m_textBoxX, QuantityLength, OnXChanged, units);
            InitializeValueTextBox(m_textBoxY, QuantityLength, OnYChanged, units);
            InitializeValueTextBox(m_textBoxZ, QuantityLength, OnZChanged, units);
            InitializeValueTextBox(m_textBoxHor, QuantityAngle, OnHorAngleChanged, units);
            InitializeValueTextBox(m_textBoxSpacing, QuantityLength, OnSpacingChanged, units);
            InitializeValueTextBox(m_textBoxArrayWidth, QuantityLength, OnTotalWidthChanged, units);
            InitializeValueTextBox(m_textBoxCoverageAngle, QuantityAngle, OnCoverageAngleChanged, units);
        }

        /// <summary>
        /// The units and the quantity name are both assigned to the text box before the change handler is
        /// attached.
        /// </summary>
        void InitializeValueTextBox(LengthTextBoxGui textBox, string quantity, Action onValueChanged, IUnitSystemManager units)
        {
            textBox.UnitSystemManager = units;
            textBox.UnitName = quantity;
            textBox.ValueChanged += onValueChanged;
        }

        /// <summary>
        /// Mirrors InitializeValueTextBoxes handler by handler; called from Dispose.
        /// </summary>
        void DetachValueTextBoxHandlers()
        {
            m_textBoxX.ValueChanged -= OnXChanged;
            m_textBoxY.ValueChanged -= OnYChanged;
            m_textBoxZ.ValueChanged -= OnZChanged;
            m_textBoxHor.ValueChanged -= OnHorAngleChanged;
            m_textBoxSpacing.ValueChanged -= OnSpacingChanged;
            m_textBoxArrayWidth.ValueChanged -= OnTotalWidthChanged;
            m_textBoxCoverageAngle.ValueChanged -= OnCoverageAngleChanged;
        }

        void HandleLoad(object sender, EventArgs e)
        {
            // Measured here, once designer sizes are in effect; if a control was added earlier,
            // its group height is recomputed with the new padding.
            UpdateInputConfigsPadding();
            // It multiplies the current AutoScrollMinSize, so a second call would scale the size
            // again; Load runs it once.
            ScaleAutoScrollMinSize();
        }

        /// <summary>
        /// Scales the designed scroll area by the ratio of the current auto-scale width to
        /// m_dpiSettings.DesignDpi. For example, 144 / 96 = 1.5 turns a 400 × 300 minimum size into 600
        /// × 450. The casts truncate, so 333 × 1.5 = 499.5 becomes 499.
        /// </summary>
        void ScaleAutoScrollMinSize()
        {
            SizeF  currentAutoScaleDimensions = CurrentAutoScaleDimensions;
            double sizeMultiplier = (double)currentAutoScaleDimensions.Width / m_dpiSettings.DesignDpi;
            Size newSize = new Size(
                (int)(m_panelAutoScrollAndPadding.AutoScrollMinSize.Width * sizeMultiplier),
                (int)(m_panelAutoScrollAndPadding.AutoScrollMinSize.Height * sizeMultiplier));
            m_panelAutoScrollAndPadding.AutoScrollMinSize = newSize;
        }

        void UpdateInputConfigsPadding()
        {
            // Example: a group box 120 high with a 100-high inner panel gives 20, the border and
            // caption space that UpdateInputConfigsHeight adds back.
            m_configContainedPadding = m_groupBoxInputConfigs.Height - m_panelInputConfigs.Height;

            if (m_configContained != null)
                OnConfigContainedSizeChanged(null, null);
        }

        /// <summary>
        /// The height update is passed to ActionExtensionMethods.WaitableAction instead of being applied directly inside the
        /// size-change notification.
        /// </summary>
        void OnConfigContainedSizeChanged(object sender, EventArgs e)
        {
            ActionExtensionMethods.WaitableAction(UpdateInputConfigsHeight);
        }

        void FillBoxCountComboBox()
        {
            // Items 1 to 99 are boxed ints, so the handlers can unbox SelectedItem with an int
            // cast and the BoxCount setter can select by value.
            for (int count = 1; count < 100; count++)
            {
                m_comboBoxBoxCount.Items.Add(count);
            }
            // Selecting the first item, 1, raises SelectedIndexChanged, but m_boxCountx is already
            // 1, so no ValueChanged goes out.
            m_comboBoxBoxCount.SelectedIndex = 0;
        }

        void FillStackComboBox()
        {
            for (int stack = 1; stack < 4; stack++)
            {
                m_comboBoxStack.Items.Add(stack);
            }
            // Same as for box count: m_stackxy is already 1, so this selection raises no
            // ValueChanged.
            m_comboBoxStack.SelectedIndex = 0;
        }

        void UpdateBoxRows()
        {
            // Surplus rows are removed from the end and disposed, so rows 0 to n-1 stay paired
            // with boxes 0 to n-1.
            while (m_panelBoxRows.Controls.Count > m_configContainedBoxes.Count())
            {
                Control removedRow = m_panelBoxRows.Controls[m_panelBoxRows.Controls.Count - 1];
                m_panelBoxRows.Controls.RemoveAt(m_panelBoxRows.Controls.Count - 1);
                removedRow.Dispose();
            }

            // Existing rows are reused and only shown the new measurement.
            for (int index = 0; index < m_panelBoxRows.Controls.Count; index++)
            {
                BoxTableControl row = (BoxTableControl) m_panelBoxRows.Controls[index];
                BoxMeasurement box = m_configContainedBoxes[index];
                row.ShowMeasurement(box);
            }

            for (int index = m_panelBoxRows.Controls.Count; index < m_configContainedBoxes.Length; index++)
            {
                // New rows take the current m_showBasicProperties, so their delay column matches
                // the header row.
                var row = new BoxTableControl(m_showBasicProperties);
                row.Dock = DockStyle.Bottom;
                row.ShowMeasurement(m_configContainedBoxes[index]);
                m_panelBoxRows.Controls.Add(row);
            }
            int newSize = 0;
            // Every row gets the panel width and the first row's height, and the heights are
            // summed. For three rows 24 high the panel becomes 72 high; with no boxes the loop is
            // skipped and the height becomes 0.
            for (int index = 0; index < m_panelBoxRows.Controls.Count; index++)
            {
                m_panelBoxRows.Controls[index].Width = m_panelBoxRows.Width;
                m_panelBoxRows.Controls[index].Height = m_panelBoxRows.Controls[0].Height;
                newSize += m_panelBoxRows.Controls[index].Size.Height;
            }
            m_panelBoxRows.Size = new Size(m_panelBoxRows.Width,newSize);
            // The group box is resized to end 5 pixels below the row panel.
            m_groupBoxLocationAndDelay.Size = new Size(m_groupBoxLocationAndDelay.Width, m_panelBoxRows.Bottom + 5);
        }

        void OnBoxCountSelectedIndexChanged(object sender, EventArgs e)
        {
            // Under Mono, selecting an unlisted count (1 or 2) clears the selection and raises this event.
            if (m_comboBoxBoxCount.SelectedItem == null || m_boxCountx == (int) m_comboBoxBoxCount.SelectedItem)
                return;

            // Unboxes the selected int; the null case above has already returned.
            m_boxCountx = (int) m_comboBoxBoxCount.SelectedItem;
            RaiseValueChanged("BoxCount");
        }

        void OnSymmetricSetupCheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons raise CheckedChanged on a switch. Only the one becoming checked
            // acts; the one becoming unchecked returns.
            if (m_radioButtonSymetricSetup.Checked)
            {
                // Also returns when the SetupType setter has already stored Full, so programmatic
                // changes raise nothing.
                if (m_positionType == ArraySetupType.Full)
                    return;
                
                m_positionType = ArraySetupType.Full;
                m_groupBoxPositionOrientation.Text =
                    GuiStrings.vvoe;
            }
            else
                return;
            RaiseValueChanged("SetupType");
        }

        void OnAsymmetricSetupCheckedChanged(object sender, EventArgs e)
        {
            if (m_radioButtonAsymmetricSetup.Checked)
            {
                if (m_positionType == ArraySetupType.FirstBox)
                    return;

                m_positionType = ArraySetupType.FirstBox;
                m_groupBoxPositionOrientation.Text =
                    GuiStrings.vvof;
            }
            else
                return;
            RaiseValueChanged("SetupType");
        }

        void RaiseValueChanged(string propertyName)
        {
            // With no subscribers, the call does nothing.
            ValueChanged?.Invoke(propertyName);
        }

        void OnLabelValueChanged(object sender, EventArgs e)
        {
            // Wired to TextCommitted of the label text box, not to every text change.
            RaiseValueChanged("Label");
        }

        void OnXChanged()
        {
            // Only X comes from the text box; Y and Z keep the values held in m_position.
            m_position = m_position.WithX(m_textBoxX.Value);
            RaiseValueChanged("Position");
        }

        void OnYChanged()
        {
            m_position = m_position.WithY(m_textBoxY.Value);
            RaiseValueChanged("Position");
        }

        void OnZChanged()
        {
            m_position = m_position.WithZ(m_textBoxZ.Value);
            RaiseValueChanged("Position");
        }

        /// <summary>
        /// This handler and the three below keep no field: their properties read the text box Value
        /// directly.
        /// </summary>
        void OnHorAngleChanged()
        {
            RaiseValueChanged("HorAngle");
        }

        void OnTotalWidthChanged()
        {
            RaiseValueChanged("TotalWidth");
        }

        void OnCoverageAngleChanged()
        {
            RaiseValueChanged("CoverageAngle");
        }

        void OnSpacingChanged()
        {
            RaiseValueChanged("Spacing");
        }

        void OnStackSelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the event when the Stack setter caused the selection change, since that setter
            // writes m_stackxy first.
            if (m_stackxy == (int) m_comboBoxStack.SelectedItem)
                return;

            m_stackxy = (int) m_comboBoxStack.SelectedItem;
            RaiseValueChanged("Stack");
        }

        #endregion Private Methods

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (m_components != null))
            {
                // Unhooks the seven text-box handlers before the component container is disposed.
                DetachValueTextBoxHandlers();
                m_components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose

        /// <summary>
        /// Builds the control tree from the resource set. The header row starts with six percent
        /// column styles and m_labelTotalDelay in column 5, the state SetShowBasicProperties
        /// expects while m_showBasicProperties is true.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager
resources = new System.ComponentModel.ComponentResourceManager(typeof(sidc));
            m_textBoxLabel = new CommitTextBox();
            m_modelName = new System.Windows.Forms.Label();
            m_groupBoxSystemParameters = new System.Windows.Forms.GroupBox();
            m_radioButtonAsymmetricSetup = new System.Windows.Forms.RadioButton();
            m_radioButtonSymetricSetup = new System.Windows.Forms.RadioButton();
            m_labelSetup = new System.Windows.Forms.Label();
            m_labelLabel = new System.Windows.Forms.Label();
            m_labelModel = new System.Windows.Forms.Label();
            m_groupBoxPositionOrientation = new System.Windows.Forms.GroupBox();
            m_tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            m_panel1 = new System.Windows.Forms.Panel();
            m_labelX = new System.Windows.Forms.Label();
            m_textBoxX = new LengthTextBoxGui();
            m_textBoxY = new LengthTextBoxGui();
            m_labelZ = new System.Windows.Forms.Label();
            m_textBoxZ = new LengthTextBoxGui();
            m_labelY = new System.Windows.Forms.Label();
            m_panel2 = new System.Windows.Forms.Panel();
            m_labelHor = new System.Windows.Forms.Label();
            m_textBoxHor = new LengthTextBoxGui();
            m_groupBoxConfiguration = new System.Windows.Forms.GroupBox();
            m_comboBoxStack = new System.Windows.Forms.ComboBox();
            label1 = new System.Windows.Forms.Label();
            m_delayLabelText = new System.Windows.Forms.Label();
            m_textBoxSpacing = new LengthTextBoxGui();
            m_labelApproxFreqLimit = new System.Windows.Forms.Label();
            m_labelSpacing = new System.Windows.Forms.Label();
            m_labelCoverageAngle = new System.Windows.Forms.Label();
            m_textBoxCoverageAngle = new LengthTextBoxGui();
            m_textBoxArrayWidth = new LengthTextBoxGui();
            m_labelArrayWidth = new System.Windows.Forms.Label();
            m_comboBoxBoxCount = new System.Windows.Forms.ComboBox();
            m_labelBoxCount = new System.Windows.Forms.Label();
            m_groupBoxLocationAndDelay = new System.Windows.Forms.GroupBox();
            m_tableLayoutPanelBoxPropertiesHeaderRow = new System.Windows.Forms.TableLayoutPanel();
            m_labelTableDelay = new System.Windows.Forms.Label();
            m_labelTableZ = new System.Windows.Forms.Label();
            m_labelTableNr = new System.Windows.Forms.Label();
            m_labelTableX = new System.Windows.Forms.Label();
            m_labelTableY = new System.Windows.Forms.Label();
            m_labelTotalDelay = new System.Windows.Forms.Label();
            m_panelBoxRows = new System.Windows.Forms.Panel();
            m_groupBoxInputConfigs = new System.Windows.Forms.GroupBox();
            m_panelInputConfigs = new System.Windows.Forms.Panel();
            m_spacerPanel1 = new System.Windows.Forms.Panel();
            m_spacerPanel2 = new System.Windows.Forms.Panel();
            m_spacerPanel3 = new System.Windows.Forms.Panel();
            m_spacerPanel4 = new System.Windows.Forms.Panel();
            m_panelAutoScrollAndPadding = new System.Windows.Forms.Panel();
            m_spacerPanel0 = new System.Windows.Forms.Panel();
            m_groupBoxSystemParameters.SuspendLayout();
            m_groupBoxPositionOrientation.SuspendLayout();
            m_tableLayoutPanel1.SuspendLayout();
            m_panel1.SuspendLayout();
            m_panel2.SuspendLayout();
            m_groupBoxConfiguration.SuspendLayout();
            m_groupBoxLocationAndDelay.SuspendLayout();
            m_tableLayoutPanelBoxPropertiesHeaderRow.SuspendLayout();
            m_groupBoxInputConfigs.SuspendLayout();
            m_panelAutoScrollAndPadding.SuspendLayout();
            SuspendLayout();
            // 
            // m_textBoxLabel
            // 
            resources.ApplyResources(m_textBoxLabel, "textBoxLabel");
            m_textBoxLabel.Name = "textBoxLabel";
            m_textBoxLabel.TextCommitted += OnLabelValueChanged;
            // 
            // m_modelName
            // 
            resources.ApplyResources(m_modelName, "modelName");
            m_modelName.Name = "modelName";
            // 
            // m_groupBoxSystemParameters
            // 
            m_groupBoxSystemParameters.Controls.Add(m_radioButtonAsymmetricSetup);
            m_groupBoxSystemParameters.Controls.Add(m_radioButtonSymetricSetup);
            m_groupBoxSystemParameters.Controls.Add(m_labelSetup);
            m_groupBoxSystemParameters.Controls.Add(m_labelLabel);
            m_groupBoxSystemParameters.Controls.Add(m_labelModel);
            m_groupBoxSystemParameters.Controls.Add(m_textBoxLabel);
            m_groupBoxSystemParameters.Controls.Add(m_modelName);
            resources.ApplyResources(m_groupBoxSystemParameters, "_groupBoxSystemParameters");
            m_groupBoxSystemParameters.Name = "_groupBoxSystemParameters";
            m_groupBoxSystemParameters.TabStop = false;
            // 
            // m_radioButtonAsymmetricSetup
            // 
            resources.ApplyResources(m_radioButtonAsymmetricSetup, "radioButtonAsymmetricSetup");
            m_radioButtonAsymmetricSetup.Name = "radioButtonAsymmetricSetup";
            m_radioButtonAsymmetricSetup.UseVisualStyleBackColor = true;
            m_radioButtonAsymmetricSetup.CheckedChanged += new System.EventHandler(OnAsymmetricSetupCheckedChanged);
            // 
            // m_radioButtonSymetricSetup
            // 
            resources.ApplyResources(m_radioButtonSymetricSetup, "radioButtonSymetricSetup");
            m_radioButtonSymetricSetup.Checked = true;
            m_radioButtonSymetricSetup.Name = "radioButtonSymetricSetup";
            m_radioButtonSymetricSetup.TabStop = true;
            m_radioButtonSymetricSetup.UseMnemonic = false;
            m_radioButtonSymetricSetup.UseVisualStyleBackColor = true;
            m_radioButtonSymetricSetup.CheckedChanged += new System.EventHandler(OnSymmetricSetupCheckedChanged);
            // 
            // m_labelSetup
            // 
            resources.ApplyResources(m_labelSetup, "labelSetup");
            m_labelSetup.Name = "labelSetup";
            // 
            // m_labelLabel
            // 
            resources.ApplyResources(m_labelLabel, "labelLabel");
            m_labelLabel.Name = "labelLabel";
            // 
            // m_labelModel
            // 
            resources.ApplyResources(m_labelModel, "labelModel");
            m_labelModel.Name = "labelModel";
            // 
            // m_groupBoxPositionOrientation
            // 
            m_groupBoxPositionOrientation.Controls.Add(m_tableLayoutPanel1);
            resources.ApplyResources(m_groupBoxPositionOrientation, "_groupBoxPositionOrientation");
            m_groupBoxPositionOrientation.Name = "_groupBoxPositionOrientation";
            m_groupBoxPositionOrientation.TabStop = false;
            // 
            // m_tableLayoutPanel1
            // 
            resources.ApplyResources(m_tableLayoutPanel1, "tableLayoutPanel1");
            m_tableLayoutPanel1.Controls.Add(m_panel1, 0, 0);
            m_tableLayoutPanel1.Controls.Add(m_panel2, 1, 0);
            m_tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // m_panel1
            // 
            m_panel1.Controls.Add(m_labelX);
            m_panel1.Controls.Add(m_textBoxX);
            m_panel1.Controls.Add(m_textBoxY);
            m_panel1.Controls.Add(m_labelZ);
            m_panel1.Controls.Add(m_textBoxZ);
            m_panel1.Controls.Add(m_labelY);
            resources.ApplyResources(m_panel1, "panel1");
            m_panel1.Name = "panel1";
            // 
            // m_labelX
            // 
            resources.ApplyResources(m_labelX, "labelX");
            m_labelX.Name = "labelX";
            // 
            // m_textBoxX
            // 
            resources.ApplyResources(m_textBoxX, "textBoxX");
            m_textBoxX.UnitName = QuantityLength;
            m_textBoxX.Name = "textBoxX";
            m_textBoxX.UnitSystemManager = new UnitSystemManager();
            m_textBoxX.Value = 0D;
            // 
            // m_textBoxY
            // 
            resources.ApplyResources(m_textBoxY, "textBoxY");
            m_textBoxY.UnitName = QuantityLength;
            m_textBoxY.Name = "textBoxY";
            m_textBoxY.UnitSystemManager = new UnitSystemManager();
            m_textBoxY.Value = 0D;
            // 
            // m_labelZ
            // 
            resources.ApplyResources(m_labelZ, "labelZ");
            m_labelZ.Name = "labelZ";
            // 
            // m_textBoxZ
            // 
            resources.ApplyResources(m_textBoxZ, "textBoxZ");
            m_textBoxZ.UnitName = QuantityLength;
            m_textBoxZ.Name = "textBoxZ";
            m_textBoxZ.UnitSystemManager = new UnitSystemManager();
            m_textBoxZ.Value = 0D;
            // 
            // m_labelY
            // 
            resources.ApplyResources(m_labelY, "labelY");
            m_labelY.Name = "labelY";
            // 
            // m_panel2
            // 
            m_panel2.Controls.Add(m_labelHor);
            m_panel2.Controls.Add(m_textBoxHor);
            resources.ApplyResources(m_panel2, "panel2");
            m_panel2.Name = "panel2";
            // 
            // m_labelHor
            // 
            resources.ApplyResources(m_labelHor, "labelHor");
            m_labelHor.Name = "labelHor";
            // 
            // m_textBoxHor
            // 
            resources.ApplyResources(m_textBoxHor, "textBoxHor");
            m_textBoxHor.UnitName = QuantityLength;
            m_textBoxHor.Name = "textBoxHor";
            m_textBoxHor.UnitSystemManager = new UnitSystemManager();
            m_textBoxHor.Value = 0D;
            // 
            // m_groupBoxConfiguration
            // 
            m_groupBoxConfiguration.Controls.Add(m_comboBoxStack);
            m_groupBoxConfiguration.Controls.Add(label1);
            m_groupBoxConfiguration.Controls.Add(m_delayLabelText);
            m_groupBoxConfiguration.Controls.Add(m_textBoxSpacing);
            m_groupBoxConfiguration.Controls.Add(m_labelApproxFreqLimit);
            m_groupBoxConfiguration.Controls.Add(m_labelSpacing);
            m_groupBoxConfiguration.Controls.Add(m_labelCoverageAngle);
            m_groupBoxConfiguration.Controls.Add(m_textBoxCoverageAngle);
            m_groupBoxConfiguration.Controls.Add(m_textBoxArrayWidth);
            m_groupBoxConfiguration.Controls.Add(m_labelArrayWidth);
            m_groupBoxConfiguration.Controls.Add(m_comboBoxBoxCount);
            m_groupBoxConfiguration.Controls.Add(m_labelBoxCount);
            resources.ApplyResources(m_groupBoxConfiguration, "_groupBoxConfiguration");
            m_groupBoxConfiguration.Name = "_groupBoxConfiguration";
            m_groupBoxConfiguration.TabStop = false;
            // 
            // m_comboBoxStack
            // 
            resources.ApplyResources(m_comboBoxStack, "comboBoxStack");
            m_comboBoxStack.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_comboBoxStack.FormattingEnabled = true;
            m_comboBoxStack.Name = "comboBoxStack";
            m_comboBoxStack.SelectedIndexChanged += new System.EventHandler(OnStackSelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // m_delayLabelText
            // 
            resources.ApplyResources(m_delayLabelText, "valueTextBoxApprexFreqLimit");
            m_delayLabelText.Name = "valueTextBoxApprexFreqLimit";
            // 
            // m_textBoxSpacing
            // 
            resources.ApplyResources(m_textBoxSpacing, "textBoxSpacing");
            m_textBoxSpacing.UnitName = QuantityLength;
            m_textBoxSpacing.Name = "textBoxSpacing";
            m_textBoxSpacing.UnitSystemManager = new UnitSystemManager();
            m_textBoxSpacing.Value = 0D;
            // 
            // m_labelApproxFreqLimit
            // 
            resources.ApplyResources(m_labelApproxFreqLimit, "labelApproxFreqLimit");
            m_labelApproxFreqLimit.Name = "labelApproxFreqLimit";
            // 
            // m_labelSpacing
            // 
            resources.ApplyResources(m_labelSpacing, "labelSpacing");
            m_labelSpacing.Name = "labelSpacing";
            // 
            // m_labelCoverageAngle
            // 
            resources.ApplyResources(m_labelCoverageAngle, "labelCoverageAngle");
            m_labelCoverageAngle.Name = "labelCoverageAngle";
            // 
            // m_textBoxCoverageAngle
            // 
            resources.ApplyResources(m_textBoxCoverageAngle, "textBoxCoverageAngle");
            m_textBoxCoverageAngle.UnitName = QuantityLength;
            m_textBoxCoverageAngle.Name = "textBoxCoverageAngle";
            m_textBoxCoverageAngle.UnitSystemManager = new UnitSystemManager();
            m_textBoxCoverageAngle.Value = 0D;
            // 
            // m_textBoxArrayWidth
            // 
            resources.ApplyResources(m_textBoxArrayWidth, "textBoxArrayWidth");
            m_textBoxArrayWidth.UnitName = QuantityLength;
            m_textBoxArrayWidth.Name = "textBoxArrayWidth";
            m_textBoxArrayWidth.UnitSystemManager = new UnitSystemManager();
            m_textBoxArrayWidth.Value = 0D;
            // 
            // m_labelArrayWidth
            // 
            resources.ApplyResources(m_labelArrayWidth, "labelArrayWidth");
            m_labelArrayWidth.Name = "labelArrayWidth";
            // 
            // m_comboBoxBoxCount
            // 
            resources.ApplyResources(m_comboBoxBoxCount, "comboBoxBoxCount");
            m_comboBoxBoxCount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_comboBoxBoxCount.FormattingEnabled = true;
            m_comboBoxBoxCount.Name = "comboBoxBoxCount";
            m_comboBoxBoxCount.SelectedIndexChanged += new System.EventHandler(OnBoxCountSelectedIndexChanged);
            // 
            // m_labelBoxCount
            // 
            resources.ApplyResources(m_labelBoxCount, "labelBoxCount");
            m_labelBoxCount.Name = "labelBoxCount";
            // 
            // m_groupBoxLocationAndDelay
            // 
            m_groupBoxLocationAndDelay.Controls.Add(m_tableLayoutPanelBoxPropertiesHeaderRow);
            m_groupBoxLocationAndDelay.Controls.Add(m_panelBoxRows);
            resources.ApplyResources(m_groupBoxLocationAndDelay, "_groupBoxLocationAndDelay");
            m_groupBoxLocationAndDelay.Name = "_groupBoxLocationAndDelay";
            m_groupBoxLocationAndDelay.TabStop = false;
            // 
            // m_tableLayoutPanelBoxPropertiesHeaderRow
            // 
            resources.ApplyResources(m_tableLayoutPanelBoxPropertiesHeaderRow, "tableLayoutPanelBoxPropertiesHeaderRow");
            // The column widths (12 / 15.75 % x4 / 25 %): the resx layout settings are not read under Mono.
            foreach (float width in new[] { 12f, 15.75f, 15.75f, 15.75f, 15.75f, 25f })
                m_tableLayoutPanelBoxPropertiesHeaderRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, width));
            m_tableLayoutPanelBoxPropertiesHeaderRow.Controls.Add(m_labelTableDelay, 4, 0);
            m_tableLayoutPanelBoxPropertiesHeaderRow.Controls.Add(m_labelTableZ, 3, 0);
            m_tableLayoutPanelBoxPropertiesHeaderRow.Controls.Add(m_labelTableNr, 0, 0);
            m_tableLayoutPanelBoxPropertiesHeaderRow.Controls.Add(m_labelTableX, 1, 0);
            m_tableLayoutPanelBoxPropertiesHeaderRow.Controls.Add(m_labelTableY, 2, 0);
            m_tableLayoutPanelBoxPropertiesHeaderRow.Controls.Add(m_labelTotalDelay, 5, 0);
            m_tableLayoutPanelBoxPropertiesHeaderRow.Name = "tableLayoutPanelBoxPropertiesHeaderRow";
            // 
            // m_labelTableDelay
            // 
            resources.ApplyResources(m_labelTableDelay, "labelTableDelay");
            m_labelTableDelay.Name = "labelTableDelay";
            // 
            // m_labelTableZ
            // 
            resources.ApplyResources(m_labelTableZ, "labelTableZ");
            m_labelTableZ.Name = "labelTableZ";
            // 
            // m_labelTableNr
            // 
            resources.ApplyResources(m_labelTableNr, "labelTableNr");
            m_labelTableNr.Name = "labelTableNr";
            // 
            // m_labelTableX
            // 
            resources.ApplyResources(m_labelTableX, "labelTableX");
            m_labelTableX.Name = "labelTableX";
            // 
            // m_labelTableY
            // 
            resources.ApplyResources(m_labelTableY, "labelTableY");
            m_labelTableY.Name = "labelTableY";
            // 
            // m_labelTotalDelay
            // 
            resources.ApplyResources(m_labelTotalDelay, "labelTotalDelay");
            m_labelTotalDelay.Name = "labelTotalDelay";
            // 
            // m_panelBoxRows
            // 
            resources.ApplyResources(m_panelBoxRows, "panelBoxRows");
            m_panelBoxRows.Name = "panelBoxRows";
            // 
            // m_groupBoxInputConfigs
            // 
            m_groupBoxInputConfigs.Controls.Add(m_panelInputConfigs);
            resources.ApplyResources(m_groupBoxInputConfigs, "_groupBoxInputConfigs");
            m_groupBoxInputConfigs.Name = "_groupBoxInputConfigs";
            m_groupBoxInputConfigs.TabStop = false;
            // 
            // m_panelInputConfigs
            // 
            resources.ApplyResources(m_panelInputConfigs, "_panelInputConfigs");
            m_panelInputConfigs.Name = "_panelInputConfigs";
            // 
            // m_spacerPanel1
            // 
            resources.ApplyResources(m_spacerPanel1, "spacerPanel1");
            m_spacerPanel1.Name = "spacerPanel1";
            // 
            // m_spacerPanel2
            // 
            resources.ApplyResources(m_spacerPanel2, "spacerPanel2");
            m_spacerPanel2.Name = "spacerPanel2";
            // 
            // m_spacerPanel3
            // 
            resources.ApplyResources(m_spacerPanel3, "spacerPanel3");
            m_spacerPanel3.Name = "spacerPanel3";
            // 
            // m_spacerPanel4
            // 
            resources.ApplyResources(m_spacerPanel4, "spacerPanel4");
            m_spacerPanel4.Name = "spacerPanel4";
            // 
            // m_panelAutoScrollAndPadding
            // 
            resources.ApplyResources(m_panelAutoScrollAndPadding, "_panelAutoScrollAndPadding");
            m_panelAutoScrollAndPadding.Controls.Add(m_groupBoxInputConfigs);
            m_panelAutoScrollAndPadding.Controls.Add(m_spacerPanel4);
            m_panelAutoScrollAndPadding.Controls.Add(m_groupBoxLocationAndDelay);
            m_panelAutoScrollAndPadding.Controls.Add(m_spacerPanel3);
            m_panelAutoScrollAndPadding.Controls.Add(m_groupBoxConfiguration);
            m_panelAutoScrollAndPadding.Controls.Add(m_spacerPanel2);
            m_panelAutoScrollAndPadding.Controls.Add(m_groupBoxPositionOrientation);
            m_panelAutoScrollAndPadding.Controls.Add(m_spacerPanel1);
            m_panelAutoScrollAndPadding.Controls.Add(m_groupBoxSystemParameters);
            m_panelAutoScrollAndPadding.Controls.Add(m_spacerPanel0);
            m_panelAutoScrollAndPadding.Name = "_panelAutoScrollAndPadding";
            // 
            // m_spacerPanel0
            // 
            resources.ApplyResources(m_spacerPanel0, "spacerPanel0");
            m_spacerPanel0.Name = "spacerPanel0";
            // 
            // SubArrayControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(m_panelAutoScrollAndPadding);
            this.Name = "SubArrayControl";
            m_groupBoxSystemParameters.ResumeLayout(false);
            m_groupBoxSystemParameters.PerformLayout();
            m_groupBoxPositionOrientation.ResumeLayout(false);
            m_tableLayoutPanel1.ResumeLayout(false);
            m_panel1.ResumeLayout(false);
            m_panel1.PerformLayout();
            m_panel2.ResumeLayout(false);
            m_panel2.PerformLayout();
            m_groupBoxConfiguration.ResumeLayout(false);
            m_groupBoxConfiguration.PerformLayout();
            m_groupBoxLocationAndDelay.ResumeLayout(false);
            m_tableLayoutPanelBoxPropertiesHeaderRow.ResumeLayout(false);
            m_tableLayoutPanelBoxPropertiesHeaderRow.PerformLayout();
            m_groupBoxInputConfigs.ResumeLayout(false);
            m_panelAutoScrollAndPadding.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        void UpdateInputConfigsHeight()
        {
            // Example: a contained control 250 high with padding 20 sets the group height to 270.
            m_groupBoxInputConfigs.Height = m_configContained.Height + m_configContainedPadding;
        }
    }
}
