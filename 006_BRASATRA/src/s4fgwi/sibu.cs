/*
 * A panel of step controls. It turns button clicks, step-size edits and Ctrl key shortcuts into
 * parameterless events for whoever holds it through the step-tool interface. The move and turn
 * step sizes sit in two unit-aware up-down boxes, which the MoveStep and TurnStep properties read
 * and write. The public constructor swaps in a shared unit manager and registers the shortcuts.
 * The Load handler replaces the button images with icons scaled to each button's height and builds
 * the step label formats.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using IIconLoader = BRASATRA.Drawing.Themes.Interfaces.IIconLoader;
using s4fgi = BRASATRA.Focus.GUI.Interfaces;
using IUnitSystemManager = BRASATRA.Units.IUnitSystemManager;
using DelegateExtensions = Core.DelegateExtensions;

namespace s4fgwi
{
    public partial class sibu : UserControl, IDisposable, s4fgi.IStepTool
    {
        private readonly IIconLoader iconProvider;

        public sibu(IUnitSystemManager units, IIconLoader icons)
            : this()
        {
            iconProvider = icons;

            // InitializeComponent gave each of the four unit controls its own UnitSystemManager.
            // Here all four get the injected one, so the move and turn steps show units from the
            // same system.
            this.stepMoveUpDown.UnitSystemManager = units;
            this.stepMoveLabel.UnitSystemManager = units;

            this.stepTurnUpDown.UnitSystemManager = units;
            this.stepTurnLabel.UnitSystemManager = units;

            // Icons and label formats wait for Load, so they use the button heights and the unit
            // manager at the time the control is first loaded.
            Load += new EventHandler(sibu_Load);

            InitializeKeyActions();
        }

        private void sibu_Load(object sender, EventArgs e)
        {
            SetButtonIcon("move_plusX", plusXButton);
            SetButtonIcon("move_minusX", minusXButton);
            SetButtonIcon("move_plusY", plusYButton);
            SetButtonIcon("move_minusY", minusYButton);
            SetButtonIcon("move_plusZ", plusZButton);
            SetButtonIcon("move_minusZ", minusZButton);

            SetButtonIcon("turn_left", plusHorButton);
            SetButtonIcon("turn_right", minusHorButton);

            // This replaces the designer's "{0:F2} {1}" format with the resource text plus the
            // unit name in brackets. The unit name is looked up once per Load.
            this.stepMoveLabel.Format = string.Format("{0} [{1}]", BRASATRA.Focus.GUI.WinForms.GuiStrings.vvos, stepMoveLabel.UnitSystemManager.GetUnit(stepMoveLabel.UnitName));
            this.stepTurnLabel.Format = string.Format("{0} [{1}]", BRASATRA.Focus.GUI.WinForms.GuiStrings.vvos, stepTurnLabel.UnitSystemManager.GetUnit(stepTurnLabel.UnitName));
        }

        private void SetButtonIcon(string iconName, Button button)
        {
            // Icons fill 70% of the button height; for example, a 30-pixel button gets a 21-pixel
            // icon, truncated toward zero.
            int height = (int)(0.7 * button.Height);
            System.Drawing.Image icon = this.iconProvider.GetIcon(iconName).Image;
            button.Image = ScaleImage(icon, height);
        }

        private Bitmap ScaleImage(System.Drawing.Image image, int height)
        {
            // Width keeps the source aspect ratio. A 64x32 image at height 21 gives ratio 2 and
            // width 42.
            double aspectRatio = (double)image.Width / (double)image.Height;
            int width = (int)Math.Round(height * aspectRatio);

            Bitmap result = new Bitmap(width, height);

            // Avoid aliasing.
            using (Bitmap large = new Bitmap(8 * width, 8 * height))
            {
                using (Graphics largeGraphics = Graphics.FromImage(large))
                {
                    // The image is first drawn eight times larger, 336x168 in the example, into a
                    // rectangle 8 pixels short on the right and bottom. It is then reduced with
                    // high-quality interpolation, which smooths the edges.
                    largeGraphics.DrawImage(image, new Rectangle(0, 0, 8 * width - 8, 8 * height - 8));

                    using (Graphics resultGraphics = Graphics.FromImage(result))
                    {
                        resultGraphics.InterpolationMode = InterpolationMode.High;
                        resultGraphics.CompositingQuality = CompositingQuality.HighQuality;
                        resultGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                        // The target rectangle is one pixel short of the 42x21 result, so the last
                        // column and row stay as the new bitmap left them.
                        resultGraphics.DrawImage(large, new Rectangle(0, 0, width - 1, height - 1));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The view is the control itself; callers place it in their own UI.
        /// </summary>
        public object GetView()
        {
            return this;
        }

        public double MoveStep
        {
            get
            {
                return this.stepMoveUpDown.Value;
            }

            set
            {
                this.stepMoveUpDown.Value = value;
            }
        }

        public double TurnStep
        {
            get
            {
                return this.stepTurnUpDown.Value;
            }

            set
            {
                this.stepTurnUpDown.Value = value;
            }
        }

        /// <summary>
        /// This runs when the control is disposed through an IDisposable reference. base.Dispose()
        /// then goes through the designer's Dispose(bool), which releases the component container.
        /// </summary>
        void IDisposable.Dispose()
        {
            stepMoveUpDown.Dispose();
            stepMoveLabel.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Each click handler only raises its matching event. The keyboard map below raises the
        /// same events, so a shortcut and a click behave the same.
        /// </summary>
        private void minusXButton_Click(object sender, EventArgs e)
        {
            DelegateExtensions.SafeInvoke(this.MoveMinusX);
        }

        private void plusXButton_Click(object sender, EventArgs e)
        {
            DelegateExtensions.SafeInvoke(this.MovePlusX);
        }

        private void stepMoveUpDown_ValueChanged()
        {
            DelegateExtensions.SafeInvoke(this.MoveStepChanged);
        }

        private void minusYButton_Click(object sender, EventArgs e)
        {
            DelegateExtensions.SafeInvoke(this.MoveMinusY);
        }

        private void plusYButton_Click(object sender, EventArgs e)
        {
            DelegateExtensions.SafeInvoke(this.MovePlusY);
        }

        private void minusZButton_Click(object sender, EventArgs e)
        {
            DelegateExtensions.SafeInvoke(this.MoveMinusZ);
        }

        private void plusZButton_Click(object sender, EventArgs e)
        {
            DelegateExtensions.SafeInvoke(this.MovePlusZ);
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            DelegateExtensions.SafeInvoke(this.CloseRequested);
        }

        private void plusHorButton_Click(object sender, EventArgs e)
        {
            DelegateExtensions.SafeInvoke(this.TurnPlus);
        }

        private void minusHorButton_Click(object sender, EventArgs e)
        {
            DelegateExtensions.SafeInvoke(this.TurnMinus);
        }

        private void stepTurnUpDown_ValueChanged()
        {
            DelegateExtensions.SafeInvoke(this.TurnStepChanged);
        }

        /// <summary>
        /// The panel only announces requests; subscribers perform the actual move, turn or close
        /// and read the step sizes.
        /// </summary>
        public event Action CloseRequested;
        public event Action MovePlusX;
        public event Action MovePlusY;
        public event Action MovePlusZ;
        public event Action MoveMinusX;
        public event Action MoveMinusY;
        public event Action MoveMinusZ;
        public event Action MoveStepChanged;
        public event Action TurnMinus;
        public event Action TurnPlus;
        public event Action TurnStepChanged;

        /// <summary>
        /// The public constructor chains here first, so the designer controls exist before it
        /// reassigns their unit managers.
        /// </summary>
        private sibu()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Keys are exact combinations including modifiers, so Ctrl+Shift+Left finds no entry.
        /// </summary>
        private Dictionary<Keys, Action> keyActions;

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Action action;
            // A matched shortcut fires its event and still falls through to the base processing,
            // so the key is not marked as handled here.
            if (this.keyActions.TryGetValue(keyData, out action))
            {
                action();
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitializeKeyActions()
        {
            // Ctrl+Left/Right step along X, Up/Down along Y and PageUp/PageDown along Z. Both the
            // main-row plus/minus and the keypad Add/Subtract turn.
            this.keyActions = new Dictionary<Keys, Action>
            {
                { Keys.Control | Keys.Left, () => DelegateExtensions.SafeInvoke(this.MoveMinusX) },
                { Keys.Control | Keys.Right, () => DelegateExtensions.SafeInvoke(this.MovePlusX) },
                { Keys.Control | Keys.Up, () => DelegateExtensions.SafeInvoke(this.MovePlusY) },

                { Keys.Control | Keys.Down, () => DelegateExtensions.SafeInvoke(this.MoveMinusY) },

                { Keys.Control | Keys.PageUp, () => DelegateExtensions.SafeInvoke(this.MovePlusZ) },
                { Keys.Control | Keys.PageDown, () => DelegateExtensions.SafeInvoke(this.MoveMinusZ) },

                { Keys.Control | Keys.Oemplus, () => DelegateExtensions.SafeInvoke(this.TurnPlus) },
                { Keys.Control | Keys.OemMinus, () => DelegateExtensions.SafeInvoke(this.TurnMinus) },

                { Keys.Control | Keys.Add, () => DelegateExtensions.SafeInvoke(this.TurnPlus) },
                { Keys.Control | Keys.Subtract, () => DelegateExtensions.SafeInvoke(this.TurnMinus) },
            };
        }
    }
}
