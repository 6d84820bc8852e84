// The virtual EQ's GUI for one host context, put together from the views a view factory makes: the chart
// (grid, axes, each band's curve and handles, the summed curve) in the graph host, and below it the master
// and band editors (expanded) or viewers (compact). A change of the Y axis in the master editor rebuilds the
// chart on the new gain range; the File menu's actions are raised as events for the host.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace App.Grid
{
    /// <summary>
    /// Holds one chart controller at a time and rebuilds it whenever the axis settings change,
    /// while the band editors, viewers and view bindings stay in place; it also serves as the view
    /// factory the controller gets its chart views from.
    /// </summary>
    public sealed class EqualizerGui : IViewFactory, IProcessingStep, IDisposable
    {
        private readonly Canvas host;
        private readonly IViewFactory views;
        private readonly IMasterViewer masterViewer;
        private readonly ColorPalette palette = new ColorPalette();
        private readonly AxisSettings axisSettings;
        private readonly LogAxisScale scale;
        private readonly IGraphHost graphHost;
        private readonly IChartView chartView;
        private readonly IMasterEditor masterEditor;
        private readonly EqualizerViewBinding binding;
        private readonly IContainerView2 container;
        private readonly IExpandableContainer expandable;
        /// <summary>
        /// One entry per band of host.Bands, in that order; the expanded layout takes their editor
        /// contents in this order.
        /// </summary>
        private readonly List<EqualizerBandItem> editors = new List<EqualizerBandItem>();
        /// <summary>
        /// One entry per band, in the same order as editors; used for the compact layout.
        /// </summary>
        private readonly List<BandPresenter> viewers = new List<BandPresenter>();
        /// <summary>
        /// Null until the constructor's BuildChart runs, then replaced by a new controller on each
        /// rebuild.
        /// </summary>
        private EqualizerChartController chart;

        /// <param name="masterViewer">The master viewer a session keeps in step with the host (IEditorSession.Handle).</param>
        public EqualizerGui(Canvas host, IViewFactory views, IMasterViewer masterViewer)
        {
            this.host = host;
            this.views = views;
            this.masterViewer = masterViewer;
            // Both lists are filled by FillGainRanges and handed to AxisSettings; the scale starts
            // on the limit AxisSettings selects.
            var limits = new List<DualGainBase>();
            EqualizerChartBuilder.FillGainRanges(limits);
            var spaces = new List<GainBase>();
            EqualizerChartBuilder.FillGainRanges(spaces);
            axisSettings = new AxisSettings(limits, spaces);
            scale = new LogAxisScale(axisSettings.SelectedLimit);
            graphHost = (IGraphHost)views.GetService(typeof(IGraphHost));
            chartView = (IChartView)views.GetService(typeof(IChartView));
            // The chart view must be in the graph host, and scale, palette, graphHost and
            // chartView set, before BuildChart, which reads all of them.
            graphHost.SetContent(chartView);
            BuildChart();
            masterEditor = (IMasterEditor)views.GetService(typeof(IMasterEditor));
            // The master editor is fetched only after the first chart is built; the binding joins
            // it to the host and the axis settings.
            binding = new EqualizerViewBinding(host, axisSettings, masterEditor, this);
            foreach (BandSettings band in host.Bands)
            {
                // Each band asks the factory for its own editor and viewer; both resolve colour
                // keys through this GUI's palette.
                var editor = (IFilterEditor)views.GetService(typeof(IFilterEditor));
                editor.Resolver = palette;
                editors.Add(new EqualizerBandItem(band, editor, scale));
                var viewer = (IFilterViewer)views.GetService(typeof(IFilterViewer));
                viewer.Resolver = palette;
                viewers.Add(new BandPresenter(band, viewer));
            }
            container = (IContainerView2)views.GetService(typeof(IContainerView2));
            expandable = (IExpandableContainer)views.GetService(typeof(IExpandableContainer));
            expandable.SetGraphContent(graphHost);
            // The handler is attached before IsExpanded is set, so a change notice from that set
            // finds container, masterEditor and editors already assigned.
            expandable.PropertyChanged += OnExpandedChanged;
            expandable.IsExpanded = true;
            expandable.SetBottomContent(container.GetControl());
            // Hooked last, so axis changes can only rebuild a chart that already exists.
            axisSettings.PropertyChanged += OnAxisChanged;
            host.PropertyChanged += OnHostChanged;
        }

        public event EventHandler ImportRequested;
        public event EventHandler ExportRequested;
        public event EventHandler SaveTransferFunctionRequested;

        /// <summary>The whole EQ: chart above, editors below.</summary>
        public object Control => expandable.GetControl();

        public IChartView Chart => chartView;

        public IMasterEditor MasterEditor => masterEditor;

        public AxisSettings AxisSettings => axisSettings;

        internal EqualizerChartController Controller => chart;

        /// <summary>The views of the chart are the ones this GUI shows; all others come from the view factory.</summary>
        object IViewFactory.GetService(Type objectType)
        {
            // Anything that asks this GUI, such as the chart controller it is passed to, gets the
            // graph host and chart view set up here rather than a fresh request to the factory.
            if (objectType == typeof(IGraphHost)) return graphHost;
            if (objectType == typeof(IChartView)) return chartView;
            return views.GetService(objectType);
        }

        private void BuildChart()
        {
            // On the first call chart is null and both calls are skipped; on a rebuild the old
            // controller is updated, then detached before its replacement is made.
            chart?.UpdateChart();
            chart?.Detach();
            var frequencyLines = EqualizerChartBuilder.CreateFrequencyGridLines(scale, palette, 1, AnchorKind.None, Arrangement.None);
            var gainLines = EqualizerChartBuilder.CreateGainGridLines(scale, palette, 1, AnchorKind.None, Arrangement.None,
                axisSettings.SelectedLimit, axisSettings.SelectedSpace);
            var borderLines = EqualizerChartBuilder.CreateBorderLines(scale, palette, 1, AnchorKind.None, Arrangement.None);
            chart = new EqualizerChartController(host, scale, palette, frequencyLines, gainLines, borderLines, this, true);
            object cursor = graphHost.GetCursor("SizeAll");
            foreach (BandSettings band in host.Bands)
            {
                // Bell bands get a circle overlay, high-pass and low-pass bands a shaded overlay,
                // and every other kind a square overlay, all sharing the SizeAll cursor.
                switch (band.Type)
                {
                    case FilterKind.Bell:
                        chart.AddBandGroup(SeriesBuilder.CreateCircleOverlay(band, scale, palette, cursor));
                        break;
                    case FilterKind.HighPass:
                    case FilterKind.LowPass:
                        chart.AddBandGroup(SeriesBuilder.CreateShadedOverlay(band, scale, palette, cursor));
                        break;
                    default:
                        chart.AddBandGroup(SeriesBuilder.CreateSquareOverlay(band, scale, palette, cursor));
                        break;
                }
            }
            chart.RefreshChart();
        }

        private void OnAxisChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs on any property change, whatever its name; the band editors were given this
            // same scale instance, so they also hold the new range.
            scale.SetRange(axisSettings.SelectedLimit);
            BuildChart();
        }

        /// <summary>
        /// Any host change only redraws the chart view, and only if it is a Windows Forms control;
        /// otherwise nothing happens.
        /// </summary>
        private void OnHostChanged(object sender, PropertyChangedEventArgs e)
        {
            (chartView as System.Windows.Forms.Control)?.Invalidate();
        }

        private void OnExpandedChanged(object sender, PropertyChangedEventArgs e)
        {
            if (expandable.IsExpanded)
            {
                container.ShowExpandedLayout(masterEditor.GetControl(), editors.Select(item => ((IFilterEditor)item.GetSource()).GetContent()).ToList());
            }
            else
            {
                container.ShowCompactLayout(masterViewer.GetControl(), viewers.Select(item => ((IFilterViewer)item.GetBandSelector()).GetContent()).ToList());
            }
        }

        /// <summary>
        /// The three steps map to import, export and saving the transfer function; with no
        /// subscriber each step does nothing.
        /// </summary>
        void IProcessingStep.Prepare() => ImportRequested?.Invoke(this, EventArgs.Empty);

        void IProcessingStep.Execute() => ExportRequested?.Invoke(this, EventArgs.Empty);

        void IProcessingStep.Cleanup() => SaveTransferFunctionRequested?.Invoke(this, EventArgs.Empty);

        public void Dispose()
        {
            // Handlers come off in the reverse order of subscription; chart is never null here
            // because the constructor built it.
            host.PropertyChanged -= OnHostChanged;
            axisSettings.PropertyChanged -= OnAxisChanged;
            expandable.PropertyChanged -= OnExpandedChanged;
            binding.Unsubscribe();
            chart.Detach();
            editors.ForEach(item => item.Detach());
            viewers.ForEach(item => item.Detach());
        }
    }
}
