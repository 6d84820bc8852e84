/*
 * Written from its callers (the first commit has no copy): the settings contract of the optimiser,
 * implemented by OptimizationSettings2, and the option enums it stores (as int, in this order).
 */
using System;
using BRASATRA.Simulation.SoundSystemOptimization;

/// <summary>
/// How receivers are placed on the audience areas: along the lines where the channel groups' aim
/// planes cut them, or at random over their surfaces.
/// </summary>
public enum DistributionMode
{
	Lines,
	Surface
}

/// <summary>
/// How areas of unspecified kind are handled (stored as int). Active and Inactive are the names the
/// Drarovo layout uses for Implicit and Explicit.
/// </summary>
public enum DontCareMode
{
	Explicit,
	Implicit,
	None,
	Active = Implicit,
	Inactive = Explicit
}

public interface OptimizationSettings : IDataObject
{
	double ReceiverLineDensity { get; set; }

	double ReceiverSurfaceDensity { get; set; }

	DistributionMode ReceiverDistributionMode { get; set; }

	ObjectiveFunctionWeightPresets ObjectiveFunctionWeightPreset { get; set; }

	FilterNormalizationModes FilterNormalizationMode { get; set; }

	ObjectiveFunctionWeightFactors ObjectiveFunctionWeights { get; }

	Tuple<double, double> OptimizationFrequencyRange { get; set; }

	DontCareMode UnspecifiedRegionsHandlingMode { get; set; }

	double OptimizationAccuracy { get; set; }

	void ResetToDefaults();

	/// <summary>Tells the sinks fed by the settings to compute again.</summary>
	void Refresh();
}

