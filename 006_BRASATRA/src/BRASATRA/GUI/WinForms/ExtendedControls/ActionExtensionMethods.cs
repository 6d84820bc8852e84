using System;
using System.Windows.Forms;

namespace BRASATRA.GUI.WinForms.ExtendedControls
{
    /// <summary>
    /// Runs interface work on the UI thread and returns when it is done, so setters may be
    /// called from a worker thread.
    /// </summary>
    public static class ActionExtensionMethods
    {
        public static void WaitableAction(this Action action)
        {
            // The first open form belongs to the UI thread; with none open, or when already on
            // that thread, the work runs here at once.
            Form uiForm = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (uiForm != null && uiForm.InvokeRequired)
            {
                uiForm.Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
