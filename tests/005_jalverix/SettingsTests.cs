/*
 * Exercises the optimization settings and their weight factors: defaults, preset switching, reset,
 * a persistence round-trip, load fallbacks and change notification. Presets rewrite the weight
 * factors, except Custom, which leaves them as edited. Saving goes through LoadSaveManager into an
 * in-memory DictionaryStore, and loading back yields a new instance. The persistence tests call
 * ModuleInitializer.EnsureInitialized before using LoadSaveManager. Weight edits surface as one
 * WeightsChanged event carrying flags for the changed weights, and as Changed on the owning
 * settings.
 */
using System;
using BRASATRA.Simulation.SoundSystemOptimization;
using Persistence;
using Xunit;

namespace Tests.jalverix
{
    public class SettingsTests
    {
        [Fact]
        public void DefaultsResetAndPresets()
        {
            var settings = new OptimizationSettings2();
            Assert.Equal(ObjectiveFunctionWeightPresets.Balanced, settings.ObjectiveFunctionWeightPreset);
            // The constructed lower frequency bound is 62.5, not the 20 that Load falls back to
            // when no range is stored.
            Assert.Equal(62.5, settings.OptimizationFrequencyRange.Item1);
            Assert.Equal(0.06, settings.ReceiverSurfaceDensity, 12);
            // Balanced: headroom ratio 0.2, level ratio 0.25.
            Assert.Equal(0.4, settings.ObjectiveFunctionWeights.PowerEfficiency, 12);
            Assert.Equal(0.6, settings.ObjectiveFunctionWeights.SoundLevelDistribution, 12);
            Assert.Equal(0.2, settings.ObjectiveFunctionWeights.Headroom, 12);

            settings.ObjectiveFunctionWeightPreset = ObjectiveFunctionWeightPresets.StrongAvoidance;
            Assert.Equal(0.2, settings.ObjectiveFunctionWeights.NonAudienceAreaAvoidance, 12);
            settings.ObjectiveFunctionWeightPreset = ObjectiveFunctionWeightPresets.HighLevel;
            // HighLevel expects PowerEfficiency 0.2 + 0.8 × 0.64 = 0.712, compared to 12 decimal
            // places to absorb floating-point error in the sum.
            Assert.Equal(0.2 + 0.8 * 0.64, settings.ObjectiveFunctionWeights.PowerEfficiency, 12);
            // Custom keeps the weights as they are.
            settings.ObjectiveFunctionWeights.Headroom = 0.7;
            settings.ObjectiveFunctionWeightPreset = ObjectiveFunctionWeightPresets.Custom;
            Assert.Equal(0.7, settings.ObjectiveFunctionWeights.Headroom);

            // Reset must restore accuracy, the FilterSmoothness weight and the normalization mode
            // even after the preset switches and edits above.
            settings.OptimizationAccuracy = 0.3;
            settings.ResetToDefaults();
            Assert.Equal(1.0, settings.OptimizationAccuracy);
            Assert.Equal(1.0, settings.ObjectiveFunctionWeights.FilterSmoothness);
            Assert.Equal(FilterNormalizationModes.GlobalEqualizationWithRolloff, settings.FilterNormalizationMode);
        }

