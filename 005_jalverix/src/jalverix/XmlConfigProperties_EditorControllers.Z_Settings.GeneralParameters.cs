using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace jalverix
{
    internal class LevelDecreaseSynchronizer : IRunController
    {
        private readonly s4sisigui.ILevelDecreaseEditor editor;
        private readonly IFilterDesignCollection designs;
        private readonly List<s4si.DecibelValue> savedValues = new List<s4si.DecibelValue>();
        private readonly List<IFilterDesign> observedDesigns = new List<IFilterDesign>();

        public LevelDecreaseSynchronizer(s4sisigui.IDataObjectProvider provider
          , IFilterDesignCollection designCollection)
        {
            editor = provider.CreateLevelDecreaseEditor();
            designs = designCollection;
            editor.PropertyChanged += this.OnEditorPropertyChanged;
            designs.PropertyChanged += this.OnDesignsChanged;
            this.OnDesignsChanged(null, null);
        }

        public void Begin()
        {
            designs.PropertyChanged -= this.OnDesignsChanged;
            foreach (IFilterDesign design in observedDesigns)
            {
                design.Changed -= this.OnDesignChanged;
            }
        }

        public object Current()
        {
            return editor.GetView();
        }

        public void End()
        {
            foreach (IFilterDesign design in designs.Designs)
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
            if (editor.IsUniform)
            { // All same.
                this.ApplyToAll(new s4si.DecibelValue(editor.LevelDecreasePerDoublingDistance));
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
            foreach (IFilterDesign design in designs.Designs)
            {
                if (savedValues.Count <= index)
                { // Created, but not saved.
                    if (savedValues.Count > 0)
                    { // Already a value in saved list.
                        design.Mid = savedValues[0]; // Use that one for new item.
                    }
                    savedValues.Add(design.Mid);
                    observedDesigns.Add(design);
                    design.Changed += this.OnDesignChanged;
                }
                else
                { // Save current
                    savedValues[index] = design.Mid;
                    if (observedDesigns[index] != design)
                    { // New object now placed on the same list item index.
                        observedDesigns[index].Changed -= this.OnDesignChanged;
                        observedDesigns[index] = design;
                        observedDesigns[index].Changed += this.OnDesignChanged;
                    }
                }
                index++;
            }
            // Remove any stored values that no longer has an item.
            if (savedValues.Count > index)
            {
                savedValues.RemoveRange(index, savedValues.Count - index);
            }
            while (observedDesigns.Count > index)
            {
                observedDesigns.Last().Changed -= this.OnDesignChanged;
                observedDesigns.RemoveAt(observedDesigns.Count - 1);
            }
        }

        private void ApplyToAll(s4si.DecibelValue value)
        {
            for (int index = 0; index < savedValues.Count; index++)
            {
                savedValues[index] = value;
            }
            foreach (IFilterDesign design in designs.Designs)
            {
                design.Mid = value;
            }
        }

        private void OnDesignChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "LevelDecreasePerDoublingDistance")
            {
                return;
            }
            int index = observedDesigns.FindIndex(design => design == sender);
            if (index < 0)
            {
                return;
            }
            if (Math.Abs(observedDesigns[index].Mid.Decibels - savedValues[index].Decibels) > 0.000001)
            { // (To avoid updating twice, if changed from here.)
                savedValues[index] = observedDesigns[index].Mid;
                this.UpdateEditor();
            }
        }

        private void UpdateEditor()
        {
            if (savedValues.Count <= 0)
            {
                return;
            }
            double first = savedValues[0].Decibels;
            for (int index = 1; index < savedValues.Count; index++)
            {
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
