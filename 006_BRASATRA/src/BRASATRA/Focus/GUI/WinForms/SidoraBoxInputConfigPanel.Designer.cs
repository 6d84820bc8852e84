using System;

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BRASATRA.Drawing.Themes;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.GUI;
using BRASATRA.GUI.WinForms.ExtendedControls;
using GuiThread = BRASATRA.GUI.WinForms.ExtendedControls.ActionExtensionMethods;

namespace BRASATRA.Focus.GUI.WinForms
{
   partial class SidoraBoxInputConfigPanel
   {
      private int _componentCount = 0;

      private Divider _groupBoxFilterMenu;
      private ComboBox _comboBoxInputConfig;
      private Label _labelNoFilterSettings;

      private readonly List<Label> _labelList;
      private readonly List<ComboBox> _comboBoxList;

      private bool _updatingUI = false;

      private IBoxNode _boxNode; // Node for the currently displayed filter setup.
        private System.ComponentModel.IContainer components;

      #region Public

#pragma warning disable 612
      /// <summary>
      /// Called when updating the box representation.
      /// </summary>
      /// <param name="index"> Index of the box output in the visualization. </param>
      /// <param name="label"> Filter name. </param>
      public void OnBoxFilterIndexChanged(int index, string label)
      {
         _groupBoxFilterMenu.Text = string.Format("{0}: {1}", index + 1, label);
      }
#pragma warning restore 612

      /// <summary>
      /// User input has changed, either manually or through data run.
      /// </summary>
      /// <param name="node"></param>
      public void OnCurrentNodeChanged(IBoxNode node)
      {
         SetBoxNode(node);
         UpdateUI();
      }

      /// <summary>
      /// Gets the control that displays this panel.
      /// </summary>
      /// <returns>This panel.</returns>
      public object GetControl()
      {
         return this;
      }
      #endregion Public

      #region UI Events


      /// <summary>
      /// Push filter selection to filterType.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void InputSelectOnIndexChanged( object sender, EventArgs e )
      {
         if( _updatingUI == true )
         {
            return; // This is automatically updated and should not be passed forwards.
         }
         int index = (int)( sender as ComboBox ).Tag;
         string val = ( ( sender as ComboBox ).SelectedItem as IBoxInputConfigEntry ).Value;
         _boxNode.Inputs[index].SelectedValue = val;
      }
      /// <summary>
      /// Push input configuration selection to node filter configuration, and update.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>

      private void InputConfigSelectOnIndexChanged(object sender,  EventArgs e)
      {
         if( _updatingUI == false )
         {
            _boxNode.CurrentConfig = ( _comboBoxInputConfig.SelectedItem as IBoxFilterConfigEntry ).CurrentIndex;
         }
      }

      /// <summary>
      /// Options of the node changed; re-register input events if needed and update.
      /// </summary>
      /// <param name="change"> Kind of change. </param>
      private void NodeOnUserOptionChanged(BoxNodeChanges change)
      {
         if ( change.HasFlag( BoxNodeChanges.InputsChanged ) )
         {
            RemoveInputEventHandling();
            AddInputEventHandling();
         }
         GuiThread.WaitableAction( UpdateUI );
      }

      /// <summary>
      /// Options of an input changed; update.
      /// </summary>
      private void InputOnOptionsChanged()
      {
         GuiThread.WaitableAction( UpdateUI );
      }
      #endregion UI Events

      #region Private

      /// <summary>
      /// Update all UI elements when a change happens.
      /// All UI elements have an event that triggers this function.
      /// The _updateUI flag is used to prevent recursive calls to this function.
      /// </summary>
      private void UpdateUI()
      {
         // This function can be called when the updating the UI, which ends up in trouble.
         // Ignore the recursive calls instead of putting locks everywhere.
         _updatingUI = true;

         UpdateFilterMenu();
         UpdateInput();

         _updatingUI = false;
      }

      /// <summary>
      /// Replace the displayed node and move the event handling to it.
      /// </summary>
      /// <param name="node"> New node. </param>
      private void SetBoxNode(IBoxNode node)
      {
         if ( _boxNode != null )
         {
            _boxNode.OnUserOptionChanged -= NodeOnUserOptionChanged;
            RemoveInputEventHandling();
         }

         _boxNode = node;
         _boxNode.OnUserOptionChanged += NodeOnUserOptionChanged;
         AddInputEventHandling();
      }

