/*
 * Builds the frequency list an extension designer fills: the boundary frequencies below the
 * spectrum's first frequency, then every spectrum frequency, then the boundary frequencies above
 * its last, each group in its given order.
 */
using System.Collections.Generic;

namespace SignalFilters
{
	internal static class BoundaryExtension
	{
		public static FrequencySet Extend(ISpectrumVector tFunc, IFrequencyList boundaries)
		{
			List<double> res = new List<double> ();
			
			for (int i = 0; i < boundaries.Count; i++)
			{
				if (boundaries [i] < tFunc.Frequencies [0])
				{
					res.Add (boundaries [i]);
				}
			}

			for (int i = 0; i < tFunc.Frequencies.Count; i++)
			{
				res.Add (tFunc.Frequencies[i]);
			}
			
			for (int i = 0; i < boundaries.Count; i++)
			{
				if (boundaries[i] > tFunc.Frequencies[tFunc.Count - 1])
				{
					res.Add (boundaries [i]);
				}
			}
			
			return new FrequencySet (res);
		}
	}
}
