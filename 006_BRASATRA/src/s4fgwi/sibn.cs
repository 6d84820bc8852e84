using BRASATRA.GUI.Interfaces;
using System;
using s4fgi = BRASATRA.Focus.GUI.Interfaces;
using s4gwe = BRASATRA.GUI.WinForms.Extensions;
using System.Windows.Forms;
using BRASATRA.GUI.WinForms.ExtendedControls;
using BRASATRA.Utils.Extensions;
using s3g = BRASATRA.GUI;
using sca = BRASATRA.Core.Abstract;

namespace s4fgwi
{
    /// <summary>
    /// Forwards delegates to s4gwe.svfl and adapts view objects to WinForms: sgqs returns a Control
    /// unchanged and puts a WPF UIElement inside a new sibw as its Child.
    /// </summary>
    public class sibn : s4fgi.hxuy
    {
        public void sgqq(Action function)
        {
            s4gwe.svfl.mbpf(function);
        }

        public T sgqr<T>(Func<T> function)
        {
            return s4gwe.svfl.mbpf<T>(function);
        }

        public void sgqr(Action function)
        {
            s4gwe.svfl.mbpg(function);
        }

        public object sgqs(object o)
        {
            if (o is Control)
                return o;
            // Null fails both type tests above, so it reaches the null check below and gets its
            // own message.
            if (o is System.Windows.UIElement)
                return new sibw() { Child = (System.Windows.UIElement)o };
            if (o == null)
                throw new Exception("Wrapping not supported. Control is null.");
            // Any other type is rejected, and the message names its runtime type.
            throw new Exception("Wrapping not supported for type: " + o.GetType());
        }
    }
}
