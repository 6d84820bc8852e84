/*
 * Objective over speaker coordinate pairs. With v_i the squared length of pair i, the value is
 * (sum of v_i^mu)^(1/mu), and the gradient follows from the chain rule applied to that expression.
 */
using System;

public class PNormFunction : ObjectiveFunction
{
	private readonly int speakerCount;

	private readonly double mu;
	
	public PNormFunction(int numberOfSpeakers, double mu)
	{
		this.speakerCount = numberOfSpeakers;
		this.mu = mu;
	}

	public override int Dimension => 2 * this.speakerCount;

	protected override double ComputeValue(double[] x)
	{
		double mix = 0;
		for (int i = 0; i < 2 * this.speakerCount; i += 2)
		{
			double v = x[i] * x[i] + x[i + 1] * x[i + 1];
			mix += Math.Pow(v, this.mu);
		}
		// Example: mu = 1 and x = (3, 4, 0, 0) give v values of 25 and 0, so the value is 25.
		return Math.Pow(mix, 1.0 / this.mu);
	}

	protected override double[] ComputeGradient(double[] x)
	{
		double mix = 0;
		double[] norms = new double[this.speakerCount];
		double[] result;

		// v_i^2
		for (int i = 0; i < 2 * this.speakerCount; i += 2)
		{
			norms[i / 2] = x[i] * x[i] + x[i + 1] * x[i + 1];
			mix += Math.Pow(norms[i / 2], this.mu);
		}

		// 1/mu*(v_1^2, v_2^2, ...)^(1/mu - 1)
		mix = Math.Pow(mix, 1.0 / this.mu - 1.0) / this.mu;

		// Components of x gradient
		result = new double[this.Dimension];
		for (int i = 0; i < 2 * this.speakerCount; i += 2)
		{
			result[i + 0] = 2.0 * x[i + 0] * this.mu * Math.Pow(norms[i / 2], this.mu - 1);
			result[i + 1] = 2.0 * x[i + 1] * this.mu * Math.Pow(norms[i / 2], this.mu - 1);
		}

		// Each component is 2·x_j·mu·v^(mu-1), scaled by (1/mu)·S^(1/mu - 1). For mu = 1 this
		// reduces to 2·x_j, the gradient of the plain sum of squares.
		result = VectorMath.Scale(result, mix);

		return result;
	}
}
