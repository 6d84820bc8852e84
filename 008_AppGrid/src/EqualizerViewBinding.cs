/*
 * Two-way binding between an ExportService view model and the HostContext and AxisSettings it
 * edits. The constructor subscribes to all three sources. It then copies the axis lists, the
 * selected indexes and the four host globals into the view model. From then on, each side's
 * property changes are copied to the other by name. Three view model events are routed to Prepare,
 * Execute and Cleanup on the processing step, and Unsubscribe removes all six handlers.
 */
using System.ComponentModel;

namespace App.Grid
{
    internal class EqualizerViewBinding
    {
        private readonly HostContext host;
        private readonly IProcessingStep processingStep;
        private readonly AxisSettings axisSettings;
        private readonly ExportService viewModel;

        internal EqualizerViewBinding(HostContext host, AxisSettings axisSettings,
            ExportService viewModel, IProcessingStep processingStep)
        {
            this.host = host;
            this.host.PropertyChanged += OnHostPropertyChanged;
            this.axisSettings = axisSettings;
            this.axisSettings.PropertyChanged += OnAxisPropertyChanged;
            this.viewModel = viewModel;
            this.viewModel.PropertyChanged += OnViewPropertyChanged;
            this.viewModel.ViewLimitsChanged += OnPrepareRequested;
            this.viewModel.ViewSpacesChanged += OnExecuteRequested;
            this.viewModel.FileActionRequested += OnCleanupRequested;

            // Lists are assigned before their selected indexes, so each index arrives after the
            // list it selects from.
            this.viewModel.AxisLimits = this.axisSettings.AxisLimitList;
            this.viewModel.AxisSpaces = this.axisSettings.AxisSpaceList;
            this.viewModel.SelectedAxisLimitIndex = this.axisSettings.SelectedAxisLimitIndex;
            this.viewModel.SelectedAxisSpaceIndex = this.axisSettings.SelectedAxisSpaceIndex;
            this.viewModel.Gain = this.host.GlobalGain.Value;
            this.viewModel.Delay = this.host.GlobalDelay;
            this.viewModel.Bypass = this.host.GlobalBypass;
            this.viewModel.InvertPolarity = this.host.InvertPolarity;

            this.processingStep = processingStep;
        }

        internal ExportService ViewModel
        {
            get { return viewModel; }
        }

        public void Unsubscribe()
        {
            host.PropertyChanged -= OnHostPropertyChanged;
            axisSettings.PropertyChanged -= OnAxisPropertyChanged;
            viewModel.PropertyChanged -= OnViewPropertyChanged;
            viewModel.ViewLimitsChanged -= OnPrepareRequested;
            viewModel.ViewSpacesChanged -= OnExecuteRequested;
            viewModel.FileActionRequested -= OnCleanupRequested;
        }

        /// <summary>
        /// Writes view model edits back: selection indexes go to the axis settings and the four
        /// globals go to the host, with gain wrapped in a new GainValue. Other names, including the
        /// axis list properties, are ignored, so list edits never flow back to the axis settings.
        /// </summary>
        internal void OnViewPropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SelectedAxisLimitIndex":
                    axisSettings.SelectedAxisLimitIndex = viewModel.SelectedAxisLimitIndex;
                    break;
                case "SelectedAxisSpaceIndex":
                    axisSettings.SelectedAxisSpaceIndex = viewModel.SelectedAxisSpaceIndex;
                    break;
                case "InvertPolarity":
                    host.InvertPolarity = viewModel.InvertPolarity;
                    break;
                case "Gain":
                    host.GlobalGain = new
                        GainValue(viewModel.Gain);
                    break;
                case "Delay":
                    host.GlobalDelay = viewModel.Delay;
                    break;
                case "Bypass":
                    host.GlobalBypass = viewModel.Bypass;
                    break;
            }
        }

        /// <summary>
        /// Each of these three handlers forwards one view model event to one processing step call:
        /// view limits to Prepare, view spaces to Execute and file actions to Cleanup.
        /// </summary>
        private void OnPrepareRequested(object sender,
            System.EventArgs e)
        {
            processingStep.Prepare();
        }

        private void OnExecuteRequested(object sender,
            System.EventArgs e)
        {
            processingStep.Execute();
        }

        private void OnCleanupRequested(object sender,
            System.EventArgs e)
        {
            processingStep.Cleanup();
        }

        /// <summary>
        /// Mirror of the view handler for host changes; GlobalGain is read through its Value.
        /// </summary>
        private void OnHostPropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "GlobalDelay":
                    viewModel.Delay = host.GlobalDelay;
                    break;
                case "GlobalGain":
                    viewModel.Gain =
                        host.GlobalGain.Value;
                    break;
                case "GlobalBypass":
                    viewModel.Bypass = host.GlobalBypass;
                    break;
                case "InvertPolarity":
                    viewModel.InvertPolarity = host.InvertPolarity;
                    break;
            }
        }

        /// <summary>
        /// Copies axis list and selection changes into the view model; unlike the reverse
        /// direction, list changes flow this way too.
        /// </summary>
        private void OnAxisPropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "AxisLimitList":
                    viewModel.AxisLimits = axisSettings.AxisLimitList;
                    break;
                case "AxisSpaceList":
                    viewModel.AxisSpaces = axisSettings.AxisSpaceList;
                    break;
                case "SelectedAxisLimitIndex":
                    viewModel.SelectedAxisLimitIndex = axisSettings.SelectedAxisLimitIndex;
                    break;
                case "SelectedAxisSpaceIndex":
                    viewModel.SelectedAxisSpaceIndex = axisSettings.SelectedAxisSpaceIndex;
                    break;
            }
        }
    }
}
