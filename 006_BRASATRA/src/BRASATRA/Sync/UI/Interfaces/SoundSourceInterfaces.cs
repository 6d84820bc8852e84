/*
 * Declares the tile of a sound-source library, the UI that uses it and the tool entries it lists.
 * A caller fills a tile through the Set methods with text, a tool list, an image and its selection
 * state. The tile reports selection, deselection and double clicks back through its three events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BRASATRA.Sync.UI.Interfaces
{
    /// <summary>An audio software tool that comes with a sound source.</summary>
    public class AudioSoftwareToolInfo
    {
        public string Name { get; set; }
        public string Version { get; set; }
    }

    /// <summary>One tile of the sound-source library.</summary>
    public interface ISoundSourceItemView
    {
        void SetManufacturer(string manufacturer);
        void SetSystemName(string systemName);
        void SetVersion(string version);
        void SetDeviceState(string state);
        void SetSpatializerInformation(string spatializerInformation);
        void SetAudioSoftwareToolInformation(IEnumerable<AudioSoftwareToolInfo> audioSoftwareToolInfos);
        void SetImage(Image image);
        void SetIsSelected(bool isSelected);
        object NativeControl { get; }
        event Action ItemSelected;
        event Action ItemDeselected;
        event Action ItemDoubleClicked;
    }
}
