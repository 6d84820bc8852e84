/*
 * Extension methods that attach a callback to a TextBox, handing it the box's current text when
 * Enter is pressed or when focus leaves the box.
 */
using System;
using System.Windows.Forms;

namespace BRASATRA.Focus.GUI.WinForms
{
    public static class ControlUtils
    {
        public static void HitEnter(this TextBox textbox, Action<string> action)
        {
            // Each call adds another handler, and nothing here removes it.
            textbox.KeyDown += (object sender, KeyEventArgs e) =>
                {
                    if (e.KeyCode == Keys.Enter)
                    {
                        action(textbox.Text);
                    }
                };
        }

        public static void Leave(this TextBox textbox, Action<string> action)
        {
            textbox.Leave += (object sender, EventArgs e) =>
                {
                    action(textbox.Text);
                };
        }
    }
}
