using s3;
using s4si;

namespace s4sogll
{
	public class SpectrumConverter : IResolver
	{
		/// <summary>
		/// Provides the job for retrieval/calculation of the frequency response functions of a sound source.
		/// </summary>
		/// <param name="parameters">A retrieval job of the source's fields.</param>
		/// <returns>The queued calculation job.</returns>
		public s4si.Attribute Retrieve(AudioBuffer parameters)
		{
			parameters.avdc(out var cFs, out var imp, out var mass, out var relDelayCorrect);
			var fmr = CreateGrid(cFs);
			var output = new ComplexSpectrumBuilder(fmr);
			for (var i = 0; i < output.wvvz; i++)
			{
				var corr = System.Numerics.Complex.FromPolarCoordinates(1.0, -fmr.get_ukvy(i) * relDelayCorrect * 2.0 * System.Math.PI);
				output.set_wvwa(i, new System.Numerics.Complex(imp[i], mass[i]) * corr);
			}
			return output;
		}

		private static SampleGrid CreateGrid(Precision fs)
		{
			var fsArr = fs.dcgp();
			return new LinearSampleGrid(fsArr[0], fsArr[fsArr.Length - 1], fsArr.Length);
		}
	}
}
