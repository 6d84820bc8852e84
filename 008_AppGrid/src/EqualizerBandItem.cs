/*
 * Wraps one BandSettings with its BandStyle and re-raises two kinds of change as its own events.
 * The constructor binds the style to the band and subscribes to both. A band becoming selected
 * raises SelectedChanged, and the style's SoloActivated is re-raised as Updated with the same
 * arguments. Detach removes both subscriptions and belongs before the item is discarded.
 */
using System;
using System.ComponentModel;

namespace App.Grid
{
    internal class EqualizerBandItem
    {
        private BandSettings band;
        private readonly BandStyle style;
        private readonly LogAxisScale scale;

        public EqualizerBandItem(BandSettings band, BandStyle style,
            LogAxisScale scale)
        {
            this.scale = scale;
            this.band = band;
            this.band.PropertyChanged += OnBandPropertyChanged;
            this.style = style;
            this.style.BindModel(this.band);
            this.style.SoloActivated += OnStyleChanged;
        }

        public BandSettings Band
        {
            get { return band; }
        }

        public CurveShape BandId
        {
            get { return band.Id; }
        }

        public event EventHandler SelectedChanged;

        public event EventHandler Updated;

        /// <summary>
        /// Returns the bound style rather than the band.
        /// </summary>
        public object GetSource()
        {
            return style;
        }

        public void Detach()
        {
            band.PropertyChanged -= OnBandPropertyChanged;
            style.SoloActivated -= OnStyleChanged;
        }

        private void OnBandPropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
            BandSettings changedBand = sender as BandSettings;

            // Only a switch to Selected true is reported; deselection returns early, so listeners
            // learn of selection but never of deselection.
            if ("Selected" == e.PropertyName)
            {
                if (!changedBand.Selected)
                {
                    return;
                }

                EventHandler handler = SelectedChanged;
                if (handler != null)
                {
                    handler(this, new EventArgs());
                }
            }
        }

        private void OnStyleChanged(object sender,
            EventArgs e)
        {
            EventHandler handler = Updated;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
