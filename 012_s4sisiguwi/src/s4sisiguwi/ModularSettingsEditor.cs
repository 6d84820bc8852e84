/*
 * Hosts sub-panels passed in as plain objects. Each Set…View method casts its argument to Control,
 * docks it to the top and adds it, so the on-screen order depends on the order of the calls.
 */
using System.Windows.Forms;
using s4sisigui;
using IModularSettingsEditor = s4sisigui.IOptimizationSettingsPanel;

namespace s4sisiguwi
{
	public class ModularSettingsEditor : UserControl, IModularSettingsEditor
	{
		private Control _modularView;
		private Control _settingsView;
		private Control _areaModularView;
		private Control _virtualSourcesView;
		private System.ComponentModel.IContainer components = null;

		public ModularSettingsEditor()
		{
			InitializeComponent();
		}

		public bool IsManualTrigger
		{
			// Maps straight onto Enabled, so setting it false disables this panel and every hosted
			// sub-panel.
			get { return Enabled; }
			set { Enabled = value; }
		}

		public void SetAreaTargetsView(object control)
		{
			// The cast throws InvalidCastException if the object isn't a WinForms Control; the
			// same holds for the other Set…View methods.
			_areaModularView = ( Control )control;
			_areaModularView.Dock = DockStyle.Top;
			Controls.Add( _areaModularView );
		}

		public void SetObjectiveWeightsView(object control)
		{
			_modularView = ( Control )control;
			_modularView.Dock = DockStyle.Top;
			Controls.Add( _modularView );
		}

		public void SetLevelDecreaseView(object control)
		{
			_virtualSourcesView = ( Control )control;
			_virtualSourcesView.Dock = DockStyle.Top;
			Controls.Add( _virtualSourcesView );
		}

		public void SetReferenceSettingsView(object control)
		{
			_settingsView = ( Control )control;
			_settingsView.Dock = DockStyle.Top;
			Controls.Add( _settingsView );
		}

		public object GetView()
		{
			return this;
		}
	
	#region Component Designer generated code
	
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModularSettingsEditor));
			this.SuspendLayout();
			// 
			// ModularSettingsEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ModularSettingsEditor";
			this.ResumeLayout(false);
		}
		
		#endregion
	}
}
