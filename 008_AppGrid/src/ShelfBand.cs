/*
 * Keeps a rectangle drag handle for a shelf-style band in step with that band's settings. The
 * constructor subscribes to the settings' PropertyChanged event and registers a single
 * RectangleDragHandler that shares this band's context. The lockVertical flag is passed on to that
 * handler. A frequency change sets the anchor's X straight from the frequency position, with no Q
 * offset. A gain change sets its Y from the gain position, and each move raises Updated.
 * DetachSettings ends the subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace App.Grid
{
    internal class ShelfBand : s4dtd.IFilterBand
    {
        readonly IList<s4dtd.IFilterBand> children;
        readonly s4ge.BandContext context;
        readonly ICollection<s4dtd.IBandProcessor> processors;
        readonly s4gvg.BandSettings settings;
        readonly LogAxisScale scale;
        readonly CurveShape hub;
        int order;

        internal ShelfBand(s4ge.Anchor anchor, s4gvg.BandSettings bandSettings, LogAxisScale axisScale, CurvePoints points, s4dtg.Anchor uiAnchor, bool lockVertical, object tag)
        {
            hub = new CurveShape();
            context = new s4ge.BandContext(new s4ge.DefaultHostAdapter(), anchor);
            scale = axisScale;
            IsEnabled = true;
            settings = bandSettings;
            settings.PropertyChanged += OnSettingsChanged;

            processors = new List<s4dtd.IBandProcessor> { };
            children = new List<s4dtd.IFilterBand>();

            // LockVertical is set before the handler is added, so it is already configured when it
            // is registered.
            var guiknobpoint = new RectangleDragHandler(context, bandSettings, axisScale, points, uiAnchor, tag);
            guiknobpoint.LockVertical = lockVertical;
            processors.Add(guiknobpoint);
        }

        public ICollection<s4dtd.IFilterBand> Children
        {
            get
            {
                return children;
            }
        }
        public s4ge.BandContext Context
        {
            get
            {
                return context;
            }
        }
        public ICollection<s4dtd.IBandProcessor> Processors
        {
            get
            {
                return processors;
            }
        }
        public CurveShape Hub
        {
            get
            {
                return hub;
            }
        }
        public int Order
        {
            get
            {
                return order;
            }
            set
            {
                // Assigning the current value is a no-op and raises no OrderChanged.
                if (order == value)
                    return;
                order = value;
                s4co.DelegateExtensions.SafeInvoke(OrderChanged, this);
            }
        }
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Of these events, this class raises only Updated and OrderChanged.
        /// </summary>
        public event Action<s4dtd.IFilterBand, ICollection<s4dtd.IFilterBand>> Reconfigured;
        public event Action<s4dtd.IFilterBand, ICollection<s4dtd.IFilterBand>> ChildrenChanged;
        public event Action<s4dtd.IFilterBand> Attached;
        public event Action<s4dtd.IFilterBand> Updated;
        public event Action<s4dtd.IFilterBand> OrderChanged;
        public event Action<s4dtd.IFilterBand> Detached;
        public event Action<s4dtd.IFilterBand> Refreshed;

        /// <summary>
        /// Call this when the band is discarded; otherwise settings changes keep reaching it.
        /// </summary>
        internal void DetachSettings()
        {
            settings.PropertyChanged -= OnSettingsChanged;
        }

        /// <summary>
        /// Reads the gain from the stored settings field, not from an event sender.
        /// </summary>
        double GainPosition()
        {
            return scale.DbToPosition(settings.Gain);
        }

        void OnSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            double x, y;

            switch (e.PropertyName)
            {
                // The anchor's X is the frequency position itself, and the current Y is kept.
                case "Frequency":
                    x = scale.HzToPosition(settings.Frequency);
                    y = context.Anchor.Position.Y;
                    break;
                // Only Y moves to the gain position; the current X is kept.
                case "Gain":
                    x = context.Anchor.Position.X;
                    y = GainPosition();
                    break;
                case "ThemeColor":
                case "Selected":
                case "ThemeColorDark":
                case "ShortLabel":
                case "Type":
                case "HasSlope":
                case "SlopeList":
                case "HasGain":
                case "Label":
                case "HasQFactor":
                // QFactor is among the ignored properties here, so Q changes never move this
                // anchor.
                case "QFactor":
                case "SelectedSlopeIndex":
                case "Bypass":
                case "Solo":
                case "Active":
                    return;
                // Any property name not listed throws, so new BandSettings properties must be
                // added above.
                default:
                    throw new NotImplementedException(string.Format("Property {0} not supported", e.PropertyName));
            }

            // The anchor gets a new point, then Updated is raised once.
            context.Anchor.Position = new CurvePoint(x, y);
            s4co.DelegateExtensions.SafeInvoke(Updated, this);
        }
    }
}
