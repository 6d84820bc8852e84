/*
 * Reports a display scale factor and scales integer sizes by it. The factor is the horizontal DPI
 * of the process main window divided by 96. The class is exported for composition and gives the
 * same factor to s4fgwi.IViewScaling for X, Y and fonts.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATRA.Focus.GUI.WinForms
{
    [Export]
    public class DisplayLogger : IScreenCapturing, s4fgwi.IViewScaling
    {
        private float _enteredScale = float.NaN;
        public float ReturnedScale
        {
            get
            {
                // NaN marks the DPI as not yet read, so it is queried once and then cached for the
                // life of the instance.
                if (float.IsNaN(_enteredScale))
                {
                    using (Graphics g = Graphics.FromHwnd(Process.GetCurrentProcess().MainWindowHandle))
                    {
                        _enteredScale = g.DpiX;
                    }
                }
                return _enteredScale;
            }
        }
        public float Override
        {
            get { return 96F; }
        }
        public int Write(int screenShotIndex)
        {
            // Example: at 144 DPI, Scale is 1.5, so 7 becomes floor(10.5) = 10; fractional results
            // always round down.
            return Convert.ToInt32(Math.Floor((Double)(screenShotIndex * Scale)));
        }
        public float Scale { get { return ReturnedScale / Override; } }
        float s4fgwi.IViewScaling.ScaleX => Scale;
        float s4fgwi.IViewScaling.ScaleY => Scale;
        float s4fgwi.IViewScaling.FontScale => Scale;
        int s4fgwi.IViewScaling.Scale(int value) => Write(value);
    }
}
