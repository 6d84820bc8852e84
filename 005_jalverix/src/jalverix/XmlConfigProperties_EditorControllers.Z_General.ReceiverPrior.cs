/*
 * Two-way binding between an objective-weights editor and the weight factors held by the
 * optimization settings. The editor shows two derived sliders, loudness and directivity, which the
 * static blend functions turn into three stored weights. In the other direction, loudness and
 * directivity are recomputed from the stored Headroom and SoundLevelDistribution weights.
 * Smoothness and non-audience avoidance are copied one to one, and the preset is translated
 * between the settings enum and the editor enum in both directions. The flags on each weight
 * change decide which editor fields are refreshed.
 */
using System;
using System.ComponentModel;
using BRASATRA.Simulation.SoundSystemOptimization;

using IObjectiveSettings = OptimizationSettings;
using IObjectiveWeights = ObjectiveFunctionWeightFactors;
using IDisposableResult = IBufferLease;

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
            settings.ObjectiveFunctionWeights.WeightsChanged += this.OnWeightsChanged;
            settings.PropertyChanged += this.OnSettingsPropertyChanged;
            // Fills every editor field from the settings once; settings is assigned by this point,
            // and the editor handler reads it.
            this.UpdateAll();
        }

        public void Dispose()
        {
            settings.PropertyChanged -= this.OnSettingsPropertyChanged;
            settings.ObjectiveFunctionWeights.WeightsChanged -= this.OnWeightsChanged;
        }

        public object Get()
        {
            return editor.GetView();
        }

        /// <summary>
        /// Example with loudness 0.5 and directivity 0.4: 0.5 + 0.5 × 0.4 = 0.7. Before the zero
        /// clamp, this result plus ComplementProduct always equals 1.
        /// </summary>
        internal static double BlendAdditive(double loudness
          , double directivity)
        {
            return Math.Max(0, loudness + (1 - loudness) * directivity);
        }

        /// <summary>
        /// Same example: 0.5 × 0.6 = 0.3. Math.Max turns a negative product into 0, which happens
        /// when exactly one input exceeds 1.
        /// </summary>
        internal static double ComplementProduct(double loudness
          , double directivity)
        {
            return Math.Max(0, (1 - loudness) * (1 - directivity));
        }

        /// <summary>
        /// Same example: 0.5 × 0.4 = 0.2. With loudness 1, this weight and ComplementProduct both
        /// become 0.
        /// </summary>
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
                    // Either slider change sends all three weights together, since each of them
                    // depends on both slider values.
                    settings.ObjectiveFunctionWeights
                        .SetWeights(BlendAdditive(editor.Loudness, editor.Directivity)
                          , ComplementProduct(editor.Loudness, editor.Directivity)
                          , ScaleComplement(editor.Loudness, editor.Directivity));
                    break;

                case "NonAudienceAreaAvoidance":
                    settings.ObjectiveFunctionWeights.NonAudienceAreaAvoidance = editor.NonAudienceAreaAvoidance;
                    break;

                case "FilterSmoothness":
                    settings.ObjectiveFunctionWeights.FilterSmoothness = editor.FilterSmoothness;
                    break;

                case "ObjectiveFunctionWeightPreset":
                    // Choosing a preset in the editor only sets the settings' preset value here.
                    this.ApplyPreset();
                    break;

                default:
                    throw new Exception("Unknown property: " + e.PropertyName);
            }
        }

        private void OnWeightsChanged(IObjectiveWeights.WeightFlags categories)
        {
            // Flags are tested independently, so one notification can refresh several editor
            // fields.
            if (categories.HasFlag(IObjectiveWeights.WeightFlags.FilterSmoothnessFlag))
            {
                this.UpdateSmoothness();
            }
            // A power-efficiency or level-distribution change refreshes both sliders; a headroom
            // change without those flags refreshes only directivity.
            if (categories.HasFlag(IObjectiveWeights.WeightFlags.PowerEfficiencyFlag)
              || categories.HasFlag(IObjectiveWeights.WeightFlags.SoundLevelDistributionFlag))
            {
                this.UpdateLoudness();
                this.UpdateDirectivity();
            }
            else if (categories.HasFlag(IObjectiveWeights.WeightFlags.HeadroomFlag))
            {
                this.UpdateDirectivity();
            }
            if (categories.HasFlag(IObjectiveWeights.WeightFlags.NonAudienceAreaAvoidanceFlag))
            {
                this.UpdateAvoidance();
            }
        }

        private void OnSettingsPropertyChanged(object sender
          , PropertyChangedEventArgs e)
        {
            // Of the settings' property changes, only the preset is mirrored; other names are
            // ignored here.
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
            ObjectiveFunctionWeightPresets preset = settings.ObjectiveFunctionWeightPreset;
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
                      + settings.ObjectiveFunctionWeightPreset.ToString() + ".");
            }
        }

        private void UpdateSmoothness()
        {
            editor.FilterSmoothness = settings.ObjectiveFunctionWeights.FilterSmoothness;
        }

        private void UpdateAvoidance()
        {
            editor.NonAudienceAreaAvoidance = settings.ObjectiveFunctionWeights.NonAudienceAreaAvoidance;
        }

        private void UpdateLoudness()
        {
            // Loudness is what remains after Headroom and SoundLevelDistribution: for example, 0.2
            // and 0.3 give 1 − 0.2 − 0.3 = 0.5.
            editor.Loudness = this.ComputeLoudness(settings.ObjectiveFunctionWeights.Headroom, settings.ObjectiveFunctionWeights.SoundLevelDistribution);
        }

        private void UpdateDirectivity()
        {
            // Directivity is Headroom's share of the part that is not loudness; the same weights
            // give 0.2 / (0.2 + 0.3) = 0.4.
            editor.Directivity = this.ComputeDirectivity(settings.ObjectiveFunctionWeights.Headroom, settings.ObjectiveFunctionWeights.SoundLevelDistribution);
        }

        private void ApplyPreset()
        {
            // Inverse of UpdatePreset; both switches need a case for every preset, or the missing
            // one throws.
            s4sisigui.WeightPresetOption preset = editor.ObjectiveFunctionWeightPreset;
            switch (preset)
            {
                case s4sisigui.WeightPresetOption.HighLevel:
                    settings.ObjectiveFunctionWeightPreset = ObjectiveFunctionWeightPresets.HighLevel;
                    break;

                case s4sisigui.WeightPresetOption.Balanced:
                    settings.ObjectiveFunctionWeightPreset = ObjectiveFunctionWeightPresets.Balanced;
                    break;

                case s4sisigui.WeightPresetOption.HighSmoothness:
                    settings.ObjectiveFunctionWeightPreset = ObjectiveFunctionWeightPresets.HighSmoothness;
                    break;

                case s4sisigui.WeightPresetOption.StrongAvoidance:
                    settings.ObjectiveFunctionWeightPreset = ObjectiveFunctionWeightPresets.StrongAvoidance;
                    break;

                case s4sisigui.WeightPresetOption.Custom:
                    settings.ObjectiveFunctionWeightPreset = ObjectiveFunctionWeightPresets.Custom;
                    break;

                default:
                    throw new Exception("Unknown objective function weight preset: "
                      + editor.ObjectiveFunctionWeightPreset.ToString() + ".");
            }
        }

        private double ComputeLoudness(double directivityWeight
          , double uniformityWeight)
        {
            // Not clamped, so weights summing above 1 give a negative loudness.
            return (1 - directivityWeight - uniformityWeight);
        }

        private double ComputeDirectivity(double directivityWeight
          , double uniformityWeight)
        {
            double loudness = this.ComputeLoudness(directivityWeight, uniformityWeight);
            // When loudness is about 1, Headroom plus SoundLevelDistribution is about 0 and the
            // division below would be near 0/0. The editor's current directivity is kept instead.
            if (loudness > 0.99999)
            {
                return editor.Directivity;
            }
            return (directivityWeight / (1 - loudness));
        }
    }
}
