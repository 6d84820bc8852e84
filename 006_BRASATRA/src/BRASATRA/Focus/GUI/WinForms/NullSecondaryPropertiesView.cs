/*
 * A placeholder secondary properties view that holds one label defined in resources, plus an
 * exported factory that creates it. When asked for its control, the view returns itself.
 */
using System.Windows.Forms;
using System.ComponentModel.Composition;
using BRASATRA.Focus.GUI.Interfaces;

namespace BRASATRA.Focus.GUI.WinForms
{
    public class NullSecondaryPropertiesView: UserControl, ISecondaryPropertiesView
    {
        public NullSecondaryPropertiesView()
        {
            InitializeComponent();
        }

        public object AsControl()
        {
            return this;
        }

        #region Private

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;

        #endregion

        #region Initialization

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NullSecondaryPropertiesView));
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // NullSecondaryPropertiesView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Name = "NullSecondaryPropertiesView";
            this.ResumeLayout(false);

        }
        
        #endregion

        /// <summary>
        /// Disposes the designer container if there is one, then the base control together with its
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }

    [Export]
    public class NullSecondaryPropertiesViewFactory: ISecondaryPropertiesViewFactory
    {
        /// <summary>
        /// Returns a new view on every call, so no instance is shared between callers.
        /// </summary>
        public ISecondaryPropertiesView CreateSecondaryPropertiesView()
        {
            return new NullSecondaryPropertiesView();
        }
    }
}
