/*
 * Keeps a draggable circle handle on one side of a filter band in step with that band's settings.
 * The constructor checks the side, subscribes to the settings' PropertyChanged event and registers
 * a single CircleDragHandler that shares this band's context. When Frequency or QFactor changes,
 * the anchor's X moves to the frequency position offset by a Q-derived amount, to the right or the
 * left. When Gain changes, the anchor's Y moves to the gain position. Each move raises Updated,
 * and DetachSettings ends the subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace App.Grid
{
    internal class CircleBand : s4dtd.IFilterBand
    {
        readonly IList<s4dtd.IFilterBand> children;
        readonly s4ge.BandContext context;
        readonly ICollection<s4dtd.IBandProcessor> processors;
        readonly s4gvg.BandSettings settings;
        readonly LogAxisScale scale;
        readonly CurveShape hub;
        /// <summary>
        /// True for a "Right" circle, which adds the Q offset to the frequency position; false for
        /// "Left", which subtracts it.
        /// </summary>
        readonly bool isRight;
        int order;

        public CircleBand(s4ge.Anchor anchor, s4gvg.BandSettings bandSettings, LogAxisScale axisScale, CurvePoints points, s4dtg.Anchor uiAnchor, string circleType, object tag)
        {
            hub = new CurveShape();
            context = new s4ge.BandContext(new s4ge.DefaultHostAdapter(), anchor);
            scale = axisScale;
            IsEnabled = true;

            // The comparison is exact and case-sensitive: any other string, null included, throws
            // before the settings subscription is made.
            switch (circleType)
            {
                case "Right":
                    isRight = true;
                    break;
                case "Left":
                    isRight = false;
                    break;
                default:
                    throw new ArgumentException(string.Format("circleType {0} is not valid", circleType));
            }

            settings = bandSettings;
            // Settings keeps a reference to this band through this handler until DetachSettings
            // removes it.
            settings.PropertyChanged += OnSettingsChanged;

            processors = new List<s4dtd.IBandProcessor>();
            children = new List<s4dtd.IFilterBand>();

            // The handler receives the same context object, so drags and settings changes act on
            // one shared anchor.
            var guiknobpoint = new CircleDragHandler(context, bandSettings, axisScale, points, uiAnchor, circleType, tag);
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


        void OnSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            // The new values come from the sender, cast to BandSettings, rather than from the
            // stored settings field.
            s4gvg.BandSettings bandSettings = sender as s4gvg.BandSettings;

            double gainPos, qOffset, frequencyPos;
            frequencyPos = scale.HzToPosition(bandSettings.Frequency);
            qOffset = LogAxisScale.ToReciprocal(bandSettings.QFactor);
            gainPos = scale.DbToPosition(bandSettings.Gain);
            double x;
            // For example, a frequency position of 0.5 and a Q offset of 0.1 give 0.6 for a right
            // circle and 0.4 for a left one.
            double rightX = frequencyPos + qOffset;
            double leftX = frequencyPos - qOffset;
            double y;

            switch (e.PropertyName)
            {
                // Frequency and QFactor changes both move only X to the side's offset position and
                // keep the current Y.
                case "Frequency":
                    x = isRight ? rightX : leftX;
                    y = Context.Anchor.Position.Y;
                    break;
                // A gain change moves only Y and keeps the current X.
                case "Gain":
                    x = Context.Anchor.Position.X;
                    y = gainPos;
                    break;
                case "QFactor":
                    x = isRight ? rightX : leftX;
                    y = Context.Anchor.Position.Y;
                    break;
                // These properties do not move the anchor, so the method returns without raising
                // Updated.
                case "Selected":
                case "ThemeColor":
                case "ThemeColorDark":
                case "ShortLabel":
                case "Type":
                case "HasSlope":
                case "SlopeList":
                case "HasGain":
                case "Label":
                case "HasQFactor":
                case "SelectedSlopeIndex":
                case "Bypass":
                case "Solo":
                case "Active":
                    return;
                // Any property name not listed throws, so a new property on BandSettings that
                // raises PropertyChanged must be added to one of these cases.
                default:
                    throw new NotImplementedException(string.Format("Property {0} not supported", e.PropertyName));
            }

            // The anchor gets a new point rather than an edited one, and Updated is raised only
            // after it is set.
            Context.Anchor.Position = new CurvePoint(x, y);
            s4co.DelegateExtensions.SafeInvoke(Updated, this);
        }
    }
}
