/*
 * Assembles and drives the equalizer chart for one Canvas. The constructor builds a root grid that
 * holds a border grid, an active grid, a background square, filler stripes outside the plot and
 * the dB and Hz captions. Beside it sits a BandEqualizer with one CurveNode per band. RefreshChart
 * hands these nodes and any added band groups to the chart view, recording their ids so the next
 * refresh or UpdateChart can remove them; Render draws the same set straight onto a Graphics. Solo
 * and global-bypass events switch band curves on or off.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace App.Grid
{
    internal class EqualizerChartController
    {
        private readonly CanvasController canvasController;
        private readonly GridModel activeGrid;
        private readonly GridModel rootGrid;
        private readonly List<CurveShape> interactionIds;
        private readonly InteractionLayer interactionLayer;
        private readonly Canvas canvas;
        private readonly DisplayService displayService;
        private readonly BandEqualizer bandEqualizer;
        private readonly LogAxisScale scale;
        private readonly ServiceResolver serviceResolver;
        private readonly Margins margins;
        private readonly ColorPalette palette;
        private readonly IChartView chartView;
        /// <summary>
        /// Ids of chart nodes added by the last RefreshChart; interactionIds plays the same role
        /// for the interaction layer, and both are used only to remove exactly those items later.
        /// </summary>
        private readonly List<CurveShape> nodeIds;
        /// <summary>
        /// Not readonly because SwitchSettings replaces it with an empty list; AddBandGroup fills
        /// it.
        /// </summary>
        private IList<IChannelGroup> bandGroups;

        internal EqualizerChartController(Canvas canvas, LogAxisScale scale, ColorPalette palette,
            IList<FilterSlot> primarySlots, IList<FilterSlot> secondarySlots,
            IList<Guide> borderLines,
            ServiceResolver serviceResolver, bool useChartBackground)
        {
            margins = new Margins(30, 30, 20, 25);

            this.canvas = canvas;
            this.serviceResolver = serviceResolver;
            canvas.PropertyChanged += OnCanvasPropertyChanged;
            // The resolver must supply both DisplayService and IChartView, because the as casts
            // give null otherwise and the next member access throws.
            displayService = this.serviceResolver.GetService(typeof(DisplayService))
                as DisplayService;
            object cursor = displayService.GetCursor("SizeAll");

            this.scale = scale;
            this.palette = palette;

            // Level values for the layers below: root grid 1, active grid and axis captions 12,
            // band equalizer 4 with its curves at 3, stripes 5, border grid 15 and background 0.
            int rootDepth = 1;
            int activeDepth = 12;
            int bandDepth = 4;
            int stripeDepth = 5;
            int borderDepth = 15;

            Rect2 viewport = CreateViewport(displayService.GetWidth(), displayService.GetHeight());
            rootGrid = new GridModel(
                primarySlots, secondarySlots,
                scale, palette,
                ProcessingMode.Idle);
            rootGrid.Level = rootDepth;
            canvasController = new CanvasController(canvas,
                viewport, s4dtg.Anchor.None,
                cursor);
            canvasController.Order = rootDepth;

            GridModel borderGrid = new GridModel(borderLines);
            borderGrid.Level = borderDepth;
            rootGrid.Children.Add(borderGrid);

            // Built from the same slots as the root grid, but with Active mode instead of Idle and
            // with level 12.
            activeGrid = new GridModel(primarySlots, secondarySlots,
                scale, palette,
                ProcessingMode.Active);
            activeGrid.Level = activeDepth;
            rootGrid.Children.Add(activeGrid);

            Element background = new Element();
            // With left -1 and right 0, CreateBackground yields the unit square from (0,0) to
            // (1,1).
            AxisMarker backgroundShape = CreateBackground(-1, palette, 0);
            background.Shapes.Add(backgroundShape);
            background.Level = 0;
            double offset =
                this.scale.HzToPosition(LogAxisScale.FrequencyBandCount);
            background.Placement = new BandContext(background.Placement.HostAdapter,
                new s4ge.Anchor(new CurvePoint(offset, 0)));
            rootGrid.Children.Add(background);

            Element stripes = new Element();
            // The lower stripe spans y -0.5 to 0 and the upper one y 1 to 1.5, each slightly wider
            // than the plot. Both go into the single stripes element already added to the root.
            Connector lowerStripe = CreateStripe(-0.5, 0.5, palette, useChartBackground);
            stripes.Connectors.Add(lowerStripe);
            stripes.Level = stripeDepth;
            stripes.Placement = new BandContext(background.Placement.HostAdapter,
                new s4ge.Anchor(new CurvePoint(offset, 0)));
            rootGrid.Children.Add(stripes);

            Connector upperStripe = CreateStripe(1, 0.5, palette, useChartBackground);
            stripes.Connectors.Add(upperStripe);
            stripes.Level = stripeDepth;
            stripes.Placement = new BandContext(background.Placement.HostAdapter,
                new s4ge.Anchor(new CurvePoint(offset, 0)));

            ChannelType gainAxisLabel = EqualizerChartBuilder.CreateGainAxis(palette);
            ChannelType frequencyAxisLabel = EqualizerChartBuilder.CreateFrequencyAxis(palette);
            BandContext gainAxisContext = new BandContext(
                new DefaultHostAdapter(),
                new s4ge.Anchor(new CurvePoint(0, 1)));
            BandContext frequencyAxisContext = new BandContext(
                new DefaultHostAdapter(),
                new s4ge.Anchor(new CurvePoint(1, 0)));
            WireNode gainAxisNode = new WireNode(
                gainAxisLabel, gainAxisContext);
            gainAxisNode.Level = activeDepth;
            WireNode frequencyAxisNode = new WireNode(
                frequencyAxisLabel, frequencyAxisContext);
            frequencyAxisNode.Level = activeDepth;
            rootGrid.Children.Add(gainAxisNode);
            rootGrid.Children.Add(frequencyAxisNode);

            bandEqualizer = new BandEqualizer(canvas, scale, palette);
            bandEqualizer.Level = bandDepth;

            // Band nodes are built before the id lists and bandGroups exist; BuildBandNodes uses
            // only bandEqualizer, scale and palette.
            this.BuildBandNodes(canvas);
            nodeIds = new List<CurveShape>();
            interactionIds = new List<CurveShape>();
            bandGroups = new List<IChannelGroup>();

            // The chart view's viewport gets the same aspect-based rectangle as the canvas
            // controller.
            chartView = serviceResolver.GetService(typeof(IChartView))
                as IChartView;
            chartView.BackgroundColor = new DrawingColor(
                SystemColors.Control);
            chartView.Margins = margins;
            Rect2 bounds = CreateViewport(
                displayService.GetWidth(), displayService.GetHeight());
            chartView.Viewport.SetBounds(bounds.LowerLeft,
                bounds.UpperRight);
            interactionLayer = new InteractionLayer();
        }

        /// <summary>
        /// Scales the viewport by the height-to-width ratio on one axis. Example: width 800 and
        /// height 600 give an extent of (1, 0.75); width 400 and height 600 give (1.5, 1).
        /// </summary>
        private static Rect2 CreateViewport(double width,
            double height)
        {
            CurvePoint origin = new CurvePoint(0, 0);
            CurvePoint extent = new CurvePoint(
                height >= width ? height / width : 1,
                height >= width ? 1 : height / width);
            return new Rect2(origin, extent);
        }

        /// <summary>
        /// Builds a render context from the chart view's current scales, viewport, margins and
        /// colors. It then draws the root grid, the band equalizer and each band group's primary
        /// items, in that order, with a renderer made for this call. It neither reads nor changes
        /// the ids that RefreshChart records.
        /// </summary>
        internal void Render(Graphics graphics,
            int width, int height)
        {
            RenderContext context = new RenderContext(width, height,
                chartView.HorizontalScale, chartView.VerticalScale,
                new Rect2(
                    chartView.Viewport.Min,
                    chartView.Viewport.Max),
                chartView.ViewScale, chartView.EffectiveMargins,
                chartView.FontScale, chartView.LineScale,
                chartView.Antialiasing,
                chartView.BackgroundColor, TextAlignment.BottomLeft);
            List<CanvasNode> nodes = new List<CanvasNode>();
            nodes.Add(rootGrid);
            nodes.Add(bandEqualizer);

            foreach (IChannelGroup group in bandGroups)
            {
                nodes.AddRange(group.GetPrimaryItems());
            }
            new RendererFactory().CreateRenderer()
                    .Render(nodes, graphics, context);
        }

        /// <summary>
        /// Rebuilds the band curves from scratch and subscribes to each band's PropertyChanged.
        /// Every band must be a BandSettings, or the cast throws. Calling this again for the same
        /// bands adds a second subscription unless one is removed first, as SwitchSettings does.
        /// </summary>
        private void BuildBandNodes(Canvas canvas)
        {
            bandEqualizer.Children.Clear();
            foreach (IHostBand band in canvas.Bands)
            {
                CurveNode node = new CurveNode(band,
                    scale, palette);
                node.Level = bandEqualizer.Level - 1;
                bandEqualizer.Children.Add(node);
                ((BandSettings)band).PropertyChanged += this.OnBandPropertyChanged;
            }
        }

        //  Creating the chart background
        private static AxisMarker CreateBackground(double left,
            ColorPalette palette, double right)
        {
            // The outline corners run from (-left, 1) to (-right, 1) and down to y 0, so a call
            // with -1 and 0 spans x 1 to x 0.
            double top = 1;
            List<CurvePoint> points = new List<CurvePoint> {
                new CurvePoint(-left, top),
                new CurvePoint(0 - right, top),
                new CurvePoint(0 - right, 0),
                new CurvePoint(-left, 0)
            };
            CurvePoints outline = new CurvePoints(points);

            s4dti.Color color = palette.GetColor(
                "VirtualEQ_ChartBackroundColor");

            double borderWidth = 0;
            return new StyledCurve(outline,
                color,
                color,
                borderWidth,
                AnchorKind.None, Arrangement.None);
        }

        private static Connector CreateStripe(
            double bottom, double height,
            ColorPalette palette,
            bool useChartBackground)
        {
            // Extends 0.002 past each side, so the fill overlaps the plot's left and right edges.
            List<CurvePoint> points = new List<CurvePoint> {
                new CurvePoint(-0.002, bottom),
                new CurvePoint( 1.002, bottom),
                new CurvePoint( 1.002, bottom + height),
                new CurvePoint(-0.002, bottom + height)
            };

            CurvePoints outline = new CurvePoints(
                points);
            s4dti.Color color = null;

            // Either the palette's chart background color or the system control color, which is
            // the same color the constructor gives the chart view background.
            if (useChartBackground)
            {
                color = palette.GetColor(
                    "VirtualEQ_ChartBackroundColor");
            }
            else
            {
                color = new DrawingColor(SystemColors.Control);
            }
            return new FilledPolygon(color, outline);
        }

        /// <summary>
        /// Both grids receive the same list instance as their secondary items.
        /// </summary>
        internal void SetItems(IList<FilterSlot> slots)
        {
            rootGrid.SecondaryItems = slots;
            activeGrid.SecondaryItems = slots;
        }

        internal void AddBandGroup(IChannelGroup group)
        {
            bandGroups.Add(group);
        }

        /// <summary>
        /// Removes the nodes and interaction items recorded by the last RefreshChart and
        /// republishes the remaining interactions without adding new ones. This controller's
        /// content stays off the chart until the next refresh.
        /// </summary>
        internal void UpdateChart()
        {
            chartView.RemoveNodes(nodeIds);
            interactionLayer.RemoveItems(interactionIds);
            chartView.UpdateInteractions(interactionLayer.Items);
            nodeIds.Clear();
            interactionIds.Clear();
        }

        /// <summary>
        /// Removes what the previous refresh added, then re-adds the root grid, band equalizer,
        /// canvas controller and every band group's items, recording their ids for the next
        /// removal. The old ids must be used for removal before they are cleared, and
        /// bandEqualizer.Refresh runs before its node is handed over.
        /// </summary>
        internal void RefreshChart()
        {
            chartView.RemoveNodes(nodeIds);
            interactionLayer.RemoveItems(interactionIds);
            nodeIds.Clear();
            interactionIds.Clear();
            List<CanvasNode> nodes = new List<CanvasNode>();

            List<IFilterBand> interactions = new List<IFilterBand>();

            bandEqualizer.Refresh();

            nodes.Add(rootGrid);
            nodes.Add(bandEqualizer);
            interactions.Add(canvasController);

            nodeIds.Add(rootGrid.PlotArea);
            nodeIds.Add(bandEqualizer.PlotArea);
            interactionIds.Add(canvasController.Hub);

            foreach (IChannelGroup group in bandGroups)
            {
                nodes.AddRange(group.GetPrimaryItems());
                interactions.AddRange(group.GetSecondaryItems());
                nodeIds.AddRange(group.GetPrimaryIds());
                interactionIds.AddRange(group.GetSecondaryIds());
            }

            chartView.AddNodes(nodes);
            interactionLayer.AddItems(interactions);
            chartView.SetInteractionLayer(interactionLayer);
        }

        internal object GetChartImage()
        {
            return chartView.GetImage();
        }

        /// <summary>
        /// Undoes the canvas and band subscriptions on the current canvas, applies pending changes
        /// in each band group and detaches the band equalizer.
        /// </summary>
        internal void Detach()
        {
            canvas.PropertyChanged -= OnCanvasPropertyChanged;

            foreach (IHostBand band in canvas.Bands)
            {
                ((BandSettings)band).PropertyChanged -= this.OnBandPropertyChanged;
            }

            foreach (IChannelGroup group in bandGroups)
            {
                group.ApplyChanges();
            }

            bandEqualizer.Detach();
        }

        /// <summary>
        /// Moves the canvas subscription to newCanvas and rebinds the controller and equalizer
        /// before rebuilding the band curves, which subscribes the new bands. Each old band is
        /// unsubscribed, and the band group at the same index applies its changes, so bandGroups
        /// needs at least as many entries as the old canvas has bands. The group list then starts
        /// empty for new AddBandGroup calls.
        /// </summary>
        internal void SwitchSettings(Canvas oldCanvas, Canvas newCanvas)
        {
            oldCanvas.PropertyChanged -= OnCanvasPropertyChanged;
            newCanvas.PropertyChanged += OnCanvasPropertyChanged;

            canvasController.RebindCanvas(newCanvas);
            bandEqualizer.SwitchProfile(newCanvas);
            this.BuildBandNodes(newCanvas);
            for (int index = 0;
                index < oldCanvas.Bands.Count; index++)
            {
                ((BandSettings)oldCanvas.Bands[index]).PropertyChanged -=
                    this.OnBandPropertyChanged;
                bandGroups[index].ApplyChanges();
            }

            bandGroups = new List<IChannelGroup>();
            // BuildBandNodes already subscribed these bands; removing before adding leaves exactly
            // one handler per band.
            foreach (BandSettings band in newCanvas.Bands)
            {
                band.PropertyChanged -= this.OnBandPropertyChanged;
                band.PropertyChanged += this.OnBandPropertyChanged;
            }
        }

        /// <summary>
        /// Reacts only to Solo. Example: with bands A, B and C, A turning solo disables B and C and
        /// keeps A enabled; when A's solo turns off, all three are enabled again.
        /// </summary>
        private void OnBandPropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
            BandSettings band = sender as BandSettings;
            if (e.PropertyName != "Solo")
            {
                return;
            }

            foreach (CurveNode node in bandEqualizer.Children)
            {
                if (band.Solo &&
                    node.Band.Id != band.Id)
                {
                    node.IsEnabled = false;
                }
                else
                {
                    node.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// On a GlobalBypass change, enables every band curve when bypass is off and disables them
        /// all when it is on; other canvas properties are ignored.
        /// </summary>
        private void OnCanvasPropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
            Canvas source = sender as Canvas;
            if (e.PropertyName !=
                "GlobalBypass")
            {
                return;
            }

            foreach (CurveNode node in bandEqualizer.Children)
            {
                node.IsEnabled = !source.GlobalBypass;
            }
        }
    }
}
