/*
 * A WinForms control that shows error, warning, information and confirmation counts as
 * icon-and-label pairs in one table row. Each public setter stores its count and calls
 * SetControlText, which hides the pair when the count is not positive and then calls SetVisible.
 * SetVisible hides the whole control unless the four counts sum above zero, then sizes the table
 * to the visible icons and labels. Clicks on the control or any child present at construction are
 * forwarded to ClickEvent subscribers.
 */
using System;
using System.Windows.Forms;

using BRASATRA.Utils;
using Core;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.Drawing.Themes.Interfaces;


namespace BRASATRA.Focus.GUI.WinForms
{
	public class MessagesToolbarView : UserControl, IMessagesToolbarView
	{
		/// <summary>
		/// Last visibility worked out by SetVisible, kept so the Load handler can apply it again.
		/// </summary>
		bool _visible;
		int _nrOfErrors;
		int _nrOfWarnings;
		int _nrOfInformation;
		int _nrOfConfirmation;
		Action _clickHandler;

		System.ComponentModel.IContainer components;
		PictureBox _pictureBoxErrorIcon;
		PictureBox _pictureBoxWarningIcon;
		PictureBox _pictureBoxInformationIcon;
		PictureBox _pictureBoxConfirmationIcon;
		Label _labelErrors;
		Label _labelWarnings;
		Label _labelInformations;
		Label _labelConfirmations;
		TableLayoutPanel _tableLayoutPanel;
		ToolTip _toolTip;

		public MessagesToolbarView (IThemeManager themeManager)
		{
			Precondition.AssertNotNull(themeManager, "themeManager");

			InitializeComponent();

			// Must follow InitializeComponent, because the picture boxes and the tooltip are
			// created there.
			SetTheme(themeManager);
			RegisterClickEventHandler(this);
			// Sets all four counts to zero, which hides every pair and the control itself until a
			// count above zero arrives.
			SetTheme();

			Load += 
				delegate
				{
					Visible = _visible;          
				};
		}

		void SetTheme() {
			SetErrors(0);
			SetWarnings(0);
			SetInformation(0);
			SetConfirmation(0);
		}
		void SetTheme(IThemeManager themeManager) {
			_pictureBoxErrorIcon.Image = themeManager.GetTheme("error").Image;
			_pictureBoxWarningIcon.Image = themeManager.GetTheme("warning").Image;
			_pictureBoxInformationIcon.Image = themeManager.GetTheme("info").Image;
			_pictureBoxConfirmationIcon.Image = themeManager.GetTheme("ok").Image;
		}

		/// <summary>
		/// Walks the child tree recursively, so a click on an icon or label also raises ClickEvent;
		/// children added after construction are not wired.
		/// </summary>
		void RegisterClickEventHandler(Control control) {
			control.Click += HandleClickEvent;

			FormatControlToolTip(control); 

			foreach (Control child in control.Controls) {
				RegisterClickEventHandler(child);
			}
		}
		void FormatControlToolTip(Control c) {
			_toolTip.SetToolTip(c, GuiStrings.MessagesScriptedToolTip + " (F8)");
		}

		void HandleClickEvent(object sender, EventArgs e) {
			_clickHandler.SafeInvoke();
		}

		void SetVisible() {
			int sum = _nrOfConfirmation + _nrOfInformation + _nrOfErrors + _nrOfWarnings;
			Visible = sum > 0;
			_visible = sum > 0;

			// Hidden controls count as 0 through GetWidth: with only errors shown, the width is 16
			// plus the error label's width.
			int numbersWidth = 
				GetWidth(_pictureBoxErrorIcon) +
				GetWidth(_pictureBoxWarningIcon) +
				GetWidth(_pictureBoxInformationIcon) +
				GetWidth(_pictureBoxConfirmationIcon);

			int labelsWidth = 
				GetWidth(_labelErrors) +
				GetWidth(_labelWarnings) +
				GetWidth(_labelInformations) +
				GetWidth(_labelConfirmations);

			_tableLayoutPanel.Width = numbersWidth + labelsWidth;
		}
		static int GetWidth(Control c) {
			return c.Visible ? c.Width : 0;
		}

		void SetControlText(Control labelControl, Control pictureBoxControl, string format, int value) {
			string text = string.Format(format, value);

			labelControl.Text = text;
			// A count of zero or below still sets the text but hides both the label and its icon.
			labelControl.Visible = value > 0;
			pictureBoxControl.Visible = value > 0;

			SetVisible();
		}


		#region Interface

		public void SetErrors(int errors) {
			_nrOfErrors = errors;

			SetControlText(
				_labelErrors,
				_pictureBoxErrorIcon,
				"{0} " + (errors > 1 ? GuiStrings.ErrorsPostfix : GuiStrings.ErrorPostfix),
				errors
			);
		}

