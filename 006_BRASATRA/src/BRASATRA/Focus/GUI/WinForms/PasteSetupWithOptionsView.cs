/*
 * Shows a modal WinForms dialog with thirteen check boxes for choosing which parts of a copied
 * setup to paste. Each option is held twice, in a private bool and in its check box. The public
 * setters write both, and each CheckedChanged handler copies the box back into its bool and then
 * raises OptionsChanged. The OK, Default and Cancel buttons only raise events for a listener on
 * the interface, which decides what to do and can call CloseView, while Select All and Deselect
 * All set the boxes directly and so go through the same change handlers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.GUI.WinForms.ExtendedControls;
using BRASATRA.Utils;
using EventHelper = Core.DelegateExtensions;

namespace BRASATRA.Focus.GUI.WinForms
{
    public class PasteSetupWithOptionsView : Form, IPasteSetupWithOptionsView
    {
        /// <summary>
        /// Each bool below mirrors the Checked state of one check box and is what the matching
        /// public getter returns; setters and CheckedChanged handlers keep the two in step in both
        /// directions.
        /// </summary>
        private bool pasteX;

        private bool pasteY;

        private bool pasteZ;

        private bool pasteHorizontal;

        private bool pasteVertical;

        private bool pasteHeightLimit;

        private bool pastePrimaryStructure;

        private bool pasteGainsAndGainGroups;

        private bool pasteSplayAngles;

        private bool pasteInputConfigs;

        private bool pasteVirtualEQ;

        private bool pasteFilters;

        private bool pastePinPoints;

        /// <summary>
        /// Dispose releases this container only when it is non-null.
        /// </summary>
        private IContainer components;

        private CheckBox checkBoxPasteX;

        private CheckBox checkBoxPasteY;

        private CheckBox checkBoxPasteZ;

        private CheckBox checkBoxPasteHor;

        private CheckBox checkBoxPasteVer;

        private CheckBox checkBoxPasteHeightLimit;

        private Button buttonOk;

        private Button buttonCancel;

        private CheckBox checkBoxPastePrimaryStructure;

        private CheckBox checkBoxPasteGainsAndGainGroups;

        private CheckBox checkBoxPasteSplayAngles;

        private CheckBox checkBoxPasteVirtualEQ;

        private CheckBox checkBoxPastePinPoints;

        private CheckBox checkBoxPasteInputConfigs;

        private CheckBox checkBoxPasteFilters;

        private Label labelCopy;

        private Label labelNote;

        private Button buttonDeselectAll;

        private Button buttonSelectAll;

        private EtchedLine label1;

        private Button buttonDefault;

        /// <summary>
        /// InitializeComponent must run before any property setter is used, because every setter
        /// writes to a check box created there.
        /// </summary>
        public PasteSetupWithOptionsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The setter stores the value first and then sets the box; a CheckBox raises
        /// CheckedChanged only when its state actually differs, so setting true on an unchecked box
        /// raises OptionsChanged once, and setting true again raises nothing.
        /// </summary>
        public bool PasteX
        {
            get
            {
                return pasteX;
            }
            set
            {
                pasteX = value;
                checkBoxPasteX.Checked = pasteX;
            }
        }

        public bool PasteY
        {
            get
            {
                return pasteY;
            }
            set
            {
                pasteY = value;
                checkBoxPasteY.Checked = pasteY;
            }
        }

        public bool PasteZ
        {
            get
            {
                return pasteZ;
            }
            set
            {
                pasteZ = value;
                checkBoxPasteZ.Checked = pasteZ;
            }
        }

        public bool PasteHorizontal
        {
            get
            {
                return pasteHorizontal;
            }
            set
            {
                pasteHorizontal = value;
                checkBoxPasteHor.Checked = pasteHorizontal;
            }
        }

        public bool PasteVertical
        {
            get
            {
                return pasteVertical;
            }
            set
            {
                pasteVertical = value;
                checkBoxPasteVer.Checked = pasteVertical;
            }
        }

        public bool PasteHeightLimit
        {
            get
            {
                return pasteHeightLimit;
            }
            set
            {
                pasteHeightLimit = value;
                checkBoxPasteHeightLimit.Checked = pasteHeightLimit;
            }
        }

        public bool PastePrimaryStructure
        {
            get
            {
                return pastePrimaryStructure;
            }
            set
            {
                pastePrimaryStructure = value;
                checkBoxPastePrimaryStructure.Checked = pastePrimaryStructure;
            }
        }

        public bool PasteGainsAndGainGroups
        {
            get
            {
                return pasteGainsAndGainGroups;
            }
            set
            {
                pasteGainsAndGainGroups = value;
                checkBoxPasteGainsAndGainGroups.Checked = pasteGainsAndGainGroups;
            }
        }

        public bool PasteSplayAngles
        {
            get
            {
                return pasteSplayAngles;
            }
            set
            {
                pasteSplayAngles = value;
                checkBoxPasteSplayAngles.Checked = pasteSplayAngles;
            }
        }

        public bool PasteInputConfigs
        {
            get
            {
                return pasteInputConfigs;
            }
            set
            {
                pasteInputConfigs = value;
                checkBoxPasteInputConfigs.Checked = pasteInputConfigs;
            }
        }

        public bool PasteVirtualEQ
        {
            get
            {
                return pasteVirtualEQ;
            }
            set
            {
                pasteVirtualEQ = value;
                checkBoxPasteVirtualEQ.Checked = pasteVirtualEQ;
            }
        }

        public bool PasteFilters
        {
            get
            {
                return pasteFilters;
            }
            set
            {
                pasteFilters = value;
                checkBoxPasteFilters.Checked = pasteFilters;
            }
        }

        public bool PastePinPoints
        {
            get
            {
                return pastePinPoints;
            }
            set
            {
                pastePinPoints = value;
                checkBoxPastePinPoints.Checked = pastePinPoints;
            }
        }

        /// <summary>
        /// Closing a form shown through ShowDialog ends its modal loop, so this makes ShowView
        /// return.
        /// </summary>
        public void CloseView()
        {
            Close();
        }

        /// <summary>
        /// The OK button has no DialogResult, so after OkClicked the form stays open until a
        /// listener calls CloseView.
        /// </summary>
        public event Action OkClicked;

        public event Action OptionsChanged;

        public event Action DefaultClicked;

        /// <summary>
        /// Cancel carries DialogResult.Cancel and is the form's CancelButton, so both a click and
        /// the Escape key raise this event and the modal dialog then closes without a CloseView
        /// call; closing from the title bar raises no event.
        /// </summary>
        public event Action CancelClicked;

        /// <summary>
        /// Only toggles the visibility of labelNote; its text and position come from the form's
        /// resources.
        /// </summary>
        public void ShowNote()
        {
            labelNote.Visible = true;
        }

        public void HideNote()
        {
            labelNote.Visible = false;
        }

        /// <summary>
        /// Visibility alone changes here: hiding the box leaves its Checked state and pasteFilters
        /// as they were, and Select All and Deselect All still set it while hidden.
        /// </summary>
        public void ShowFilterOption()
        {
            checkBoxPasteFilters.Visible = true;
        }

        public void HideFilterOption()
        {
            checkBoxPasteFilters.Visible = false;
        }

        /// <summary>
        /// ShowDialog blocks the caller until the form closes, through CloseView, the Cancel button
        /// or the window's close box.
        /// </summary>
        public void ShowView()
        {
            ShowDialog();
        }

        /// <summary>
        /// Raises OkClicked only; pressing Enter also reaches it because buttonOk is the
        /// AcceptButton.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            EventHelper.SafeInvoke(OkClicked);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            EventHelper.SafeInvoke(CancelClicked);
        }

        /// <summary>
        /// The field is updated before OptionsChanged is raised, so a listener reading PasteX
        /// inside that event sees the new state; the handlers below follow the same order.
        /// </summary>
        private void checkBoxPasteX_CheckedChanged(object sender, EventArgs e)
        {
            pasteX = checkBoxPasteX.Checked;
            EventHelper.SafeInvoke(OptionsChanged);
        }

        private void checkBoxPasteY_CheckedChanged(object sender, EventArgs e)
        {
            pasteY = checkBoxPasteY.Checked;
            EventHelper.SafeInvoke(OptionsChanged);
        }

        private void checkBoxPasteZ_CheckedChanged(object sender, EventArgs e)
        {
            pasteZ = checkBoxPasteZ.Checked;
            EventHelper.SafeInvoke(OptionsChanged);
        }

        private void checkBoxPasteHor_CheckedChanged(object sender, EventArgs e)
        {
            pasteHorizontal = checkBoxPasteHor.Checked;
            EventHelper.SafeInvoke(OptionsChanged);
        }

        private void checkBoxPasteVer_CheckedChanged(object sender, EventArgs e)
        {
            pasteVertical = checkBoxPasteVer.Checked;
            EventHelper.SafeInvoke(OptionsChanged);
        }

        private void checkBoxPasteHeightLimit_CheckedChanged(object sender, EventArgs e)
        {
            pasteHeightLimit = checkBoxPasteHeightLimit.Checked;
            EventHelper.SafeInvoke(OptionsChanged);
        }

        private void checkBoxPastePrimaryStructure_CheckedChanged(object sender, EventArgs e)
        {
            pastePrimaryStructure = checkBoxPastePrimaryStructure.Checked;
            EventHelper.SafeInvoke(OptionsChanged);
        }

        private void checkBoxPasteGainsAndGainGroups_CheckedChanged(object sender, EventArgs e)
        {
            pasteGainsAndGainGroups = checkBoxPasteGainsAndGainGroups.Checked;
            EventHelper.SafeInvoke(OptionsChanged);
        }

        private void checkBoxPastePinPoints_CheckedChanged(object sender, EventArgs e)
        {
            pastePinPoints = checkBoxPastePinPoints.Checked;
            EventHelper.SafeInvoke(OptionsChanged);
        }

        private void checkBoxPasteFilters_CheckedChanged(object sender, EventArgs e)
        {
            pasteFilters = checkBoxPasteFilters.Checked;
            EventHelper.SafeInvoke(OptionsChanged);
        }

        private void checkBoxPasteSplayAngles_CheckedChanged(object sender, EventArgs e)
        {
            pasteSplayAngles = checkBoxPasteSplayAngles.Checked;
            EventHelper.SafeInvoke(OptionsChanged);
        }

        private void checkBoxPasteVirtualEQ_CheckedChanged(object sender, EventArgs e)
        {
            pasteVirtualEQ = checkBoxPasteVirtualEQ.Checked;
            EventHelper.SafeInvoke(OptionsChanged);
        }

        private void checkBoxPasteInputConfigs_CheckedChanged(object sender, EventArgs e)
        {
            pasteInputConfigs = checkBoxPasteInputConfigs.Checked;
            EventHelper.SafeInvoke(OptionsChanged);
        }

        /// <summary>
        /// Each assignment that flips a box raises its own CheckedChanged, so starting with all
        /// thirteen unchecked a listener gets thirteen OptionsChanged calls in this order, and
        /// boxes already checked add none.
        /// </summary>
        private void buttonSelectAll_Click(object sender, EventArgs e)
        {
            checkBoxPasteX.Checked = true;
            checkBoxPasteY.Checked = true;
            checkBoxPasteZ.Checked = true;
            checkBoxPasteHor.Checked = true;
            checkBoxPasteVer.Checked = true;
            checkBoxPasteHeightLimit.Checked = true;
            checkBoxPastePrimaryStructure.Checked = true;
            checkBoxPasteGainsAndGainGroups.Checked = true;
            checkBoxPastePinPoints.Checked = true;
            checkBoxPasteFilters.Checked = true;
            checkBoxPasteSplayAngles.Checked = true;
            checkBoxPasteVirtualEQ.Checked = true;
            checkBoxPasteInputConfigs.Checked = true;
        }

        /// <summary>
        /// Works like Select All in reverse: only boxes that were checked raise OptionsChanged, one
        /// call each.
        /// </summary>
        private void buttonDeselectAll_Click(object sender, EventArgs e)
        {
            checkBoxPasteX.Checked = false;
            checkBoxPasteY.Checked = false;
            checkBoxPasteZ.Checked = false;
            checkBoxPasteHor.Checked = false;
            checkBoxPasteVer.Checked = false;
            checkBoxPasteHeightLimit.Checked = false;
            checkBoxPastePrimaryStructure.Checked = false;
            checkBoxPasteGainsAndGainGroups.Checked = false;
            checkBoxPastePinPoints.Checked = false;
            checkBoxPasteFilters.Checked = false;
            checkBoxPasteSplayAngles.Checked = false;
            checkBoxPasteVirtualEQ.Checked = false;
            checkBoxPasteInputConfigs.Checked = false;
        }

        /// <summary>
        /// Changes no box itself; any reset to defaults comes from a listener writing the public
        /// properties, which flows through the setters and their change handlers.
        /// </summary>
        private void buttonDefault_Click(object sender, EventArgs e)
        {
            EventHelper.SafeInvoke(DefaultClicked);
        }

        /// <summary>
        /// Releases the components container when disposing from code, then lets Form release its
        /// controls and window.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds every control, applies text, size and position from the form's resources keyed by
        /// each control name, wires each box's CheckedChanged and each button's Click, and sets
        /// Enter and Escape to OK and Cancel; SuspendLayout and ResumeLayout keep layout from
        /// running until all controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PasteSetupWithOptionsView));
            checkBoxPasteX = new CheckBox();
            checkBoxPasteY = new CheckBox();
            checkBoxPasteZ = new CheckBox();
            checkBoxPasteHor = new CheckBox();
            checkBoxPasteVer = new CheckBox();
            checkBoxPasteHeightLimit = new CheckBox();
            buttonOk = new Button();
            buttonCancel = new Button();
            checkBoxPastePrimaryStructure = new CheckBox();
            checkBoxPasteGainsAndGainGroups = new CheckBox();
            checkBoxPasteSplayAngles = new CheckBox();
            checkBoxPasteVirtualEQ = new CheckBox();
            checkBoxPastePinPoints = new CheckBox();
            checkBoxPasteInputConfigs = new CheckBox();
            checkBoxPasteFilters = new CheckBox();
            labelCopy = new Label();
            labelNote = new Label();
            buttonDeselectAll = new Button();
            buttonSelectAll = new Button();
            label1 = new EtchedLine();
            buttonDefault = new Button();
            SuspendLayout();
            resources.ApplyResources(checkBoxPasteX, "checkBoxPasteX");
            checkBoxPasteX.Name = "checkBoxPasteX";
            checkBoxPasteX.UseVisualStyleBackColor = true;
            checkBoxPasteX.CheckedChanged += new EventHandler(checkBoxPasteX_CheckedChanged);
            resources.ApplyResources(checkBoxPasteY, "checkBoxPasteY");
            checkBoxPasteY.Name = "checkBoxPasteY";
            checkBoxPasteY.UseVisualStyleBackColor = true;
            checkBoxPasteY.CheckedChanged += new EventHandler(checkBoxPasteY_CheckedChanged);
            resources.ApplyResources(checkBoxPasteZ, "checkBoxPasteZ");
            checkBoxPasteZ.Name = "checkBoxPasteZ";
            checkBoxPasteZ.UseVisualStyleBackColor = true;
            checkBoxPasteZ.CheckedChanged += new EventHandler(checkBoxPasteZ_CheckedChanged);
            resources.ApplyResources(checkBoxPasteHor, "checkBoxPasteHor");
            checkBoxPasteHor.Name = "checkBoxPasteHor";
            checkBoxPasteHor.UseVisualStyleBackColor = true;
            checkBoxPasteHor.CheckedChanged += new EventHandler(checkBoxPasteHor_CheckedChanged);
            resources.ApplyResources(checkBoxPasteVer, "checkBoxPasteVer");
            checkBoxPasteVer.Name = "checkBoxPasteVer";
            checkBoxPasteVer.UseVisualStyleBackColor = true;
            checkBoxPasteVer.CheckedChanged += new EventHandler(checkBoxPasteVer_CheckedChanged);
            resources.ApplyResources(checkBoxPasteHeightLimit, "checkBoxPasteHeightLimit");
            checkBoxPasteHeightLimit.Name = "checkBoxPasteHeightLimit";
            checkBoxPasteHeightLimit.UseVisualStyleBackColor = true;
            checkBoxPasteHeightLimit.CheckedChanged += new EventHandler(checkBoxPasteHeightLimit_CheckedChanged);
            resources.ApplyResources(buttonOk, "buttonOk");
            buttonOk.Name = "buttonOk";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += new EventHandler(buttonOk_Click);
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Name = "buttonCancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            resources.ApplyResources(checkBoxPastePrimaryStructure, "checkBoxPastePrimaryStructure");
            checkBoxPastePrimaryStructure.Name = "checkBoxPastePrimaryStructure";
            checkBoxPastePrimaryStructure.UseVisualStyleBackColor = true;
            checkBoxPastePrimaryStructure.CheckedChanged += new EventHandler(checkBoxPastePrimaryStructure_CheckedChanged);
            resources.ApplyResources(checkBoxPasteGainsAndGainGroups, "checkBoxPasteGainsAndGainGroups");
            checkBoxPasteGainsAndGainGroups.Name = "checkBoxPasteGainsAndGainGroups";
            checkBoxPasteGainsAndGainGroups.UseVisualStyleBackColor = true;
            checkBoxPasteGainsAndGainGroups.CheckedChanged += new EventHandler(checkBoxPasteGainsAndGainGroups_CheckedChanged);
            resources.ApplyResources(checkBoxPasteSplayAngles, "checkBoxPasteSplayAngles");
            checkBoxPasteSplayAngles.Name = "checkBoxPasteSplayAngles";
            checkBoxPasteSplayAngles.UseVisualStyleBackColor = true;
            checkBoxPasteSplayAngles.CheckedChanged += new EventHandler(checkBoxPasteSplayAngles_CheckedChanged);
            resources.ApplyResources(checkBoxPasteVirtualEQ, "checkBoxPasteVirtualEQ");
            checkBoxPasteVirtualEQ.Name = "checkBoxPasteVirtualEQ";
            checkBoxPasteVirtualEQ.UseVisualStyleBackColor = true;
            checkBoxPasteVirtualEQ.CheckedChanged += new EventHandler(checkBoxPasteVirtualEQ_CheckedChanged);
            resources.ApplyResources(checkBoxPastePinPoints, "checkBoxPastePinPoints");
            checkBoxPastePinPoints.Name = "checkBoxPastePinPoints";
            checkBoxPastePinPoints.UseVisualStyleBackColor = true;
            checkBoxPastePinPoints.CheckedChanged += new EventHandler(checkBoxPastePinPoints_CheckedChanged);
            resources.ApplyResources(checkBoxPasteInputConfigs, "checkBoxPasteInputConfigs");
            checkBoxPasteInputConfigs.Name = "checkBoxPasteInputConfigs";
            checkBoxPasteInputConfigs.UseVisualStyleBackColor = true;
            checkBoxPasteInputConfigs.CheckedChanged += new EventHandler(checkBoxPasteInputConfigs_CheckedChanged);
            resources.ApplyResources(checkBoxPasteFilters, "checkBoxPasteFilters");
            checkBoxPasteFilters.Name = "checkBoxPasteFilters";
            checkBoxPasteFilters.UseVisualStyleBackColor = true;
            checkBoxPasteFilters.CheckedChanged += new EventHandler(checkBoxPasteFilters_CheckedChanged);
            resources.ApplyResources(labelCopy, "labelCopy");
            labelCopy.Name = "labelCopy";
            resources.ApplyResources(labelNote, "labelNote");
            labelNote.Name = "labelNote";
            resources.ApplyResources(buttonDeselectAll, "buttonDeselectAll");
            buttonDeselectAll.Name = "buttonDeselectAll";
            buttonDeselectAll.UseVisualStyleBackColor = true;
            buttonDeselectAll.Click += new EventHandler(buttonDeselectAll_Click);
            resources.ApplyResources(buttonSelectAll, "buttonSelectAll");
            buttonSelectAll.Name = "buttonSelectAll";
            buttonSelectAll.UseVisualStyleBackColor = true;
            buttonSelectAll.Click += new EventHandler(buttonSelectAll_Click);
            resources.ApplyResources(label1, "label1");
            label1.ShowCaption = false;
            label1.Orientation = EtchedLineOrientation.Horizontal;
            label1.LineStyle = Border3DStyle.Etched;
            label1.Name = "label1";
            resources.ApplyResources(buttonDefault, "buttonDefault");
            buttonDefault.Name = "buttonDefault";
            buttonDefault.UseVisualStyleBackColor = true;
            buttonDefault.Click += new EventHandler(buttonDefault_Click);
            AcceptButton = buttonOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            base.Controls.Add(buttonDefault);
            base.Controls.Add(label1);
            base.Controls.Add(buttonSelectAll);
            base.Controls.Add(buttonDeselectAll);
            base.Controls.Add(labelNote);
            base.Controls.Add(labelCopy);
            base.Controls.Add(checkBoxPasteFilters);
            base.Controls.Add(checkBoxPasteInputConfigs);
            base.Controls.Add(checkBoxPastePinPoints);
            base.Controls.Add(checkBoxPasteVirtualEQ);
            base.Controls.Add(checkBoxPasteSplayAngles);
            base.Controls.Add(checkBoxPasteGainsAndGainGroups);
            base.Controls.Add(checkBoxPastePrimaryStructure);
            base.Controls.Add(buttonCancel);
            base.Controls.Add(buttonOk);
            base.Controls.Add(checkBoxPasteHeightLimit);
            base.Controls.Add(checkBoxPasteVer);
            base.Controls.Add(checkBoxPasteHor);
            base.Controls.Add(checkBoxPasteZ);
            base.Controls.Add(checkBoxPasteY);
            base.Controls.Add(checkBoxPasteX);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PasteSetupWithOptionsView";
            ShowIcon = false;
            ShowInTaskbar = false;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
