using System;
using System.Windows.Forms;
using BRASATRA.Focus.GUI.Interfaces;

namespace BRASATRA.Focus.GUI.WinForms
{
    /// <summary>
    /// A UserControl implementing <see cref="IFilterNormalizationEditor"/> in order to
    /// allow for editing of filter normalization.
    /// </summary>
    public partial class FilterNormalizationEditor : UserControl, IFilterNormalizationEditor
    {
        /// <summary>
        /// <para>Constructor.</para>
        /// </summary>
        public FilterNormalizationEditor()
        {
            InitializeComponent();
            // Copies the field's default (false) onto the checkbox; the checkbox's CheckedChanged
            // fires only if this actually changes its state.
            CheckboxNormalization.Checked = this.mFilterNormalization;
        }

        /// <summary>
        /// <para>Gets or sets the <see cref="EnableFilterNormalization"/> property.</para>
        /// </summary>
        public Boolean EnableFilterNormalization
        {
            get
            {
                return this.mFilterNormalization;
            }
            set
            {
                // Skipping equal values avoids touching the checkbox when nothing changed.
                if (this.mFilterNormalization != value)
                {
                    this.mFilterNormalization = value;

                    // Changing the checkbox raises CheckedChanged, so setting the property from
                    // code also fires FilterNormalisationChanged.
                    this.CheckboxNormalization.Checked = value;
                }
            }
        }

        /// <summary>
        /// <para>Event that fires when the Filter Normalization is changed.</para>
        /// </summary>
        public event Action FilterNormalisationChanged;
        
        private void CheckboxNormalization_CheckedChanged(object sender, EventArgs e)
        {
            // The handler reads the checkbox back into the field, keeping both in step whether the
            // change came from the user or from the property setter.
            this.mFilterNormalization = this.CheckboxNormalization.Checked;
            OnFilterNormChanged();
        }

        /// <summary>
        /// <para>Fires the <see cref="FilterNormalisationChanged"/> event.</para>
        /// </summary>
        private void OnFilterNormChanged()
        {
            Action eventHandler = this.FilterNormalisationChanged;
            if (eventHandler != null) eventHandler();
        }

        private Boolean mFilterNormalization;
    }
}
