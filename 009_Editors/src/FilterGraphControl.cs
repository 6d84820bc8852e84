/*
 * Bordered graph host that shows one content control at a time. SetContent clears the children
 * before adding the new UserControl, and the size queries report the control's current Width and
 * Height.
 */
namespace Editors {
	using System.ComponentModel;
	using System.Windows.Forms;
	
	public class FilterGraphControl: UserControl, s4gvg.IGraphHost {
		private System.ComponentModel.IContainer components = null;
		
		public FilterGraphControl() {
			InitializeComponent();
			// Set after InitializeComponent so it is applied on top of whatever the resource file
			// set.
			BorderStyle = BorderStyle.FixedSingle;
		}
		
		#region IGraphHost members
		/// <summary>
		/// Returns the move-all cursor for every variable name; the name is not examined.
		/// </summary>
		public object GetCursor(string variableName) {
			return Cursors.SizeAll;
		}
		
		public void SetContent(object content) {
			Controls.Clear();
			Controls.Add(content as UserControl);
		}
		
		public int GetWidth() {
			return Width;
		}
		
		public int GetHeight() {
			return Height;
		}
		
		#endregion
		
		#region Helper functions
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region Component Designer generated code
		
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterGraphControl));
			this.SuspendLayout();
			// 
			// FilterGraphControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.Name = "FilterGraphControl";
			this.ResumeLayout(false);
		}
		
		#endregion
		
		#endregion
	}
}
