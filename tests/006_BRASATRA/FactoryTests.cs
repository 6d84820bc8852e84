/*
 * Tests the view factories exported by the composition container that App.Program.Compose builds,
 * then drives each view as a user would. Most tests either pull a factory from a fresh container
 * or construct the view directly. They show it inside a using block from Screen.Show, locate named
 * child controls with Screen.Find, and count the events the view raises while properties are set
 * or buttons clicked. Make disposes its container as soon as the view is created, so the views it
 * returns live on without the container. Key reaches ProcessCmdKey through reflection because that
 * method is not public.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.Focus.GUI.WinForms;
using BRASATRA.GUI.WinForms.ExtendedControls;
using BRASATRA.Units;
using s4fgwi;
using Xunit;

namespace Tests.BRASATRAViews
{
    /// <summary>The view factories of the other build (s4fgwi) and their views, made through the program's container.</summary>
    public class FactoryTests
    {
        /// <summary>
        /// Minimal target area for the auto splay dialog; tests fill Name and SubAreas with object
        /// initialisers.
        /// </summary>
        class Area : IAutoSplayTargetArea
        {
            public string Name { get; set; }
            public IEnumerable<IAutoSplaySubArea> SubAreas { get; set; }
        }

        /// <summary>
        /// Sub-area whose Id is what SelectedAreas reports once its tree node is checked.
        /// </summary>
        class SubArea : IAutoSplaySubArea
        {
            public string Name { get; set; }
            public ulong Id { get; set; }
        }

        /// <summary>
        /// Composes a container, lets make pull one value from it, and disposes the container
        /// before returning, so the returned view must not need the container afterwards.
        /// </summary>
        static T Make<T>(Func<CompositionContainer, T> make)
        {
            using (var container = global::App.Program.Compose())
            {
                return make(container);
            }
        }

        /// <summary>
        /// Every factory comes from one container, and its product is checked by exact type, except
        /// the auto splay dialog, which only has to be a Form.
        /// </summary>
        [Fact]
        public void EachBuiltFactoryMakesItsViewThroughTheContainer()
        {
            using (var container = global::App.Program.Compose())
            {
                Assert.IsType<sibm>(container.GetExportedValue<SyncViewFactory>().CreateResultFilter());
                Assert.IsAssignableFrom<Form>(container.GetExportedValue<MessageViewFactory>().CreateAutoSplayDialog());
                Assert.IsType<sibu>(container.GetExportedValue<UnitsViewFactory>().CreateStepTool());
                Assert.IsType<sidc>(container.GetExportedValue<SummaryViewFactory>().CreateArrayPropertiesView());
                Assert.IsType<sidr>(container.GetExportedValue<AudienceZonesViewFactory>().CreateAudienceZonesView());
                var secondary = container.GetExportedValue<SecondaryOptionViewFactory>();
                Assert.IsType<sicp>(secondary.CreateOptimizationPanel());
                // The instance the container hands out must be the very object held by the static
                // Instance, so container and static access share one factory.
                Assert.Same(secondary, SecondaryOptionViewFactory.Instance);
                // One view class serves both the select and the change system definition screens.
                var select = container.GetExportedValue<SelectSystemDefinitionViewFactory>().CreateSelectSystemDefinitionView();
                var change = container.GetExportedValue<ChangeSystemViewFactory>().CreateChangeSystemView();
                Assert.Equal(select.GetType(), change.GetType());
                // Each call still makes a new view rather than handing back a shared one.
                Assert.NotSame(select, change);
            }
        }

        [Fact]
        public void MainTabHoldsTheFactoriesPropertyViews()
        {
            using (var container = global::App.Program.Compose())
            {
                var tab = new TabPage();
                // OpenViews fills the given tab and returns the side control; the asserted type
                // list is the order of that control's Controls collection.
                var side = global::App.Program.OpenViews(container, tab);
                Assert.Equal(new[] { typeof(sidc), typeof(sidr), typeof(sibu), typeof(sibm), typeof(sidt) }, side.Controls.Cast<Control>().Select(c => c.GetType()));
            }
        }

        [Fact]
        public void AutoSplayOffersLaterLastBoxesStrategiesAndTargetSubAreas()
        {
            var dialog = Make(c => c.GetExportedValue<MessageViewFactory>().CreateAutoSplayDialog());
            var form = (Form)dialog;
            int splays = 0, cancels = 0;
            dialog.AutoSplay += () => splays++;
            dialog.Cancel += () => cancels++;
            using (Screen.Show(form))
            {
                // With four labels the first-box list drops the last label, giving A, B, C.
                dialog.BoxTypeLabels = new List<string> { "A", "B", "C", "D" };
                var first = Screen.Find<ComboBox>(form, "_comboBoxFirstBox");
                var last = Screen.Find<ComboBox>(form, "_comboBoxLastBox");
                Assert.Equal(new[] { "A", "B", "C" }, first.Items.Cast<string>());
                // Labels are indexed A0 B1 C2 D3, so last box 3 is D and first box 1 is B; the
                // last list then holds only labels after the first box, C and D, and both indices
                // read back as set.
                dialog.LastBox = 3;
                dialog.FirstBox = 1;
                Assert.Equal(new[] { "C", "D" }, last.Items.Cast<string>());
                Assert.Equal(1, dialog.FirstBox);
                Assert.Equal(3, dialog.LastBox);
                // The other order: under Mono, the last box's handler removing the selected first box leaves none selected.
                dialog.BoxTypeLabels = new List<string> { "A", "B", "C", "D" };
                dialog.FirstBox = 1;
                dialog.LastBox = 3;
                Assert.Equal(new[] { "A", "B", "C" }, first.Items.Cast<string>());
                Assert.Equal(new[] { "C", "D" }, last.Items.Cast<string>());
                Assert.Equal(1, dialog.FirstBox);
                Assert.Equal(3, dialog.LastBox);
                // B is no longer offered as the last box: under Mono that leaves none selected.
                dialog.LastBox = 1;
                // Moving the last box down does not shrink the first-box list.
                Assert.Equal(new[] { "A", "B", "C" }, first.Items.Cast<string>());
                // One label is too few for a first box and a later last box, and index 4 is past
                // four labels; both setters must throw exactly Exception, since Assert.Throws does
                // not match subclasses.
                Assert.Throws<Exception>(() => dialog.BoxTypeLabels = new List<string> { "A" });
                Assert.Throws<Exception>(() => dialog.FirstBox = 4);

                // Strategy round-trips and shows as the matching checked radio button.
                dialog.Strategy = AutoSplayStrategy.Spiral;
                Assert.True(Screen.Find<RadioButton>(form, "_radioButtonSpiral").Checked);
                Assert.Equal(AutoSplayStrategy.Spiral, dialog.Strategy);
                // ArcStrategyDisabled greys out the arcuate radio button.
                dialog.ArcStrategyDisabled = true;
                Assert.False(Screen.Find<RadioButton>(form, "_radioButtonArcuate").Enabled);

                var start = Screen.Find<Button>(form, "_buttonStartAutoSplay");
                // An empty target list must disable start.
                dialog.TargetAreas = new List<IAutoSplayTargetArea>();
                Assert.False(start.Enabled);
                // One root node per area and one child per sub-area, in list order, so
                // Nodes[0].Nodes[1] is Stalls/Rear with Id 8.
                dialog.TargetAreas = new List<IAutoSplayTargetArea>
                {
                    new Area { Name = "Stalls", SubAreas = new[] { new SubArea { Name = "Front", Id = 7 }, new SubArea { Name = "Rear", Id = 8 } } },
                    new Area { Name = "Balcony", SubAreas = new[] { new SubArea { Name = "Left", Id = 9 } } }
                };
                var tree = Screen.Find<TreeView>(form, "_treeViewTargetAudienceAreas");
                // Checking one child also checks its parent but not its sibling, and SelectedAreas
                // lists checked sub-area Ids rather than areas.
                tree.Nodes[0].Nodes[1].Checked = true;
                Assert.Equal(new ulong[] { 8 }, dialog.SelectedAreas);
                Assert.True(tree.Nodes[0].Checked);
                Assert.False(tree.Nodes[0].Nodes[0].Checked);
                // Checking the Balcony root adds the Id 9 of its only child; Ids come in tree
                // order, 8 then 9.
                tree.Nodes[1].Checked = true;
                Assert.Equal(new ulong[] { 8, 9 }, dialog.SelectedAreas);
                // Setting SelectedAreas replaces the checks: Id 7 checks Stalls/Front, and
                // Balcony, whose Id 9 is no longer listed, becomes unchecked.
                dialog.SelectedAreas = new List<ulong> { 7 };
                Assert.True(tree.Nodes[0].Nodes[0].Checked);
                Assert.False(tree.Nodes[1].Checked);

                // Closing the strategy section shrinks the dialog by its height.
                int height = form.Height;
                // Clicking the section toggle closes it and sets RequestDispatchingShowPanel
                // false.
                Screen.Click(Screen.Find<BRASATRA.GUI.SectionToggleButton>(form, "_smallButtonToggleStrategy"));
                Assert.False(dialog.RequestDispatchingShowPanel);
                // The panel's Height is read after closing, so this also requires the hidden panel
                // to keep its height.
                Assert.Equal(height - Screen.Find<Panel>(form, "_panelAutoSplayStrategy").Height, form.Height);

                // PerformClick does nothing on a disabled button, so setting real areas above must
                // have re-enabled start.
                start.PerformClick();
                Assert.Equal(1, splays);
                // Closing asks the presenter (Cancel) and stays open until it calls CloseGui.
                form.Close();
                Assert.Equal(1, cancels);
                Assert.False(form.IsDisposed);
                dialog.CloseGui();
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void FirSettingsTakePresetOrCustomSampleRatesAndTapsAndRefuseBadEntries()
        {
            // Built directly rather than through a factory, with a counter for each of its four
            // events.
            var dialog = new sicm();
            int accepted = 0, cancelled = 0, rates = 0, taps = 0;
            dialog.SettingsAccepted += () => accepted++;
            dialog.SettingsCancelled += () => cancelled++;
            dialog.SampleRateChanged += () => rates++;
            dialog.NumTapsChanged += () => taps++;
            using (Screen.Show(dialog))
            {
                // Checking a preset button by hand sets SampleRate in Hz, so 96 kHz reads as
                // 96000.
                Screen.Find<RadioButton>(dialog, "_radioButton96kHz").Checked = true;
                Assert.Equal(96000.0, dialog.SampleRate);
                // A rate that matches no preset selects the custom button and enables its text
                // box.
                dialog.SampleRate = 44100;
                Assert.True(Screen.Find<RadioButton>(dialog, "_radioButtonCustom").Checked);
                var custom = Screen.Find<TextBox>(dialog, "_textBoxCustom");
                Assert.True(custom.Enabled);
                // The test expects "88,2e3" to read as 88200 Hz, with the comma taken as a decimal
                // separator and e3 as an exponent.
                custom.Text = "88,2e3";
                // The custom value is taken on Leave; the private handler is called by reflection
                // with a null sender and null arguments.
                typeof(sicm).GetMethod("_textBoxCustom_Leave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, null });
                Assert.Equal(88200.0, dialog.SampleRate);
                // Returning to a preset rate disables the custom box again.
                dialog.SampleRate = 48000;
                Assert.True(Screen.Find<RadioButton>(dialog, "_radioButton48kHz").Checked);
                Assert.False(custom.Enabled);

                var tapsBox = Screen.Find<TextBox>(dialog, "_textBoxTaps");
                var ok = Screen.Find<Button>(dialog, "_buttonOK");
                // A tap count of 0 is refused: OK raises no SettingsAccepted and NumTaps stays
                // 256.
                tapsBox.Text = "0";
                ok.PerformClick();
                Assert.Equal(0, accepted);
                Assert.Equal(256, dialog.NumTaps);
                // 1024 is accepted on OK, which raises SettingsAccepted once.
                tapsBox.Text = "1024";
                ok.PerformClick();
                Assert.Equal(1024, dialog.NumTaps);
                Assert.Equal(1, accepted);
                // Four rate changes: the 96 kHz check, 44100, the custom 88200 and 48000, each
                // counted once.
                Assert.Equal(4, rates);
                // Only at least one is required, because this test does not fix how often
                // NumTapsChanged fires per edit.
                Assert.True(taps >= 1);

                // Hosted panels go above the buttons, the upper one first.
                var upper = new Panel { Height = 40 };
                var lower = new Panel { Height = 30 };
                // The lower panel is set first, yet the upper panel still lands above it, so
                // placement follows role and not call order.
                dialog.SetLowerControl(lower);
                dialog.SetUpperControl(upper);
                Assert.True(upper.Top < lower.Top);
                Assert.True(ok.Top > lower.Bottom);

                // Close raises SettingsCancelled and leaves the dialog open until Complete
                // disposes it, as the auto splay dialog does with CloseGui.
                dialog.Close();
                Assert.Equal(1, cancelled);
                Assert.False(dialog.IsDisposed);
                dialog.Complete();
                Assert.True(dialog.IsDisposed);
            }
        }

        /// <summary>
        /// Calls the protected ProcessCmdKey by reflection with an empty Message, as if the view
        /// had received the keys; the bool result is dropped.
        /// </summary>
        static void Key(Control view, Keys keys)
        {
            var method = view.GetType().GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic);
            method.Invoke(view, new object[] { new Message(), keys });
        }

        [Fact]
        public void StepToolMovesAndTurnsByButtonsAndKeysInTheUnitSystem()
        {
            var units = new UnitSystemManager();
            // The factory is built by hand around this unit manager so the test can switch unit
            // systems later.
            var tool = (sibu)new UnitsViewFactory(units, new BRASATRA.Drawing.Themes.IconLoader()).CreateStepTool();
            var raised = new List<string>();
            tool.MovePlusX += () => raised.Add("+X");
            tool.MoveMinusX += () => raised.Add("-X");
            tool.MovePlusY += () => raised.Add("+Y");
            tool.MoveMinusZ += () => raised.Add("-Z");
            tool.TurnPlus += () => raised.Add("turn+");
            tool.TurnMinus += () => raised.Add("turn-");
            tool.CloseRequested += () => raised.Add("close");
            using (Screen.Show(tool))
            {
                Screen.Find<Button>(tool, "plusXButton").PerformClick();
                Screen.Find<Button>(tool, "closeButton").PerformClick();
                // From the expected log: Ctrl+Left moves -X, Ctrl+Up +Y, Ctrl+PageDown -Z,
                // Ctrl+Add turns plus and Ctrl+OemMinus turns minus.
                Key(tool, Keys.Control | Keys.Left);
                Key(tool, Keys.Control | Keys.Up);
                Key(tool, Keys.Control | Keys.PageDown);
                Key(tool, Keys.Control | Keys.Add);
                Key(tool, Keys.Control | Keys.OemMinus);
                // Left without Control raises nothing, since the expected log ends at turn-.
                Key(tool, Keys.Left);
                Assert.Equal(new[] { "+X", "close", "-X", "+Y", "-Z", "turn+", "turn-" }, raised);

                // Under the default unit system the step label shows metres.
                Assert.Equal("Step [m]", Screen.Find<UnitLabel>(tool, "stepMoveLabel").Text);
                tool.MoveStep = 0.5;
                tool.TurnStep = 15;
                Assert.Equal(0.5, tool.MoveStep, 6);
                Assert.Equal(15, tool.TurnStep, 6);
                // Under imperial units MoveStep stays in metres while the up-down shows feet, so
                // 0.3048 m reads as 1.0.
                units.UnitSystem = UnitSystem.Imperial;
                tool.MoveStep = 0.3048;
                Assert.Equal(1.0, (double)((NumericUpDown)Screen.Find<UnitUpDown>(tool, "stepMoveUpDown")).Value, 6);
            }
        }

        [Fact]
        public void ColourLegendOpensClosesHidesAndDrawsItsScale()
        {
            var legend = new sibk();
            int opened = 0, clicked = 0;
            legend.OpenedChanged += () => opened++;
            legend.LegendClicked += () => clicked++;
            using (Screen.Show(legend))
            {
                var opener = Screen.Find<Panel>(legend, "panelColorLegendOpener");
                var scale = Screen.Find<Panel>(legend, "panelColorLegendRight");
                ((IColorLegendView)legend).LegendVisible = true;
                Assert.Equal(opener.Width, legend.Width);
                // Opening raises OpenedChanged once and widens the legend by the width of the
                // scale panel.
                Screen.Click(opener);
                Assert.True(legend.LegendOpened);
                Assert.Equal(1, opened);
                Assert.Equal(opener.Width + scale.Width, legend.Width);
                Screen.Click(scale);
                Assert.Equal(1, clicked);
                ((IColorLegendView)legend).LegendVisible = false;
                Assert.Equal(0, legend.Width);

                ((IColorLegendView)legend).LegendVisible = true;
                // A range of 70 to 100 dB with red, yellow and green; when drawn into a bitmap,
                // the pixels near the top-left and bottom-left must be exactly red and green.
                var colours = new BRASATRA.GUI.ColorLegend(70, 100, "dB", Color.Red, Color.Yellow, Color.Green);
                legend.SetColorLegend(colours);
                using (var bitmap = new Bitmap(scale.Width, scale.Height))
                {
                    scale.DrawToBitmap(bitmap, new Rectangle(0, 0, scale.Width, scale.Height));
                    // TextHeight must equal the scale height divided by 20 in integers; for
                    // example, 200 px gives 10.
                    Assert.Equal(scale.Height / 20, colours.TextHeight);
                    Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(2, 2).ToArgb());
                    Assert.Equal(Color.Green.ToArgb(), bitmap.GetPixel(2, scale.Height - 3).ToArgb());
                }
            }
        }

        [Fact]
        public void ResultFilterReportsOnlyTheUsersSwitch()
        {
            var filter = Make(c => c.GetExportedValue<SyncViewFactory>().CreateResultFilter());
            int changes = 0;
            filter.FilterResultsChanged += () => changes++;
            // The shown control is filter.View while lookups go through filter itself, so the two
            // must be the same control.
            using (Screen.Show((Control)filter.View))
            {
                // Setting FilterResults in code checks subButton but raises no
                // FilterResultsChanged; the user's switch, simulated by checking standardButton,
                // raises it once.
                filter.FilterResults = true;
                Assert.True(Screen.Find<RadioButton>((Control)filter, "subButton").Checked);
                Assert.Equal(0, changes);
                Screen.Find<RadioButton>((Control)filter, "standardButton").Checked = true;
                Assert.False(filter.FilterResults);
                Assert.Equal(1, changes);
            }
        }

        [Fact]
        public void AudienceZonesAddCopyToggleCoordinatesAndHoldAreaRows()
        {
            var units = new UnitSystemManager();
            var zones = (sidr)new AudienceZonesViewFactory(units).CreateAudienceZonesView();
            var requests = new List<string>();
            var heights = new List<double>();
            zones.RequestAddArea += () => requests.Add("add");
            zones.RequestCopyAreas += () => requests.Add("copy");
            zones.RequestPolarCoordinates += () => requests.Add("to polar");
            zones.RequestCartesianCoordinates += () => requests.Add("to cartesian");
            zones.ReferenceHeightValueChanged += heights.Add;
            using (Screen.Show(zones))
            {
                var copy = Screen.Find<Button>(zones, "_buttonCopyAreas");
                Screen.Find<Button>(zones, "_buttonAddArea").PerformClick();
                // Copy can be turned off and on again; it is clicked only after being re-enabled.
                zones.DisableCopyAreas();
                Assert.False(copy.Enabled);
                zones.EnableCopyAreas();
                copy.PerformClick();

                var toggle = Screen.Find<Button>(zones, "_toggleButtonUsePolarCoordinates");
                var height = Screen.Find<Panel>(zones, "_panelReferenceHeight");
                // The reference height panel is hidden in cartesian mode and shown in polar mode.
                zones.ShowCartesianCoordinates();
                Assert.False(height.Visible);
                // In cartesian mode the toggle requests polar, and in polar mode it requests
                // cartesian, as the request log shows.
                toggle.PerformClick();
                zones.ShowPolarCoordinates();
                Assert.True(height.Visible);
                toggle.PerformClick();
                Assert.Equal(new[] { "add", "copy", "to polar", "to cartesian" }, requests);

                // After switching to imperial the label reads in feet, and 10 typed there is
                // reported once in metres: 10 ft is 3.048 m.
                units.UnitSystem = UnitSystem.Imperial;
                Assert.Equal("Reference height [ft]:", Screen.Find<Label>(zones, "_labelReferenceHeight").Text);
                Screen.Type(Screen.Find<LengthTextBoxGui>(zones, "_textBoxReferenceHeight"), "10");
                Assert.Equal(3.048, heights.Single(), 6);

                // Three rows share the unit manager; OrderAreas stacks them top to bottom in list
                // order.
                var rows = Enumerable.Range(0, 3).Select(i => new AudienceAreaRelativePropertiesView(units)).ToList();
                rows.ForEach(zones.AddArea);
                zones.OrderAreas(rows);
                var panel = Screen.Find<Panel>(zones, "_stackPanelAreas");
                Assert.True(rows[0].Top < rows[1].Top && rows[1].Top < rows[2].Top);
                // Removal disposes the row and leaves two in the stack panel; removing it again
                // throws InvalidOperationException.
                zones.RemoveArea(rows[1]);
                Assert.True(rows[1].IsDisposed);
                Assert.Equal(2, panel.Controls.Count);
                Assert.Throws<InvalidOperationException>(() => zones.RemoveArea(rows[1]));
            }
            // The zones factory refuses a null unit manager when it is constructed.
            Assert.Throws<ArgumentNullException>(() => new AudienceZonesViewFactory(null));
        }

        [Fact]
        public void OptimisationPanelStartButtonStartsWhenReadyAndStopsWhenRunning()
        {
            var panel = (sicp)Make(c => c.GetExportedValue<SecondaryOptionViewFactory>().CreateOptimizationPanel());
            var log = new List<string>();
            panel.StartClicked += () => log.Add("start");
            panel.StopClicked += () => log.Add("stop");
            panel.ResultNameChanged += name => log.Add(name);
            using (Screen.Show(panel))
            {
                var start = Screen.Find<Button>(panel, "startButton");
                // Typing the result name raises ResultNameChanged with the new text, logged before
                // start.
                Screen.Find<TextBox>(panel, "resultNameTextBox").Text = "Run 2";
                panel.State = OptimizationRunState.Disabled;
                Assert.False(start.Enabled);
                // In the Ready state start raises StartClicked; in the Running state the same
                // button raises StopClicked and the name box is locked.
                panel.State = OptimizationRunState.Ready;
                start.PerformClick();
                panel.State = OptimizationRunState.Running;
                Assert.False(Screen.Find<TextBox>(panel, "resultNameTextBox").Enabled);
                start.PerformClick();
                Assert.Equal(new[] { "Run 2", "start", "stop" }, log);
                // Progress is a fraction: 0.257 shows as 25 on the bar, so 25.7 is truncated and
                // not rounded.
                panel.Progress = 0.257;
                Assert.Equal(25, ((ToolStripProgressBar)Screen.Find<StatusStrip>(panel, "statusStrip1").Items["progressBar1"]).Value);
            }
        }
    }
}
