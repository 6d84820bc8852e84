/*
 * Exercises the equalizer GUI against a three-band host model. Host builds the model, and Gui
 * wraps it in an EqualizerGui whose chart is undocked and fixed at 900x317, so that Pixel can turn
 * chart fractions into mouse coordinates. Mouse then feeds those coordinates to the chart's
 * protected mouse handlers. The tests check master-value binding in both directions, chart
 * rendering judged by counting coloured pixels, handle dragging, window layout, and the axis,
 * response and grid-line maths. Each test builds its own host, so the tests share only the fixed
 * chart size and margins that Pixel assumes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Grid;
using BRASATRA.GUI.VirtualEQ.GuiInterfaces;
using BRASATRA.GUI.VirtualEQ.Model;
using Editors;
using S4.Drawing.TwoD.WinForms;
using Xunit;

namespace Tests.AppGrid
{
    public class EqualizerTests
    {
        /// <summary>
        /// Builds the shared test model. Tests index its bands by position, so the order matters:
        /// Bands[0] is the bell at 1000 Hz, +6 dB, Q 1.4; Bands[1] is the low shelf at 100 Hz, -3
        /// dB; and Bands[2] is the high pass at 40 Hz with slope choices 12 and 24.
        /// </summary>
        internal static Canvas Host()
        {
            var host = new Canvas();
            host.Bands.Add(new BandSettings { Label = "Bell", ThemeColor = "Blue", ThemeColorDark = "Navy", Type = FilterKind.Bell, Frequency = 1000, Gain = 6, QFactor = 1.4 });
            host.Bands.Add(new BandSettings { Label = "Shelf", ThemeColor = "Green", ThemeColorDark = "DarkGreen", Type = FilterKind.LowShelf, Frequency = 100, Gain = -3 });
            host.Bands.Add(new BandSettings { Label = "HP", ThemeColor = "Orange", ThemeColorDark = "Brown", Type = FilterKind.HighPass, Frequency = 40, SlopeList = new List<double> { 12, 24 } });
            return host;
        }

        /// <summary>
        /// One ControlFactory serves both as the view source and as the provider of the master
        /// viewer. Dock is cleared before the size is set, so that docking layout does not replace
        /// the 900x317 size that Pixel's arithmetic depends on.
        /// </summary>
        internal static EqualizerGui Gui(Canvas host, out ChartView view)
        {
            var views = new ControlFactory();
            var gui = new EqualizerGui(host, views, (IMasterViewer)views.GetService(typeof(IMasterViewer)));
            view = (ChartView)gui.Chart;
            view.Dock = DockStyle.None;
            view.Size = new Size(900, 317);
            return gui;
        }

        /// <summary>
        /// Calls the Control handler named by name (OnMouseDown, OnMouseMove or OnMouseUp) through
        /// reflection, so the chart reacts as it would to real input without a visible window.
        /// Coordinates are rounded to whole pixels, with one click and no wheel delta. For example,
        /// Pixel(0.5, 0.1) = (450, 264.8) arrives as (450, 265).
        /// </summary>
        private static void Mouse(ChartView view, string name, MouseButtons button, PointF at)
        {
            typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(view, new object[] { new MouseEventArgs(button, 1, (int)Math.Round(at.X), (int)Math.Round(at.Y), 0) });
        }

        // Chart positions in pixels of a 900x317 chart with margins 30/30/20/25.
        private static PointF Pixel(double x, double y) => new PointF((float)(30 + x * 840), (float)(20 + (1 - y) * 272));

        /// <summary>
        /// Samples every second column and row, so it reads about a quarter of the image. The
        /// thresholds the tests compare against (50, 20, 10000) are therefore sampled counts, not
        /// full pixel counts.
        /// </summary>
        private static int Count(Bitmap image, Func<Color, bool> match)
        {
            int n = 0;
            for (int x = 0; x < image.Width; x += 2)
                for (int y = 0; y < image.Height; y += 2)
                    if (match(image.GetPixel(x, y))) n++;
            return n;
        }

        [Fact]
        public void SessionFollowsHostAndBindingGoesBothWays()
        {
            var host = Host();
            host.GlobalGain = new GainValue(-2);
            var viewer = new MasterViewer();
            // The session's Handle is the viewer itself. The viewer takes the host's current gain
            // of -2 at once, then follows later changes of delay, bypass and polarity.
            IEditorSession session = new ChannelBindingFactory().OpenSession(host, viewer);
            Assert.Same(viewer, session.Handle);
            Assert.Equal(-2, viewer.Gain);
            host.GlobalDelay = 1.5;
            host.GlobalBypass = true;
            host.InvertPolarity = true;
            Assert.Equal(1.5, viewer.Delay);
            Assert.True(viewer.Bypass && viewer.InvertPolarity);
            // After Dispose the link is cut, so the delay of 3 set afterwards leaves the viewer at
            // 1.5.
            session.Dispose();
            host.GlobalDelay = 3;
            Assert.Equal(1.5, viewer.Delay);

            using (var gui = Gui(host, out _))
            {
                var editor = (MasterEditor)gui.MasterEditor;
                // A fresh GUI's master editor reads the host's current state, so it shows 3, the
                // delay set after the session was closed.
                Assert.Equal(3, editor.Delay);
                var gainBox = editor.Controls.OfType<BRASATRA.GUI.WinForms.Extensions.UnitValueUpDown>().First(c => c.Name == "_unitValueUpDownGain");
                // Edits in the master editor write back to the host: the gain box's 4.5 reaches
                // GlobalGain and the cleared bypass box reaches GlobalBypass.
                gainBox.Value = 4.5;
                Assert.Equal(4.5, host.GlobalGain.Value);
                editor.Controls.OfType<CheckBox>().First(c => c.Name == "_checkBoxBypass").Checked = false;
                Assert.False(host.GlobalBypass);
            }
        }

        [Fact]
        public void ChartDrawsRefreshesUpdatesSwitchesAndExports()
        {
            var host = Host();
            using (var gui = Gui(host, out var view))
            {
                // The first image is rendered at the chart's size. The colour predicates then pick
                // out the red summed curve, the blue bell curve with its handles, and the white
                // plot background.
                var image = (Bitmap)view.GetImage();
                Assert.Equal(new Size(900, 317), image.Size);
                Func<Color, bool> red = c => c.R > 200 && c.G < 60 && c.B < 60;
                Func<Color, bool> blue = c => c.B > 150 && c.R < 150 && c.G < 150;
                Assert.True(Count(image, red) > 50, "summed curve");
                Assert.True(Count(image, blue) > 20, "bell curve and handles");
                Assert.True(Count(image, c => c.R == 255 && c.G == 255 && c.B == 255) > 10000, "chart background");

                // The test expects UpdateChart on its own to leave no red pixels in the next
                // image, and RefreshChart to bring the summed curve back in the image that
                // GetChartImage returns.
                gui.Controller.UpdateChart();
                Assert.Equal(0, Count((Bitmap)view.GetImage(), red));
                gui.Controller.RefreshChart();
                Assert.True(Count((Bitmap)gui.Controller.GetChartImage(), red) > 50);

                // SwitchSettings is given the old model and a one-band model. A later change to
                // host's global gain, followed by a Render into a separate bitmap, must still
                // produce the red summed curve.
                var other = new Canvas();
                other.Bands.Add(new BandSettings { ThemeColor = "Blue", ThemeColorDark = "Navy", Type = FilterKind.Bell });
                gui.Controller.SwitchSettings(host, other);
                host.GlobalGain = new GainValue(3);
                using (var bitmap = new Bitmap(900, 317))
                using (var g = Graphics.FromImage(bitmap))
                {
                    gui.Controller.Render(g, 900, 317);
                    Assert.True(Count(bitmap, red) > 50);
                }
            }

            // a band added while the chart is open, then closing
            var grown = Host();
            // Adding a band to the model while the GUI is open, and then disposing the GUI, must
            // raise no exception. The test asserts nothing beyond that.
            using (Gui(grown, out _))
                grown.Bands.Add(new BandSettings { ThemeColor = "Blue", ThemeColorDark = "Navy", Type = FilterKind.Bell });
        }

        [Fact]
        public void DraggingHandlesWritesBandAndBackgroundClickDeselects()
        {
            var host = Host();
            var bell = host.Bands[0];
            using (var gui = Gui(host, out var view))
            {
                // The test rebuilds a scale with a ±48 dB range and relies on it matching the
                // chart's scale, so Pixel(HzToPosition(1000), DbToPosition(6)) lands on the bell's
                // square handle.
                var scale = new LogAxisScale(new DualGainSetting(-48, 48));
                PointF square = Pixel(scale.HzToPosition(1000), scale.DbToPosition(6));
                // Pressing on the handle selects the band. The move and release then drag it to
                // 2000 Hz near the top edge, and the test expects a height of 0.99 to end as the
                // gain of position 0.95, not 0.99.
                Mouse(view, "OnMouseDown", MouseButtons.Left, square);
                Assert.True(bell.Selected);
                Mouse(view, "OnMouseMove", MouseButtons.Left, Pixel(scale.HzToPosition(2000), 0.99));
                Mouse(view, "OnMouseUp", MouseButtons.Left, Pixel(scale.HzToPosition(2000), 0.99));
                Assert.Equal(2000, bell.Frequency, 0);
                Assert.Equal(scale.PositionToDb(0.95), bell.Gain, 6);

                // The Q handle sits to the right of the centre by ToReciprocal(Q). Dragging it to
                // the offset for Q = 4, at the band's new height of 0.95, gives a Q of 4 to within
                // one decimal.
                double right = scale.HzToPosition(2000) + LogAxisScale.ToReciprocal(bell.QFactor);
                Mouse(view, "OnMouseDown", MouseButtons.Left, Pixel(right, 0.95));
                Mouse(view, "OnMouseMove", MouseButtons.Left, Pixel(scale.HzToPosition(2000) + LogAxisScale.ToReciprocal(4), 0.95));
                Mouse(view, "OnMouseUp", MouseButtons.Left, Pixel(scale.HzToPosition(2000) + LogAxisScale.ToReciprocal(4), 0.95));
                Assert.Equal(4, bell.QFactor, 1);

                // A right-button press on empty plot area, 0.5 across and 0.1 up, clears every
                // selection, including one set directly on the model.
                host.Bands[1].Selected = true;
                Mouse(view, "OnMouseDown", MouseButtons.Right, Pixel(0.5, 0.1));
                Assert.DoesNotContain(host.Bands, b => b.Selected);
            }

            // a theme colour set while a band is selected goes to its handle, not to the selection ring
            var palette = new BRASATRA.Drawing.Themes.Interfaces.ColorPalette();
            var outline = new global::Geometry.Polygon(new[] { new global::Core.Vector2(0, 1), new global::Core.Vector2(1, 1), new global::Core.Vector2(1, 0), new global::Core.Vector2(0, 0) });
            // BandNode and ChartSeries are built directly on the bell band with a four-corner
            // outline, outside any GUI, so only the band's own property changes reach them.
            var handle = new BandNode(bell, new LogAxisScale(new DualGainSetting(-48, 48)), palette, "Left",
                new S4.Drawing.StyledCurve(outline, palette.GetColor("Blue"), palette.GetColor("Blue")));
            var series = new ChartSeries(bell, new LogAxisScale(new DualGainSetting(-48, 48)), palette,
                new S4.Drawing.StyledCurve(outline, palette.GetColor("Blue"), palette.GetColor("Blue")));
            // Selecting, recolouring and deselecting, in that order, checks that both the handle's
            // and the curve's line colours are green once the selection ends.
            bell.Selected = true;
            bell.ThemeColor = "Green";
            bell.Selected = false;
            Assert.Equal(palette.GetColor("Green").Value, handle.Shapes.Single().LineColor.Value);
            Assert.Equal(palette.GetColor("Green").Value, series.Shapes.Single().LineColor.Value);
        }

        [Fact]
        public void ProgramShowsTheEqualizerInATabOfItsWindow()
        {
            // The window holds an empty TabControl before OpenEqualizer runs. The test expects the
            // equalizer's control to become the first control of the first tab page.
            using (var window = new Form { Size = new Size(1200, 800) })
            {
                window.Controls.Add(new TabControl { Dock = DockStyle.Fill });
                var gui = global::App.Program.OpenEqualizer(window);
                var page = window.Controls.OfType<TabControl>().Single().TabPages[0];
                Assert.Same(gui.Control, page.Controls[0]);
                Assert.IsType<ChartView>(gui.Chart);
                window.Show();
                var chart = (ChartView)gui.Chart;
                // The plot area is the chart's client rectangle minus its margins, in screen
                // coordinates. It must have a positive height and end no lower than the top of the
                // master editor's control.
                var plot = chart.RectangleToScreen(Rectangle.FromLTRB(chart.Margins.Left, chart.Margins.Top, chart.Width - chart.Margins.Right, chart.Height - chart.Margins.Bottom));
                var editors = (Control)gui.MasterEditor.GetControl();
                Assert.True(plot.Height > 0 && plot.Bottom <= editors.PointToScreen(Point.Empty).Y, "plot area " + plot + " above the editors");

                // The switch to the compact viewers grows the chart: it is drawn anew as a whole, not only the new strip.
                var invalidated = Rectangle.Empty;
                // Every Invalidated rectangle is merged into one union, so several partial
                // repaints still pass if together they cover the whole client area.
                chart.Invalidated += (sender, e) => invalidated = Rectangle.Union(invalidated, e.InvalidRect);
                int height = chart.Height;
                ((ExpandableContainer)gui.Control).IsExpanded = false;
                Assert.True(chart.Height > height, "the chart grows");
                Assert.True(invalidated.Contains(chart.ClientRectangle), "invalidated " + invalidated + " of " + chart.ClientRectangle);
            }
        }

        [Fact]
        public void AxisScaleAndHandleMathAreInverse()
        {
            // With a ±24 dB range, the frequency axis runs from 22 Hz at position 0 to 22400 Hz at
            // position 1, and 12 dB sits at 0.75, which equals (12 + 24) / 48.
            var scale = new LogAxisScale(new DualGainSetting(-24, 24));
            Assert.Equal(0, scale.HzToPosition(22), 9);
            Assert.Equal(1, scale.HzToPosition(22400), 9);
            Assert.Equal(1234.5, scale.PositionToHz(scale.HzToPosition(1234.5)), 6);
            Assert.Equal(0.75, scale.DbToPosition(12), 9);
            // RoundDb applied to the position of 1234.5 Hz with 3 is expected to give 1230, which
            // is the frequency kept to three significant digits.
            Assert.Equal(1230, scale.RoundDb(scale.HzToPosition(1234.5), 3), 6);
            // ToReciprocal and FromReciprocal are inverses, and ToReciprocal falls as Q rises. A
            // narrow band (Q 4) therefore has its Q handle closer to the centre than a wide one (Q
            // 0.5).
            Assert.Equal(2.5, LogAxisScale.FromReciprocal(LogAxisScale.ToReciprocal(2.5)), 9);
            Assert.True(LogAxisScale.ToReciprocal(0.5) > LogAxisScale.ToReciprocal(4));
        }

        [Fact]
        public void BandResponsesAndTheirSum()
        {
            var host = Host();
            // At its own frequency the bell responds with its full 6 dB and the high pass with -3
            // dB. Two octaves lower, at 10 Hz, the high pass is below -20 dB.
            Assert.Equal(6, host.Bands[0].TransferFunction(1000, 1), 1);
            Assert.Equal(-3, host.Bands[2].TransferFunction(40, 1), 1);
            Assert.True(host.Bands[2].TransferFunction(10, 1) < -20);
            host.GlobalGain = new GainValue(1);
            // TotalResponse adds the global gain of 1 to the bands' sum. Bypassing the bell
            // removes its 6 dB, and soloing the shelf leaves only the global gain plus the shelf's
            // response.
            double all = host.TotalResponse(1000, 2);
            host.Bands[0].Bypass = true;
            Assert.Equal(all - 6, host.TotalResponse(1000, 2), 0);
            host.Bands[1].Solo = true;
            Assert.Equal(1 + host.Bands[1].TransferFunction(1000, 1), host.TotalResponse(1000, 2), 9);
        }

        [Fact]
        public void GridLinesFollowTheGainRangeAndSpacing()
        {
            var scale = new LogAxisScale(new DualGainSetting(-12, 12));
            var palette = new BRASATRA.Drawing.Themes.Interfaces.ColorPalette();
            // With a ±12 dB range and 6 dB spacing, the slots fall at -12, -6, 0, 6 and 12, and
            // the two edge slots carry no line.
            var slots = EqualizerChartBuilder.CreateGainGridLines(scale, palette, 1, S4.Drawing.TwoD.GuiInterfaces.AnchorKind.None,
                S4.Drawing.TwoD.GuiInterfaces.Arrangement.None, new DualGainSetting(-12, 12), new GainSetting(6));
            Assert.Equal(new[] { -12, -6, 0, 6, 12 }, slots.Select(s => s.Channel));
            Assert.Null(slots.First().Line);
            Assert.Null(slots.Last().Line);
            // The first frequency slot has no label, and the 1000 Hz slot has a label of priority
            // 10. A colour name the palette lacks throws KeyNotFoundException.
            var freq = EqualizerChartBuilder.CreateFrequencyGridLines(scale, palette, 1, S4.Drawing.TwoD.GuiInterfaces.AnchorKind.None, S4.Drawing.TwoD.GuiInterfaces.Arrangement.None);
            Assert.Null(freq.First().Label);
            Assert.Equal(10, freq.First(s => s.Channel == 1000).Label.Priority);
            Assert.Throws<KeyNotFoundException>(() => palette.GetColor("NoSuchColor"));
        }
    }
}
