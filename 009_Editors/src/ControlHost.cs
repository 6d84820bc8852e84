/*
 * Callers set ContentWidth and ContentHeight first, because DockContent builds a new host
 * UserControl sized from those fields and fills it with the docked content.
 */
namespace Editors {
	using System.Windows.Forms;
	
	public class ControlHost: s4gvg.IHostedControl {
		private UserControl host;
		
		private int height;
		
		private int width;
		public int ContentWidth {
			set {
				width = value;
			}
		}
		public int ContentHeight {
			set {
				height = value;
			}
		}
		
		public void DockContent(object content) {
			var control = content as UserControl;
			
			control.Dock = DockStyle.Fill;
			
			host = new UserControl();
			
			host.Width = width;
			
			host.Height = height;
			
			host.Controls.Add(control);
		}
	}
}
