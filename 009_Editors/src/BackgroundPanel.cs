/*
 * Fixed-size WinForms panel that acts as a container view. HostContent resizes the given
 * UserControl to the panel's current size, places it at the origin and adds it. The default size
 * is 900 by 317.
 */
namespace Editors {
	using System.Drawing;
	using System.Windows.Forms;
	
	public class BackgroundPanel: UserControl, s4gvg.IContainerView {
		public BackgroundPanel(int width, int height) {
			this.Width = width;
			this.Height = height;
		}
		
		public BackgroundPanel() : this(900, 317) {
		}
		
		public object GetContent() {
			return this;
		}
		public void HostContent(object content) {
			var c = content as UserControl;
			c.Width	= this.Width;
			c.Height= this.Height;
			c.Location = new Point(0, 0);
			this.Controls.Add(c);
		}
		public int GetWidth() {
			return this.Width;
		}
		public int GetHeight() {
			return this.Height;
		}
	}
}