        [Fact]
        public void SavesAndLoadsThroughPersistence()
        {
            ModuleInitializer.EnsureInitialized();
            // A second call must be harmless, because several tests each initialize before
            // touching LoadSaveManager.
            ModuleInitializer.EnsureInitialized();
            var settings = new OptimizationSettings2();
            settings.ObjectiveFunctionWeightPreset = ObjectiveFunctionWeightPresets.Custom;
            settings.ObjectiveFunctionWeights.FilterSmoothness = 0.25;
            settings.ObjectiveFunctionWeights.NonAudienceAreaAvoidance = 0.125;
            settings.OptimizationFrequencyRange = Tuple.Create(100.0, 8000.0);
            settings.FilterNormalizationMode = FilterNormalizationModes.UnityMaxGain;
            settings.ReceiverDistributionMode = DistributionMode.Surface;

            var store = new DictionaryStore();
            LoadSaveManager.SaveObject(settings, store, new StorageKey("settings"), new SaveContext());
            // Load uses the same key the save used and a fresh ValueStore; the cast is needed
            // because LoadDictionary returns a less specific type.
            var loaded = (OptimizationSettings2)LoadSaveManager.LoadDictionary(store, new StorageKey("settings"), new ValueStore());

            Assert.NotSame(settings, loaded);
            Assert.Equal(Tuple.Create(100.0, 8000.0), loaded.OptimizationFrequencyRange);
            Assert.Equal(FilterNormalizationModes.UnityMaxGain, loaded.FilterNormalizationMode);
            Assert.Equal(DistributionMode.Surface, loaded.ReceiverDistributionMode);
            Assert.Equal(0.25, loaded.ObjectiveFunctionWeights.FilterSmoothness);
            Assert.Equal(0.125, loaded.ObjectiveFunctionWeights.NonAudienceAreaAvoidance);

            // Loaded settings tell of a weight edit once (a run recomputes), and the replaced weights no more.
            var replaced = loaded.ObjectiveFunctionWeights;
            // Loading again swaps in a new weights object. The Changed subscription is made
            // afterwards, so only edits after the load are counted.
            loaded.Load(store, new StorageKey("settings"), new ValueStore());
            int changes = 0;
            loaded.Changed += () => changes++;
            // Editing the old weights object must not reach the settings, so nothing may stay
            // hooked to weights that were replaced.
            replaced.Headroom = 0.3;
            Assert.Equal(0, changes);
            loaded.ObjectiveFunctionWeights.Headroom = 0.3;
            Assert.Equal(1, changes);
        }

        [Fact]
        public void LoadFallsBackWhereKeysAreMissing()
        {
            ModuleInitializer.EnsureInitialized();
            var weights = new ObjectiveFunctionWeightFactors();
            var store = new DictionaryStore();
            // Only the weights are saved, under the settings key plus the
            // _objectiveFunctionWeights suffix, so Load finds no other stored values under "s" and
            // must use its fallbacks.
            LoadSaveManager.SaveObject(weights, store, new StorageKey("s") + "_objectiveFunctionWeights", new SaveContext());
            var settings = new OptimizationSettings2();
            settings.Load(store, new StorageKey("s"), new ValueStore());
            // The load fallbacks differ from the reset defaults.
            Assert.Equal(Tuple.Create(20.0, 20000.0), settings.OptimizationFrequencyRange);
            Assert.Equal(0.5, settings.OptimizationAccuracy);
            Assert.Equal(DontCareMode.Implicit, settings.UnspecifiedRegionsHandlingMode);
            Assert.Equal(FilterNormalizationModes.GlobalEqualizationWithRolloff, settings.FilterNormalizationMode);
            Assert.Equal(ObjectiveFunctionWeightPresets.Balanced, settings.ObjectiveFunctionWeightPreset);
        }

        [Fact]
        public void WeightChangesAreReportedOnce()
        {
            var weights = new ObjectiveFunctionWeightFactors();
            var flags = ObjectiveFunctionWeightFactors.WeightFlags.None;
            int events = 0;
            weights.WeightsChanged += f => { flags = f; events++; };
            // PowerEfficiency is passed back unchanged, so only the second and third weights
            // change. Exactly one event must arrive, carrying just the SoundLevelDistribution and
            // Headroom flags.
            weights.SetWeights(weights.PowerEfficiency, 0.1, 0.2);
            Assert.Equal(1, events);
            Assert.Equal(ObjectiveFunctionWeightFactors.WeightFlags.SoundLevelDistributionFlag | ObjectiveFunctionWeightFactors.WeightFlags.HeadroomFlag, flags);
            // Headroom already holds 0.2 from SetWeights, so assigning the same value must raise
            // no event.
            weights.Headroom = 0.2;
            Assert.Equal(1, events);
        }
    }
}
