using BRASATRA.Focus.GUI.Interfaces;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATRA.Focus.GUI.WinForms
{
    internal partial class SelectSystemDefinitionView : UserControl, BRASATRA.Focus.GUI.Interfaces.IChangeSystemView, BRASATRA.Focus.GUI.Interfaces.ISelectSystemDefinitionView
    {
        /// <exclude />
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Label labelSearchBoxHeading;
        private System.Windows.Forms.Label labelManufacturer;
        private System.Windows.Forms.Label labelQueryResultHeading;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _selectionButton;
        private System.Windows.Forms.Label labelFlagFilterHeading;

        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectSystemDefinitionView));
            tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            labelSearchBoxHeading = new System.Windows.Forms.Label();
            labelManufacturer = new System.Windows.Forms.Label();
            labelQueryResultHeading = new System.Windows.Forms.Label();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            _cancelButton = new System.Windows.Forms.Button();
            _selectionButton = new System.Windows.Forms.Button();
            labelFlagFilterHeading = new System.Windows.Forms.Label();
            tableLayoutPanel.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(tableLayoutPanel, "tableLayoutPanel");
            tableLayoutPanel.BackColor = System.Drawing.SystemColors.Control;
            tableLayoutPanel.Controls.Add(labelSearchBoxHeading, 1, 0);
            tableLayoutPanel.Controls.Add(labelManufacturer, 0, 2);
            tableLayoutPanel.Controls.Add(labelQueryResultHeading, 1, 2);
            tableLayoutPanel.Controls.Add(flowLayoutPanel1, 1, 4);
            tableLayoutPanel.Controls.Add(labelFlagFilterHeading, 0, 0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // labelSearchBoxHeading
            // 
            resources.ApplyResources(labelSearchBoxHeading, "labelSearchBoxHeading");
            labelSearchBoxHeading.Name = "labelSearchBoxHeading";
            // 
            // labelManufacturer
            // 
            resources.ApplyResources(labelManufacturer, "labelManufacturer");
            labelManufacturer.Name = "labelManufacturer";
            // 
            // labelQueryResultHeading
            // 
            resources.ApplyResources(labelQueryResultHeading, "labelQueryResultHeading");
            labelQueryResultHeading.Name = "labelQueryResultHeading";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(flowLayoutPanel1, "flowLayoutPanel1");
            flowLayoutPanel1.Controls.Add(_cancelButton);
            flowLayoutPanel1.Controls.Add(_selectionButton);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // _cancelButton
            // 
            resources.ApplyResources(_cancelButton, "_cancelButton");
            _cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            _cancelButton.Name = "_cancelButton";
            _cancelButton.UseVisualStyleBackColor = true;
            _cancelButton.Click += ButtonCancel_Click;
            // 
            // _selectionButton
            // 
            resources.ApplyResources(_selectionButton, "_selectionButton");
            _selectionButton.Name = "_selectionButton";
            _selectionButton.UseVisualStyleBackColor = true;
            _selectionButton.Click += ButtonUseSelectedItems_Click;
            // 
            // labelFlagFilterHeading
            // 
            resources.ApplyResources(labelFlagFilterHeading, "labelFlagFilterHeading");
            labelFlagFilterHeading.Name = "labelFlagFilterHeading";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.Control;
            Controls.Add(tableLayoutPanel);
            DoubleBuffered = true;
            Name = "SelectSystemDefinitionView";
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
