/*
 * Builds, for each layer, a list with one summed value per index that blockSelector picks for that
 * layer. Each value adds up the nmnn values of the efnm entries of a per-index BoxGain, then those
 * of the layer's Body gain. The per-index gain comes from the pool when the layer's Footer.Forward
 * is 0 and from the footer otherwise. context.Enter and context.Exit bracket the whole run, even
 * when it throws.
 */
using System;
using System.Collections.Generic;
using s3;
using s4ob;
using eaba;

namespace s4sogll {
	internal static class GainSumCalculator {
		internal static IList<IList<double>> ComputeSums(IContext context, ILayerNode[] layers, Func<int, int[]> blockSelector, Func<BoxPool> poolProvider) {
			context.Enter();
			try {
				var ret = new List<IList<double>>();
				for (var s = 0; s < layers.Length; s++) {
					var block = blockSelector(s);
					var powerList = new List<double>(new double[block.Length]);
					ret.Add(powerList);
					// Example: for block {4, 7}, per-index gains summing to 3 and 5 and a body
					// gain summing to 0.5 give [3.5, 5.5].
					if (layers[s].Footer.Forward == 0)
						AddPoolGains(poolProvider, block, powerList);
					else
						AddFooterGains(layers, block, s, powerList);
					AddBodyGains(layers, s, block, powerList);
				}
				return ret;
			}
			finally {
				context.Exit();
			}
		}

		private static void AddPoolGains(Func<BoxPool> poolProvider, IList<int> indices, IList<double> sums) {
			for (var infl = 0; infl < indices.Count; infl++) {
				// poolProvider is called again for every index, not once per layer.
				BoxGain src = poolProvider().FilterBank(indices[infl]);
				for (var speaker = 0; speaker < src.efnm.xaqz; speaker++)
					sums[infl] += src.efnm[speaker].nmnn;
			}
		}

		private static void AddFooterGains(ILayerNode[] layers, IList<int> indices, int layer, IList<double> sums) {
			for (var infl = 0; infl < indices.Count; infl++) {
				BoxGain inf = layers[layer].Footer.ByIndex[indices[infl]].Key;
				for (var speaker = 0; speaker < inf.efnm.xaqz; speaker++)
					sums[infl] += inf.efnm[speaker].nmnn;
			}
		}

		/// <summary>
		/// The body gain is the same for every index, so its total is added to each entry.
		/// </summary>
		private static void AddBodyGains(IList<ILayerNode> layers, int layer, ICollection<int> indices, IList<double> sums) {
			BoxGain src = layers[layer].Body.Key;
			for (var infl = 0; infl < indices.Count; infl++)
				for (var speaker = 0; speaker < src.efnm.xaqz; speaker++)
					sums[infl] += src.efnm[speaker].nmnn;
		}
	}
}
