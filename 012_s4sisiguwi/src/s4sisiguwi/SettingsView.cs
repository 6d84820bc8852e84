/*
 * Settings host whose ReplaceContent puts a new editor in front, filling the space, and re-docks
 * all previous children to the bottom.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using s4sisigui;

namespace s4sisiguwi
{
	internal partial class SettingsView : UserControl, ISettingsView
	{
		private int tabIndex = 1000;
		
		public SettingsView()
		{
			InitializeComponent();
		}
		
		public bool IsEnabled
		{
			get { return Enabled; }
			set { Enabled = value; }
		}
		
		public object GetControl()
		{
			return this;
		}
		
		public void ReplaceContent( object settingsEditor )
		{
			// Copied to an array because the collection is modified while the loop runs.
			Control[] list = Controls.Cast<Control>().ToArray();
			foreach( Control control in list )
			{
				Controls.Remove( control );
			}

			Control cachedChild = settingsEditor as Control;
			cachedChild.Dock = DockStyle.Fill;
			// Counts down from 1000, so each newer editor gets a lower TabIndex.
			cachedChild.TabIndex = tabIndex--;
			// Added first, so it sits at index 0; docking lays out the Bottom controls first and
			// the Fill editor takes the space left.
			Controls.Add( cachedChild );
			
			foreach( Control control in list )
			{
				control.Dock = DockStyle.Bottom;
				Controls.Add( control );
			}
		}
	}
}
