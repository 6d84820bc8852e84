/*
 * Provides a single image-only tool strip button that raises SideViewItemClicked when pressed
 * while enabled. The host adds the button through GetItems and turns it on or off with
 * EnableSideViewItem and DisableSideViewItem.
 */
using BRASATRA.Drawing.Themes.Interfaces;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.GUI.WinForms.ExtendedControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATRA.Focus.GUI.WinForms
{
    public class SideViewToolStripItems : ISideViewToolStripItems
    {
        private readonly IImageDictionary _imageDictionary;

        private readonly ThemedToolStripButton _sideViewButton = new ThemedToolStripButton();

        public SideViewToolStripItems(IImageDictionary imageDictionary)
        {
            _imageDictionary = imageDictionary;

            Wire(_sideViewButton, "sideview1_16x16", GuiStrings.SideViewButtonTooltip);
            _sideViewButton.Click += OnSideViewButtonClicked;
        }

        #region ISideViewToolStripItems members

        public event Action SideViewItemClicked;

        public void EnableSideViewItem()
        {
            _sideViewButton.Enabled = true;
        }

        public void DisableSideViewItem()
        {
            _sideViewButton.Enabled = false;
        }

        public IEnumerable<object> GetItems()
        {
            return new List<object> { _sideViewButton };
        }

        #endregion ISideViewToolStripItems members

        private void OnSideViewButtonClicked(object sender, EventArgs e)
        {
            // The Enabled check guards the event, so a disabled button never raises
            // SideViewItemClicked.
            if (!_sideViewButton.Enabled)
            {
                return;
            }

            // With no subscribers, the null-conditional call does nothing.
            SideViewItemClicked?.Invoke();
        }

        private void Wire(ThemedToolStripButton button, string imageName, string displayText)
        {
            button.ImageDictionary = _imageDictionary;
            button.DisplayStyle = ToolStripItemDisplayStyle.Image;
            button.ImageName = imageName;
            // This button sets neither CheckOnClick nor a checked image, so it stays a plain push
            // button with no toggled look.
            button.UseCheckedImage = false;
            button.Size = new Size(23, 22);
            button.Text = displayText;
        }
    }
}
