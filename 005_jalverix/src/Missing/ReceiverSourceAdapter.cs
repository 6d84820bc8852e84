/*
 * Written from its callers (the first commit has no copy): the objective-weights presenter of the
 * Flexible optimiser. Its formulas turn a headroom ratio and a level ratio (both 0..1) into the
 * power-efficiency, level-distribution and headroom weights; the first two add up to 1.
 */
using System;

internal class ReceiverSourceAdapter
{
	internal ReceiverSourceAdapter(GainSetOwner owner, OptimizationSettings settings)
	{
		Settings = settings;
	}

	/// <summary>The settings whose weights the presenter edits.</summary>
	internal OptimizationSettings Settings { get; }

	internal static double BlendAdditive(double headroomRatio, double levelRatio)
	{
		return Math.Max(0, headroomRatio + (1 - headroomRatio) * levelRatio);
	}

	internal static double ComplementProduct(double headroomRatio, double levelRatio)
	{
		return Math.Max(0, (1 - headroomRatio) * (1 - levelRatio));
	}

	internal static double ScaleComplement(double headroomRatio, double levelRatio)
	{
		return Math.Max(0, (1 - headroomRatio) * levelRatio);
	}
}
