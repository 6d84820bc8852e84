/*
 * Objective for one frequency. x holds a real and an imaginary part for every area of every
 * channel group, and each area's transfer factor multiplies that area's complex weight. The
 * squared magnitudes of the per-group sums are then added together. Value and gradient walk the
 * groups and areas in the same order as the constructor, so that enumeration order must stay the
 * same between calls.
 */
using System.Linq.Expressions;
using System.Numerics;

/// <summary>
/// Objective function that sums the squared magnitudes of the complex sums of the channel groups.
/// </summary>
internal class GroupedComplexFunction : ObjectiveFunction
{
	private readonly int dimension;
	
	private readonly int frequencyIndex;
	
	private readonly ChannelResult channelResult;

	/// <summary>
	/// Initializes a new instance of the <see cref="GroupedComplexFunction"/> class.
	/// </summary>
	/// <param name="channelResult">The channel groups whose complex sums are evaluated.</param>
	/// <param name="frequencyIndex">
	/// The frequency index at which the objective function is evaluated.
	/// </param>
	internal GroupedComplexFunction(ChannelResult channelResult, int frequencyIndex)
	{
		this.channelResult = channelResult;
		this.frequencyIndex = frequencyIndex;
		this.dimension = 0;
		foreach (var group in channelResult.Channels)
		{
			// Each area adds two entries; for example, groups with 3 and 2 areas give a dimension
			// of 10.
			this.dimension += 2 * group.Responses.Count;
		}
	}
	public override int Dimension => this.dimension;

	protected override double ComputeValue(double[] x)
	{
		double result = 0;
		int index = 0;
		foreach (var group in this.channelResult.Channels)
		{
			double re = 0, im = 0;
			// Example: one area with factor 1+2i and x = (3, 4) gives re = -5 and im = 10, so the
			// value is 125.
			this.SumGroup(x, group, out re, out im, ref index);

			result += (re * re) + (im * im);
		}
		return result;
	}

	protected override double[] ComputeGradient(double[] x)
	{
		double[] result = new double[this.dimension];

		int index = 0;
		foreach (var group in this.channelResult.Channels)
		{
			double re = 0, im = 0;
			int groupStart = index;
			this.SumGroup(x, group, out re, out im, ref index);
			// SumGroup advances index past the group; restoring it lets AddGroupGradient write to
			// the same slots SumGroup just read.
			index = groupStart;
			this.AddGroupGradient(group, re, im, result, ref index);
		}
		return result;
	}

	private void SumGroup(double[] x, ChannelGroupResult group, out double re, out double im, ref int index)
	{
		re = 0; im = 0;
		foreach (var area in group.Responses)
		{
			Complex factor = area[this.frequencyIndex];

			re += factor.Real * x[index] - factor.Imaginary * x[index + 1];
			im += factor.Real * x[index + 1] + factor.Imaginary * x[index];
			index += 2;
		}
	}

	private void AddGroupGradient(ChannelGroupResult group, double re, double im, double[] result, ref int index)
	{
		foreach (var area in group.Responses)
		{
			var factor = area[this.frequencyIndex];

			double reByWeightRe = factor.Real;
			double reByWeightIm = -factor.Imaginary;
			double imByWeightRe = factor.Imaginary;
			double imByWeightIm = factor.Real;

			// These are the partial derivatives of re² + im² with respect to the real and
			// imaginary parts of the weight; for the example above they are 30 and 40.
			result[index] = 2.0 * ( re * reByWeightRe + im * imByWeightRe );
			result[index + 1] = 2.0 * ( re * reByWeightIm + im * imByWeightIm );
			index += 2;
		}
	}
}
