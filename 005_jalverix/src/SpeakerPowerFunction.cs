/*
 * Objective that pulls each speaker's coordinate pair towards a stored target. For each speaker,
 * the squared distance s to its target pair is raised to the power 2^(twoToPower-1), and the
 * results are summed. The target is read from a shared TargetHolder on every evaluation, so it can
 * change between calls; while it is null, the value is zero and the gradient is all zeros.
 */
using System;

/// <summary>
/// Objective function that sums the powered squared distances of the speaker positions to a target.
/// </summary>
internal class SpeakerPowerFunction : ObjectiveFunction
{
	private readonly int dimension;
	private readonly int speakerCount;
	private readonly TargetHolder target;
	private readonly int twoToPower;

	public SpeakerPowerFunction(int numberOfSpeakers, TargetHolder point, int twoToPower)
	{
		if (twoToPower < 1)
		{
			throw new Exception("Parameter twoToPower must be at least 1.");
		}
		else if (numberOfSpeakers <= 0)
		{
			throw new Exception("Number of speakers must be greater than zero.");
		}
		else
		{
			this.speakerCount = numberOfSpeakers;
			this.dimension = 2 * numberOfSpeakers;
			this.target = point;
			this.twoToPower = twoToPower;
		}
	}

	public override int Dimension => this.dimension;

	public override System.Linq.Expressions.Expression BuildValueExpression()
	{
		return null;
	}

	public override System.Linq.Expressions.Expression BuildGradientExpression(int i)
	{
		return null;
	}

	protected override double ComputeValue(double[] x)
	{
		double result = 0;

		double[] targetPoint = this.target.Target();

		if (targetPoint != null)
		{
			for (int i = 0; i < this.speakerCount; i++)
			{
				int index_1 = 2 * i;
				int index_2 = (2 * i) + 1;

				double diff_1 = x[index_1] - targetPoint[index_1];
				double diff_2 = x[index_2] - targetPoint[index_2];

				double addition = (diff_1 * diff_1) + (diff_2 * diff_2);

				// Squaring the term twoToPower-1 times gives s^(2^(twoToPower-1)); for twoToPower
				// 2 and differences (1, 1), s = 2 and the term is 4.
				for (int j = 1; j < this.twoToPower; j++)
				{
					addition *= addition;
				}

				result += addition;
			}
		}
		return result;
	}

	protected override double[] ComputeGradient(double[] x)
	{
		double[] result = new double[this.dimension];

		double[] point = this.target.Target();

		if (point != null)
		{
			for (int i = 0; i < this.speakerCount; i++)
			{
				int index_1 = 2 * i;
				int index_2 = (2 * i) + 1;

				double pow = Math.Pow(2, this.twoToPower);
				double diff1 = x[index_1] - point[index_1];
				double diff2 = x[index_2] - point[index_2];

				// The gradient of s^n with n = 2^(twoToPower-1) is 2n·diff·s^(n-1), and 2n equals
				// pow. For twoToPower 2 and differences (1, 1), each component is 4 · 1 · 2 = 8.
				double mix = Math.Pow((diff1 * diff1) + (diff2 * diff2), Math.Pow(2, this.twoToPower - 1) - 1);

				result[index_1] = pow * diff1 * mix;
				result[index_2] = pow * diff2 * mix;
			}
		}
		return result;
	}
}
