/*
 * Lays out a selection dialog in a table: the flag filter, search box, prefilter and query result
 * views are supplied from outside and placed in fixed cells, while the cancel and use-selection
 * buttons raise events. Sizes are scaled through ui at construction, and the client size is fixed
 * on load. Key and mouse input is passed on to the query result view once one is shown.
 */
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.GUI.WinForms;
using BRASATRA.Utils;
using Extensions = Core.DelegateExtensions;
using IViewFactories = s4fgwi.IViewScaling;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BRASATRA.Focus.GUI.WinForms
{
    internal partial class SelectSystemDefinitionView : UserControl, IInputForwarder, BRASATRA.Focus.GUI.Interfaces.IChangeSystemView, BRASATRA.Focus.GUI.Interfaces.ISelectSystemDefinitionView
    {
        private readonly IViewFactories ui;
        private IInputForwarder queryResultView;
        private int prefilterWidth;
        private int elementWidth;
        private int elementHeight;
        private int leftMargin;

        public SelectSystemDefinitionView(IViewFactories ui)
        {
            this.ui = ui;
            // Base pixel sizes are converted once here for the display's scaling; OnLoad and the
            // Show methods use the results.
            elementWidth = ui.Scale(474);
            elementHeight = ui.Scale(375);
            leftMargin = ui.Scale(15);
            prefilterWidth = ui.Scale(220);
            InitializeComponent();
        }

        public void ForwardKeyEvent(System.Windows.Forms.KeyEventArgs e)
        {
            // Until ShowQueryResultView supplies a view that implements IInputForwarder, forwarded
            // events are dropped.
            if (queryResultView != null)
            {
                queryResultView.ForwardKeyEvent(e);
            }
        }

        public void ForwardMouseEvent(System.Windows.Forms.MouseEventArgs e)
        {
            if (queryResultView != null)
            {
                queryResultView.ForwardMouseEvent(e);
            }
        }

        public event System.Action CancelSelection;

        public event System.Action UseSelectedItems;

        public object View
        {
            get
            {
                return this;
            }
        }

        public void EnableUseSelectedItems(bool enabled) => _selectionButton.Enabled = enabled;

        public void ShowSearchTermFilterView(object searchTermBoxView)
        {
            var view = searchTermBoxView as Control;
            view.Anchor = AnchorStyles.None | AnchorStyles.Left | AnchorStyles.Right;
            // Tab indices 1, 3, 5 and 7 across the Show methods give the order flag filter, search
            // box, prefilter, query result.
            view.TabIndex = 3;
            tableLayoutPanel.Controls.Add(view, 1, 1);
        }

        public void ShowPrefilterView(object prefilterView)
        {
            var view = prefilterView as Control;
            view.Dock = DockStyle.Left;
            view.Width = prefilterWidth;
            view.TabIndex = 5;
            tableLayoutPanel.Controls.Add(view, 0, 3);
        }

        public void ShowQueryResultView(object queryResultView)
        {
            var view = queryResultView as Control;
            view.Dock = DockStyle.Fill;
            view.Margin = DefaultMargin;
            view.TabIndex = 7;
            tableLayoutPanel.Controls.Add(view, 1, 3);
            // The view is stored only as IInputForwarder; a view without that interface leaves the
            // field null and turns forwarding off.
            this.queryResultView = queryResultView as IInputForwarder;
        }

        public void ShowFlagFilterView(object flagFilterView)
        {
            var view = flagFilterView as Control;
            view.Anchor = AnchorStyles.None | AnchorStyles.Left;
            view.Margin = new Padding(leftMargin, view.Margin.Top, view.Margin.Right, view.Margin.Bottom);
            view.TabIndex = 1;
            tableLayoutPanel.Controls.Add(view, 0, 1);
        }

        private void ButtonUseSelectedItems_Click(object sender, EventArgs e)
        {
            Extensions.SafeInvoke(UseSelectedItems);
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            Extensions.SafeInvoke(CancelSelection);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var elementMargin = ui.Scale(DefaultMargin.All);

            // The width fits the result and prefilter columns plus four margins; with a scale
            // factor of 1 and a margin of 3, that is 474 + 220 + 12 = 706 pixels.
            ClientSize = new System.Drawing.Size(
                elementWidth + prefilterWidth + elementMargin * 4,
                ui.Scale(515));

            // Reading Size after setting ClientSize makes the loaded size the smallest size the
            // user can resize to.
            MinimumSize = Size;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Return:
                    // Enter acts as the use-selection button only while that button is enabled,
                    // and the key is still passed to the base handler either way.
                    if (_selectionButton.Enabled)
                    {
                        ButtonUseSelectedItems_Click(null, null);
                    }
                    break;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
