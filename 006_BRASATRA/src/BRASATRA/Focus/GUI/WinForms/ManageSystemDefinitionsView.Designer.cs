using System.Windows.Forms;

namespace BRASATRA.Focus.GUI.WinForms
{
    partial class ManageSystemDefinitionsView
    {
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel _grid;
        private Panel _bottomButtonPanel;
        private Button _closeButton;
        private Button _exportButton;
        private Button _removeButton;
        private Label _labelSystems;
        private Label _labelSearch;
        private Label _labelManufacturers;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManageSystemDefinitionsView));
            this._grid = new TableLayoutPanel();
            this._bottomButtonPanel = new Panel();
            this._closeButton = new Button();
            this._exportButton = new Button();
            this._removeButton = new Button();
            this._labelManufacturers = new Label();
            this._labelSearch = new Label();
            this._labelSystems = new Label();
            this._grid.SuspendLayout();
            this._bottomButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _grid
            // 
            resources.ApplyResources(this._grid, "_grid");
            this._grid.Controls.Add(this._bottomButtonPanel, 1, 4);
            this._grid.Controls.Add(this._labelManufacturers, 0, 0);
            this._grid.Controls.Add(this._labelSearch, 1, 0);
            this._grid.Controls.Add(this._labelSystems, 1, 2);
            this._grid.Name = "_grid";
            // 
            // _bottomButtonPanel
            // 
            resources.ApplyResources(this._bottomButtonPanel, "_bottomButtonPanel");
            this._bottomButtonPanel.BackColor = System.Drawing.SystemColors.Control;
            this._bottomButtonPanel.Controls.Add(this._closeButton);
            this._bottomButtonPanel.Controls.Add(this._exportButton);
            this._bottomButtonPanel.Controls.Add(this._removeButton);
            this._bottomButtonPanel.Name = "_bottomButtonPanel";
            // 
            // _closeButton
            // 
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.Name = "_closeButton";
            this._closeButton.UseVisualStyleBackColor = true;
            this._closeButton.Click += new System.EventHandler(this.OnClosed);
            // 
            // _exportButton
            // 
            resources.ApplyResources(this._exportButton, "_exportButton");
            this._exportButton.Name = "_exportButton";
            this._exportButton.UseVisualStyleBackColor = true;
            this._exportButton.Click += new System.EventHandler(this.OnExport);
            // 
            // _removeButton
            // 
            resources.ApplyResources(this._removeButton, "_removeButton");
            this._removeButton.Name = "_removeButton";
            this._removeButton.UseVisualStyleBackColor = true;
            this._removeButton.Click += new System.EventHandler(this.OnRemove);
            // 
            // _labelManufacturers
            // 
            resources.ApplyResources(this._labelManufacturers, "_labelManufacturers");
            this._labelManufacturers.Name = "_labelManufacturers";
            // 
            // _labelSearch
            // 
            resources.ApplyResources(this._labelSearch, "_labelSearch");
            this._labelSearch.Name = "_labelSearch";
            // 
            // _labelSystems
            // 
            resources.ApplyResources(this._labelSystems, "_labelSystems");
            this._labelSystems.Name = "_labelSystems";
            // 
            // ManageSystemDefinitionsView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._grid);
            this.Name = "ManageSystemDefinitionsView";
            this._grid.ResumeLayout(false);
            this._grid.PerformLayout();
            this._bottomButtonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
