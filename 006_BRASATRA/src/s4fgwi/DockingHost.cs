/*
 * Hosts a single view control inside a dockable DockPanelSuite window: SetView swaps the view into
 * the inner panel through ActionExtensionMethods, SetTitle sets the tab text, and the persist
 * string given at construction identifies the window when the dock layout is saved and restored.
 */
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using IDockingHostInterface = BRASATRA.Focus.GUI.Interfaces.IDockingHostInterface;
using ActionExtensionMethods = BRASATRA.GUI.WinForms.ExtendedControls.ActionExtensionMethods;

namespace s4fgwi {
	internal class DockingHost:DockContent, IDockingHostInterface{
		readonly string persistString;
		Control hostedView;
		/// <summary> 
		/// 必要なデザイナー変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		public DockingHost(string persistString) {
			this.persistString = persistString;
			InitializeComponent();
		}
		public void SetView(object view) {
			// Passing the view that is already hosted returns early, so the panel is not cleared
			// and refilled.
			if (hostedView == view) return;
			hostedView = (Control)view;
			ActionExtensionMethods.WaitableAction(ShowView);
		}
		void ShowView() {
			panelEQ.Controls.Clear();
			// Copying the view's minimum size into AutoScrollMinSize makes the window show scroll
			// bars instead of squeezing the view below that size.
			AutoScrollMinSize = hostedView.MinimumSize;
			hostedView.Dock = DockStyle.Fill;
			panelEQ.Controls.Add(hostedView);
		}

		public object GetWindow() => this;

		public void SetTitle(string text) {
			Text = text;
		}

		#region ドキュメント

		protected override string GetPersistString() => persistString;

		#endregion

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region コンポーネント デザイナーで生成されたコード

		/// <summary> 
		/// デザイナー サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディターで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(DockingHost));
			panelEQ = new System.Windows.Forms.Panel();
			SuspendLayout();
			// 
			// panelEQ
			// 
			resources.ApplyResources(panelEQ, "panelEQ");
			panelEQ.Name = "panelEQ";
			// 
			// DockingHost
			// 
			resources.ApplyResources(this, "$this");
			Controls.Add(panelEQ);
			DoubleBuffered = true;
			Name = "DockingHost";
			ResumeLayout(false);

		}

		#endregion

		System.Windows.Forms.Panel panelEQ;
	}
}