		public void SetWarnings(int warnings) {
			_nrOfWarnings = warnings;

			SetControlText(
				_labelWarnings,
				_pictureBoxWarningIcon,
				"{0}",
				warnings
			);
		}

		public void SetInformation(int informations) {
			_nrOfInformation = informations;

			SetControlText(
				_labelInformations,
				_pictureBoxInformationIcon,
				"{0}",
				informations
			);
		}

		public void SetConfirmation(int confirmations) {
			_nrOfConfirmation = confirmations;

			SetControlText(
				_labelConfirmations,
				_pictureBoxConfirmationIcon,
				"{0}",
				confirmations
			);
		}

		#endregion Interface


		/// <summary>
		/// Subscribers are kept in _clickHandler, which HandleClickEvent invokes on every wired
		/// click.
		/// </summary>
		public event Action ClickEvent {
			add {
				_clickHandler += value;
			}
			remove {
				_clickHandler -= value;
			}
		}

		public object View {
			get { return this; }
		}


		protected override void Dispose(bool disposing) {
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		void InitializeComponent() {
			components = new System.ComponentModel.Container();
			_pictureBoxErrorIcon = new PictureBox();
			_pictureBoxWarningIcon = new PictureBox();
			_pictureBoxInformationIcon = new PictureBox();
			_pictureBoxConfirmationIcon = new PictureBox();
			_labelErrors = new Label();
			_labelWarnings = new Label();
			_labelInformations = new Label();
			_labelConfirmations = new Label();
			_tableLayoutPanel = new TableLayoutPanel();
			_toolTip = new ToolTip(components);
			((System.ComponentModel.ISupportInitialize)_pictureBoxErrorIcon).BeginInit();
			((System.ComponentModel.ISupportInitialize)_pictureBoxWarningIcon).BeginInit();
			((System.ComponentModel.ISupportInitialize)_pictureBoxInformationIcon).BeginInit();
			((System.ComponentModel.ISupportInitialize)_pictureBoxConfirmationIcon).BeginInit();
			_tableLayoutPanel.SuspendLayout();
			SuspendLayout();
			// 
			// _pictureBoxErrorIcon
			// 
			_pictureBoxErrorIcon.BackColor = System.Drawing.Color.Transparent;
			_pictureBoxErrorIcon.Dock = DockStyle.Left;
			_pictureBoxErrorIcon.InitialImage = null;
			_pictureBoxErrorIcon.Location = new System.Drawing.Point(0, 0);
			_pictureBoxErrorIcon.Margin = new Padding(0);
			_pictureBoxErrorIcon.Name = "_pictureBoxErrorIcon";
			_pictureBoxErrorIcon.Size = new System.Drawing.Size(16, 16);
			_pictureBoxErrorIcon.SizeMode = PictureBoxSizeMode.CenterImage;
			_pictureBoxErrorIcon.TabIndex = 0;
			_pictureBoxErrorIcon.TabStop = false;
			// 
			// _pictureBoxWarningIcon
			// 
			_pictureBoxWarningIcon.Dock = DockStyle.Left;
			_pictureBoxWarningIcon.InitialImage = null;
			_pictureBoxWarningIcon.Location = new System.Drawing.Point(68, 0);
			_pictureBoxWarningIcon.Margin = new Padding(0);
			_pictureBoxWarningIcon.Name = "_pictureBoxWarningIcon";
			_pictureBoxWarningIcon.Size = new System.Drawing.Size(16, 16);
			_pictureBoxWarningIcon.SizeMode = PictureBoxSizeMode.CenterImage;
			_pictureBoxWarningIcon.TabIndex = 1;
			_pictureBoxWarningIcon.TabStop = false;
			// 
			// _pictureBoxInformationIcon
			// 
			_pictureBoxInformationIcon.Dock = DockStyle.Left;
			_pictureBoxInformationIcon.InitialImage = null;
			_pictureBoxInformationIcon.Location = new System.Drawing.Point(106, 0);
			_pictureBoxInformationIcon.Margin = new Padding(0);
			_pictureBoxInformationIcon.Name = "_pictureBoxInformationIcon";
			_pictureBoxInformationIcon.Size = new System.Drawing.Size(16, 16);
			_pictureBoxInformationIcon.SizeMode = PictureBoxSizeMode.CenterImage;
			_pictureBoxInformationIcon.TabIndex = 2;
			_pictureBoxInformationIcon.TabStop = false;
			// 
			// _pictureBoxConfirmationIcon
			// 
			_pictureBoxConfirmationIcon.Dock = DockStyle.Left;
			_pictureBoxConfirmationIcon.InitialImage = null;
			_pictureBoxConfirmationIcon.Location = new System.Drawing.Point(144, 0);
			_pictureBoxConfirmationIcon.Margin = new Padding(0);
			_pictureBoxConfirmationIcon.Name = "_pictureBoxConfirmationIcon";
			_pictureBoxConfirmationIcon.Size = new System.Drawing.Size(16, 16);
			_pictureBoxConfirmationIcon.SizeMode = PictureBoxSizeMode.CenterImage;
			_pictureBoxConfirmationIcon.TabIndex = 3;
			_pictureBoxConfirmationIcon.TabStop = false;
			// 
			// _labelErrors
			// 
			_labelErrors.AutoSize = true;
			_labelErrors.BackColor = System.Drawing.Color.Transparent;
			_labelErrors.Dock = DockStyle.Left;
			_labelErrors.Location = new System.Drawing.Point(16, 0);
			_labelErrors.Margin = new Padding(0, 0, 3, 2);
			_labelErrors.Name = "_labelErrors";
			_labelErrors.Size = new System.Drawing.Size(49, 14);
			_labelErrors.TabIndex = 5;
			_labelErrors.Text = "11 Errors";
			_labelErrors.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _labelWarnings
			// 
			_labelWarnings.AutoSize = true;
			_labelWarnings.Dock = DockStyle.Left;
			_labelWarnings.Location = new System.Drawing.Point(84, 0);
			_labelWarnings.Margin = new Padding(0, 0, 3, 2);
			_labelWarnings.Name = "_labelWarnings";
			_labelWarnings.Size = new System.Drawing.Size(19, 14);
			_labelWarnings.TabIndex = 6;
			_labelWarnings.Text = "22";
			_labelWarnings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _labelInformations
			// 
			_labelInformations.AutoSize = true;
			_labelInformations.BackColor = System.Drawing.Color.Transparent;
			_labelInformations.Dock = DockStyle.Left;
			_labelInformations.Location = new System.Drawing.Point(122, 0);
			_labelInformations.Margin = new Padding(0, 0, 3, 2);
			_labelInformations.Name = "_labelInformations";
			_labelInformations.Size = new System.Drawing.Size(19, 14);
			_labelInformations.TabIndex = 7;
			_labelInformations.Text = "33";
			_labelInformations.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _labelConfirmations
			// 
			_labelConfirmations.AutoSize = true;
			_labelConfirmations.BackColor = System.Drawing.Color.Transparent;
			_labelConfirmations.Dock = DockStyle.Left;
			_labelConfirmations.Location = new System.Drawing.Point(160, 0);
			_labelConfirmations.Margin = new Padding(0, 0, 3, 2);
			_labelConfirmations.Name = "_labelConfirmations";
			_labelConfirmations.Size = new System.Drawing.Size(19, 14);
			_labelConfirmations.TabIndex = 8;
			_labelConfirmations.Text = "44";
			_labelConfirmations.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _tableLayoutPanel
			// 
			_tableLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			_tableLayoutPanel.AutoSize = true;
			_tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
			_tableLayoutPanel.ColumnCount = 8;
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
			_tableLayoutPanel.Controls.Add(_pictureBoxErrorIcon, 0, 0);
			_tableLayoutPanel.Controls.Add(_labelErrors, 1, 0);
			_tableLayoutPanel.Controls.Add(_labelConfirmations, 7, 0);
			_tableLayoutPanel.Controls.Add(_pictureBoxWarningIcon, 2, 0);
			_tableLayoutPanel.Controls.Add(_labelInformations, 5, 0);
			_tableLayoutPanel.Controls.Add(_pictureBoxConfirmationIcon, 6, 0);
			_tableLayoutPanel.Controls.Add(_labelWarnings, 3, 0);
			_tableLayoutPanel.Controls.Add(_pictureBoxInformationIcon, 4, 0);
			_tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			_tableLayoutPanel.Margin = new Padding(0);
			_tableLayoutPanel.Name = "_tableLayoutPanel";
			_tableLayoutPanel.RowCount = 1;
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			_tableLayoutPanel.Size = new System.Drawing.Size(297, 16);
			_tableLayoutPanel.TabIndex = 10;
			// 
			// MessagesToolbarView
			// 
			AutoSize = true;
			BackColor = System.Drawing.Color.Transparent;
			Controls.Add(_tableLayoutPanel);
			Name = "MessagesToolbarView";
			Size = new System.Drawing.Size(297, 16);
			((System.ComponentModel.ISupportInitialize)_pictureBoxErrorIcon).EndInit();
			((System.ComponentModel.ISupportInitialize)_pictureBoxWarningIcon).EndInit();
			((System.ComponentModel.ISupportInitialize)_pictureBoxInformationIcon).EndInit();
			((System.ComponentModel.ISupportInitialize)_pictureBoxConfirmationIcon).EndInit();
			_tableLayoutPanel.ResumeLayout(false);
			_tableLayoutPanel.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
