using System;
using System.Collections.Generic;

namespace BRASATRA.Focus.GUI.Interfaces
{
    /// <summary>Where an array's position refers to: its centre (symmetric setup) or its first box.</summary>
    public enum hxwb
    {
        Full,
        FirstBox
    }

    /// <summary>The properties panel of a loudspeaker array (sidc); oywc names the property the user changed.</summary>
    public interface hxwo
    {
        void kqqr(double value);
        void kqqs(IEnumerable<BoxMeasurement> boxes);
        void kqqq(string modelName);
        void kqqu(bool showBasicProperties);
        string nkpm { get; set; }
        int nkpn { get; set; }
        int nkpr { get; set; }
        double nkpt { get; set; }
        Core.Vector3 nkpo { get; set; }
        double nkpu { get; set; }
        double nkpp { get; set; }
        double nkps { get; set; }
        hxwb nkpq { get; set; }
        event Action<string> oywc;
        void kqqt();
        void kqqv(object control);
    }
}

namespace BRASATRA.Focus.GUI.Interfaces
{
    /// <summary>The gain / delay / polarity editor of an item (sidt): one event per value the user changes.</summary>
    public interface hxxd
    {
        event Action xhxx;
        event Action xhxy;
        event Action xhxz;
        /// <summary>Shows the warning icon and text.</summary>
        void qbei();
        /// <summary>Hides them.</summary>
        void qbej();
        /// <summary>Gain in dB.</summary>
        double gchd { get; set; }
        /// <summary>Delay in ms.</summary>
        double gche { get; set; }
        /// <summary>Polarity inverted.</summary>
        bool gchf { get; set; }
    }

    /// <summary>Makes gain / delay / polarity editors.</summary>
    public interface hxxe
    {
        hxxd txez();
    }
}
