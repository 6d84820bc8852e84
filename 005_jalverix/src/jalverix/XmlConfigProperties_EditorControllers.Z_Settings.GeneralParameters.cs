/*
 * Keeps one level-decrease editor in step with the LevelDecreaseFromFrontToBack value of every
 * area design. It mirrors each design's value in savedValues and each design object in
 * observedDesigns, both indexed like TargetInfos, and resyncs them when the collection changes.
 * The editor shows a single value only when all designs agree within 1e-6 dB. An editor change is
 * written to every design only in that uniform state. Prepare removes the collection and design
 * subscriptions, and Finish validates each design.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using IFilterDesign = DataSource;
using IFilterDesignCollection = IOptimizerInputs;
using IRunController = IBufferCycle;

namespace jalverix
{
    internal class LevelDecreaseSynchronizer : IRunController
    {
        private readonly s4sisigui.ILevelDecreaseEditor editor;
        private readonly IFilterDesignCollection designs;
        /// <summary>
        /// Parallel by index to observedDesigns and TargetInfos: the last value seen for each
        /// design, used to detect real changes and to test uniformity.
        /// </summary>
        private readonly List<Bound> savedValues = new List<Bound>();
        private readonly List<IFilterDesign> observedDesigns = new List<IFilterDesign>();

        public LevelDecreaseSynchronizer(s4sisigui.IDataObjectProvider provider
          , IFilterDesignCollection designCollection)
        {
            editor = provider.CreateLevelDecreaseEditor();
            designs = designCollection;
            editor.PropertyChanged += this.OnEditorPropertyChanged;
            designs.PropertyChanged += this.OnDesignsChanged;
            // Initial sync, called with null arguments, which the handler does not read.
            this.OnDesignsChanged(null, null);
        }

        public void Prepare()
        {
            designs.PropertyChanged -= this.OnDesignsChanged;
            foreach (IFilterDesign design in observedDesigns)
            {
                design.PropertyChanged -= this.OnDesignChanged;
            }
        }

        public object Take()
        {
            return editor.GetView();
        }

        public void Finish()
        {
            foreach (IFilterDesign design in designs.TargetInfos)
            {
                design.Validate();
            }
        }

        private void OnEditorPropertyChanged(object sender
          , PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "LevelDecreasePerDoublingDistance")
            {
                throw new Exception("Unknown property: " + e.PropertyName);
            }
            // When the editor is not uniform, its value change reaches no design.
            if (editor.IsUniform)
            { // All same.
                this.ApplyToAll(new Bound(editor.LevelDecreasePerDoublingDistance));
            }
        }

        private void OnDesignsChanged(object sender
          , PropertyChangedEventArgs e)
        {
            this.SyncDesigns();
            this.UpdateEditor();
        }

        private void SyncDesigns()
        {
            int index = 0;
            foreach (IFilterDesign design in designs.TargetInfos)
            {
                // A design past the end of the saved entries is new and takes the first saved
                // value. For example, saved [3 dB] and a new design at 6 dB: the design becomes 3
                // dB and saved becomes [3, 3]. With nothing saved yet, the design keeps its own
                // value.
                if (savedValues.Count <= index)
                { // Created, but not saved.
                    if (savedValues.Count > 0)
                    { // Already a value in saved list.
                        design.LevelDecreaseFromFrontToBack = savedValues[0]; // Use that one for new item.
                    }
                    savedValues.Add(design.LevelDecreaseFromFrontToBack);
                    observedDesigns.Add(design);
                    design.PropertyChanged += this.OnDesignChanged;
                }
                else
                { // Save current
                    // Existing positions refresh their saved value. If a different object now sits
                    // at this index, the handler moves from the old object to the new one.
                    savedValues[index] = design.LevelDecreaseFromFrontToBack;
                    if (observedDesigns[index] != design)
                    { // New object now placed on the same list item index.
                        observedDesigns[index].PropertyChanged -= this.OnDesignChanged;
                        observedDesigns[index] = design;
                        observedDesigns[index].PropertyChanged += this.OnDesignChanged;
                    }
                }
                index++;
            }
            // Remove any stored values that no longer has an item.
            if (savedValues.Count > index)
            {
                // Trailing entries for removed designs are dropped: for example, 3 saved and 2
                // designs removes index 2. The loop below unhooks the matching observed designs
                // from the end.
                savedValues.RemoveRange(index, savedValues.Count - index);
            }
            while (observedDesigns.Count > index)
            {
                observedDesigns.Last().PropertyChanged -= this.OnDesignChanged;
                observedDesigns.RemoveAt(observedDesigns.Count - 1);
            }
        }

        private void ApplyToAll(Bound value)
        {
            // Saved values are written before the designs, so the design change events this
            // triggers find matching values in OnDesignChanged and do not call UpdateEditor again.
            for (int index = 0; index < savedValues.Count; index++)
            {
                savedValues[index] = value;
            }
            foreach (IFilterDesign design in designs.TargetInfos)
            {
                design.LevelDecreaseFromFrontToBack = value;
            }
        }

        private void OnDesignChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "LevelDecreaseFromFrontToBack")
            {
                return;
            }
            // The sender is matched by reference; events from objects no longer observed are
            // ignored.
            int index = observedDesigns.FindIndex(design => design == sender);
            if (index < 0)
            {
                return;
            }
            // A difference of 1e-6 dB or less counts as no change.
            if (Math.Abs(observedDesigns[index].LevelDecreaseFromFrontToBack.Decibels - savedValues[index].Decibels) > 0.000001)
            { // (To avoid updating twice, if changed from here.)
                savedValues[index] = observedDesigns[index].LevelDecreaseFromFrontToBack;
                this.UpdateEditor();
            }
        }

        private void UpdateEditor()
        {
            // With no designs the editor is left as it is.
            if (savedValues.Count <= 0)
            {
                return;
            }
            double first = savedValues[0].Decibels;
            for (int index = 1; index < savedValues.Count; index++)
            {
                // Example: [3, 3, 4.5] sets IsUniform false and leaves the editor's value as it
                // was; [3, 3, 3] sets IsUniform true and the value 3.
                if (Math.Abs(savedValues[index].Decibels - first) > 0.000001)
                {
                    editor.IsUniform = false;
                    return;
                }
            }
            editor.IsUniform = true;
            editor.LevelDecreasePerDoublingDistance = first;
        }
    }
}
