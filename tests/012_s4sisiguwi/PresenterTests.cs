/*
 * Joins the optimiser's presenters to the WinForms views through the container from
 * App.Program.Compose. Values are moved both ways: the tests set a control and check the settings
 * or area data, or set the data and check the control. Options supplies one reference receiver,
 * "FOH". Tracker stands in for the receiver counts per area and raises AreasChanged when Count is
 * called. Inputs builds the target areas that the presenters edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Simulation.SoundSystemOptimization;
using SignalFilters;
using Xunit;
using static Tests.s4sisiguwi.SettingsViewTests;

namespace Tests.s4sisiguwi
{
    /// <summary>005's presenters between 012's views and the optimiser's settings, as the program's container joins them.</summary>
    public class PresenterTests
    {
        private class Options : IOptimizationOptions
        {
            /// <summary>
            /// Holds a single receiver, so the reference-receiver list has exactly one entry,
            /// "FOH".
            /// </summary>
            public IList<Receiver> ReferenceReceivers { get; } = new List<Receiver> { new Receiver { Label = "FOH" } };
            public int SelectedReferenceReceiverIndex { get; set; }
            /// <summary>
            /// The events are declared but never raised here.
            /// </summary>
            public event Action<IList<Receiver>> ReferenceReceiversAdded;
            public event Action<IList<Receiver>> ReferenceReceiversRemoved;
            public event Action ReferenceReceiversReset;
            public event Action SelectedReferenceReceiverChanged;
        }

        /// <summary>The receivers the program counted in each area.</summary>
        private class Tracker : IReceiversInAreasTracker
        {
            public IList<ReceiverArea> ReceiversInAreas { get; set; }
            public event Action AreasChanged;
            /// <summary>
            /// Each argument is the receiver count of one area, in the order of the target infos.
            /// The list is replaced before the event fires, so listeners read the new counts.
            /// </summary>
            public void Count(params int[] receivers)
            {
                ReceiversInAreas = receivers.Select(n => new ReceiverArea(Enumerable.Repeat(new global::Core.Vector3(), n).ToList())).ToList();
                AreasChanged?.Invoke();
            }
        }

        private static TargetInfosDataObject Inputs(params string[] names)
        {
            var inputs = new TargetInfosDataObject();
            foreach (string name in names)
            {
                // Each area starts as a Target with a 3 dB fall-off, so the presets below make a
                // visible change.
                inputs.TargetInfos.Add(new DataSource { Name = name, AreaType = AreaKind.Target, LevelDecreaseFromFrontToBack = new Db(3) });
            }
            return inputs;
        }

        [Fact]
        public void FlexibleRunsSettingsViewEditsTheSettingsAndShowsTheirChanges()
        {
            using (var container = global::App.Program.Compose())
            {
                var settings = new OptimizationSettings2();
                var inputs = Inputs("Floor", "Balcony");
                // Apart from the inputs, Options and settings, every argument is a fresh empty
                // object.
                var run = (OptimizationRun)container.GetExportedValue<FlexibleOptimizerFactory>().CreateRun(inputs, new ReceiverAreasDataObject(), new Options(), new FilterChannelGroupsDataObject(), new SimulationModel(), new SimulationEngine(), new RunSettingsDataObject(), settings);
                // The result is the run's view, which the test shows and drives through its
                // controls.
                object view = run.GetResult();
                using (Show(view))
                {
                    // Objective weights: a preset, then custom sliders, then the settings' side.
                    Child<RadioButton>(view, "_radioButtonSmooth").Checked = true;
                    // Choosing the Smooth radio sets the HighSmoothness preset.
                    Assert.Equal(ObjectiveFunctionWeightPresets.HighSmoothness, settings.ObjectiveFunctionWeightPreset);
                    Child<RadioButton>(view, "_radioButtonCustom").Checked = true;
                    Scroll(Child<TrackBar>(view, "_trackBarPower"), 10);
                    Scroll(Child<TrackBar>(view, "_trackBarEfficiency"), 5);
                    ObjectiveFunctionWeightFactors weights = settings.ObjectiveFunctionWeights;
                    // After power 10 and efficiency 5, the weights hold headroom 0.1875, sound
                    // level distribution 0.5625 and power efficiency 0.4375. So 1 − 0.1875 −
                    // 0.5625 = 0.25, 0.1875 / 0.75 = 0.25, and 0.4375 + 0.5625 = 1.
                    Assert.Equal(0.25, 1 - weights.Headroom - weights.SoundLevelDistribution, 6);
                    Assert.Equal(0.25, weights.Headroom / (1 - 0.25), 6);
                    Assert.Equal(1, weights.PowerEfficiency + weights.SoundLevelDistribution, 6);
                    Scroll(Child<TrackBar>(view, "_trackBarAvoidance"), 10);
                    // The avoidance slider at 10 gives a weight of 0.1.
                    Assert.Equal(0.1, weights.NonAudienceAreaAvoidance, 6);
                    weights.SetWeights(0.17, 0.83, 0);
                    // SetWeights(0.17, 0.83, 0) moves the power slider to 8, so the view follows
                    // changes made on the weights object.
                    Assert.Equal(8, Child<TrackBar>(view, "_trackBarPower").Value);
                    // Setting the preset in code checks the matching radio button.
                    settings.ObjectiveFunctionWeightPreset = ObjectiveFunctionWeightPresets.StrongAvoidance;
                    Assert.True(Child<RadioButton>(view, "_radioButtonAvoid").Checked);

                    // Advanced settings: resolution, frequency range, normalisation mode, reference receiver.
                    Scroll(Child<TrackBar>(view, "_trackBarResolution"), 4);
                    // Resolution step 4 gives line density 64, and the surface density is 64 times
                    // DefaultSurfaceDensity.
                    Assert.Equal(64, settings.ReceiverLineDensity);
                    Assert.Equal(64 * OptimizationSettings2.DefaultSurfaceDensity, settings.ReceiverSurfaceDensity, 6);
                    settings.ReceiverLineDensity = 0.3;
                    // A line density of 0.3 puts the slider at its first step, 0.
                    Assert.Equal(0, Child<TrackBar>(view, "_trackBarResolution").Value);
                    Child<ComboBox>(view, "_comboBoxUpperFrequency").SelectedIndex = 20;
                    // Index 20 is five third-octave steps above 1 kHz: 1000·2^(5/3) ≈ 3175 Hz.
                    Assert.Equal(1000 * Math.Pow(2, 5 / 3.0), settings.OptimizationFrequencyRange.Item2, 6);
                    settings.OptimizationFrequencyRange = Tuple.Create(125.0, 8000.0);
                    // Setting the range in code selects the matching combo entry, shown as "125
                    // Hz".
                    Assert.Equal("125 Hz", Child<ComboBox>(view, "_comboBoxLowerFrequency").SelectedItem);
                    Child<RadioButton>(view, "_radioButtonGlobalEQWithRolloff").Checked = true;
                    Assert.Equal(FilterNormalizationModes.GlobalEqualizationWithRolloff, settings.FilterNormalizationMode);
                    settings.FilterNormalizationMode = FilterNormalizationModes.UnityMaxGain;
                    Assert.True(Child<RadioButton>(view, "_radioButtonMaxGain").Checked);
                    // The reference-receiver option is enabled because Options supplies a
                    // receiver.
                    Assert.True(Child<RadioButton>(view, "_radioButtonReferenceReceiver").Enabled);
                    Assert.Contains("FOH", Child<ComboBox>(view, "_comboBoxReferenceReceivers").Items.Cast<object>());
                    // The receiver list serves the reference mode only.
                    Assert.False(Child<ComboBox>(view, "_comboBoxReferenceReceivers").Enabled);
                    settings.FilterNormalizationMode = FilterNormalizationModes.RetainReferenceReceiverResponse;
                    Assert.True(Child<ComboBox>(view, "_comboBoxReferenceReceivers").Enabled);
                    settings.FilterNormalizationMode = FilterNormalizationModes.UnityMaxGain;

                    // Level fall-off: a preset goes to every area; the view follows the areas once they agree.
                    Child<RadioButton>(view, "_radioButtonStandardDecrease").Checked = true;
                    // The standard preset writes 4.5 dB to every target area.
                    Assert.All(inputs.TargetInfos, area => Assert.Equal(4.5, area.LevelDecreaseFromFrontToBack.Decibels));
                    inputs.TargetInfos[0].LevelDecreaseFromFrontToBack = new Db(6);
                    // With the areas at 6 dB and 4.5 dB they disagree, so the view keeps its last
                    // selection.
                    Assert.True(Child<RadioButton>(view, "_radioButtonStandardDecrease").Checked);
                    inputs.TargetInfos[1].LevelDecreaseFromFrontToBack = new Db(6);
                    // Once both are at 6 dB, the view picks the "Other" entry, formatted with one
                    // decimal as "6.0 dB".
                    Assert.Equal("6.0 dB", Child<ComboBox>(view, "_comboBoxOther").SelectedItem);
                }
            }
        }

        [Fact]
        public void AreaListsSetEachAreasRoleAndFollowTheAreas()
        {
            using (var container = global::App.Program.Compose())
            {
                var inputs = Inputs("Floor", "Gallery", "Lobby");
                // Lobby is DontCare and has no receivers. The role list shows it as Exclude, and
                // the include list shows it as ignored.
                inputs.TargetInfos[2].AreaType = AreaKind.DontCare;
                var tracker = new Tracker();
                // Counts of 10, 0 and 0 mean only Floor has receivers.
                tracker.Count(10, 0, 0);
                // The role list and the simplified session are both built on the same inputs and
                // tracker, so both follow area changes.
                IResultSource roles = container.GetExportedValue<ICoefficientSource>().Fetch(inputs, tracker);
                ISession simplified = container.GetExportedValue<ISessionFactory>().CreateSession(inputs, tracker);
                object list = roles.Result(), included = simplified.Open();
                using (Show(list))
                using (Show(included))
                {
                    // An area is listed when it has receivers or is excluded ("Always").
                    var rows = Child<Panel>(list, "_panelAreaEditors").Controls.Cast<Control>().ToList();
                    // Gallery has no receivers and is not DontCare, so it is not listed. The names
                    // are sorted because the row order is not asserted.
                    Assert.Equal(new[] { "Floor", "Lobby" }, rows.Select(row => Child<Label>(row, "_labelArea").Text).OrderBy(name => name));
                    Control floor = rows.First(row => Child<Label>(row, "_labelArea").Text == "Floor");
                    Assert.True(Child<RadioButton>(rows.First(row => row != floor), "_radioButtonExclude").Checked);
                    Child<RadioButton>(floor, "_radioButtonNonAudience").Checked = true;
                    // In these presenters the NonAudience radio maps to AreaKind.Avoid and the
                    // Audience radio to Target.
                    Assert.Equal(AreaKind.Avoid, inputs.TargetInfos[0].AreaType);
                    inputs.TargetInfos[0].AreaType = AreaKind.Target;
                    Assert.True(Child<RadioButton>(floor, "_radioButtonAudience").Checked);

                    // Finds the name label anywhere under the view, then the ignore box in that
                    // label's parent row.
                    Func<string, CheckBox> ignore = name => Child<CheckBox>(((Control)included).Controls.Find("_labelAreaName", true).First(label => label.Text == name).Parent, "_checkBoxIgnoreArea");
                    var boxes = new[] { ignore("Floor"), ignore("Lobby") };
                    // Floor is included; Lobby, being DontCare, is ignored.
                    Assert.Equal(new[] { false, true }, boxes.Select(box => box.Checked));
                    boxes[0].Checked = true;
                    // Ignoring an area writes DontCare to it, and restoring Target clears the box.
                    Assert.Equal(AreaKind.DontCare, inputs.TargetInfos[0].AreaType);
                    inputs.TargetInfos[0].AreaType = AreaKind.Target;
                    Assert.False(boxes[0].Checked);

                    // The gallery gets receivers: both lists show it.
                    tracker.Count(10, 4, 0);
                    // Gallery now has 4 receivers, so both lists hold 3 rows.
                    Assert.Equal(3, Child<Panel>(list, "_panelAreaEditors").Controls.Count);
                    Assert.Equal(3, ((Control)included).Controls.Find("_checkBoxIgnoreArea", true).Length);
                    // and loses them again: the list of areas to include drops it too.
                    tracker.Count(10, 0, 0);
                    Assert.Equal(2, ((Control)included).Controls.Find("_checkBoxIgnoreArea", true).Length);
                    // Released, the role list no longer follows the areas.
                    roles.Release();
                    tracker.Count(10, 4, 0);
                    Assert.Equal(2, Child<Panel>(list, "_panelAreaEditors").Controls.Count);
                }
                // The session is disposed explicitly, before the container, because it is not in a
                // using block.
                simplified.Dispose();
            }
        }
    }
}
