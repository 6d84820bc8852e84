/*
 * Keeps an optimization settings editor and an objective-settings object in step in both
 * directions. It also tracks a group of reference receivers so the editor shows their titles, the
 * selected index and whether any receivers exist. The constructor first pushes the settings into
 * the editor. It then copies and hooks the current channels, selects the channel at the group's
 * index, and only after that subscribes to group, settings and editor events; Return removes every
 * one of those subscriptions. The selected receiver's target becomes the listening location's
 * model whenever the selection or that receiver's location changes. Each handler throws on a
 * property name it does not recognise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BRASATRA.Simulation.SoundSystemOptimization;

namespace jalverix
{
    internal class OptimizationSettingsController : IPoolable
    {
        private readonly s4sisigui.IOptimizationSettingsEditor settingsEditor;   // Settings
        private readonly ISpeakerGroupModel referenceReceivers;   // Receivers
        private readonly ModelDataObject listeningLocation;   // Listening location
        private readonly IObjectiveSettings objectiveSettings;   // General
        /// <summary>
        /// Channel whose Changed event carries OnSelectedReceiverChanged; it is null when the group
        /// has no channels. It is also in observedReceivers, so it carries OnReceiverChanged as
        /// well.
        /// </summary>
        private ISpeakerChannel selectedReceiver;
        /// <summary>
        /// Snapshot of the channels last hooked to OnReceiverChanged, kept so exactly those objects
        /// can be unhooked after the group's list changes or is replaced.
        /// </summary>
        private List<ISpeakerChannel> observedReceivers;
        /// <summary>
        /// Last availability value sent to the editor; ObserveReceivers only calls
        /// SetReferenceReceiversAvailable when this flips.
        /// </summary>
        private bool hasReceivers;

        public OptimizationSettingsController(s4sisigui.IOptimizationSettingsEditor editor
          , ISpeakerGroupModel receivers
          , IObjectiveSettings settings
          , ModelDataObject location)
        {
            settingsEditor = editor;
            settingsEditor.PropertyChanged += this.OnEditorPropertyChanged;
            referenceReceivers = receivers;
            objectiveSettings = settings;
            listeningLocation = location;
            // The editor is filled before any receiver is observed. UpdateReceiverNames and
            // UpdateSelectedIndex tolerate a null or empty channel list. ObserveReceivers copies
            // the list and needs it non-null, because the List copy constructor throws on null.
            this.UpdateEditor();
            this.ObserveReceivers();
            this.SelectReceiver();
            // ObserveReceivers only reports availability when it differs from the field's default
            // of false. The value is therefore set and sent here unconditionally, so the editor
            // gets an initial value even when there are no receivers.
            hasReceivers = observedReceivers.Count > 0;
            settingsEditor.SetReferenceReceiversAvailable(hasReceivers);
            // Group and settings events are hooked only after the initial state is built, so every
            // handler sees fields that are already assigned.
            referenceReceivers.ChannelsChanged += this.OnReceiversChanged;
            referenceReceivers.ChannelsReplaced += this.OnReceiversReplaced;
            referenceReceivers.Started += this.RefreshReceivers;
            referenceReceivers.Finished += this.RefreshSelection;
            objectiveSettings.PropertyChanged += this.OnSettingsPropertyChanged;
        }

        /// <summary>
        /// Pool return: removes each subscription made by the constructor, by ObserveReceivers and
        /// by SelectReceiver.
        /// </summary>
        public void Return()
        {
            referenceReceivers.ChannelsChanged -= this.OnReceiversChanged;
            referenceReceivers.ChannelsReplaced -= this.OnReceiversReplaced;
            referenceReceivers.Started -= this.RefreshReceivers;
            referenceReceivers.Finished -= this.RefreshSelection;
            objectiveSettings.PropertyChanged -= this.OnSettingsPropertyChanged;
            settingsEditor.PropertyChanged -= this.OnEditorPropertyChanged;
            this.DetachReceivers();
            if (selectedReceiver != null)
            {
                selectedReceiver.Changed -= this.OnSelectedReceiverChanged;
            }
        }

        public object Get()
        {
            return settingsEditor.GetView();
        }

        private void UpdateEditor()
        {
            // The editor's ReceiverLineDensity is mirrored from the settings' LowFrequency, not
            // from a settings property of the same name.
            settingsEditor.ReceiverLineDensity = objectiveSettings.LowFrequency;
            this.UpdateNormalizationMode();
            this.UpdateReceiverNames();
            this.UpdateSelectedIndex();
            // A new tuple is built from the two range items here, whereas
            // OnSettingsPropertyChanged passes objectiveSettings.Range itself.
            settingsEditor.OptimizationFrequencyRange = Tuple.Create(objectiveSettings.Range.Item1, objectiveSettings.Range.Item2);
        }

        private void OnEditorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            // Each editor property is written back into the settings; a new editor property needs
            // a branch here, or its change throws.
            if (propertyName == "ReceiverLineDensity")
            {
                objectiveSettings.LowFrequency = settingsEditor.ReceiverLineDensity;
                // One density value sets both ends of the band: LowFrequency = d and HighFrequency
                // = HighToLowFrequencyRatio × d. For example, d = 100 with ratio r gives
                // HighFrequency = 100r.
                objectiveSettings.HighFrequency = ServiceRegistry.HighToLowFrequencyRatio * settingsEditor.ReceiverLineDensity;
            }
            else if (propertyName == "FilterNormalizationMode")
            {
                this.SetNormalizationMode(settingsEditor.FilterNormalizationMode);
            }
            else if (propertyName == "OptimizationFrequencyRange")
            {
                this.SetFrequencyRange(settingsEditor.OptimizationFrequencyRange);
            }
            else if (propertyName == "SelectedReferenceReceiverIndex")
            {
                // The group's index is set first because SelectReceiver reads
                // referenceReceivers.Index to pick the channel whose target becomes the listening
                // location.
                referenceReceivers.Index = settingsEditor.SelectedReferenceReceiverIndex;
                this.SelectReceiver();
            }
            else
            {
                throw new Exception("Unknown property changed (asc): "
                  + e.PropertyName);
            }
        }

        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            // These settings properties have no counterpart in this editor and are accepted
            // without action; any name not listed in this method throws.
            if (propertyName == "ReceiverSurfaceDensity"
              || propertyName == "ReceiverDistributionMode"
              || propertyName == "ObjectiveFunctionWeightPreset"
              || propertyName == "UnspecifiedRegionsHandlingMode"
              || propertyName == "OptimizationAccuracy")
            {
            }
            else if (propertyName == "ReceiverLineDensity")
            {
                // A settings change named ReceiverLineDensity is answered with LowFrequency, the
                // same value the editor handler writes.
                settingsEditor.ReceiverLineDensity = objectiveSettings.LowFrequency;
            }
            else if (propertyName == "FilterNormalizationMode")
            {
                this.UpdateNormalizationMode();
            }
            else if (propertyName == "OptimizationFrequencyRange")
            {
                settingsEditor.OptimizationFrequencyRange = objectiveSettings.Range;
            }
            else
            {
                throw new Exception("Unknown property changed (asc): "
                  + e.PropertyName);
            }
        }

        private void OnReceiversChanged(IList<ISpeakerChannel> receivers)
        {
            // Both channel-list events pass a list, but it is not used; the group's Channels
            // property is read again instead.
            this.RefreshReceivers();
        }

        private void OnReceiversReplaced(IList<ISpeakerChannel> receivers)
        {
            this.RefreshReceivers();
        }

        /// <summary>
        /// Full refresh, run for changed, replaced and started notifications. Names are sent first,
        /// then the hooked channel set is rebuilt, then the selection is resolved again against the
        /// group's current index.
        /// </summary>
        private void RefreshReceivers()
        {
            this.UpdateReceiverNames();
            this.ObserveReceivers();
            this.SelectReceiver();
        }

        /// <summary>
        /// Run on Finished: only the index and the selection are synced again; the names and the
        /// hooked channel set stay as they are.
        /// </summary>
        private void RefreshSelection()
        {
            this.UpdateSelectedIndex();
            this.SelectReceiver();
        }

        private void UpdateSelectedIndex()
        {
            // With no channels the editor keeps whatever index it had, since no valid index exists
            // to send.
            if (referenceReceivers.Channels != null && referenceReceivers.Channels.Count > 0)
            {
                settingsEditor.SelectedReferenceReceiverIndex = referenceReceivers.Index;
            }
        }

        private void UpdateNormalizationMode()
        {
            // Settings-to-editor mapping; it must stay the inverse of SetNormalizationMode. A mode
            // added to either enum without a case here throws.
            FilterNormalizationModes mode = objectiveSettings.Normalization;
            switch (mode)
            {
                case FilterNormalizationModes.UnityMaxGain:
                    settingsEditor.FilterNormalizationMode = s4sisigui.NormalizationModeOption.UnityMaxGain; break;
                case FilterNormalizationModes.GlobalEqualization:
                    settingsEditor.FilterNormalizationMode = s4sisigui.NormalizationModeOption.GlobalEqualization; break;
                case FilterNormalizationModes.GlobalEqualizationWithRolloff:
                    settingsEditor.FilterNormalizationMode = s4sisigui.NormalizationModeOption.GlobalEqualizationWithRolloff; break;
                case FilterNormalizationModes.RetainReferenceReceiverResponse:
                    settingsEditor.FilterNormalizationMode = s4sisigui.NormalizationModeOption.RetainReferenceReceiverResponse; break;
                default:
                    throw new Exception("Unknown filter norm. mode (asc): "
                      + objectiveSettings.Normalization.ToString());
            }
        }

        private void UpdateReceiverNames()
        {
            // A null channel list leaves the editor's names untouched; an empty list sends an
            // empty names list.
            if (referenceReceivers.Channels != null)
            {
                List<string> names = referenceReceivers.Channels.Select(receiver => receiver.Title).ToList();
                settingsEditor.ReferenceReceiverNames = names;
            }
        }

        private void SetNormalizationMode(s4sisigui.NormalizationModeOption mode)
        {
            switch (mode)
            {
                case s4sisigui.NormalizationModeOption.GlobalEqualization:
                    objectiveSettings.Normalization = FilterNormalizationModes.GlobalEqualization;
                    break;
                case s4sisigui.NormalizationModeOption.GlobalEqualizationWithRolloff:
                    objectiveSettings.Normalization = FilterNormalizationModes.GlobalEqualizationWithRolloff;
                    break;
                case s4sisigui.NormalizationModeOption.UnityMaxGain:
                    objectiveSettings.Normalization = FilterNormalizationModes.UnityMaxGain;
                    break;
                case s4sisigui.NormalizationModeOption.RetainReferenceReceiverResponse:
                    objectiveSettings.Normalization = FilterNormalizationModes.RetainReferenceReceiverResponse;
                    break;
                default:
                    throw new Exception("Unknown filter norm. mode (asc): "
                      + mode.ToString());
            }
        }

        private void SetFrequencyRange(Tuple<double, double> range)
        {
            objectiveSettings.Range = range;
        }

        private void ObserveReceivers()
        {
            // Old channels are unhooked before the snapshot is replaced, otherwise channels that
            // have left the group would stay subscribed to OnReceiverChanged.
            if (observedReceivers != null)
            {
                this.DetachReceivers();
            }
            // Copying the list means DetachReceivers later unhooks exactly the objects hooked
            // here, even if the group's list is changed in place.
            observedReceivers = new List<ISpeakerChannel>(referenceReceivers.Channels);
            this.AttachReceivers();
            // Availability is pushed only on a change. Going from 2 channels to 0 sends false
            // once; going from 2 to 3 sends nothing.
            bool available = observedReceivers.Count > 0;
            if (available != hasReceivers)
            {
                hasReceivers = available;
                settingsEditor.SetReferenceReceiversAvailable(hasReceivers);
            }
        }

        private void DetachReceivers()
        {
            foreach (ISpeakerChannel receiver in observedReceivers)
            {
                receiver.Changed -= this.OnReceiverChanged;
            }
        }

        private void AttachReceivers()
        {
            foreach (ISpeakerChannel receiver in observedReceivers)
            {
                receiver.Changed += this.OnReceiverChanged;
            }
        }

        private void SelectReceiver()
        {
            // Only one channel at a time carries OnSelectedReceiverChanged, so the previous one is
            // unhooked before a new one is chosen.
            if (selectedReceiver != null)
            {
                selectedReceiver.Changed -= this.OnSelectedReceiverChanged;
            }
            if (referenceReceivers.Channels != null && referenceReceivers.Channels.Count > 0)
            {
                // referenceReceivers.Index must lie in 0..Count-1 here. The chosen channel's
                // target is pushed to the listening location at once.
                selectedReceiver = referenceReceivers.Channels[referenceReceivers.Index];
                selectedReceiver.Changed += this.OnSelectedReceiverChanged;
                this.UpdateListeningLocation();
            }
            else
            {
                // With no channels the listening location is left unchanged and keeps the last
                // selected receiver's target.
                selectedReceiver = null;
            }
        }

        private void UpdateListeningLocation()
        {
            // Reached only with a non-null selection: from SelectReceiver after a channel was
            // chosen, and from a Location change of that channel.
            listeningLocation.Model = selectedReceiver.Target;
        }

        private void OnSelectedReceiverChanged(object sender, PropertyChangedEventArgs e)
        {
            // For the selected receiver only location matters. Its label change is handled by
            // OnReceiverChanged, which this channel also carries.
            switch (e.PropertyName)
            {
                case "Label":
                    break;
                case "Location":
                    this.UpdateListeningLocation();
                    break;
                default:
                    throw new Exception("Unknown IReferenceReceiver property name.");
            }
        }

        private void OnReceiverChanged(object sender, PropertyChangedEventArgs e)
        {
            // For every observed channel, a label change resends the whole names list and then the
            // index. Location changes are handled only for the selected receiver.
            switch (e.PropertyName)
            {
                case "Location":
                    break;
                case "Label":
                    this.UpdateReceiverNames();
                    this.UpdateSelectedIndex();
                    break;
                default:
                    throw new Exception("Unknown IReferenceReceiver property name.");
            }
        }
    }
}