      /// <summary>
      /// Register for option changes of all inputs.
      /// </summary>
      private void AddInputEventHandling()
      {
         foreach ( IBoxInput input in _boxNode.Inputs )
         {
            input.OnOptionsChanged += InputOnOptionsChanged;
         }
      }

      /// <summary>
      /// Unregister from option changes of all inputs.
      /// </summary>
      private void RemoveInputEventHandling()
      {
         foreach ( IBoxInput input in _boxNode.Inputs )
         {
            input.OnOptionsChanged -= InputOnOptionsChanged;
         }
      }

      /// <summary>
      /// Updates the box configuration setting (comboBoxInputConfig) of the box inputs settings.
      /// </summary>
      private void UpdateFilterMenu()
      {
         bool wasUpdatingUI = _updatingUI;
         _updatingUI = true;
         _comboBoxInputConfig.DisplayMember = "Label";
         _comboBoxInputConfig.Items.Clear();
         foreach( IBoxFilterConfigEntry ce in _boxNode.ConfigEntries )
         {
            _comboBoxInputConfig.Items.Add( ce );

            // If this filter is the correct one, select it.
            if( _boxNode.CurrentConfig == ce.CurrentIndex )
            {
               _comboBoxInputConfig.SelectedItem = ce;
            }
         }

         _comboBoxInputConfig.Enabled = _boxNode.ConfigEntries.Count > 1;
         _updatingUI = wasUpdatingUI;
      }

      /// <summary>
      /// Updates the filter selection comboboxes.
      /// </summary>
      private void UpdateInput()
      {
         int i = 0;
         for ( ; i < _boxNode.Inputs.Count; i++ )
         {
            var filterSelect = _boxNode.Inputs[i];

            // If these comboboxes and label do not exist create them.
            if ( i >= _componentCount )
            {
               CreateFilterLabel( i, filterSelect.Title );
               CreateFilterSelect( i, filterSelect );
            }
            else
            {
               // Otherwise update the existing label and combobox.
               _labelList[i].Text = filterSelect.Title + ":";
               SetupInputCombobox( _comboBoxList[i], filterSelect );
            }
         }

         for ( ; i < _componentCount; i++ )
         {
            RemoveFilterLabel();
            RemoveFilterMenu();
         }
         _componentCount = _boxNode.Inputs.Count;
         HideInputMenusIfNoFilters();

      }

      /// <summary>
      /// Update input combobox settings.
      /// </summary>
      /// <param name="filterSelectCombo"> Combobox who's items need to be updated. </param>
      /// <param name="filterSelect"> Input configuration. </param>
      private void SetupInputCombobox(ComboBox filterSelectCombo, IBoxInput filterSelect)
      {
         filterSelectCombo.Items.Clear();
         foreach ( IBoxInputConfigEntry filterEntry in filterSelect.Options )
         {
            filterSelectCombo.Items.Add( filterEntry );
            if ( filterEntry.Value == filterSelect.SelectedValue )
            {
               filterSelectCombo.SelectedItem = filterEntry;
            }
         }
      }

      /// <summary>
      /// Hide filter labels and comboboxes if no input offers a choice.
      /// </summary>
      private void HideInputMenusIfNoFilters()
      {
         bool filtersFound = false;
         foreach ( IBoxInput input in _boxNode.Inputs )
         {
            if ( input.Options.Count > 1 )
            {
               filtersFound = true;
            }
         }

         foreach ( Label label in _labelList )
         {
            label.Visible = filtersFound;
         }

         foreach ( ComboBox combo in _comboBoxList )
         {
            combo.Visible = filtersFound;
         }

         _labelNoFilterSettings.Visible = !filtersFound;
      }

