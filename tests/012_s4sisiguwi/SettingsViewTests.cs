/*
 * Drives three settings views through their real WinForms controls. It checks that user actions
 * reach the editor's properties and PropertyChanged events, and that values set from the presenter
 * side move the controls back. Each test gets an editor, hosts its view in a shown form with Show,
 * and starts recording event names with Changes. It then finds controls by name with Child and
 * moves track bars with Scroll. The recorded names are compared in order, so each user action must
 * raise exactly the events listed and no more.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using s4sisigui;
using s4sisiguwi;
using Xunit;

namespace Tests.s4sisiguwi
{
    public class SettingsViewTests
    {
        /// <summary>
        /// Searches the whole control tree below the view, nested containers included, and takes
        /// the first match of type T. First throws when no control of that name and type exists, so
        /// a renamed control fails here rather than at a later assert.
        /// </summary>
        internal static T Child<T>(object view, string name) where T : Control
        {
            return ((Control)view).Controls.Find(name, true).OfType<T>().First();
        }

        /// <summary>Moves a track bar as the user does: its value, then its Scroll event.</summary>
        internal static void Scroll(TrackBar bar, int value)
        {
            // Setting Value raises only ValueChanged. A view that listens to Scroll, as a user
            // drag would fire it, sees nothing until the protected OnScroll is called through
            // reflection. So both steps are needed, in this order, to set the value the handler
            // reads.
            bar.Value = value;
            typeof(TrackBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bar, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// A control reports Visible as true only while its parent chain is shown, so the view goes
        /// on a form that is shown. The caller disposes the returned form, and the view goes with
        /// it.
        /// </summary>
        internal static Form Show(object view)
        {
            var form = new Form();
            form.Controls.Add((Control)view);
            form.Show();
            return form;
        }

        /// <summary>
        /// Returns a live list: the handler keeps appending every PropertyName raised after this
        /// call. Events from before the call are not recorded, and the list keeps growing for the
        /// rest of the test.
        /// </summary>
        private static List<string> Changes(INotifyPropertyChanged view)
        {
            var names = new List<string>();
            view.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            return names;
        }

        [Fact]
        public void WeightsEditorPresetsAndCoupledCustomSliders()
        {
            var editor = (IObjectiveWeightsEditor)new ViewFactory().GetService(typeof(IObjectiveWeightsEditor));
            using (Show(editor.GetView()))
            {
                var changes = Changes(editor);
                // Checking a preset radio sets the preset and hides the custom sliders. The hidden
                // power slider shows the custom group is off while a preset is active.
                Child<RadioButton>(editor.GetView(), "_radioButtonSmooth").Checked = true;
                Assert.Equal(WeightPresetOption.HighSmoothness, editor.ObjectiveFunctionWeightPreset);
                Assert.False(Child<TrackBar>(editor.GetView(), "_trackBarPower").Visible);
                Child<RadioButton>(editor.GetView(), "_radioButtonCustom").Checked = true;
                var power = Child<TrackBar>(editor.GetView(), "_trackBarPower");
                Assert.True(power.Visible);
                // Moving the power slider to 10 also carries the uniformity slider to 10, the two
                // being coupled, and sets Loudness to 0.25. The coupled move raises no event of
                // its own, as the change list below shows.
                Scroll(power, 10);
                Assert.Equal(10, Child<TrackBar>(editor.GetView(), "_trackBarUniformity").Value);
                Assert.Equal(0.25, editor.Loudness, 6);
                Scroll(Child<TrackBar>(editor.GetView(), "_trackBarEfficiency"), 5);
                Assert.Equal(0.25, editor.Directivity, 6);
                // With the sliders at 10, 10 and 5, the three percentage labels are expected to
                // read 38%, 38% and 25%, which add up to 100 after rounding.
                Assert.Equal("38%", Child<Label>(editor.GetView(), "_labelPowerPercent").Text);
                Assert.Equal("38%", Child<Label>(editor.GetView(), "_labelUniformityPercent").Text);
                Assert.Equal("25%", Child<Label>(editor.GetView(), "_labelEfficiencyPercent").Text);
                // The avoidance slider at 10 gives a weight of 0.1, yet its label reads 50%, so
                // this label is not the weight written as a percentage.
                Scroll(Child<TrackBar>(editor.GetView(), "_trackBarAvoidance"), 10);
                Assert.Equal(0.1, editor.NonAudienceAreaAvoidance, 6);
                Assert.Equal("50% Non-Audience Area Avoidance", Child<Label>(editor.GetView(), "_labelAvoidancePercent").Text);
                // There are two preset events, for Smooth and then Custom, then one event per
                // slider move. The coupled uniformity slider and the label updates add none.
                Assert.Equal(new[] { "ObjectiveFunctionWeightPreset", "ObjectiveFunctionWeightPreset", "Loudness", "Directivity", "NonAudienceAreaAvoidance" }, changes);

                // From the presenter's side: values move the sliders, the preset checks its radio.
                editor.Loudness = 0.17;
                // Setting Loudness to 0.17 from the presenter side is expected to move the power
                // slider to 8. A preset set from code then checks its matching radio.
                Assert.Equal(8, power.Value);
                editor.ObjectiveFunctionWeightPreset = WeightPresetOption.StrongAvoidance;
                Assert.True(Child<RadioButton>(editor.GetView(), "_radioButtonAvoid").Checked);
            }
        }

        [Fact]
        public void AdvancedEditorResolutionFrequencyRangeModeAndReferenceReceiver()
        {
            var editor = (IOptimizationSettingsEditor)new ViewFactory().GetService(typeof(IOptimizationSettingsEditor));
            using (Show(editor.GetView()))
            {
                var changes = Changes(editor);
                var lower = Child<ComboBox>(editor.GetView(), "_comboBoxLowerFrequency");
                var upper = Child<ComboBox>(editor.GetView(), "_comboBoxUpperFrequency");
                // The lower list holds 29 frequency entries and starts at the label 63 Hz, which
                // stands for an exact 62.5 Hz in the range. The labels are rounded names, while
                // the range carries exact values.
                Assert.Equal(29, lower.Items.Count);
                Assert.Equal("63 Hz", lower.SelectedItem);
                Assert.Equal("16 kHz", upper.SelectedItem);
                Assert.Equal(62.5, editor.OptimizationFrequencyRange.Item1, 6);
                Assert.Equal(16000, editor.OptimizationFrequencyRange.Item2, 6);
                // Index 20 of the upper list is labelled 3.15 kHz but yields 1000 · 2^(5/3), about
                // 3174.8 Hz, as the upper bound.
                upper.SelectedIndex = 20;
                Assert.Equal("3.15 kHz", upper.SelectedItem);
                Assert.Equal(1000 * Math.Pow(2, 5 / 3.0), editor.OptimizationFrequencyRange.Item2, 6);

                // The resolution slider at 4 gives a density of 64, and a density of 0.3 set from
                // code puts the slider at 0. That set raises no event: ReceiverLineDensity appears
                // only once in the list below.
                Scroll(Child<TrackBar>(editor.GetView(), "_trackBarResolution"), 4);
                Assert.Equal(64, editor.ReceiverLineDensity);
                editor.ReceiverLineDensity = 0.3;
                Assert.Equal(0, Child<TrackBar>(editor.GetView(), "_trackBarResolution").Value);

                Child<RadioButton>(editor.GetView(), "_radioButtonGlobalEQWithRolloff").Checked = true;
                Assert.Equal(NormalizationModeOption.GlobalEqualizationWithRolloff, editor.FilterNormalizationMode);

                var receivers = Child<ComboBox>(editor.GetView(), "_comboBoxReferenceReceivers");
                var reference = Child<RadioButton>(editor.GetView(), "_radioButtonReferenceReceiver");
                // With no reference receivers available, the reference radio is disabled and the
                // list still holds exactly one entry, although no names have been given.
                editor.SetReferenceReceiversAvailable(false);
                Assert.False(reference.Enabled);
                Assert.Single(receivers.Items);
                editor.ReferenceReceiverNames = new List<string> { "R1", "R2" };
                // Once names exist and receivers are available, the radio is enabled, but the list
                // stays disabled until that radio is checked.
                editor.SetReferenceReceiversAvailable(true);
                Assert.True(reference.Enabled);
                Assert.False(receivers.Enabled);
                reference.Checked = true;
                Assert.True(receivers.Enabled);
                receivers.SelectedIndex = 1;
                Assert.Equal(1, editor.SelectedReferenceReceiverIndex);
                // FilterNormalizationMode appears twice: once for the rolloff radio and once for
                // checking the reference radio. The frequency pick and the slider move raise one
                // event each.
                Assert.Equal(new[] { "OptimizationFrequencyRange", "ReceiverLineDensity", "FilterNormalizationMode", "FilterNormalizationMode", "SelectedReferenceReceiverIndex" }, changes);
                // No receiver left: the mode falls back to global equalisation.
                editor.SetReferenceReceiversAvailable(false);
                Assert.Equal(NormalizationModeOption.GlobalEqualization, editor.FilterNormalizationMode);

                // The range never turns over: at the limit a lower pick above upper, or an upper pick below lower, is pulled back.
                lower.SelectedIndex = 20;
                lower.SelectedIndex = 25;
                Assert.Equal(20, lower.SelectedIndex);
                upper.SelectedIndex = 10;
                Assert.Equal(20, upper.SelectedIndex);
                Assert.True(editor.OptimizationFrequencyRange.Item1 <= editor.OptimizationFrequencyRange.Item2);
            }
        }

        [Fact]
        public void LevelFalloffEditorPresetsAndSnapping()
        {
            var editor = new LevelFalloffEditorFactory().CreateLevelDecreaseEditor();
            using (Show(editor.GetView()))
            {
                var other = Child<ComboBox>(editor.GetView(), "_comboBoxOther");
                // The Other list offers three fixed values. The standard radio gives 4.5 dB and
                // leaves that list disabled.
                Assert.Equal(new object[] { "1.5 dB", "3.0 dB", "6.0 dB" }, other.Items.Cast<object>());
                Child<RadioButton>(editor.GetView(), "_radioButtonStandardDecrease").Checked = true;
                Assert.Equal(4.5, editor.LevelDecreasePerDoublingDistance);
                Assert.False(other.Enabled);
                // Choosing Other enables the list and takes 3.0 dB, the value the list holds at
                // that point.
                Child<RadioButton>(editor.GetView(), "_radioButtonOther").Checked = true;
                Assert.True(other.Enabled);
                Assert.Equal(3.0, editor.LevelDecreasePerDoublingDistance);
                Child<RadioButton>(editor.GetView(), "_radioButtonNoneDecrease").Checked = true;
                Assert.Equal(0.0, editor.LevelDecreasePerDoublingDistance);

                // Recording starts only here, so the events checked below come from presenter-side
                // sets alone.
                var changes = Changes(editor);
                // Values set from code land on a listed choice. In these cases that is the closest
                // of 0, 1.5, 3.0, 4.5 and 6.0 dB: 4.0 checks the standard radio, 7.2 selects 6.0
                // dB and reads back as 6.0, and 0.7 checks the None radio.
                editor.LevelDecreasePerDoublingDistance = 4.0;
                Assert.True(Child<RadioButton>(editor.GetView(), "_radioButtonStandardDecrease").Checked);
                editor.LevelDecreasePerDoublingDistance = 7.2;
                Assert.Equal("6.0 dB", other.SelectedItem);
                Assert.Equal(6.0, editor.LevelDecreasePerDoublingDistance);
                editor.LevelDecreasePerDoublingDistance = 0.7;
                Assert.True(Child<RadioButton>(editor.GetView(), "_radioButtonNoneDecrease").Checked);
                Assert.All(changes, name => Assert.Equal("LevelDecreasePerDoublingDistance", name));
            }
        }
    }
}
