/*
 * Displays one sound source as a bordered card showing an image, manufacturer, system name and
 * version, plus a tooltip icon listing device state, spatializer details and audio tools. The Set
 * methods only store text or values, and the tooltip text is built once on Load from whatever was
 * stored by then. Clicks on the card, the content panel, the picture and the two left labels
 * toggle selection and raise ItemSelected or ItemDeselected. A double-click raises
 * ItemDoubleClicked.
 */
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.Focus.GUI.WinForms.Properties;
using BRASATRA.Sync.UI.Interfaces;
using BRASATRA.Utils;
using ActionExtensions = Core.DelegateExtensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BRASATRA.Focus.GUI.WinForms
{
    public partial class SoundSourceItemPanelView : UserControl, ISoundSourceItemView
    {
        #region fields

        private bool _selected = false;

        private ToolTip _toolTip;

        private string _deviceState;

        private string _spatializerInformation;

        private List<AudioSoftwareToolInfo> _audioSoftwareTools;

        #endregion fields

        public SoundSourceItemPanelView()
        {
            // Starts empty so the tooltip leaves out the spatializer line and the tool list until they are set.
            _spatializerInformation = string.Empty;
            _audioSoftwareTools = new List<AudioSoftwareToolInfo>();
            InitializeComponent();

            // Giving the panel its own back color stops it from inheriting the card's color, so
            // the red selection color shows only in the card's 2-pixel padding around it.
            _contentPanel.BackColor = DefaultBackColor;

            Wire(this);
            Wire(_manufacturerLabel);
            Wire(_sytemNameLabel);
            Wire(_pictureBox);
            Wire(_contentPanel);

            var image = Resources.panel_tooltip_16x16;
            _pictureBoxToolTipIcon.Image = image;

            Load += SoundSourceItemView_Load;
        }

        #region ISoundSourceItemView members

        public void SetManufacturer(string manufacturer)
        {
            _manufacturerLabel.Text = manufacturer;
        }

        public void SetSystemName(string systemName)
        {
            _sytemNameLabel.Text = systemName;
        }

        public void SetVersion(string version)
        {
            _versionLabel.Text = string.Format(GuiStrings.VersionFormat, version);
        }

        public void SetDeviceState(string state)
        {
            _deviceState = state;
        }

        public void SetSpatializerInformation(string spatializerInformation)
        {
            _spatializerInformation = spatializerInformation;
        }

        public void SetAudioSoftwareToolInformation(IEnumerable<AudioSoftwareToolInfo> audioSoftwareToolInfos)
        {
            // ToList copies the sequence, so later changes to the caller's collection do not reach
            // the tooltip.
            _audioSoftwareTools = audioSoftwareToolInfos.ToList();
        }

        public void SetImage(Image image)
        {
            _pictureBox.Image = image;
            // The card takes the image's width, so the image must not be null.
            Width = image.Width;
        }

        public void SetIsSelected(bool isSelected)
        {
            _selected = isSelected;
            BackColor = isSelected ? Color.Red : SystemColors.Window;
        }

        public object NativeControl => this;

        public event Action ItemSelected;

        public event Action ItemDeselected;

        public event Action ItemDoubleClicked;

        #endregion ISoundSourceItemView members

        #region private members

        private void SoundSourceItemView_Load(object sender, EventArgs e)
        {
            // The tooltip text is captured once here, so device state, spatializer or tool values
            // set after Load do not appear.
            _toolTip = new ToolTip();
            _toolTip.SetToolTip(_pictureBoxToolTipIcon, GetToolTipInfo());
        }

        private string GetToolTipInfo()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(GuiStrings.TooltipOptionalComponents);
            sb.AppendLine(string.Format(GuiStrings.TooltipDeviceState, _deviceState));

            // The spatializer line is left out when the value is null or empty. The device state
            // line is always written, even if no state was ever set.
            if (HasSpatializerInformation())
            {
                sb.AppendLine(string.Format(GuiStrings.TooltipSpatializerInformation, _spatializerInformation));
            }

            if (AreAudioSoftwareToolsAvailable())
            {
                // A blank line comes before the tool list. Each tool then appears as Name
                // (vVersion); for example, a tool named Mixer with version 2.1 reads Mixer (v2.1).
                sb.AppendLine();

                sb.AppendLine(GuiStrings.TooltipAudioTools);
                foreach (var audioSoftwareTool in _audioSoftwareTools)
                {
                    sb.AppendLine($"{audioSoftwareTool.Name} (v{audioSoftwareTool.Version})");
                }
            }

            return sb.ToString();
        }

        private bool AreAudioSoftwareToolsAvailable() => _audioSoftwareTools.Any();

        private bool HasSpatializerInformation() => !string.IsNullOrEmpty(_spatializerInformation);

        /// <summary>
        /// The version label and the tooltip icon are not wired, so clicks on them do not change
        /// selection.
        /// </summary>
        private void Wire(Control control)
        {
            control.MouseClick += OnMouseClick;
            control.MouseDoubleClick += OnMouseDoubleClicked;
        }

        private void SelectItem() => ActionExtensions.SafeInvoke(ItemDoubleClicked);

        private void ToggleSelected()
        {
            // Focus is taken before the state flips, then the event matching the new state is
            // raised.
            Focus();
            SetIsSelected(!_selected);
            if (_selected)
            {
                ActionExtensions.SafeInvoke(ItemSelected);
            }
            else
            {
                ActionExtensions.SafeInvoke(ItemDeselected);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The tooltip is created only on Load, so it may still be null here.
                _toolTip?.Dispose();
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void OnMouseClick(object sender, MouseEventArgs e)
        {
            ToggleSelected();
        }

        private void OnMouseDoubleClicked(object sender, MouseEventArgs e)
        {
            SelectItem();
        }

        #endregion private members
    }
}
