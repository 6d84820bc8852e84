/*
 * Shows a list of messages as rows of an icon and a text in a two-column table layout. Assigning
 * Messages rebuilds the table in place. Rows and control pairs are trimmed or added to match the
 * message count, and then each row's image and text are set from the message's type and text. The
 * five icons come from an icon loader, or a default one when none is given, and are looked up by
 * message type. Label width is capped to the text column so long texts wrap, and the cap is reset
 * whenever the table resizes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using BRASATRA.Drawing.Themes;
using BRASATRA.Drawing.Themes.Interfaces;
using BRASATRA.Focus.GUI.Interfaces;

namespace BRASATRA.Focus.GUI.WinForms
{
    internal class MessagesListView : UserControl, IWarningsPanelView
    {
        /// <summary>
        /// Starts empty, so the table has no rows until Messages is assigned.
        /// </summary>
        private IEnumerable<MessageTypeTextPair> _messages = new List<MessageTypeTextPair>();
        
        /// <summary>
        /// Built once in the constructor from the five loaded icons; UpdateTableLayout reads each
        /// row's image from it.
        /// </summary>
        private readonly Dictionary<MessageTypes, IIcon> _iconDictionary;
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel _tableLayoutPanelWarnings;

        #region Constructors and Initialization

        public MessagesListView() : this(null) { }
        /// <summary>
        /// A null loader is replaced by a new IconLoader, which is how the parameterless
        /// constructor works without one.
        /// </summary>
        public MessagesListView(IIconLoader iconLoader)
        {
            if (iconLoader == null)
                iconLoader = new IconLoader();
            _errorIcon = iconLoader.GetIcon("error");
            _infoIcon = iconLoader.GetIcon("info");
            _warningIcon = iconLoader.GetIcon("warning");
            _okIcon = iconLoader.GetIcon("ok");
            _progressIcon = iconLoader.GetIcon("progress");
            _iconDictionary = new Dictionary<MessageTypes, IIcon>
            {
                { MessageTypes.Ok, _okIcon},
                { MessageTypes.Info, _infoIcon},
                { MessageTypes.Warning, _warningIcon},
                { MessageTypes.Error, _errorIcon},
                { MessageTypes.Progress, _progressIcon},
            };

            InitializeComponent();
            //When resizing, we need to adjust the maximum boundary size for labels, otherwise they will be cut off.
            _tableLayoutPanelWarnings.SizeChanged += _tableLayoutPanelWarnings_SizeChanged;
        }

        #endregion

        public IEnumerable<MessageTypeTextPair> Messages
        {
            get { return _messages; }
            set
            {
                _messages = value;
                UpdateTableLayout();
            }
        }

        public object ControlAsObject
        {
            get { return this; }
        }

        private void _tableLayoutPanelWarnings_SizeChanged(object sender, EventArgs e)
        {
            foreach (var label in _tableLayoutPanelWarnings.Controls.OfType<Label>())
            {
                // A height of 0 leaves the height unlimited, so a label at this width grows
                // downward instead of widening.
                label.MaximumSize = new Size((_tableLayoutPanelWarnings.GetColumnWidths()[1] - 5), 0);
            }
        }

        private void UpdateTableLayout()
        {
            // The table holds controls in pairs in row order: row i has its picture box at index
            // 2i and its label at 2i+1. This holds because pairs are only ever added or removed at
            // the end.
            var numberOfElementsToUse = Messages.Count();

            if (_tableLayoutPanelWarnings.RowCount != numberOfElementsToUse)
            {
                _tableLayoutPanelWarnings.RowCount = numberOfElementsToUse;
            }

            // Example: going from three messages to one removes the last four controls (two whole
            // rows), disposing each one, and the row styles drop from three to one.
            while (_tableLayoutPanelWarnings.Controls.Count > 2 * numberOfElementsToUse)
            {
                Control removedControl = _tableLayoutPanelWarnings.Controls[_tableLayoutPanelWarnings.Controls.Count - 1];
                _tableLayoutPanelWarnings.Controls.RemoveAt(_tableLayoutPanelWarnings.Controls.Count - 1);
                removedControl.Dispose();
            }
            while (_tableLayoutPanelWarnings.Controls.Count < 2 * numberOfElementsToUse)
            {
                // The number of existing pairs is the next free row, so when four controls exist
                // the new pair goes to row 2.
                int count = _tableLayoutPanelWarnings.Controls.Count / 2;

                _tableLayoutPanelWarnings.Controls.Add(GetPictureBox(), 0, count);
                _tableLayoutPanelWarnings.Controls.Add(GetInformationLabel(), 1, count);
                
            }
            while (_tableLayoutPanelWarnings.RowStyles.Count > numberOfElementsToUse)
                _tableLayoutPanelWarnings.RowStyles.RemoveAt(_tableLayoutPanelWarnings.RowStyles.Count - 1);

            while (_tableLayoutPanelWarnings.RowStyles.Count < numberOfElementsToUse)
                _tableLayoutPanelWarnings.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            int index = 0;
            foreach (var messageTypeTextPair in Messages)
            {
                PictureBox picturebox = (PictureBox)_tableLayoutPanelWarnings.Controls[2 * index];

                // Image and text are assigned only when they differ, so rows that have not changed
                // are left untouched.
                if (picturebox.Image != _iconDictionary[messageTypeTextPair.MessageType].Image)
                    picturebox.Image = _iconDictionary[messageTypeTextPair.MessageType].Image;

                Label label = (Label)_tableLayoutPanelWarnings.Controls[2 * index + 1];
                if(label.Text != messageTypeTextPair.Text)
                    label.Text = messageTypeTextPair.Text;

                ++index;
            }
        }

        private Label GetInformationLabel()
        {
            return new Label
            {
                Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom,
                AutoSize = true,
                TextAlign = ContentAlignment.MiddleLeft,
                // A trailing - 5 prevents cut off.
                MaximumSize = new Size((_tableLayoutPanelWarnings.GetColumnWidths()[1] - 5), 0),
                Margin = new Padding(3)
            };
        }

        /// <summary>
        /// Static because it needs no table state, unlike the label, whose width cap depends on
        /// column 1.
        /// </summary>
        private static PictureBox GetPictureBox()
        {
            return new PictureBox
            {
                Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right,
                Margin = new Padding(3),
                Padding = new Padding(0),
                AutoSize=true
            };
        }

        #region Private Members

        private readonly IIcon _errorIcon, _infoIcon, _warningIcon, _okIcon, _progressIcon;

        #endregion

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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessagesListView));
            this._tableLayoutPanelWarnings = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // _tableLayoutPanelWarnings
            // 
            resources.ApplyResources(this._tableLayoutPanelWarnings, "_tableLayoutPanelWarnings");
            this._tableLayoutPanelWarnings.BackColor = System.Drawing.SystemColors.Control;
            this._tableLayoutPanelWarnings.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.AddColumns;
            this._tableLayoutPanelWarnings.Name = "_tableLayoutPanelWarnings";
            // 
            // MessagesListView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this._tableLayoutPanelWarnings);
            this.DoubleBuffered = true;
            this.MinimumSize = new System.Drawing.Size(1, 1);
            this.Name = "MessagesListView";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
