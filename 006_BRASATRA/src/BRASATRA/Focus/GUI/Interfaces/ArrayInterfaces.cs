using System;
using System.Collections.Generic;

namespace BRASATRA.Focus.GUI.Interfaces
{
    /// <summary>Where an array's position refers to: its centre (symmetric setup) or its first box.</summary>
    public enum ArraySetupType
    {
        Full,
        FirstBox
    }

    /// <summary>The properties panel of a loudspeaker array (sidc); ValueChanged names the property the user changed.</summary>
    public interface IArrayPropertiesView
    {
        void SetDelay(double value);
        void SetBoxes(IEnumerable<BoxMeasurement> boxes);
        void SetModelName(string modelName);
        void SetShowBasicProperties(bool showBasicProperties);
        string Label { get; set; }
        int Stack { get; set; }
        int BoxCount { get; set; }
        double Spacing { get; set; }
        Core.Vector3 Position { get; set; }
        double TotalWidth { get; set; }
        double HorAngle { get; set; }
        double CoverageAngle { get; set; }
        ArraySetupType SetupType { get; set; }
        event Action<string> ValueChanged;
        void UpdateUnitLabels();
        void AddInputConfigControl(object control);
    }
}

namespace BRASATRA.Focus.GUI.Interfaces
{
    /// <summary>The gain / delay / polarity editor of an item (sidt): one event per value the user changes.</summary>
    public interface IGainDelayPolarityEditor
    {
        event Action GainValueChanged;
        event Action DelayValueChanged;
        event Action InvertPolarityChanged;
        /// <summary>Shows the warning icon and text.</summary>
        void ShowWarning();
        /// <summary>Hides them.</summary>
        void HideWarning();
        /// <summary>Gain in dB.</summary>
        double GainValue { get; set; }
        /// <summary>Delay in ms.</summary>
        double DelayValue { get; set; }
        /// <summary>Polarity inverted.</summary>
        bool InvertPolarity { get; set; }
    }

    /// <summary>Makes gain / delay / polarity editors.</summary>
    public interface IGainDelayPolarityEditorFactory
    {
        IGainDelayPolarityEditor CreateGainDelayPolarityEditor();
    }
}
