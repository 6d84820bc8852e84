/*
 * Objective for the numerical minimizer: the sum of squares of all coordinates divided by half the
 * dimension, computed together with its analytic gradient.
 */
using System;

/// <summary>
/// Objective function that sums the squares of all coordinates, divided by half the dimension.
/// </summary>
internal class SumOfSquaresFunction : ObjectiveFunction
{
	private readonly int dimension;

	public SumOfSquaresFunction(int dimension)
	{
		// Odd dimensions are rejected first, so the integer division by two in ComputeValue is
		// exact. Zero and negative even values pass the parity test and are then rejected.
		if (dimension % 2 != 0)
		{
			throw new Exception("Dimension must be even.");
		}
		else if (dimension > 0)
		{
			this.dimension = dimension;
		}
		else
		{
			throw new Exception("Dimension must be greater than zero.");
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

	protected override double ComputeValue(double[] point)
	{
		double result = 0;
		for (int i = 0; i < this.dimension; i++)
		{
			result += point[i] * point[i];
		}
		// Example: dimension 4 and point (1, 2, 0, 1) give 6 / 2 = 3.
		result /= this.dimension / 2;
		return result;
	}

	protected override double[] ComputeGradient(double[] point)
	{
		double[] result = new double[this.dimension];
		for (int i = 0; i < this.dimension; i++)
		{
			// The derivative of x_i squared over dimension/2 is 4x_i/dimension; for dimension 4
			// and x_i = 2 this gives 2.
			result[i] = 4.0 * point[i] / this.dimension;
		}
		return result;
	}
}
