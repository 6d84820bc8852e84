using System;
using System.Drawing;
using System.Windows.Forms;
using BRASATRA.Focus.GUI.WinForms;
using BRASATRA.GUI.WinForms.Extensions;

namespace FilterEditor.Forms
{
    partial class ReceiverToolbarPresenter
    {
        private ToolbarButton receiverButton = new ToolbarButton();
        private ToolbarButton hundeknochenButton = new ToolbarButton();

        private void InitializeComponent()
        {
            InitializeButton(receiverButton, "receiver16x16", GuiStrings.Receivers);
            InitializeButton(hundeknochenButton, "hundeknochen3", GuiStrings.Sources);

            receiverButton.Click += receiverButton_Click;
            hundeknochenButton.Click += hundeknochenButton_Click;
        }

        private void hundeknochenButton_Click(object sender, EventArgs e)
        {
            hundeknochenButton.Checked = !hundeknochenButton.Checked;
            RaiseEvent(HundeknochenToggled);
        }

        private void receiverButton_Click(object sender, EventArgs e)
        {
            receiverButton.Checked = !receiverButton.Checked;
            RaiseEvent(ReceiverToggled);
        }

        private void InitializeButton(ToolbarButton button, string imageName, string text)
        {
            button.ViewController = viewController;
            button.DisplayStyle = ToolStripItemDisplayStyle.Image;
            button.ImageName = imageName;
            button.IsThemed = false;
            button.Padding = new Padding(1);
            button.Size = new Size(23, 22);
            button.Text = text;

        }

        public System.Collections.Generic.IEnumerable<object> GetToolbarItems()
        {
            return new System.Collections.Generic.List<object> { hundeknochenButton, receiverButton };
        }

        private void RaiseEvent(Action handler)
        {
            if(handler!=null)
                handler();
        }
    }
}
