using s3;
using SignalFilters;

namespace s4sogll
{
	public class SpectrumConverter : IResolver
	{
		/// <summary>
		/// Provides the job for retrieval/calculation of the frequency response functions of a sound source.
		/// </summary>
		/// <param name="parameters">A retrieval job of the source's fields.</param>
		/// <returns>The queued calculation job.</returns>
		public SignalFilters.ComplexSpectrum Retrieve(AudioBuffer parameters)
		{
			parameters.avdc(out var cFs, out var imp, out var mass, out var relDelayCorrect);
			var fmr = CreateGrid(cFs);
			var output = new ComplexSpectrumBuilder(fmr);
			for (var i = 0; i < output.Count; i++)
			{
				var corr = System.Numerics.Complex.FromPolarCoordinates(1.0, -fmr[i] * relDelayCorrect * 2.0 * System.Math.PI);
				output[i] = new System.Numerics.Complex(imp[i], mass[i]) * corr;
			}
			return output;
		}

		private static SampleGrid CreateGrid(Precision fs)
		{
			var fsArr = fs.dcgp();
			return new LinearSampleGrid(fsArr[0], (fsArr[fsArr.Length - 1] - fsArr[0]) / (fsArr.Length - 1), fsArr.Length);
		}
	}
}
