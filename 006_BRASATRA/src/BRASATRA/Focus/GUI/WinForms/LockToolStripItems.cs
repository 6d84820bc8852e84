/*
 * Supplies a label and a checkable lock button for a tool strip and tracks the lock state
 * alongside the button's checked state. The host takes the two items from GetItems, sets the state
 * through IsLocked and listens to LockItemClicked.
 */
using BRASATRA.Drawing.Themes.Interfaces;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.GUI.WinForms.ExtendedControls;
using BRASATRA.Utils;
using ActionExtensions = Core.DelegateExtensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATRA.Focus.GUI.WinForms
{
    public class LockToolStripItems : ILockToolStripItems
    {
        private readonly IImageDictionary _imageDictionary;

        private bool _isLocked;

        private readonly ToolStripLabel _label = new ToolStripLabel();
        private readonly ThemedToolStripButton _lockButton = new ThemedToolStripButton();

        public LockToolStripItems(IImageDictionary imageDictionary)
        {
            _imageDictionary = imageDictionary;

            Wire(_lockButton, "lock", GuiStrings.LockButtonTooltip);
            _lockButton.Click += OnLockButtonClicked;
        }

        #region ILockToolStripItems members

        public bool IsLocked
        {
            get => _isLocked;
            // Setting the property keeps the field and the button's check mark in step and raises
            // no event.
            set
            {
                _isLocked = value;
                _lockButton.Checked = value;
            }
        }

        public event Action LockItemClicked;

        public void SetLabelText(string text)
        {
            _label.Text = text;
        }

        public IEnumerable<object> GetItems()
        {
            // Each call builds a new list holding the same two item instances, in display order.
            return new List<object> { _label, _lockButton };
        }

        #endregion ILockToolStripItems members

        private void Wire(ThemedToolStripButton button, string imageName, string displayText)
        {
            button.ImageDictionary = _imageDictionary;
            button.DisplayStyle = ToolStripItemDisplayStyle.Image;
            button.ImageName = imageName;
            button.UseCheckedImage = true;
            button.Size = new Size(23, 22);
            button.Text = displayText;
            // With CheckOnClick the button flips its own Checked state on each click, while
            // OnLockButtonClicked flips _isLocked, so the two stay equal.
            button.CheckOnClick = true;
        }

        private void OnLockButtonClicked(object sender, EventArgs e)
        {
            // The flag is flipped before the event is raised, so handlers that read IsLocked see
            // the new state.
            _isLocked = !_isLocked;
            ActionExtensions.SafeInvoke(LockItemClicked);
        }
    }
}
