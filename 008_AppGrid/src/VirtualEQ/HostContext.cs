// The host side of the virtual EQ (BRASATRA.GUI.VirtualEQ.Model, s4gvm): the bands and the master strip of
// one channel, and the Y axis settings of its chart.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using BRASATRA.GUI.VirtualEQ.GuiInterfaces;

namespace BRASATRA.GUI.VirtualEQ.Model
{
    public class GainValue
    {
        public GainValue(double value)
        {
            Value = value;
        }

        public double Value { get; }
    }

    /// <summary>
    /// The bands and master strip of one channel. A change of any band is raised as "GlobalFilterLine",
    /// so that the summed curve follows.
    /// </summary>
    public partial class HostContext : INotifyPropertyChanged
    {
        private GainValue globalGain = new GainValue(0);
        private double globalDelay;
        private bool globalBypass;
        private bool invertPolarity;

        public HostContext()
        {
            Bands = new ObservableCollection<BandSettings>();
            ((ObservableCollection<BandSettings>)Bands).CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null)
                    foreach (BandSettings band in e.OldItems) band.PropertyChanged -= OnBandPropertyChanged;
                if (e.NewItems != null)
                    foreach (BandSettings band in e.NewItems) band.PropertyChanged += OnBandPropertyChanged;
                Raise("GlobalFilterLine");
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IList<BandSettings> Bands { get; }

        public GainValue GlobalGain
        {
            get => globalGain;
            set { if (globalGain.Value == value.Value) return; globalGain = value; Raise("GlobalGain"); }
        }

        public double GlobalDelay
        {
            get => globalDelay;
            set { if (globalDelay == value) return; globalDelay = value; Raise("GlobalDelay"); }
        }

        public bool GlobalBypass
        {
            get => globalBypass;
            set { if (globalBypass == value) return; globalBypass = value; Raise("GlobalBypass"); }
        }

        public bool InvertPolarity
        {
            get => invertPolarity;
            set { if (invertPolarity == value) return; invertPolarity = value; Raise("InvertPolarity"); }
        }

        private void OnBandPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Raise("GlobalFilterLine");
        }

        protected void Raise(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>A host context shown as one chart profile.</summary>
    public class Canvas : HostContext
    {
    }

    /// <summary>The Y axis of the chart: the gain limits and the grid spacing, and which is chosen.</summary>
    public class AxisSettings : INotifyPropertyChanged
    {
        private int selectedAxisLimitIndex;
        private int selectedAxisSpaceIndex;

        public AxisSettings(IList<DualGainBase> limits, IList<GainBase> spaces)
        {
            AxisLimitList = limits;
            AxisSpaceList = spaces;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IList<DualGainBase> AxisLimitList { get; }
        public IList<GainBase> AxisSpaceList { get; }

        public int SelectedAxisLimitIndex
        {
            get => selectedAxisLimitIndex;
            set { if (selectedAxisLimitIndex == value) return; selectedAxisLimitIndex = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedAxisLimitIndex")); }
        }

        public int SelectedAxisSpaceIndex
        {
            get => selectedAxisSpaceIndex;
            set { if (selectedAxisSpaceIndex == value) return; selectedAxisSpaceIndex = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedAxisSpaceIndex")); }
        }

        public DualGainBase SelectedLimit => AxisLimitList[selectedAxisLimitIndex];
        public GainBase SelectedSpace => AxisSpaceList[selectedAxisSpaceIndex];
    }
}
