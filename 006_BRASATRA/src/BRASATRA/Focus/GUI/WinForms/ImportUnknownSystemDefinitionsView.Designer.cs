using System.Windows.Forms;

namespace BRASATRA.Focus.GUI.WinForms
{
    partial class ImportUnknownSystemDefinitionsView
    {
        private System.ComponentModel.IContainer components = null;
        private FlowLayoutPanel _items;
        private Panel _bottomPanel;
        private Button _buttonClose;
        private Button _buttonSaveAll;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportUnknownSystemDefinitionsView));
            this._items = new FlowLayoutPanel();
            this._bottomPanel = new Panel();
            this._buttonClose = new Button();
            this._buttonSaveAll = new Button();
            this._bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _items
            // 
            resources.ApplyResources(this._items, "_items");
            this._items.Name = "_items";
            // 
            // _bottomPanel
            // 
            this._bottomPanel.Controls.Add(this._buttonClose);
            this._bottomPanel.Controls.Add(this._buttonSaveAll);
            resources.ApplyResources(this._bottomPanel, "_bottomPanel");
            this._bottomPanel.Name = "_bottomPanel";
            // 
            // _buttonClose
            // 
            resources.ApplyResources(this._buttonClose, "_buttonClose");
            this._buttonClose.Name = "_buttonClose";
            this._buttonClose.UseVisualStyleBackColor = true;
            this._buttonClose.Click += new System.EventHandler(this._buttonClose_Click);
            // 
            // _buttonSaveAll
            // 
            resources.ApplyResources(this._buttonSaveAll, "_buttonSaveAll");
            this._buttonSaveAll.Name = "_buttonSaveAll";
            this._buttonSaveAll.UseVisualStyleBackColor = true;
            this._buttonSaveAll.Click += new System.EventHandler(this._buttonSaveAll_Click);
            // 
            // ImportUnknownSystemDefinitionsView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this._items);
            this.Controls.Add(this._bottomPanel);
            this.Name = "ImportUnknownSystemDefinitionsView";
            this._bottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
