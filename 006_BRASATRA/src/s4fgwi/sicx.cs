/*
 * Runs a modal dialog where the user picks a range of boxes (first and last) from an ordered label
 * list, a splay strategy, whether to keep the array tilt angle, and a set of target sub-areas in a
 * two-level checkable tree; a caller configures it through the IAutoSplayDialog properties and
 * listens to the AutoSplay and Cancel events. BoxTypeLabels must be set before FirstBox or
 * LastBox, because those setters check against and index into the stored labels, and TargetAreas
 * must be set before SelectedAreas, because that setter walks the existing tree nodes. The two
 * combo boxes trim each other on every selection, so the first-box list only offers labels before
 * the chosen last box and the last-box list only offers labels after the chosen first box. Neither
 * button closes the form: a listener has to call CloseGui, and closing through the window frame
 * raises Cancel and is refused until CloseGui has set _closeRequested.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.GUI;
using BRASATRA.Focus.GUI.WinForms;
using BRASATRA.Focus.GUI.Interfaces;
using DelegateExtensions = Core.DelegateExtensions;
namespace s4fgwi
{
    /// <summary>
    /// Zusammenfassung für AutoSplayGui.
    /// </summary>
    internal partial class sicx : Form, IAutoSplayDialog
    {
        /// <summary>
        /// The full ordered label list; FirstBox and LastBox report positions in this list, not
        /// positions in the trimmed combo boxes.
        /// </summary>
        private System.Collections.Generic.List<string> _boxTypeLabels = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Ids of the checked sub-area nodes (their ulong Tags); the start button is enabled from
        /// its count after each tree check change.
        /// </summary>
        private System.Collections.Generic.List<ulong> _selectedAreas = new System.Collections.Generic.List<ulong>();
        public sicx()
        {
            //
            // Erforderlich für die Windows Form-Designerunterstützung
            //
            InitializeComponent();
            // The tree handlers are attached only here, so the Detach/Attach pair in SelectedAreas
            // leaves exactly one subscription of each.
            AttachTreeViewEvents(); 

            this._buttonCancel.Text = GuiStrings.vvng;
            _dividerLabel4.Text = "";
            // Both the check box and its text are aligned to the top-left corner.
            _checkBoxKeepArrayTiltAngle.TextAlign = ContentAlignment.TopLeft;
            _checkBoxKeepArrayTiltAngle.CheckAlign = ContentAlignment.TopLeft;
        }

        /// <summary>
        /// Set the list of box as displayed in the first and last box combobox. See also <seealso cref="FirstBox"/> and <seealso cref="LastBox"/>
        /// </summary>
        public System.Collections.Generic.List<string> BoxTypeLabels
        {
            set
            {
                // With fewer than two labels there would be no valid pair of distinct first and
                // last boxes; a null list fails here on Count.
                if (value.Count < 2) { throw new Exception("BoxesTypeLabels must contain at least two elements."); }

                // The caller's list is stored by reference, so later changes to it change what
                // FirstBox and LastBox return.
                _boxTypeLabels = value; 
                _comboBoxFirstBox.Items.Clear();
                _comboBoxLastBox.Items.Clear();

                // Offsets the two lists by one; for labels A,B,C the first combo gets A,B and the
                // last combo gets B,C.
                for (int i = 0; i < value.Count - 1; i++)
                {
                    _comboBoxFirstBox.Items.Add(value[i]);
                    _comboBoxLastBox.Items.Add(value[i + 1]);
                }
            }
        }

        /// <summary>
        /// Setter for the auto splay area tree view.
        /// </summary>
        public System.Collections.Generic.IList<IAutoSplayTargetArea> TargetAreas
        {
            set
            {
                this._treeViewTargetAudienceAreas.BeginUpdate(); 

                this._treeViewTargetAudienceAreas.Nodes.Clear();

                // Only sub-area nodes get a Tag; top-level nodes keep a null Tag, which is how
                // TreeViewAfterCheck tells the two kinds apart.
                foreach (IAutoSplayTargetArea area in value)
                {
                    System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode(area.Name);

                    foreach (IAutoSplaySubArea subArea in area.SubAreas)
                    {
                        System.Windows.Forms.TreeNode treeNode = new System.Windows.Forms.TreeNode(subArea.Name); 

                        treeNode.Tag = subArea.Id; 

                        treeNode1.Nodes.Add(treeNode);
                    }

                    this._treeViewTargetAudienceAreas.Nodes.Add(treeNode1);
                }

                // Expanding everything once is enough because TreeViewBeforeCollapse cancels every
                // collapse.
                this._treeViewTargetAudienceAreas.ExpandAll(); 

                this._treeViewTargetAudienceAreas.EndUpdate(); 

                // An empty area list leaves nothing to select, so starting is blocked.
                this._buttonStartAutoSplay.Enabled = value.Count != 0; 

            }
        }

        /// <summary>
        /// Getter/Setter for the first box that should be auto splayed.
        /// </summary>
        public int FirstBox
        {
            get
            {
                // Returns -1 when nothing is selected; with duplicate labels the earliest match
                // wins.
                return _boxTypeLabels.FindIndex(IsFirstBoxSelected); 
            }
            set
            {
                if ((value < 0) || (value >= _boxTypeLabels.Count))
                {
                    throw new Exception("FirstBox must be greater or equal zero and smaller than BoxTypeLabel.Count");
                }

                // The first combo always holds a prefix of the label list (it is trimmed from the
                // end and refilled in label order), so a combo index equals a label index; this
                // selection raises ComboBoxFirstBoxSelectedIndexChanged, which trims the last
                // combo.
                _comboBoxFirstBox.SelectedIndex = value; 
            }
        }

        /// <summary>
        /// Getter/Setter for the last box that should be auto splayed.
        /// </summary>
        public int LastBox
        {
            get
            {
                return _boxTypeLabels.FindIndex(IsLastBoxSelected); 
            }
            set
            {
                if ((value < 0) || (value >= _boxTypeLabels.Count))
                {
                    throw new Exception("LastBox must be greater or equal zero and smaller than BoxTypeLabel.Count");
                }

                // Gives the combo a selection before the label is chosen by item.
                if(_comboBoxLastBox.SelectedIndex < 0)
                {
                    _comboBoxLastBox.SelectedIndex = 0; 
                }

                // Selected by label rather than index because the last combo starts at label 1 and
                // loses items from its front, so its indices do not match label positions.
                _comboBoxLastBox.SelectedItem = _boxTypeLabels[value]; 
            }
        }

        public AutoSplayStrategy Strategy
        {
            get
            {
                // Checked in this order; when no button is checked the result is Conventional.
                if (_radioButtonArcuate.Checked) { return AutoSplayStrategy.Arcuate;  }
                if (_radioButtonSpiral.Checked) { return AutoSplayStrategy.Spiral; }
                return AutoSplayStrategy.Conventional; 
            }
            set
            {
                switch (value)
                {
                    case AutoSplayStrategy.Conventional:
                        _radioButtonConventional.Checked = true;
                        _radioButtonArcuate.Checked = false; 
                        _radioButtonSpiral.Checked = false;
                        break;
                    case AutoSplayStrategy.Arcuate:
                        _radioButtonConventional.Checked = false;
                        _radioButtonArcuate.Checked = true;
                        _radioButtonSpiral.Checked = false;
                        break;
                    case AutoSplayStrategy.Spiral:
                        _radioButtonConventional.Checked = false;
                        _radioButtonArcuate.Checked = false;
                        _radioButtonSpiral.Checked = true;
                        break;
                    default:
                        // Any value outside the three handled strategies throws.
                        throw new System.NotImplementedException(); 
                }
            }
        }

        public bool ArcStrategyDisabled
        {
            set
            {
                // Only enabling changes here; a checked arcuate or spiral button stays checked, so
                // Strategy can still return a disabled choice.
                if (!value)
                {
                    _radioButtonArcuate.Enabled = true; 
                    _radioButtonSpiral.Enabled = true;  
                }
                else
                {
                    _radioButtonArcuate.Enabled = false;
                    _radioButtonSpiral.Enabled = false;
                }
            }
        }

        public System.Collections.Generic.IList<ulong> SelectedAreas
        {
            get
            {
                // Returns the live internal list, so changes made by the caller affect the dialog
                // state directly.
                return _selectedAreas;
            }
            set
            {
                // Copies the input; ids that match no tree node stay in the list but check
                // nothing.
                _selectedAreas = new System.Collections.Generic.List<ulong>(value);
                //Suppress tree view event handler
                DetachTreeViewEvents(); 
                foreach (System.Windows.Forms.TreeNode node in _treeViewTargetAudienceAreas.Nodes)
                {
                    // A parent is checked when at least one of its children carries a selected id.
                    bool value_true = false;
                    foreach (System.Windows.Forms.TreeNode node1 in node.Nodes)
                    {
                        // Sub-area Tags are unboxed as ulong, so they must have been stored as
                        // ulong by TargetAreas.
                        if (_selectedAreas.Contains((ulong)node1.Tag))
                        {
                            value_true = true;
                        }
                    }
                    node.Checked = value_true;
                    foreach (System.Windows.Forms.TreeNode node1 in node.Nodes)
                    {
                        node1.Checked = _selectedAreas.Contains((ulong)node1.Tag);
                    }
                }
                AttachTreeViewEvents();
                // Restore event handler 
            }
        }

        /// <summary>
        /// The field mirrors the check box; CheckBoxKeepArrayTiltAngleCheckedChanged keeps it in
        /// step with user clicks.
        /// </summary>
        public bool KeepArrayTiltAngle
        {
            get
            {
                return _keepArrayTiltAngle;
            }
            set
            {
                _keepArrayTiltAngle = value;
                _checkBoxKeepArrayTiltAngle.Checked = _keepArrayTiltAngle; 
            }
        }
      
        /// <summary>
        /// Setter for the enabled state of the keep array tilst angle checkbox
        /// </summary>
        public bool KeepArrayTiltAngleEnable
        {
            set { this._checkBoxKeepArrayTiltAngle.Enabled = value; }
        }

        public bool RequestDispatchingShowPanel
        {
            // Advanced mode means the strategy section is expanded.
            get { return this._smallButtonToggleStrategy.Mode == SectionToggleMode.Advanced; }
            set
            {
                if (value)
                {
                    // Setting the mode does not show or hide the panel; AutoSplayGuiLoad or the
                    // next toggle applies it through UpdateStrategyPanel.
                    this._smallButtonToggleStrategy.Mode = SectionToggleMode.Advanced;
                }
                else
                {
                    this._smallButtonToggleStrategy.Mode = SectionToggleMode.Normal; 
                }
            }
        }

        public bool AreasSelectionShowPanel
        {
            get { return this._smallButtonToggleTargetAreas.Mode == SectionToggleMode.Advanced; }
            set
            {
                if (value)
                {
                    // As with the strategy section, visibility follows only in AutoSplayGuiLoad or
                    // on the next toggle.
                    this._smallButtonToggleTargetAreas.Mode = SectionToggleMode.Advanced; 
                }
                else
                {
                    this._smallButtonToggleTargetAreas.Mode = SectionToggleMode.Normal; 
                }
            }
        }

        public event Action AutoSplay;
        public event Action Cancel;

        public void ShowGui()
        {
            // Blocks until the form actually closes, which needs CloseGui to have been called.
            ShowDialog(); 
        }

        public void CloseGui()
        {
            // Stays set, so every later close attempt is allowed through AutoSplayGuiFormClosing.
            _closeRequested = true;

            // While AutoSplayGuiFormClosing is raising Cancel the form is already closing, so
            // Close is skipped and the handler lets that close finish; otherwise Close runs
            // AutoSplayGuiFormClosing, which raises Cancel once more and then closes because the
            // flag is set.
            if (!_isClosing)
            {
                Close(); 
            }
        }

    
        private bool IsFirstBoxSelected(string boxLabel)
        {
            return boxLabel == (string)_comboBoxFirstBox.SelectedItem;
        }

        private bool IsLastBoxSelected(string boxLabel)
        {
            return boxLabel == (string)_comboBoxLastBox.SelectedItem;
        }

        /// <summary>
        /// Filter used when refilling the first combo, so labels already present are not added
        /// twice.
        /// </summary>
        private bool IsNotInFirstBoxItems(string boxLabel)
        {
            return !_comboBoxFirstBox.Items.Contains(boxLabel); 
        }

        private void AttachTreeViewEvents()
        {
            _treeViewTargetAudienceAreas.AfterCheck += TreeViewAfterCheck;
            _treeViewTargetAudienceAreas.BeforeCollapse += TreeViewBeforeCollapse;
            _treeViewTargetAudienceAreas.NodeMouseClick += TreeViewNodeMouseClick;
            // Double clicks reuse the single-click handler, so both rerun the check logic for the
            // clicked node.
            _treeViewTargetAudienceAreas.NodeMouseDoubleClick += TreeViewNodeMouseClick;
        }

        private void DetachTreeViewEvents()
        {
            _treeViewTargetAudienceAreas.AfterCheck -= TreeViewAfterCheck;
            _treeViewTargetAudienceAreas.BeforeCollapse -= TreeViewBeforeCollapse;
            _treeViewTargetAudienceAreas.NodeMouseClick -= TreeViewNodeMouseClick;
            _treeViewTargetAudienceAreas.NodeMouseDoubleClick -= TreeViewNodeMouseClick;
        }

        private static void TreeViewBeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            //Hide collapse option
            e.Cancel = true;
        }

        private void TreeViewAfterCheck(object sender, TreeViewEventArgs e)
        {
            TreeNode node = e.Node;

            // Only sub-area nodes carry a ulong Tag; a top-level node goes to UpdateChildNodes
            // instead.
            if (node.Tag is ulong)
            {
                // True means the id list already matched the check state, so the button state is
                // left as it is.
                if (UpdateSelectedArea(node))
                {
                    return; 
                }
            }
            else
            {
                UpdateChildNodes(node);
            }

            //If all areas are deselected disable OK button
            this._buttonStartAutoSplay.Enabled = _selectedAreas.Count > 0;
        } 

        /// <summary>
        /// Setting a child's Checked raises AfterCheck again, so each child then passes through
        /// UpdateSelectedArea.
        /// </summary>
        private static void UpdateChildNodes(TreeNode parentNode)
        {
            // When a parent becomes checked because one child was checked (UpdateSelectedArea sets
            // it), at least one child is checked and this returns early, leaving the siblings
            // unchecked; checking a parent with no checked children checks all of them.
            if (parentNode.Checked)
            {
                //try to recheck parentnodes
                bool value = false;
                foreach (TreeNode node in parentNode.Nodes)
                {
                    value = value || node.Checked;
                }

                if (value)
                {
                    return; 
                }
            }
    
            if (parentNode.Checked)
            {
                //ckeck all children if parent node is still checked
                foreach (TreeNode node in parentNode.Nodes)
                {
                    {
                        node.Checked = true; 
                    }
                }
            }
            else
            {
                //uncheck all children if parent node is deselected
                foreach (TreeNode node in parentNode.Nodes)
                {
                    node.Checked = false;
                }
            }         
        }

        private bool UpdateSelectedArea(TreeNode areaNode)
        {
            ulong tag = (ulong)areaNode.Tag;

            // Already listed and checked: nothing to do.
            if (_selectedAreas.Contains(tag) && areaNode.Checked)
            {
                return true;
            }

            // The remaining cases are listed but unchecked (remove) or checked but unlisted (add);
            // neither listed nor checked falls to the else and reports no change, which also keeps
            // ids from being added twice.
            if (_selectedAreas.Contains(tag) || areaNode.Checked)
            {
                if (areaNode.Checked)
                {
                    _selectedAreas.Add(tag);
                }
                else
                {
                    _selectedAreas.Remove(tag);
                }
            }
            else
            {
                return true; 
            }

            //Manage parent nodes
            foreach (TreeNode node in _treeViewTargetAudienceAreas.Nodes)
            {
                bool point_selectable = false;
                foreach (TreeNode node1 in node.Nodes.Cast<TreeNode>().Where(child => child.Checked))
                {
                    point_selectable = true;
                }

                if (point_selectable && !node.Checked)
                {
                    node.Checked = true; 
                }
                else if (!point_selectable && node.Checked)
                {
                    node.Checked = false;
                }

            }

            // False tells TreeViewAfterCheck that the selection changed and the start button needs
            // updating.
            return false; 
        }

        private void UpdateStrategyPanel()
        {
            this.SuspendLayout();
            this._panelContainer.SuspendLayout(); 
            // Comparing the mode with the current visibility makes repeated calls harmless, so the
            // height is never added or removed twice; for a 60-pixel panel the form grows or
            // shrinks by 60.
            if ((this._smallButtonToggleStrategy.Mode == SectionToggleMode.Advanced) && !this._panelAutoSplayStrategy.Visible)
            {
                this._panelAutoSplayStrategy.Visible = true;
                this.Height += this._panelAutoSplayStrategy.Height;
            }
            else if((this._smallButtonToggleStrategy.Mode == SectionToggleMode.Normal) && this._panelAutoSplayStrategy.Visible)
            {
                this._panelAutoSplayStrategy.Visible = false;   
                this.Height -= this._panelAutoSplayStrategy.Height;
            }

            this._panelContainer.ResumeLayout();
            this.ResumeLayout(); 
        }

        private void UpdateTargetAreasPanel()
        {
            this.SuspendLayout();
            this._panelContainer.SuspendLayout();
            // Same rule as UpdateStrategyPanel, applied to the target-area section.
            if ((this._smallButtonToggleTargetAreas.Mode == SectionToggleMode.Advanced) && !this._panelTargetAudienceAreas.Visible)
            {
                this._panelTargetAudienceAreas.Visible = true;
                this.Height += this._panelTargetAudienceAreas.Height;
            }
            else if ((this._smallButtonToggleTargetAreas.Mode == SectionToggleMode.Normal) && this._panelTargetAudienceAreas.Visible)
            {
                this._panelTargetAudienceAreas.Visible = false;
                this.Height -= this._panelTargetAudienceAreas.Height;
            }
            this._panelContainer.ResumeLayout();
            this.ResumeLayout(); 
        }

        private void ComboBoxFirstBoxSelectedIndexChanged(object sender, EventArgs e)
        {          
            String selectedItem = (string)_comboBoxFirstBox.SelectedItem;
            // Under Mono, removing the selected item leaves none selected and raises this event.
            if (selectedItem == null) return;

            // Kept so the previous last box can be restored after the list is rebuilt.
            String currentValue = _comboBoxLastBox.Text;
            this._comboBoxLastBox.SuspendLayout();
            // Removes every label up to and including the chosen first box; with labels A,B,C,D
            // and the last list B,C,D, choosing C as first box removes B and C and leaves D.
            int index = _comboBoxLastBox.Items.IndexOf(selectedItem);
            for (int i = 0; i <= index; i++)
            {
                this._comboBoxLastBox.Items.RemoveAt(0);
            }

            // The chosen label is absent when items were trimmed before; walking the labels
            // backward down to it and inserting at the front restores the list in order, so
            // choosing A after the last list was cut to D rebuilds it as B,C,D.
            if (index < 0)
            {
                for(int i = _boxTypeLabels.Count - 1; i >= 0; i--)
                {
                    if (_boxTypeLabels[i] == selectedItem)
                    {
                        break; 
                    }
                    else if(!this._comboBoxLastBox.Items.Contains(_boxTypeLabels[i]))
                    {
                        this._comboBoxLastBox.Items.Insert(0, _boxTypeLabels[i]);
                    }
                }
            }
  

            try
            {
                // Keeps the previous last box if it is still offered. Otherwise the first
                // remaining item is selected.
                this._comboBoxLastBox.Text = currentValue; 
                // If the previous label is gone, index 0 picks the label right after the first
                // box.
                if (_comboBoxLastBox.SelectedIndex < 0)
                {
                    _comboBoxLastBox.SelectedIndex = 0;
                }
            }
            catch
            {
                // Any failure while restoring falls back to the same first remaining item.
                _comboBoxLastBox.SelectedIndex = 0;
            }
            
            _comboBoxLastBox.ResumeLayout(); 
        }

        private void ComboBoxLastBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            String selectedItem = (string)_comboBoxLastBox.SelectedItem;
            // Under Mono, selecting a label the list lacks leaves none selected and raises this event.
            if (selectedItem == null) return;

            String currentValue = _comboBoxFirstBox.Text;
            this._comboBoxFirstBox.SuspendLayout();
            // The first list is cut from the end down to the chosen last box; with A,B,C listed
            // and B chosen as last box only A remains.
            int index = _comboBoxFirstBox.Items.IndexOf(selectedItem);
            // When the label is absent, IndexOf gives -1 and Math.Max turns it into 0, so the
            // whole list is cleared and then rebuilt below.
            for (int i = _comboBoxFirstBox.Items.Count - 1; i >= System.Math.Max(0, index); i--)
            {
                this._comboBoxFirstBox.Items.RemoveAt(_comboBoxFirstBox.Items.Count - 1);
            }

            if (index < 0)
            {
                // Refills with every label before the chosen last box, in label order, so the
                // first list stays a prefix of the labels.
                foreach (String boxTypeLabel in _boxTypeLabels.TakeWhile(label => label != selectedItem).Where(IsNotInFirstBoxItems))
                {
                    _comboBoxFirstBox.Items.Add(boxTypeLabel);
                }
            }

            try
            {
                _comboBoxFirstBox.Text = currentValue; 
                if (_comboBoxFirstBox.SelectedIndex < 0)
                {
                    // Falls back to the label right before the last box.
                    _comboBoxFirstBox.SelectedIndex = _comboBoxFirstBox.Items.Count - 1;
                }
            }
            catch
            {
                _comboBoxFirstBox.SelectedIndex = _comboBoxFirstBox.Items.Count - 1;
            }

            _comboBoxFirstBox.ResumeLayout(); 
         }
        private void DividerLabel2Click(object sender, System.EventArgs e)
        {
            // Clicking the section's divider toggles it just like the arrow button.
            this.SmallButtonToggleStrategyClick(sender, e);
        }

        private void DividerLabel3Click(object sender, System.EventArgs e)
        {
            this.SmallButtonToggleTargetAreasClick(sender, e);
        }

        private void SmallButtonToggleStrategyClick(object sender, System.EventArgs e)
        {
            // Flips between Normal and Advanced, then resizes the form to match.
            this._smallButtonToggleStrategy.Mode = this._smallButtonToggleStrategy.Mode == SectionToggleMode.Normal ? SectionToggleMode.Advanced : SectionToggleMode.Normal; 
            this.UpdateStrategyPanel(); 
        }

        private void SmallButtonToggleTargetAreasClick(object sender, System.EventArgs e)
        {
            this._smallButtonToggleTargetAreas.Mode = this._smallButtonToggleTargetAreas.Mode == SectionToggleMode.Normal ? SectionToggleMode.Advanced : SectionToggleMode.Normal;
            this.UpdateTargetAreasPanel(); 
        }

        private void ButtonStartAutoSplayClick(object sender, System.EventArgs e)
        {
            // Does not close the form; the listener closes it through CloseGui. The form's
            // AcceptButton is this button, so Enter triggers this too.
            DelegateExtensions.SafeInvoke(AutoSplay); 
        }

        private void ButtonCancelClick(object sender, System.EventArgs e)
        {
            // The form stays open unless a Cancel listener calls CloseGui.
            DelegateExtensions.SafeInvoke(Cancel); 
        }

        private void CheckBoxKeepArrayTiltAngleCheckedChanged(object sender, System.EventArgs e)
        {
            this._keepArrayTiltAngle = this._checkBoxKeepArrayTiltAngle.Checked;
        }

        private void AutoSplayGuiLoad(object sender, System.EventArgs e)
        {
            // Applies any section modes set before the form was shown.
            this.UpdateStrategyPanel();
            this.UpdateTargetAreasPanel();
        }

        private void TreeViewNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Runs the check logic on every click, even when no check box changed;
            // UpdateSelectedArea reports no change for sub-area nodes that are already consistent,
            // while a top-level node always passes through UpdateChildNodes.
            this.TreeViewAfterCheck(sender, new TreeViewEventArgs(e.Node)); 
        }
    }
}
