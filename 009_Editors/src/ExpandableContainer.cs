/*
 * Lays out a control with a graph panel above a bottom strip, and the strip holds centred content
 * plus an expand/reduce button. SetGraphContent docks a control into the graph panel.
 * SetBottomContent places the bottom content, widens the container when needed and subscribes to
 * the content's SizeChanged, so the strip and graph heights follow the content. Clicking the
 * button toggles IsExpanded, which rebuilds the button and raises PropertyChanged. The container's
 * own size is not changed by that toggle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BRASATRA.GUI.VirtualEQ.WinFormsGui.Properties;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Editors
{
    public class ExpandableContainer : UserControl, IExpandableContainer
    {


        public ExpandableContainer()
        {
            InitializeComponent();


            // The size from the designer becomes the floor below which the control cannot shrink.
            // SetBottomContent raises this floor when the content is wider.
            MinimumSize = new Size(Width, Height);
        }


        public event PropertyChangedEventHandler PropertyChanged;

        private bool _isExpanded;

        public bool IsExpanded
        {
            get => _isExpanded;
            // Every set, even to the same value, discards the old button and builds a new one, so
            // the image always matches the new value: IconMin when expanded, IconMax when
            // collapsed. The button section is resized to the 15-pixel button, which reverses the
            // zero width SetBottomContent gives it. PropertyChanged fires with "IsExpanded"
            // through CallerMemberName.
            set
            {
                _isExpanded = value;
                _panelBottomForExpandReduceButton.Controls.Clear();
                _expandReduceButton?.Dispose();

                _expandReduceButton = new Button();

                _expandReduceButton.Click += _cmdChangeResolution_Click;

                _expandReduceButton.BackgroundImage = IsExpanded ? Resources.IconMin : Resources.IconMax;
                _expandReduceButton.BackgroundImageLayout = ImageLayout.Zoom;
                _expandReduceButton.Width = 15;

                _panelBottomForExpandReduceButton.Controls.Add(_expandReduceButton);

                _panelBottomForExpandReduceButton.Width = _expandReduceButton.Width;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Only "SizeAll" is recognised. Any other value, null included, falls to the default
        /// branch and throws.
        /// </summary>
        public object GetCursor(string cursorType)
        {
            switch (cursorType)
            {
                case "SizeAll":
                    return Cursors.SizeAll;
                default:
                    throw new NotImplementedException("Cursor type " + cursorType + " not supported");

            }
        }

        public object GetControl()
        {
            return this;
        }

        public void SetGraphContent(object iComponentGraph)
        {
            _panelGraph.Controls.Clear();

            // The argument must be a UserControl. Any other object becomes null here, and the next
            // line then throws.
            var userControl = iComponentGraph as UserControl;
            userControl.Dock= DockStyle.Fill;
            _panelGraph.Controls.Add(userControl);
        }


        public void SetBottomContent(object iMainAudio)
        {
            _panelBottomMain.Controls.Clear();
            _expander = iMainAudio as UserControl;

            _panelBottomMain.Height =_expander.Height;
            _panelBottomMain.Width = _expander.Width;


            // Grows the control to fit the content plus a 12-pixel margin but never shrinks it.
            // Content 250 wide in a 200-wide control gives 262; content 150 wide leaves 200.
            Width = _panelBottomMain.Width + 12 > Width ? _panelBottomMain.Width + 12: Width;

            MinimumSize= new Size(Width, Height);

            // Hides the button section until IsExpanded is next set.
            _panelBottomForExpandReduceButton.Width = 0;

            _panelBottomMain.Controls.Add(_expander);
            _panelBottomMain.Location = new Point(GetLocationX(_panelBottom.Width, _panelBottomMain.Width), _panelBottomMain.Location.Y);

            _expander.SizeChanged += OnSomethingChanged;
        }



        /// <summary>
        /// Uses integer halves: parent 300 and child 151 give 150 - 75 = 75. A child wider than its
        /// parent gives a negative x.
        /// </summary>
        private static int GetLocationX(int parentWidth, int childWidth)
        {
            return (parentWidth / 2 - childWidth / 2);
        }

        private void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// Runs when the bottom content resizes. The button and both strip panels take the content
        /// height, and the graph gets the remaining height plus 9 pixels: Height 400 with a
        /// 60-pixel strip gives a 349-pixel graph. It reads _expandReduceButton, which exists only
        /// once IsExpanded has been set.
        /// </summary>
        private void OnSomethingChanged(object sender, EventArgs e)
        {
            _expandReduceButton.Height = _expander.Height;
            _panelBottomForExpandReduceButton.Height = _expander.Height;
            _panelBottomMain.Height = _expander.Height;
            _panelBottom.Height = _expandReduceButton.Height;
            _panelGraph.Height = Height - _panelBottom.Height + 9;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Re-centres the bottom content whenever the control's size changes.
            _panelBottomMain.Location = new Point(GetLocationX(_panelBottom.Width, _panelBottomMain.Width), _panelBottomMain.Location.Y);
        }

        private void _cmdChangeResolution_Click(object sender, EventArgs e)
        {
            IsExpanded = !IsExpanded;
        }


        #region Unchanged

        
        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();

            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExpandableContainer));
            this._panelGraph = new System.Windows.Forms.Panel();
            this._panelBottom = new System.Windows.Forms.Panel();
            this._panelBottomForExpandReduceButton = new System.Windows.Forms.Panel();
            this._panelBottomMain = new System.Windows.Forms.Panel();
            this._panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // _panelGraph
            // 
            resources.ApplyResources(this._panelGraph, "_panelGraph");
            this._panelGraph.BackColor = System.Drawing.SystemColors.Control;
            this._panelGraph.Name = "_panelGraph";
            // 
            // _panelBottom
            // 
            this._panelBottom.Controls.Add(this._panelBottomForExpandReduceButton);
            this._panelBottom.Controls.Add(this._panelBottomMain);
            resources.ApplyResources(this._panelBottom, "_panelBottom");
            this._panelBottom.Name = "_panelBottom";
            // 
            // _panelBottomExpandReduceButton
            // 
            resources.ApplyResources(this._panelBottomForExpandReduceButton, "_panelBottomExpandReduceButton");
            this._panelBottomForExpandReduceButton.Name = "_panelBottomExpandReduceButton";
            // 
            // _panelBottomMain
            // 
            resources.ApplyResources(this._panelBottomMain, "_panelBottomMain");
            this._panelBottomMain.Name = "_panelBottomMain";
            // 
            // MainWindow
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._panelBottom);
            this.Controls.Add(this._panelGraph);
            this.DoubleBuffered = true;
            resources.ApplyResources(this, "$this");
            this.Name = "MainWindow";
            this._panelBottom.ResumeLayout(false);
            this._panelBottom.PerformLayout();
            this.ResumeLayout(false);

        }




        #endregion

        /// <summary>
        /// Holds the last content passed to SetBottomContent, and OnSomethingChanged reads its
        /// height.
        /// </summary>
        UserControl _expander;
        Button _expandReduceButton;

        private System.Windows.Forms.Panel _panelGraph;
        private System.Windows.Forms.Panel _panelBottom;
        private System.Windows.Forms.Panel _panelBottomMain;
        private System.Windows.Forms.Panel _panelBottomForExpandReduceButton;
        private System.ComponentModel.IContainer components = null;

        #endregion
    }
}
