namespace s4fgwi {
	partial class sicp {
		/// <summary> 
		/// 必要なデザイナー変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false。</param>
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
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(sicp));
			optimizationControlPanel = new System.Windows.Forms.Panel();
			label1 = new System.Windows.Forms.Label();
			startButton = new System.Windows.Forms.Button();
			buttonCancel = new System.Windows.Forms.Button();
			resultNameTextBox = new System.Windows.Forms.TextBox();
			defaultButton = new System.Windows.Forms.Button();
			statusStrip1 = new System.Windows.Forms.StatusStrip();
			warningLabel = new System.Windows.Forms.ToolStripStatusLabel();
			dummySpring = new System.Windows.Forms.ToolStripStatusLabel();
			statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			progressBar1 = new System.Windows.Forms.ToolStripProgressBar();
			statusStrip1.SuspendLayout();
			SuspendLayout();
			// 
			// optimizationControlPanel
			// 
			resources.ApplyResources(optimizationControlPanel, "optimizationControlPanel");
			optimizationControlPanel.Name = "optimizationControlPanel";
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// startButton
			// 
			resources.ApplyResources(startButton, "startButton");
			startButton.Name = "startButton";
			startButton.UseVisualStyleBackColor = true;
			startButton.Click += startButton_Click;
			// 
			// buttonCancel
			// 
			resources.ApplyResources(buttonCancel, "buttonCancel");
			buttonCancel.Name = "buttonCancel";
			buttonCancel.UseVisualStyleBackColor = true;
			buttonCancel.Click += buttonCancel_Click;
			// 
			// resultNameTextBox
			// 
			resources.ApplyResources(resultNameTextBox, "resultNameTextBox");
			resultNameTextBox.Name = "resultNameTextBox";
			// 
			// defaultButton
			// 
			resources.ApplyResources(defaultButton, "defaultButton");
			defaultButton.Name = "defaultButton";
			defaultButton.UseVisualStyleBackColor = true;
			defaultButton.Click += defaultButton_Click;
			// 
			// statusStrip1
			// 
			resources.ApplyResources(statusStrip1, "statusStrip1");
			statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { warningLabel, dummySpring, statusLabel, progressBar1 });
			statusStrip1.Name = "statusStrip1";
			statusStrip1.SizingGrip = false;
			// 
			// warningLabel
			// 
			warningLabel.Name = "warningLabel";
			resources.ApplyResources(warningLabel, "warningLabel");
			// 
			// dummySpring
			// 
			dummySpring.Name = "dummySpring";
			resources.ApplyResources(dummySpring, "dummySpring");
			dummySpring.Spring = true;
			// 
			// statusLabel
			// 
			statusLabel.Name = "statusLabel";
			resources.ApplyResources(statusLabel, "statusLabel");
			// 
			// progressBar1
			// 
			progressBar1.Name = "progressBar1";
			resources.ApplyResources(progressBar1, "progressBar1");
			// 
			// OptimizationFormNoMatrix
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(statusStrip1);
			Controls.Add(defaultButton);
			Controls.Add(resultNameTextBox);
			Controls.Add(buttonCancel);
			Controls.Add(startButton);
			Controls.Add(label1);
			Controls.Add(optimizationControlPanel);
			DoubleBuffered = true;
			Name = "OptimizationFormNoMatrix";
			statusStrip1.ResumeLayout(false);
			statusStrip1.PerformLayout();
			ResumeLayout(false);
			PerformLayout();

		}
		#endregion

		System.Windows.Forms.Panel optimizationControlPanel;
		System.Windows.Forms.Label label1;
		System.Windows.Forms.Button startButton;
		System.Windows.Forms.Button buttonCancel;
		System.Windows.Forms.TextBox resultNameTextBox;
		System.Windows.Forms.Button defaultButton;
		System.Windows.Forms.StatusStrip statusStrip1;
		System.Windows.Forms.ToolStripStatusLabel warningLabel;
		System.Windows.Forms.ToolStripStatusLabel dummySpring;
		System.Windows.Forms.ToolStripStatusLabel statusLabel;
		System.Windows.Forms.ToolStripProgressBar progressBar1;
	}
}