      /// <summary>
      /// Label for the filter settings menu combobox.
      /// </summary>
      /// <param name="index"> Index of label in _labelList </param>
      /// <param name="text"> Text that shows the selected filter. </param>
      private void CreateFilterLabel(int index, string text)
      {
         Label label = new Label();
         try
         {
            label.Text = text + ":";
            label.AutoSize = false;
            label.Size     = new Size(102, 21);
            label.Location = new Point(0, 30 + index * 27);
            label.TextAlign = ContentAlignment.MiddleRight;
            _labelList.Add(label);
            Controls.Add(label);
         }
         catch ( Exception )
         {
            label.Dispose();
         }
      }

      /// <summary>
      /// Combobox to choose filter -> filterType. Setup with event handling.
      /// </summary>
      /// <param name="index"> Index of combobox in _comboBoxList. </param>
      /// <param name="filterSelect"> Possible options. </param>
      private void CreateFilterSelect(int index, IBoxInput filterSelect)
      {
         ComboBox filterSelectCombo = new ComboBox();
         try
         {
            filterSelectCombo.Size = _comboBoxInputConfig.Size;
            filterSelectCombo.Location = new Point(
               _comboBoxInputConfig.Location.X,
               _comboBoxInputConfig.Location.Y + 27 * (index + 1));
            filterSelectCombo.Anchor
               = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Top;
            filterSelectCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            filterSelectCombo.Tag = index;
            SetupInputCombobox(filterSelectCombo, filterSelect);
            filterSelectCombo.SelectedIndexChanged += InputSelectOnIndexChanged;

            _comboBoxList.Add(filterSelectCombo);
            Controls.Add(filterSelectCombo);
         }
         catch ( Exception )
         {
            filterSelectCombo.Dispose();
         }
      }

      private void RemoveFilterLabel()
      {
         Controls.Remove(_labelList[_labelList.Count - 1]);
         _labelList[_labelList.Count - 1].Dispose();
         _labelList.RemoveAt(_labelList.Count - 1);
      }

      private void RemoveFilterMenu()
      {
         Controls.Remove(_comboBoxList[_comboBoxList.Count - 1]);
         _comboBoxList[_comboBoxList.Count - 1].SelectedIndexChanged -= InputSelectOnIndexChanged;
         _comboBoxList[_comboBoxList.Count - 1].Dispose();
         _comboBoxList.RemoveAt(_comboBoxList.Count - 1);
      }

      /// <summary>
      /// Handle when the component is disposed.
      /// </summary>
      /// <param name="disposing"></param>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (this.components != null)
            {
               this.components.Dispose();
            }
         }

         base.Dispose(disposing);
      }


      #endregion Private

      #region Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SidoraBoxInputConfigPanel));
            this._groupBoxFilterMenu = new BRASATRA.GUI.Divider();
            this._comboBoxInputConfig = new System.Windows.Forms.ComboBox();
            this._labelNoFilterSettings = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _groupBoxFilterMenu
            // 
            this._groupBoxFilterMenu.IsVertical = false;
            this._groupBoxFilterMenu.TextIndent = 0;
            this._groupBoxFilterMenu.Border3DStyle = System.Windows.Forms.Border3DStyle.Etched;
            resources.ApplyResources(this._groupBoxFilterMenu, "dividerLabelCabinet");
            this._groupBoxFilterMenu.Name = "dividerLabelCabinet";
            // 
            // _comboBoxInputConfig
            // 
            resources.ApplyResources(this._comboBoxInputConfig, "comboBoxInputConfig");
            this._comboBoxInputConfig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBoxInputConfig.FormattingEnabled = true;
            this._comboBoxInputConfig.Items.AddRange(new object[] {
            resources.GetString("comboBoxInputConfig.Items")});
            this._comboBoxInputConfig.Name = "comboBoxInputConfig";
            this._comboBoxInputConfig.SelectedIndexChanged += new System.EventHandler(this.InputConfigSelectOnIndexChanged);
            // 
            // _labelNoFilterSettings
            // 
            resources.ApplyResources(this._labelNoFilterSettings, "_labelNoFilterSettings");
            this._labelNoFilterSettings.Name = "_labelNoFilterSettings";
            // 
            // SidoraBoxInputConfigPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._labelNoFilterSettings);
            this.Controls.Add(this._comboBoxInputConfig);
            this.Controls.Add(this._groupBoxFilterMenu);
            this.Name = "BoxInputConfigPanel";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
