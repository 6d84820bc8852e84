/*
 * Checks WinForms editors and views one at a time, each shown on a form through Screen.Show. They
 * are the attenuation and normalization editors, the optimization panel, the FIR preset launcher,
 * the encoder progress indicator, the input configuration and filter editors, the box input panel,
 * the paste-options view, the audience-area view and the length and angle text boxes. Each test
 * logs or counts the view's events while changing it both through its properties and through named
 * child controls, then asserts the displayed text and the events seen. Several tests expect
 * updates made from code to stay silent while edits through child controls report; the
 * normalization editor reports both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.Focus.GUI.WinForms;
using BRASATRA.GUI;
using BRASATRA.GUI.WinForms.ExtendedControls;
using BRASATRA.Units;
using Xunit;

namespace Tests.BRASATRAViews
{
    public class EditorTests
    {
        [Fact]
        public void DcAttenuationSnapsToItsLevelsAndReportsOnlyTheUsersChoice()
        {
            var editor = new DCAttenuationEditor();
            int changes = 0;
            editor.DCAttenuationChanged += () => changes++;
            using (var form = Screen.Show(editor))
            {
                Assert.Equal(1.0, editor.DCAttenuation);
                // 0.3 is not one of the editor's levels, so it snaps to 10^-0.6 ≈ 0.251, and this
                // set from code raises no DCAttenuationChanged.
                editor.DCAttenuation = 0.3;
                Assert.Equal(Math.Pow(10, -0.6), editor.DCAttenuation, 6);
                Assert.Equal(0, changes);
                // Clicking SixRadioButton selects 10^-0.3 ≈ 0.501 and raises the event once.
                Screen.Find<RadioButton>(editor, "SixRadioButton").PerformClick();
                Assert.Equal(Math.Pow(10, -0.3), editor.DCAttenuation, 6);
                Assert.Equal(1, changes);
            }
        }

        [Fact]
        public void FilterNormalisationFollowsTheCheckbox()
        {
            var editor = new FilterNormalizationEditor();
            int changes = 0;
            editor.FilterNormalisationChanged += () => changes++;
            using (var form = Screen.Show(editor))
            {
                var box = Screen.Find<CheckBox>(editor, "_checkBoxNormalization");
                box.Checked = true;
                Assert.True(editor.EnableFilterNormalization);
                // Unlike the attenuation editor, this property set is reported too, so the
                // checkbox change and the property set give two events.
                editor.EnableFilterNormalization = false;
                Assert.False(box.Checked);
                Assert.Equal(2, changes);
            }
        }

        [Fact]
        public void OptimisationPanelStartsStopsCancelsAndShowsProgressAndStatus()
        {
            var view = new FilterOptimizationView();
            var log = new List<string>();
            view.startOptimization += () => log.Add("start");
            view.stopOptimization += () => log.Add("stop");
            view.cancelOptimization += () => log.Add("cancel");
            view.setDefaultParameters += () => log.Add("default");
            using (var form = Screen.Show(view))
            {
                var start = Screen.Find<Button>(view, "startButton");
                // The test sets OptimizerState to Running between the clicks, which relabels the
                // button Stop optimization so the second click logs stop.
                start.PerformClick();
                view.OptimizerState = OptState.Running;
                Assert.Equal("Stop optimization", start.Text);
                start.PerformClick();
                // 0.425 is expected to show as 42 on the progress bar, so the half is not rounded
                // up. The 45-character status is cut to its first 40 characters plus " ...".
                view.Progress = 0.425;
                view.Status = new string('x', 45);
                // In the Stopping state the start button is expected to be disabled.
                view.OptimizerState = OptState.Stopping;
                Assert.False(start.Enabled);
                Screen.Find<Button>(view, "buttonCancel").PerformClick();
                Screen.Find<Button>(view, "defaultButton").PerformClick();

                Assert.Equal(new[] { "start", "stop", "cancel", "default" }, log);
                var strip = Screen.Find<StatusStrip>(view, "statusStrip1");
                Assert.Equal(42, strip.Items.OfType<ToolStripProgressBar>().Single().Value);
                Assert.Equal(new string('x', 40) + " ...", strip.Items["warningLabel"].Text);

                int height = view.Height;
                // A 200-pixel control panel is expected to make the view 50 pixels taller.
                view.setControlPanel(new Panel { Height = 200 });
                Assert.Equal(height + 50, view.Height);
            }
        }

        [Fact]
        public void FirLauncherListsPresetsAndRequestsActivationRemovalAndBypass()
        {
            var launcher = new FirCoefficientLauncherControl();
            var log = new List<string>();
            launcher.ActivateFirPresetRequested += id => log.Add("activate " + id);
            launcher.RemoveFirPresetRequested += id => log.Add("remove " + id);
            launcher.FirModeChangeRequested += mode => log.Add("mode " + mode);
            launcher.ComputeFirRequested += () => log.Add("compute");
            using (var form = Screen.Show(launcher))
            {
                // The active id is set before any presets exist; once the list arrives, the entry
                // with id 7 is the one selected.
                launcher.ActiveFirPresetId = 7;
                launcher.FirPresets = new List<Tuple<ulong, string>> { Tuple.Create(7UL, "Flat"), Tuple.Create(9UL, "Warm") };
                launcher.FirMode = FirMode.Preset;
                var presets = Screen.Find<ComboBox>(launcher, "_comboBoxFirPresets");
                Assert.Equal(new[] { "Flat", "Warm" }, presets.Items.Cast<object>().Select(o => o.ToString()));
                Assert.Equal(0, presets.SelectedIndex);
                // Selecting Warm requests activation of its id 9. Remove then acts on that preset
                // and Compute follows, giving remove 9 and then compute.
                presets.SelectedIndex = 1;
                Screen.Find<Button>(launcher, "_buttonRemoveFirPreset").PerformClick();
                Screen.Find<Button>(launcher, "_buttonComputeFir").PerformClick();
                // Emptying the list while FirMode is Preset hides the presets panel and logs a
                // request for Bypass as the last event.
                launcher.FirPresets = new List<Tuple<ulong, string>>();
                Assert.False(Screen.Find<Panel>(launcher, "_panelAvailableFirPresets").Visible);
                Assert.Equal(new[] { "activate 9", "remove 9", "compute", "mode Bypass" }, log);
            }
        }

        [Fact]
        public void EncoderIndicatorShowsBothValuesAndTogglesTheTime()
        {
            var indicator = new EncoderProgressIndicator();
            using (var form = Screen.Show(indicator))
            {
                // Traced values: 130 is held at 100 on the first bar, 57.6 rounds to 58 on the
                // second, and the label first shows the two-minute estimate with its prefix.
                indicator.UpdateMappingProgress(57.6, 130, new TimeSpan(1, 5, 7), TimeSpan.FromMinutes(2));
                var bar = Screen.Find<DualProgressBar>(indicator, "_dualProgressBar");
                var label = Screen.Find<Label>(indicator, "_labelEstimatedTime");
                Assert.Equal(100, bar.Value1);
                Assert.Equal(58, bar.Value2);
                Assert.Equal("Ʃ 02:00", label.Text);
                // Clicking the label toggles to the other time, with 1 h 5 min 7 s written as
                // 65:07 in total minutes and seconds.
                Screen.Click(label);
                Assert.Equal("65:07", label.Text);
                Assert.True(bar.ProgressBar1ShadeBackColor);
                // After Decativate further updates are ignored, so the second bar keeps 58.
                indicator.Decativate();
                indicator.UpdateMappingProgress(10, 10, TimeSpan.Zero, TimeSpan.Zero);
                Assert.Equal(58, bar.Value2);
            }
        }

        [Fact]
        public void InputConfigurationAndInputFilterEditorsReportOnlyUserChoices()
        {
            var configurations = new InputConfigurationsEditorView();
            var filters = new InputFilterSettingsEditorView();
            var chosen = new List<string>();
            int filterChanges = 0;
            configurations.SelectionChanged += chosen.Add;
            filters.SelectionChanged += () => filterChanges++;
            using (var form = Screen.Show(configurations))
            {
                configurations.SetAvailableInputConfigurations(new[] { "Stereo", "Mono" });
                // Filling the list and selecting Mono from code raise no SelectionChanged. Only
                // the combo change to index 0 reports, so the list holds just Stereo.
                configurations.SetSelectedInputConfiguration("Mono");
                var combo = Screen.Find<ComboBox>(configurations, "_comboBoxAvailableInputConfigurations");
                Assert.True(combo.Enabled);
                combo.SelectedIndex = 0;
                Assert.Equal(new[] { "Stereo" }, chosen);

                filters.Input = "Input A";
                // An empty filter list shows the text No filters available and disables the combo.
                filters.SetAvailableInputFilters(new string[0]);
                configurations.SetInputFilterSettingsView(filters);
                var filterCombo = Screen.Find<ComboBox>(filters, "_comboBoxAvailableFilters");
                Assert.Equal("No filters available", filterCombo.Text);
                Assert.False(filterCombo.Enabled);
                filters.SetAvailableInputFilters(new[] { "Low cut" });
                // Setting SelectedIndex from code stays silent; selecting through the combo raises
                // SelectionChanged once.
                filters.SelectedIndex = 1;
                Assert.Equal(0, filterChanges);
                filterCombo.SelectedIndex = 0;
                Assert.Equal(1, filterChanges);
                // SetInputFilterSettingsView places the filter view one container deep inside the
                // configurations view, so its grandparent is the configurations view.
                Assert.Same(configurations, filters.Parent.Parent);
            }
        }

        class Entry : IBoxInputConfigEntry, IBoxFilterConfigEntry
        {
            public string Value { get; set; }
            public int CurrentIndex { get; set; }
            public string Label { get; set; }
            /// <summary>
            /// Falls back to Label when Value is null, so one class can list input options by value
            /// and configurations by label.
            /// </summary>
            public override string ToString() => Value ?? Label;
        }

        class Input : IBoxInput
        {
            public string Title { get; set; }
            public IList<IBoxInputConfigEntry> Options { get; set; }
            public string SelectedValue { get; set; }
            public event Action OnOptionsChanged;
        }

        class Node : IBoxNode
        {
            public IList<IBoxInput> Inputs { get; set; }
            public IList<IBoxFilterConfigEntry> ConfigEntries { get; set; }
            public int CurrentConfig { get; set; }
            public event Action<BoxNodeChanges> OnUserOptionChanged;
            /// <summary>
            /// Raises OnUserOptionChanged so the test can announce a node change to the panel that
            /// subscribed.
            /// </summary>
            public void Change(BoxNodeChanges change) => OnUserOptionChanged(change);
        }

        [Fact]
        public void BoxInputPanelShowsConfigurationsAndWritesTheUsersFilterChoice()
        {
            Func<string, Input> input = title => new Input
            {
                Title = title,
                SelectedValue = "flat",
                Options = new List<IBoxInputConfigEntry> { new Entry { Value = "flat" }, new Entry { Value = "lowcut" } }
            };
            var node = new Node
            {
                Inputs = new List<IBoxInput> { input("LF"), input("HF") },
                ConfigEntries = new List<IBoxFilterConfigEntry> { new Entry { Label = "Passive", CurrentIndex = 0 }, new Entry { Label = "Active", CurrentIndex = 1 } },
                CurrentConfig = 1
            };
            var panel = new SidoraBoxInputConfigPanel();
            using (var form = Screen.Show(panel))
            {
                panel.OnCurrentNodeChanged(node);
                // Filter index 0 in group Main is expected to show as 1: Main, so the number is
                // one-based.
                panel.OnBoxFilterIndexChanged(0, "Main");
#pragma warning disable 618
                Assert.Equal("1: Main", panel.FilterGroupName);
                // CurrentConfig 1 selects the entry whose CurrentIndex is 1, Active. Setting
                // Passive later writes its CurrentIndex 0 back to the node.
                Assert.Equal("Active", panel.CurrentInputConfiguration);
                Assert.Equal(2, panel.GetFilterMenuCount());
                // Menus count from 1 in the order of node.Inputs: menu 1 is LF and menu 2 is HF,
                // so writing lowcut to menu 2 sets Inputs[1].SelectedValue.
                Assert.Equal("LF:", panel.GetLabelByIndex(1));
                Assert.Equal("flat,lowcut", panel.GetFilterMenuOptionsList(2));
                panel.SetFilterMenuText(2, "lowcut");
                Assert.Equal("lowcut", node.Inputs[1].SelectedValue);
                panel.CurrentInputConfiguration = "Passive";
                Assert.Equal(0, node.CurrentConfig);
                node.Inputs.RemoveAt(1);
                // After an input is removed, raising InputsChanged makes the panel rebuild its
                // menus, leaving one.
                node.Change(BoxNodeChanges.InputsChanged);
                Assert.Equal(1, panel.GetFilterMenuCount());
#pragma warning restore 618
            }
        }

        [Fact]
        public void PasteSetupSelectsAllOptionsAndReportsOk()
        {
            var view = new PasteSetupWithOptionsView();
            int changes = 0, ok = 0;
            view.OptionsChanged += () => changes++;
            view.OkClicked += () => ok++;
            using (Screen.Show(view))
            {
                view.PasteZ = true;
                Assert.True(Screen.Find<CheckBox>(view, "checkBoxPasteZ").Checked);
                // Setting PasteZ from code ticks its box. The counter is then cleared so only the
                // Select All click is counted, expected as 12 OptionsChanged events.
                changes = 0;
                Screen.Find<Button>(view, "buttonSelectAll").PerformClick();
                Assert.True(view.PasteX && view.PasteFilters && view.PastePinPoints && view.PasteVirtualEQ);
                Assert.Equal(12, changes);
                // HideFilterOption hides the filters checkbox.
                view.HideFilterOption();
                Assert.False(Screen.Find<CheckBox>(view, "checkBoxPasteFilters").Visible);
                Screen.Find<Button>(view, "buttonOk").PerformClick();
                Assert.Equal(1, ok);
            }
        }

        [Fact]
        public void AudienceAreaShowsLengthsInTheUnitSystemAndReportsEntries()
        {
            var units = new UnitSystemManager();
            var view = new AudienceAreaRelativePropertiesView(units);
            var log = new List<string>();
            view.FrontDChanged += d => log.Add("front " + d);
            // Angles arrive in radians and are converted to whole degrees for the log.
            view.BackAngleChanged += a => log.Add("back angle " + Math.Round(a * 180 / Math.PI));
            view.EarHeightChanged += h => log.Add(h.ToString());
            using (Screen.Show(view))
            {
                view.SetLabel("Stalls");
                view.SetFrontD(2.5);
                var frontD = Screen.Find<LengthTextBoxGui>(view, "_textBoxFrontD");
                Assert.Equal(2.5.ToString("F2"), frontD.Text);
                Screen.Type(frontD, "3");
                // 90 typed into the back angle is reported as -270 degrees, which is 90 shifted
                // down by one full turn.
                Screen.Type(Screen.Find<AngleTextBoxGui>(view, "_textBoxBackAngle"), "90");
                // SetFrontD above logs nothing, but SetEarHeight called from code still raises
                // EarHeightChanged, so the log ends with StandingPosition.
                view.SetEarHeight(EarHeight.StandingPosition);
                // Switching to Imperial relabels the distance in feet and shows the stored 3 m as
                // 3 / 0.3048 ≈ 9.84.
                units.UnitSystem = UnitSystem.Imperial;

                Assert.Equal(new[] { "front 3", "back angle -270", "StandingPosition" }, log);
                Assert.Equal("Audience area: Stalls", Screen.Find<GroupBox>(view, "_groupBoxBorder").Text);
                Assert.Equal("Distance [ft]", Screen.Find<Label>(view, "_labelD").Text);
                Assert.Equal((3 / 0.3048).ToString("F2"), frontD.Text);
            }
        }

        [Fact]
        public void EmptyOrNonNumericEntryIsRefusedAndTheValueKept()
        {
            var box = new LengthTextBoxGui { Value = 1.25 };
            int changes = 0;
            box.ValueChanged += () => changes++;
            using (Screen.Show(box))
            {
                // Blank, whitespace, non-numeric and NaN entries are each refused. The value stays
                // 1.25 and the text is restored to its two-decimal form.
                foreach (var typed in new[] { "", "  ", "abc", "1,2,3x", "NaN" })
                {
                    Screen.Type(box, typed);
                    Assert.Equal(1.25, box.Value);
                    Assert.Equal(1.25.ToString("F2"), box.Text);
                }
                Assert.Equal(0, changes);
                box.Text = "x";
                // CommitText returns false for text it cannot parse.
                Assert.False(box.CommitText());
                // Retyping the current value 1.25 changes nothing, so no ValueChanged fires.
                Screen.Type(box, "1.25");
                Assert.Equal(0, changes);
            }
        }

        [Fact]
        public void AnglesWrapByWholePeriodsWhenPeriodicAndClipOtherwise()
        {
            var periodic = new AngleTextBoxGui { UseDefaultRange = false, Minimum = -360, Maximum = 0, Periodic = true };
            var clipped = new AngleTextBoxGui { ClipMode = AngleUnits.AngleClipMode.ClipToRange };
            // The periodic box has the range -360 to 0, so 450 moves down two full turns to -270.
            // With its default range, the clipped box cuts 450 to 180.
            periodic.Value = 450;
            clipped.Value = 450;
            Assert.Equal(-270, periodic.Value);
            Assert.Equal(180, clipped.Value);
            // -720 moves up one full turn to -360, the lower end of the range, which is kept
            // rather than wrapped to 0.
            periodic.Value = -720;
            Assert.Equal(-360, periodic.Value);
        }
    }
}
