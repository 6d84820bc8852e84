using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BRASATRA.Focus.GUI.Interfaces;

namespace BRASATRA.Focus.GUI.WinForms
{
    /// <summary>
    /// A UserControl implementing <see cref="IDCAttenuationEditor"/> in order to
    /// allow for editing of DC attenuation.
    /// </summary>
    public partial class DCAttenuationEditor : UserControl, IDCAttenuationEditor
    {
        /// <summary>
        /// <para>Constructor.</para>
        /// </summary>
        public DCAttenuationEditor()
        {
            TabStop = true;
            InitializeComponent();
            InitializeDictionary();

            // Exactly one radio button must be checked after InitializeComponent, since First
            // throws if none is; the designer checks the "no attenuation" button, so the initial
            // value is 1.
            _dcAttenuationRadioButton = _dictionary.Keys.First(s_isRadioButtonChecked);
        }

        /// <summary>
        /// <para>Gets or sets the <see cref="IDCAttenuationEditor.DCAttenuation"/> property.</para>
        /// </summary>
        public double DCAttenuation
        {
            get
            {
                return _dictionary[_dcAttenuationRadioButton];
            }
            set
            {
                // Any value snaps to the nearest of the four levels, so reading DCAttenuation back
                // may not return the value that was set.
                _dcAttenuationRadioButton = RadioButtonFor(value);
                // Checking the button raises CheckedChanged, but the field already equals it, so
                // setting the property never fires DCAttenuationChanged.
                _dcAttenuationRadioButton.Checked = true;
            }
        }

        /// <summary>
        /// <para>Event that fires when the DC attenuation changes.</para>
        /// </summary>
        public event Action DCAttenuationChanged;

        /// <summary>
        /// <para>Initialize _dictionary relating radio buttons to DC attenuation
        /// levels in dB.</para>
        /// </summary>
        private void InitializeDictionary()
        {
            // Values are linear amplitude ratios: 1 passes DC unchanged and 0 removes it fully.
            _dictionary.Add(_dcAttenuationNoRadioButton, 1);
            // dBToLinear(-12.0) is 10^(-0.6), about 0.251.
            _dictionary.Add(_dcAttenuation12dBRadioButton, dBToLinear(-12.0));
            // dBToLinear(-6.0) is 10^(-0.3), about 0.501, close to one half.
            _dictionary.Add(_dcAttenuation6dBRadioButton, dBToLinear(-6.0));
            _dictionary.Add(_dcAttenuationFullRadioButton, 0);
        }

        /// <summary>
        /// <para>Given an attenuation level, return the radio button that
        /// selects that attenuation level.</para>
        /// </summary>
        /// <param name="dcAttenuation">
        /// <para>A DC attenuation level.</para>
        /// </param>
        /// <returns>
        /// <para>A radio button that selects the given attenuation level.</para>
        /// </returns>
        private RadioButton RadioButtonFor(double dcAttenuation)
        {
            // Aggregate keeps whichever entry lies closer to the requested level; on a tie the
            // earlier entry in enumeration order wins. With 0.3 the distances are 0.049 to the -12
            // dB entry and 0.201 to the -6 dB entry, so the -12 dB button is chosen.
            return _dictionary.Aggregate(
                (p, q) =>
                {
                    double dp = Math.Abs(p.Value - dcAttenuation);
                    double dq = Math.Abs(q.Value - dcAttenuation);
                    return dq < dp ? q : p;
                }).Key;
        }

        /// <summary>
        /// <para>Convert a value in dB to linear (amplitude) ratio.</para>
        /// </summary>
        /// <param name="level">
        /// <para>The value in dB to be converted to linear, where -6 dB
        /// indicates an amplitude of 1/2, -20 dB indicates an amplitude
        /// of 1/10, etc.</para>
        /// </param>
        /// <returns>
        /// <para>A linear ratio of the given dB level.</para>
        /// </returns>
        private double dBToLinear(double level)
        {
            // For example, -20 dB gives 10^(-1) = 0.1.
            return Math.Pow(10, level / 20);
        }

        /// <summary>
        /// <para>Fires the <see cref="DCAttenuationChanged"/> event.</para>
        /// </summary>
        private void FireDCAttenuationChanged()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var eventHandler = DCAttenuationChanged;
            if (eventHandler != null)
            {
                eventHandler();
            }
        }

        /// <summary>
        /// <para>Handle checking of an attenuation radio button.</para>
        /// </summary>
        /// <param name="radioButton">
        /// <para>The radio button whose checked state changed.</para>
        /// </param>
        private void HandleCheckedChanged(RadioButton radioButton)
        {
            // Unchecking the previous button also raises CheckedChanged; only the newly checked
            // button is handled, and one already recorded as current (as after the setter) fires
            // nothing.
            if (radioButton.Checked && radioButton != _dcAttenuationRadioButton)
            {
                _dcAttenuationRadioButton = radioButton;
                FireDCAttenuationChanged();
            }
        }

        /// <summary>
        /// See <see cref="HandleCheckedChanged"/>.
        /// </summary>
        private void _dcAttenuationNoRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            HandleCheckedChanged((RadioButton)sender);
        }

        /// <summary>
        /// See <see cref="HandleCheckedChanged"/>.
        /// </summary>
        private void _dcAttenuation6dBRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            HandleCheckedChanged((RadioButton)sender);
        }

        /// <summary>
        /// See <see cref="HandleCheckedChanged"/>.
        /// </summary>
        private void _dcAttenuation12dBRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            HandleCheckedChanged((RadioButton)sender);
        }

        /// <summary>
        /// See <see cref="HandleCheckedChanged"/>.
        /// </summary>
        private void _dcAttenuationFullRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            HandleCheckedChanged((RadioButton)sender);
        }

        /// <summary>
        /// <para>The currently selected attenuation radio button.</para>
        /// </summary>
        private RadioButton _dcAttenuationRadioButton;

        /// <summary>
        /// <para>A <see cref="IDictionary{TKey, TValue}"/> indexed by
        /// a <see cref="RadioButton"/> item that yields a DC attenuation
        /// level in linear scale where 1 indicates no attenuation and 0
        /// indicates full attenuation.</para>
        /// </summary>
        private readonly IDictionary<RadioButton, double> _dictionary =
            new Dictionary<RadioButton, double>();

        /// <summary>
        /// <para>Static predicate to determine whether a radio button is
        /// checked.</para>
        /// </summary>
        /// <param name="rb">
        /// <para>The radio button in question.</para>
        /// </param>
        /// <returns>
        /// <para>True if and only if the radio button is checked.</para>
        /// </returns>
        private static bool s_isRadioButtonChecked(RadioButton rb)
        {
            return rb.Checked;
        }
    }
}
