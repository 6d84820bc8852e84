/*
 * Maps an array of frequencies to an array of complex response values.
 */
using System.Numerics;

public interface IResponseCalculator {
		Complex[] Evaluate(double[] values);
	}
