/*
 * Two radio buttons mirror one bool, filterResults. The setter stores the value first and then
 * sets the buttons, so the CheckedChanged handlers see no difference and raise nothing.
 * FilterResultsChanged fires only when a user switches a button.
 */
using System;
using System.Windows.Forms;
using s4syui = BRASATRA.Sync.UI.Interfaces;
using s4ut = BRASATRA.Utils;
using DelegateExtensions = Core.DelegateExtensions;

namespace s4fgwi
{
    /// <summary>
    /// View component with two radio buttons that switch result filtering on or off
    /// </summary>
    public partial class sibm : UserControl, s4syui.IResultFilter
    {
        private bool filterResults = false;

        public event Action FilterResultsChanged;

        public sibm()
        {
            InitializeComponent();
            // Handlers are attached after InitializeComponent, so the designer's initial button
            // states raise no events.
            standardButton.CheckedChanged += standardButton_CheckedChanged;
            subButton.CheckedChanged += subButton_CheckedChanged;
        }

        public object View { get { return this; } }

        /// <summary>
        /// Gets or sets whether to filter out results
        /// </summary>
        public bool FilterResults
        {
            get
            {
                return this.filterResults;
            }
            set
            {
                this.filterResults = value;
                this.UpdateRadioButtons();
            }
        }

        private void subButton_CheckedChanged(object sender, EventArgs e)
        {
            var temp = subButton.Checked;
            // When a button switches, both handlers run; whichever runs first updates the field,
            // so the second sees no change and the event is raised once.
            if (temp != filterResults)
            {
                filterResults = temp;
                DelegateExtensions.SafeInvoke(FilterResultsChanged);
            }
        }

        private void standardButton_CheckedChanged(object sender, EventArgs e)
        {
            var temp = !standardButton.Checked;
            if (temp != filterResults)
            {
                filterResults = temp;
                DelegateExtensions.SafeInvoke(FilterResultsChanged);
            }
        }

        private void UpdateRadioButtons()
        {
            // Uses the field already written by the setter, which is what keeps the handlers from
            // raising an event.
            standardButton.Checked = !FilterResults;
            subButton.Checked = FilterResults;
        }
    }
}
