using System;
using System.ComponentModel;
using BRASATRA.Simulation.SoundSystemOptimization;

namespace jalverix
{
    internal class ObjectiveWeightsController : IDisposableResult, IDisposable
    {
        private readonly s4sisigui.IObjectiveWeightsEditor editor;
        private readonly IObjectiveSettings settings;

        internal ObjectiveWeightsController(s4sisigui.IGuiFrameworkProvider provider
          , IObjectiveSettings objectiveSettings)
        {
            editor = provider.CreateObjectiveWeightsEditor();
            editor.PropertyChanged += this.OnEditorPropertyChanged;
            settings = objectiveSettings;
            settings.Objective.WeightsChanged += this.OnWeightsChanged;
            settings.PropertyChanged += this.OnSettingsPropertyChanged;
            this.UpdateAll();
        }

        public void Dispose()
        {
            settings.PropertyChanged -= this.OnSettingsPropertyChanged;
            settings.Objective.WeightsChanged -= this.OnWeightsChanged;
        }

        public object Result()
        {
            return editor.GetView();
        }

        internal static double BlendAdditive(double loudness
          , double directivity)
        {
            return Math.Max(0, loudness + (1 - loudness) * directivity);
        }

        internal static double ComplementProduct(double loudness
          , double directivity)
        {
            return Math.Max(0, (1 - loudness) * (1 - directivity));
        }

        internal static double ScaleComplement(double loudness
          , double directivity)
        {
            return Math.Max(0, (1 - loudness) * directivity);
        }

        private void OnEditorPropertyChanged(object sender
          , PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Loudness":
                case "Directivity":
                    settings.Objective
                        .SetWeights(BlendAdditive(editor.Loudness, editor.Directivity)
                          , ComplementProduct(editor.Loudness, editor.Directivity)
                          , ScaleComplement(editor.Loudness, editor.Directivity));
                    break;

                case "NonAudienceAreaAvoidance":
                    settings.Objective.NonAudienceAreaAvoidance = editor.NonAudienceAreaAvoidance;
                    break;

                case "FilterSmoothness":
                    settings.Objective.FilterSmoothness = editor.FilterSmoothness;
                    break;

                case "ObjectiveFunctionWeightPreset":
                    this.ApplyPreset();
                    break;

                default:
                    throw new Exception("Unknown property: " + e.PropertyName);
            }
        }

        private void OnWeightsChanged(IObjectiveWeights.FilterGroupDefinitionParameterCategories categories)
        {
            if (categories.HasFlag(IObjectiveWeights.FilterGroupDefinitionParameterCategories.Reset))
            {
                this.UpdateSmoothness();
            }
            if (categories.HasFlag(IObjectiveWeights.FilterGroupDefinitionParameterCategories.LoudnessOrDirectivity)
              || categories.HasFlag(IObjectiveWeights.FilterGroupDefinitionParameterCategories.LfDirectivityAndLoudnessFactors))
            {
                this.UpdateLoudness();
                this.UpdateDirectivity();
            }
            else if (categories.HasFlag(IObjectiveWeights.FilterGroupDefinitionParameterCategories.DirectivityFactors))
            {
                this.UpdateDirectivity();
            }
            if (categories.HasFlag(IObjectiveWeights.FilterGroupDefinitionParameterCategories.NonReceiverAreaAvoidance))
            {
                this.UpdateAvoidance();
            }
        }

        private void OnSettingsPropertyChanged(object sender
          , PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ObjectiveFunctionWeightPreset")
            {
                this.UpdatePreset();
            }
        }

        private void UpdateAll()
        {
            this.UpdatePreset();
            this.UpdateSmoothness();
            this.UpdateAvoidance();
            this.UpdateLoudness();
            this.UpdateDirectivity();
        }

        private void UpdatePreset()
        {
            ObjectiveFunctionWeightPresets preset = settings.Preset;
            switch (preset)
            {
                case ObjectiveFunctionWeightPresets.HighLevel:
                    editor.ObjectiveFunctionWeightPreset = s4sisigui.WeightPresetOption.HighLevel;
                    break;

                case ObjectiveFunctionWeightPresets.Balanced:
                    editor.ObjectiveFunctionWeightPreset = s4sisigui.WeightPresetOption.Balanced;
                    break;

                case ObjectiveFunctionWeightPresets.HighSmoothness:
                    editor.ObjectiveFunctionWeightPreset = s4sisigui.WeightPresetOption.HighSmoothness;
                    break;

                case ObjectiveFunctionWeightPresets.StrongAvoidance:
                    editor.ObjectiveFunctionWeightPreset = s4sisigui.WeightPresetOption.StrongAvoidance;
                    break;

                case ObjectiveFunctionWeightPresets.Custom:
                    editor.ObjectiveFunctionWeightPreset = s4sisigui.WeightPresetOption.Custom;
                    break;

                default:
                    throw new Exception("Unknown objective function weight preset: "
                      + settings.Preset.ToString() + ".");
            }
        }

        private void UpdateSmoothness()
        {
            editor.FilterSmoothness = settings.Objective.FilterSmoothness;
        }

        private void UpdateAvoidance()
        {
            editor.NonAudienceAreaAvoidance = settings.Objective.NonAudienceAreaAvoidance;
        }

        private void UpdateLoudness()
        {
            editor.Loudness = this.ComputeLoudness(settings.Objective.DirectivityWeight, settings.Objective.UniformityWeight);
        }

        private void UpdateDirectivity()
        {
            editor.Directivity = this.ComputeDirectivity(settings.Objective.DirectivityWeight, settings.Objective.UniformityWeight);
        }

        private void ApplyPreset()
        {
            s4sisigui.WeightPresetOption preset = editor.ObjectiveFunctionWeightPreset;
            switch (preset)
            {
                case s4sisigui.WeightPresetOption.HighLevel:
                    settings.Preset = ObjectiveFunctionWeightPresets.HighLevel;
                    break;

                case s4sisigui.WeightPresetOption.Balanced:
                    settings.Preset = ObjectiveFunctionWeightPresets.Balanced;
                    break;

                case s4sisigui.WeightPresetOption.HighSmoothness:
                    settings.Preset = ObjectiveFunctionWeightPresets.HighSmoothness;
                    break;

                case s4sisigui.WeightPresetOption.StrongAvoidance:
                    settings.Preset = ObjectiveFunctionWeightPresets.StrongAvoidance;
                    break;

                case s4sisigui.WeightPresetOption.Custom:
                    settings.Preset = ObjectiveFunctionWeightPresets.Custom;
                    break;

                default:
                    throw new Exception("Unknown objective function weight preset: "
                      + editor.ObjectiveFunctionWeightPreset.ToString() + ".");
            }
        }

        private double ComputeLoudness(double directivityWeight
          , double uniformityWeight)
        {
            return (1 - directivityWeight - uniformityWeight);
        }

        private double ComputeDirectivity(double directivityWeight
          , double uniformityWeight)
        {
            double loudness = this.ComputeLoudness(directivityWeight, uniformityWeight);
            if (loudness > 0.99999)
            {
                return editor.Directivity;
            }
            return (directivityWeight / (1 - loudness));
        }
    }
}
