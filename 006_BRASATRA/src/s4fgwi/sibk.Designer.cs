using s3g = BRASATRA.GUI;
using CanvasPanel = BRASATRA.GUI.WinForms.ExtendedControls.CanvasPanel;

namespace s4fgwi
{
    partial class sibk
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelColorLegendOpener = new System.Windows.Forms.Panel();
            this.panelColorLegendRight = new CanvasPanel();
            this.panelColorLegendRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelColorLegendOpener
            // 
            this.panelColorLegendOpener.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelColorLegendOpener.Location = new System.Drawing.Point(0, 0);
            this.panelColorLegendOpener.Name = "panelColorLegendOpener";
            this.panelColorLegendOpener.Size = new System.Drawing.Size(7, 475);
            this.panelColorLegendOpener.TabIndex = 0;
            this.panelColorLegendOpener.Click += new System.EventHandler(this.panelColorLegendOpener_Click);
            this.panelColorLegendOpener.Paint += new System.Windows.Forms.PaintEventHandler(this.panelColorLegendOpener_Paint);
            this.panelColorLegendOpener.MouseEnter += new System.EventHandler(this.panelColorLegendOpener_MouseEnter);
            this.panelColorLegendOpener.MouseLeave += new System.EventHandler(this.panelColorLegendOpener_MouseLeave);
            // 
            // panelColorLegendRight
            // 
            this.panelColorLegendRight.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelColorLegendRight.Location = new System.Drawing.Point(7, 0);
            this.panelColorLegendRight.Name = "panelColorLegendRight";
            this.panelColorLegendRight.Size = new System.Drawing.Size(42, 475);
            this.panelColorLegendRight.TabIndex = 1;
            this.panelColorLegendRight.Click += new System.EventHandler(this.panelColorLegendRight_Click);
            this.panelColorLegendRight.Paint += new System.Windows.Forms.PaintEventHandler(this.panelColorLegendRight_Paint);
            // 
            // ExpandableColorLegend
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelColorLegendRight);
            this.Controls.Add(this.panelColorLegendOpener);
            this.DoubleBuffered = true;
            this.Name = "ExpandableColorLegend";
            this.Size = new System.Drawing.Size(59, 475);
            this.panelColorLegendRight.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelColorLegendOpener;
        private CanvasPanel panelColorLegendRight;
    }
}
