/*
 * Lets the user pick a frequency limit from a drop-down and choose power or complex summation,
 * passing each choice to FrequencyChanged and PowerSumChanged subscribers. LoadFrequencies must
 * run first: it fills the frequency-to-label map and the combo box, and both the selection handler
 * and SelectClosestFrequency look values up in that map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core;

namespace FilterEditor.Forms
{
    public partial class SoundPressureSummationOptionsView : UserControl, IFrequencyView
    {
        Dictionary<double, String> frequencyLabels;
        Action<double> frequencyChanged;
        Action<bool> powerSumChanged;

        public SoundPressureSummationOptionsView()
        {
            InitializeComponent();
        }

        public void SelectClosestFrequency(double frequency)
        {
            if (frequencyLabels != null && frequencyLabels.Any())
            {
                // Picks the key nearest the request: with keys 100, 200 and 400 and a request of
                // 250, the distances are 150, 50 and 150, so 200 is selected. Setting the item
                // fires the selection handler when the index changes.
                var closest = frequencyLabels.Keys.MinBy(key => Math.Abs(key - frequency));
                comboBoxFrequencyLimit.SelectedItem = frequencyLabels[closest];
            }
        }

        public event Action<double> FrequencyChanged
        {
            add { frequencyChanged += value; }
            remove { frequencyChanged -= value; }
        }

        public event Action<bool> PowerSumChanged
        {
            add { powerSumChanged += value; }
            remove { powerSumChanged -= value; }
        }

        public void SetPowerSumChecked(bool complexSummation)
        {
            radioButtonComplexSum.Checked = complexSummation;
            radioButtonPowerSum.Checked = !complexSummation;
        }

        public void LoadFrequencies(IEnumerable<double> frequencies)
        {
            frequencyLabels = new Dictionary<double, String>();
            foreach (var frequency in frequencies)
            {
                // The indexer keeps one entry per distinct frequency. For example, 62.5 shows as
                // "62.5 Hz" and 1000 shows as "1000 Hz".
                frequencyLabels[frequency] = String.Format("{0:##.#} Hz", frequency);
            }
            foreach (var label in frequencyLabels.Values)
            {
                comboBoxFrequencyLimit.Items.Add(label);
            }
        }

        void comboBoxFrequencyLimit_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Maps the shown label back to its frequency. If two frequencies round to the same
            // label, the first matching entry wins.
            frequencyChanged.SafeInvoke(frequencyLabels.First(entry => entry.Value == comboBoxFrequencyLimit.SelectedItem.ToString()).Key);
        }

        void radioButtonPowerSum_CheckedChanged(object sender, EventArgs e)
        {
            // Only this button is wired, because checking either radio button unchecks the other.
            // The value sent is true when complex summation is chosen.
            powerSumChanged.SafeInvoke(!radioButtonPowerSum.Checked);
        }
    }
}
