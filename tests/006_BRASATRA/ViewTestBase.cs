using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests.BRASATRAViews
{
    /// <summary>Shows a view on the screen (Xvfb) in a form, and finds its parts by name.</summary>
    public static class Screen
    {
        public static Form Show(Control view)
        {
            var form = view as Form ?? new Form { ClientSize = new System.Drawing.Size(Math.Max(view.Width, 100), Math.Max(view.Height, 50)) };
            if (form != view)
            {
                form.Controls.Add(view);
            }
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            return root.Controls.Find(name, true).OfType<T>().Single();
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>What a mouse click or double click on the control raises.</summary>
        public static void Mouse(Control control, bool doubleClick = false)
        {
            typeof(Control).GetMethod(doubleClick ? "OnMouseDoubleClick" : "OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, doubleClick ? 2 : 1, 5, 5, 0) });
        }

        /// <summary>What a click on the control raises.</summary>
        public static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>Types the text into the box and presses Enter.</summary>
        public static void Type(TextBox box, string text)
        {
            box.Text = text;
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(box, new object[] { new KeyEventArgs(Keys.Enter) });
        }
    }
}
