/*
 * Shows encoding progress as a fixed 150×16 strip, with a dual progress bar on the left and a
 * clickable time label on the right. Callers push state through UpdateMappingProgress, which
 * stores the four values and then rebuilds both the bar and the label from the stored fields, so
 * both show the same update. Clicking the bar or the label switches between showing the estimated
 * total time and the remaining time. While remaining time is shown, the bar's first background is
 * shaded. Activate and Decativate show or hide the control and pass a zeroed update.
 */
using BRASATRA.Focus.GUI.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATRA.Focus.GUI.WinForms
{
    public class EncoderProgressIndicator : UserControl, IEncoderProgressIndicator
    {
        /// <summary>
        /// Last reported percent complete; it is rounded and clamped to 0–100 for the bar's second
        /// value.
        /// </summary>
        private double _progress;
        private TimeSpan _remainingTime;
        /// <summary>
        /// Drives the bar's first value, not the time label, and is clamped to 0–100 like the
        /// progress.
        /// </summary>
        private double _requestedFramesPerSecond;
        private TimeSpan _estimatedTotalTime;
        /// <summary>
        /// Picks which stored time the label shows and whether FormatTime adds the Ʃ prefix; it
        /// starts as estimated total time.
        /// </summary>
        private TimeDisplayMode _labelMode;

        private IContainer components;
        private BRASATRA.GUI.DualProgressBar _dualProgressBar;
        private Label _labelEstimatedTime;
        private TableLayoutPanel _tableLayoutPanel;

        public EncoderProgressIndicator()
        {
            // Together these three styles make the control paint only during WM_PAINT and into an
            // off-screen buffer, which avoids flicker when the border and divider are redrawn.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);

            InitializeComponents();
            _labelMode = TimeDisplayMode.ShowEstimatedTime;
            // Replaces the designer placeholder values (bar at 10 and 20, label text) with a
            // zeroed state.
            UpdateMappingProgress(0, 0, TimeSpan.Zero, TimeSpan.Zero);
        }

        public void Activate()
        {
            Visible = true;
            UpdateMappingProgress(0, 0, TimeSpan.Zero, TimeSpan.Zero);
        }

        public void Decativate()
        {
            Visible = false;
            UpdateMappingProgress(0, 0, TimeSpan.Zero, TimeSpan.Zero);
        }

        /// <summary>
        /// Public entry point for progress updates. The values are stored first, and the bar and
        /// label are then rebuilt from the stored fields. The refresh steps read fields, not
        /// parameters, so storing must come first.
        /// </summary>
        public void UpdateMappingProgress(double percent, double requestedFramesPerSecond, TimeSpan remainingTime, TimeSpan estimatedTotalTime)
        {
            // Any exception raised while storing or redrawing is swallowed, so a caller reporting
            // progress never sees a failure from this control.
            try
            {
                // While the control is hidden, updates are dropped entirely and the stored values
                // keep their last state.
                if (!Visible)
                {
                    return;
                }
                var p = percent;
                var f = requestedFramesPerSecond;
                var r = remainingTime;
                var e = estimatedTotalTime;

                UpdateRemainingTimes(p, f, r, e);
                UpdateProgressBar();
                UpdateLabel();
            }
            catch
            {
                //  intentionally left empty.
            }
        }

        private void UpdateRemainingTimes(
            double percent,
            double requestedFramesPerSecond,
            TimeSpan remainingTime,
            TimeSpan estimatedTotalTime)
        {
            _progress = percent;
            _requestedFramesPerSecond = requestedFramesPerSecond;
            _remainingTime = remainingTime;
            _estimatedTotalTime = estimatedTotalTime;
        }

        private void UpdateProgressBar()
        {
            // Both values are rounded to int and clamped to the bar's Maximum of 100: 37.6 becomes
            // 38, 150 becomes 100 and -5 becomes 0. Math.Round uses banker's rounding, so 42.5
            // becomes 42.
            _dualProgressBar.Value1 = Math.Max(0, Math.Min(100, (int)Math.Round(_requestedFramesPerSecond)));
            _dualProgressBar.Value2 = Math.Max(0, Math.Min(100, (int)Math.Round(_progress)));
        }

        private void SetLabelMode(TimeDisplayMode state)
        {
            _labelMode = state;
            // The shaded first background marks that the label now shows remaining time rather
            // than the total.
            _dualProgressBar.ProgressBar1ShadeBackColor = _labelMode == TimeDisplayMode.ShowRemainingTime;
            UpdateLabel();
        }

        /// <summary>
        /// Click handler shared by the label and the bar. It flips the mode and leaves SetLabelMode
        /// to update the shading and the text.
        /// </summary>
        private void AlternateLabelMode(object sender, EventArgs e)
        {
            _labelMode = _labelMode == TimeDisplayMode.ShowEstimatedTime ? TimeDisplayMode.ShowRemainingTime : TimeDisplayMode.ShowEstimatedTime;
            SetLabelMode(_labelMode);
        }

        private void UpdateLabel()
        {
            // Shows remaining time or estimated total time depending on the mode; FormatTime reads
            // the same mode to decide on its prefix.
            _labelEstimatedTime.Text = FormatTime(_labelMode == TimeDisplayMode.ShowRemainingTime ? _remainingTime : _estimatedTotalTime);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            var rect = ClientRectangle;
            var color = Color.Black;
            var style = ButtonBorderStyle.Solid;

            // Draws the border first, then the base paint, then a vertical divider one pixel right
            // of the bar so it falls between the bar and the label.
            ControlPaint.DrawBorder(g, rect, color, style);
            base.OnPaint(e);
            e.Graphics.DrawLine(Pens.Black, _dualProgressBar.Width + 1, 0, _dualProgressBar.Width + 1, Height);
        }

        private string FormatTime(TimeSpan time)
        {
            // Minutes come from the whole TotalMinutes rather than the Minutes component, so hours
            // fold into minutes. For example, 1 h 5 min 7 s is 65.11 total minutes and prints as
            // 65:07; minutes above 99 simply print more digits.
            var timeString = string.Format("{0:00}:{1:00}", Math.Floor(time.TotalMinutes), Math.Floor((double)time.Seconds));
            // Only estimated total time gets the Ʃ prefix, which is how the label tells the two
            // modes apart.
            var label = _labelMode == TimeDisplayMode.ShowEstimatedTime ? $"Ʃ {timeString}" : timeString;
            return label;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponents()
        {
            _labelEstimatedTime = new Label();
            _tableLayoutPanel = new TableLayoutPanel();
            _dualProgressBar = new BRASATRA.GUI.DualProgressBar();

            _tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();

            //
            // labelEstimatedTime
            //
            this._labelEstimatedTime.AutoSize = true;
            this._labelEstimatedTime.BackColor = System.Drawing.SystemColors.Control;
            this._labelEstimatedTime.Dock = System.Windows.Forms.DockStyle.Right;
            this._labelEstimatedTime.Location = new System.Drawing.Point(110, 1);
            this._labelEstimatedTime.Margin = new System.Windows.Forms.Padding(0, 1, 1, 1);
            this._labelEstimatedTime.Name = "_labelEstimatedTime";
            this._labelEstimatedTime.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._labelEstimatedTime.Size = new System.Drawing.Size(39, 14);
            this._labelEstimatedTime.TabIndex = 3;
            this._labelEstimatedTime.Text = "|11:11";
            this._labelEstimatedTime.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this._labelEstimatedTime.UseCompatibleTextRendering = true;
            this._labelEstimatedTime.Click += AlternateLabelMode;
            // 
            // tableLayoutPanel1
            // 
            this._tableLayoutPanel.BackColor = Color.Black;
            this._tableLayoutPanel.ColumnCount = 2;
            // Column 0 takes all remaining width and column 1 is auto-sized, so the label keeps
            // its text width and the bar stretches to fill the rest.
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.Controls.Add(this._dualProgressBar, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._labelEstimatedTime, 1, 0);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanel.Name = "tableLayoutPanel1";
            this._tableLayoutPanel.RowCount = 1;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(150, 16);
            this._tableLayoutPanel.TabIndex = 4;
            //
            // dualProgressBar
            //
            this._dualProgressBar.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this._dualProgressBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dualProgressBar.ProgressBar1ShadeBackColor = false;
            this._dualProgressBar.ShowText = true;
            this._dualProgressBar.Location = new System.Drawing.Point(1, 1);
            this._dualProgressBar.Margin = new System.Windows.Forms.Padding(1);
            this._dualProgressBar.Name = "_dualProgressBar";
            this._dualProgressBar.ProgressBar1BackColor = System.Drawing.Color.DarkGreen;
            this._dualProgressBar.Maximum = 100;
            this._dualProgressBar.ProgressBarBordorSize = 2;
            this._dualProgressBar.Value1 = 10;
            this._dualProgressBar.ProgressBar1ForeColor = System.Drawing.Color.LightGreen;
            this._dualProgressBar.Value2 = 20;
            this._dualProgressBar.Size = new System.Drawing.Size(108, 14);
            this._dualProgressBar.TabIndex = 1;
            this._dualProgressBar.Click += AlternateLabelMode;
            // 
            // MappingProgressIndicator
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "MappingProgressIndicator";
            this.Size = new System.Drawing.Size(150, 16);
            // Layout stays suspended until all children are added and configured, then runs once.
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
