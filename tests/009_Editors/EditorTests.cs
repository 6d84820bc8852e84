/*
 * Tests the WinForms editor and viewer controls one at a time, without a full GUI around them.
 * Child finds a named control anywhere below a parent, and Band builds a band model. Each test
 * binds a band or sets values, drives the controls as a user would (setting values, checking
 * boxes, clicking menu items, or calling the protected OnMouseClick through reflection), then
 * checks both the model and the displayed text. The last tests cover how ControlFactory maps
 * interfaces to controls, how the containers switch between expanded and compact layouts, and how
 * the gain formatter's modes format numbers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BRASATRA.Drawing.Themes.Interfaces;
using BRASATRA.GUI.VirtualEQ.GuiInterfaces;
using BRASATRA.GUI.WinForms.Extensions;
using BRASATRA.Units;
using Editors;
using S4.Drawing.TwoD.GuiInterfaces;
using Xunit;

namespace Tests.Editors
{
    // 006_BRASATRA has a namespace FilterEditor (FilterEditor.Forms): the editor class is named here.
    using FilterEditor = global::Editors.FilterEditor;

    public class EditorTests
    {
        /// <summary>
        /// Searches all descendants, not just direct children, and returns the first match of type
        /// T. LINQ's First throws InvalidOperationException when no control of that name and type
        /// exists, so a renamed control fails the test at this point.
        /// </summary>
        private static T Child<T>(Control control, string name) where T : Control
        {
            return control.Controls.Find(name, true).OfType<T>().First();
        }

        /// <summary>
        /// Every kind gets the same values, including two slope choices, so a pass filter has
        /// slopes to offer.
        /// </summary>
        private static BandSettings Band(FilterKind kind)
        {
            return new BandSettings { Label = "B1", ThemeColor = "Blue", ThemeColorDark = "Navy", Type = kind, Frequency = 1000, Gain = 6, QFactor = 1.4, SlopeList = new List<double> { 12, 24 } };
        }

        [Fact]
        public void BandEditorEditsItsBand()
        {
            var band = Band(FilterKind.Bell);
            var editor = new FilterEditor { Resolver = new ColorPalette() };
            // BindModel links editor and band in both directions: setting the frequency box
            // changes band.Frequency, and setting band.QFactor changes the editor's QFactor.
            editor.BindModel(band);
            var frequency = Child<UnitValueUpDown>(editor, "_frequencyUpDown");
            Assert.Equal(1000, frequency.Value);
            frequency.Value = 250;
            Assert.Equal(250, band.Frequency);
            band.QFactor = 2;
            Assert.Equal(2, editor.QFactor);
            Child<CheckBox>(editor, "_bypassCheckBox").Checked = true;
            Assert.True(band.Bypass);
            bool solo = false;
            // The handler is attached before the solo box is checked, so that single check must
            // both set band.Solo and raise SoloActivated.
            editor.SoloActivated += (s, e) => solo = true;
            Child<CheckBox>(editor, "_soloCheckBox").Checked = true;
            Assert.True(band.Solo && solo);
            var hexagon = Child<HexagonCheckBox>(editor, "_hexagonCheckBox");
            // A right click on the hexagon resets the gain to 0 and leaves the band unselected; a
            // left click afterwards selects it.
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(hexagon, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 2, 2, 0) });
            Assert.Equal(0, band.Gain);
            Assert.False(band.Selected);
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(hexagon, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0) });
            Assert.True(band.Selected);

            var pass = Band(FilterKind.HighPass);
            var passEditor = new FilterEditor { Resolver = new ColorPalette() };
            passEditor.BindModel(pass);
            // A pass filter's editor is expected to be 87 pixels wide and to list its slopes as
            // dB/oct in the one ComboBox inside _panel1, with the first slope selected. Choosing
            // the second slope writes index 1 to SelectedSlopeIndex.
            Assert.Equal(87, passEditor.Width);
            var slope = Child<Panel>(passEditor, "_panel1").Controls.OfType<ComboBox>().Single();
            Assert.Equal(new object[] { "12 dB/oct", "24 dB/oct" }, slope.Items.Cast<object>());
            Assert.Equal(0, slope.SelectedIndex);
            slope.SelectedIndex = 1;
            Assert.Equal(1, pass.SelectedSlopeIndex);
        }

        [Fact]
        public void BandViewerShowsTextsAndResetsGain()
        {
            var band = Band(FilterKind.Bell);
            var viewer = new FilterViewer { Resolver = new ColorPalette() };
            viewer.BindModel(band);
            var text = Child<Label>(viewer, "_labelFilterInfo");
            // The info label has three lines: frequency, gain and Q.
            Assert.Equal("1000 Hz\n6 dB\nQ = 1.4", text.Text);
            band.Bypass = true;
            // BindModel is called again after each model change, so these checks cover the text
            // built at binding time. A bypassed band shows [B] in place of its gain.
            viewer.BindModel(band);
            Assert.Equal("1000 Hz\n[B]\nQ = 1.4", text.Text);
            band.Bypass = false;
            viewer.BindModel(band);
            var hexagon = Child<HexagonCheckBox>(viewer, "_hexagonCheckbox");
            // Unlike the property changes above, the right-click reset updates the text without a
            // new BindModel: both the band's gain and the label's gain line go to 0 dB.
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(hexagon, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 2, 2, 0) });
            Assert.Equal(0, band.Gain);
            Assert.Equal("1000 Hz\n0 dB\nQ = 1.4", text.Text);
        }

        [Fact]
        public void MasterEditorAndViewer()
        {
            var editor = new MasterEditor();
            var changed = new List<string>();
            ((INotifyPropertyChanged)editor).PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // Each control change raises exactly one PropertyChanged for its own property, in the
            // order of the changes, giving Gain, Delay, Bypass, InvertPolarity.
            Child<UnitValueUpDown>(editor, "_unitValueUpDownGain").Value = -3.5;
            Child<UnitValueUpDown>(editor, "_unitValueUpDownDelay").Value = 2.25;
            Child<CheckBox>(editor, "_checkBoxBypass").Checked = true;
            Child<CheckBox>(editor, "_checkBoxInvertPolarity").Checked = true;
            Assert.Equal(new[] { "Gain", "Delay", "Bypass", "InvertPolarity" }, changed);
            Assert.Equal(-3.5, editor.Gain);
            Assert.Equal(2.25, editor.Delay);

            // The View button's first item lists the axis limits and its second the spacings, one
            // entry per list element. The second limit entry reads -12 dB / +12 dB.
            editor.AxisLimits = new List<IAxisLimit> { new DualGainSetting(-48, 48), new DualGainSetting(-12, 12) };
            editor.AxisSpaces = new List<IAxisSpace> { new GainSetting(3), new GainSetting(6) };
            var view = Child<DropDownTreeButton>(editor, "_dropDownTreeButtonView");
            var limits = (ToolStripMenuItem)view.Items[0];
            Assert.Equal("-12 dB / +12 dB", limits.DropDownItems[1].Text);
            // Clicking the second entry in each submenu sets both selected indexes to 1 and raises
            // their PropertyChanged notifications.
            limits.DropDownItems[1].PerformClick();
            ((ToolStripMenuItem)view.Items[1]).DropDownItems[1].PerformClick();
            Assert.Equal(1, editor.SelectedAxisLimitIndex);
            Assert.Equal(1, editor.SelectedAxisSpaceIndex);
            Assert.Contains("SelectedAxisLimitIndex", changed);
            Assert.Contains("SelectedAxisSpaceIndex", changed);

            var actions = new List<string>();
            editor.ViewLimitsChanged += (s, e) => actions.Add("import");
            editor.ViewSpacesChanged += (s, e) => actions.Add("export");
            editor.FileActionRequested += (s, e) => actions.Add("save");
            var file = Child<DropDownTreeButton>(editor, "_dropDownTreeButtonFile");
            Assert.Equal("File", file.Text);
            // Each drop-down button must draw something dark, meaning a pixel with brightness
            // under 0.4, inside a 4-pixel inset from its edges. A button that draws only its
            // background fails.
            foreach (var button in editor.Controls.OfType<DropDownTreeButton>())
                using (var image = new System.Drawing.Bitmap(button.Width, button.Height))
                {
                    button.DrawToBitmap(image, new System.Drawing.Rectangle(0, 0, button.Width, button.Height));
                    Assert.Contains(Enumerable.Range(4, button.Width - 8), x => Enumerable.Range(4, button.Height - 8).Any(y => image.GetPixel(x, y).GetBrightness() < 0.4));
                }
            // Clicking the File items in order raises ViewLimitsChanged, ViewSpacesChanged and
            // FileActionRequested, in that order. The strings in actions are only the test's own
            // labels.
            foreach (ToolStripItem item in file.Items) item.PerformClick();
            Assert.Equal(new[] { "import", "export", "save" }, actions);

            // The viewer formats values when they are assigned: a gain of 1.25 shows as 1.3 dB,
            // the delay shows three decimals (0.500 ms), and bypass shows as [B].
            var viewer = new MasterViewer { Gain = 1.25, Delay = 0.5, Bypass = true, InvertPolarity = true };
            Assert.Equal("1.3 dB", Child<Label>(viewer, "_labelGainText").Text);
            Assert.Equal("0.500 ms", Child<Label>(viewer, "_labelDelayText").Text);
            Assert.Equal("[B]", Child<Label>(viewer, "_labelBypass").Text);
        }

        [Fact]
        public void ControlFactoryMakesEachViewAndContainersSwitchLayout()
        {
            // GetService returns the matching concrete control for each interface it is asked for,
            // and throws NotImplementedException for a type it does not handle.
            var factory = new ControlFactory();
            Assert.IsType<FilterEditor>(factory.GetService(typeof(IFilterEditor)));
            Assert.IsType<FilterViewer>(factory.GetService(typeof(IFilterViewer)));
            Assert.IsType<MasterEditor>(factory.GetService(typeof(IMasterEditor)));
            Assert.IsType<MasterViewer>(factory.GetService(typeof(IMasterViewer)));
            Assert.IsType<FilterGraphControl>(factory.GetService(typeof(IGraphHost)));
            Assert.IsType<ControlHost>(factory.GetService(typeof(IHostedControl)));
            Assert.IsAssignableFrom<IChartView>(factory.GetService(typeof(IChartView)));
            Assert.Throws<NotImplementedException>(() => factory.GetService(typeof(string)));

            var container = (ReduceExpandContainer)factory.GetService(typeof(IContainerView2));
            var band = Band(FilterKind.Bell);
            var editor = new FilterEditor { Resolver = new ColorPalette() };
            editor.BindModel(band);
            var viewer = new FilterViewer { Resolver = new ColorPalette() };
            viewer.BindModel(band);
            // In the expanded layout the editor goes into _panelFilter, which is 10 pixels wider
            // than the editor, and the expand/reduce panel starts at 260 + 75 + that width. For
            // example, an 87-pixel editor would give a 97-pixel panel and a left edge of 432.
            container.ShowExpandedLayout(new MasterEditor(), new List<object> { editor });
            var filters = Child<Panel>(container, "_panelFilter");
            Assert.Same(editor, filters.Controls[0]);
            Assert.Equal(editor.Width + 10, filters.Width);
            Assert.Equal(260 + 75 + filters.Width, Child<Panel>(container, "_panelExpandReduce").Left);
            Assert.True(Child<Panel>(container, "_panelFilterEditorLabels").Controls[0] is FilterEditorLabels);
            // The compact layout reuses the same filter panel, now holding the viewer, and puts a
            // MasterViewer in _panelMaster.
            container.ShowCompactLayout(new MasterViewer(), new List<object> { viewer });
            Assert.Same(viewer, filters.Controls[0]);
            Assert.IsType<MasterViewer>(Child<Panel>(container, "_panelMaster").Controls[0]);

            var expandable = (ExpandableContainer)factory.GetService(typeof(IExpandableContainer));
            var names = new List<string>();
            // The assignment and the button click each raise one IsExpanded notification. The
            // click turns the expanded state off, and the button spans its panel's full width and
            // has a background image.
            expandable.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            expandable.IsExpanded = true;
            expandable.SetBottomContent(container);
            var button = Child<Panel>(expandable, "_panelBottomExpandReduceButton").Controls.OfType<Button>().Single();
            Assert.Equal(button.Width, button.Parent.Width);
            button.PerformClick();
            Assert.False(expandable.IsExpanded);
            Assert.Equal(new[] { "IsExpanded", "IsExpanded" }, names);
            Assert.NotNull(button.BackgroundImage);
        }

        [Fact]
        public void FormattersFollowTheirMode()
        {
            // Default keeps exactly Decimals places (1.50), and Rounded with the same Decimals
            // drops the trailing zero (1.5). Variable pads to MinimumDecimals (0.700) and
            // otherwise keeps the digits the value needs (1234.5 with a minimum of 0).
            Assert.Equal("1.50", new GainFormatter { Mode = FormatMode.Default, Decimals = 2 }.Format(1.5));
            Assert.Equal("1.5", new GainFormatter { Mode = FormatMode.Rounded, Decimals = 2 }.Format(1.5));
            Assert.Equal("0.700", new GainFormatter { Mode = FormatMode.Variable, MinimumDecimals = 3 }.Format(0.7));
            Assert.Equal("1234.5", new GainFormatter { Mode = FormatMode.Variable, MinimumDecimals = 0 }.Format(1234.5));
        }
    }
}
