/*
 * Supplies the receiver and source toggle buttons for a toolbar. A click flips a button's checked
 * state and then raises ReceiverToggled or HundeknochenToggled. The properties below change state
 * without raising those events.
 */
using System;
using System.Windows.Forms;
using BRASATRA.Drawing.Themes.Interfaces;

namespace FilterEditor.Forms
{
    public partial class ReceiverToolbarPresenter : IToolbarProvider
    {
        public event Action ReceiverToggled;
        public event Action HundeknochenToggled;
        private IViewController viewController;

        public ReceiverToolbarPresenter(IViewController controller)
        {
            // The controller is stored before InitializeComponent runs, because InitializeButton
            // hands it to each button.
            viewController = controller;
            InitializeComponent();
        }

        public bool ReceiverChecked
        {
            get
            {
                return receiverButton.Checked;
            }
            set
            {
                receiverButton.Checked = value;
            }
        }

        public bool HundeknochenChecked
        {
            get
            {
                return hundeknochenButton.Checked;
            }
            set
            {
                hundeknochenButton.Checked = value;
            }
        }

        /// <summary>
        /// Applies only to the sources button; the receivers button's enabled state is never
        /// changed here.
        /// </summary>
        public bool HundeknochenEnabled
        {
            get
            {
                return hundeknochenButton.Enabled;
            }
            set
            {
                hundeknochenButton.Enabled = value;
            }
        }
    }
}
