/*
 * Hosts a system-definitions management screen in a table layout. The constructor computes widths
 * through the engine's Scale. The caller then places left, top and bottom menu controls into fixed
 * grid cells, and OnLoad sizes the control from those widths. Button clicks become the three
 * Action events, and the caller toggles the remove and export buttons. Key and mouse input goes to
 * the top menu when it implements IKeyMouseInputHandler.
 */
using BRASATRA.GUI;
using BRASATRA.GUI.Interfaces;
using BRASATRA.GUI.WinForms;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Drawing.Themes.Interfaces;
using FG = BRASATRA.Focus.GUI.Interfaces;
using IS4WinFormsUiEngine = s4fgwi.IViewScaling;

namespace BRASATRA.Focus.GUI.WinForms
{
    public partial class ManageSystemDefinitionsView : UserControl, FG.IManageSbDefinitionsView, IKeyMouseInputHandler
    {
        /// <summary>
        /// Stays null until AddTopMenu receives an IKeyMouseInputHandler; while it is null,
        /// HandleKeyEvent and HandleMouseEvent drop their input.
        /// </summary>
        IKeyMouseInputHandler _inputHandler;
        readonly IS4WinFormsUiEngine _engine;
        int _minWidth;
        int _lbsWidth;
        int _tbWidth;

        public ManageSystemDefinitionsView(IS4WinFormsUiEngine engine)
        {
            _engine = engine;
            // Widths are set before InitializeComponent, and AddLeftMenu and OnLoad read them
            // later.
            this._tbNameWidth = engine.Scale(474);
            this._lbWidth = engine.Scale(375);
            _minBoxWidth = engine.Scale(220);
            InitializeComponent();
        }

        int _minBoxWidth
        {
            get
            {
                return _minWidth;
            }

            set
            {
                _minWidth = value;
            }
        }

        int _tbNameWidth
        {
            get
            {
                return _tbWidth;
            }

            set
            {
                _tbWidth = value;
            }
        }

        int _lbWidth
        {
            get
            {
                return _lbsWidth;
            }

            set
            {
                _lbsWidth = value;
            }
        }

        public void HandleKeyEvent(KeyEventArgs e)
        {
            _inputHandler?.HandleKeyEvent(e);
        }

        public void HandleMouseEvent(MouseEventArgs e)
        {
            _inputHandler?.HandleMouseEvent(e);
        }
        
        public void AddBottomMenu(object o)
        {
            // The cast throws InvalidCastException for anything that is not a Control; the panel
            // goes into column 1, row 1 of _grid.
            var bottomPanel = (Control)o;

            bottomPanel.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
            this._grid.Controls.Add(bottomPanel, 1, 1);
            bottomPanel.TabIndex = 3;
        }
        
        public void AddLeftMenu(object o)
        {
            var leftPanel = (Control)o;

            leftPanel.Dock = DockStyle.Left;
            leftPanel.Width = _minBoxWidth;
            leftPanel.TabIndex = 1;
            this._grid.Controls.Add(leftPanel, 0, 1);
            // A row span of 3 makes the left panel cover rows 1 to 3 of column 0, beside the
            // column 1 cells in those rows.
            this._grid.SetRowSpan(leftPanel, 3);
        }

        public void AddTopMenu(object o)
        {
            var topPanel = (Control)o;

            topPanel.Dock = DockStyle.Fill;
            topPanel.Margin = DefaultMargin;
            topPanel.TabIndex = 5;
            this._grid.Controls.Add(topPanel, 1, 3);
            // Replaces any earlier handler; if o does not implement the interface, _inputHandler
            // becomes null and forwarded input is ignored.
            _inputHandler = o as IKeyMouseInputHandler;
        }

        public void EnableRemoveButton()
        {
            _removeButton.Enabled = true;
        }

        public void DisableRemoveButton()
        {
            _removeButton.Enabled = false;
        }

        public void EnableExportButton()
        {
            _exportButton.Enabled = true;
        }

        public void DisableExportButton()
        {
            _exportButton.Enabled = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            var padding = _engine.Scale(DefaultMargin.All);
            // Width is the name box plus the left menu plus four paddings; with a Scale that
            // returns its input and the default 3-pixel margin, that is 474 + 220 + 12 = 706.
            ClientSize = new System.Drawing.Size(_tbNameWidth + _minBoxWidth + padding * 4, _engine.Scale(500));
            // Sets the close button so its right gap equals its top offset: with panel width 600,
            // button width 75 and Y 8, X becomes 517.
            _closeButton.Location = new System.Drawing.Point(this._bottomButtonPanel.Width - _closeButton.Width - _closeButton.Location.Y, _closeButton.Location.Y);
            // Taking the size reached after ClientSize is set keeps the user from shrinking the
            // control below its initial layout.
            this.MinimumSize = this.Size;
        }

        public object GUI => this;

        public event Action AllSavedAndCloseRequested;

        public event Action ExportRequested;

        public event Action RemoveRequested;

        /// <summary>
        /// Each handler raises its event only when it has subscribers; otherwise a click does
        /// nothing.
        /// </summary>
        void OnClosed(object sender, EventArgs e) => AllSavedAndCloseRequested?.Invoke();

        void OnExport(object sender, EventArgs e) => ExportRequested?.Invoke();

        void OnRemove(object sender, EventArgs e) => RemoveRequested?.Invoke();
    }
}
