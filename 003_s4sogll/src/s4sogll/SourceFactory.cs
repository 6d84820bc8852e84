using s3;

namespace s4sogll
{
	public class SourceFactory : IMapper
	{
		/// <summary>
		/// Provides the job for retrieval/calculation of the current relative distance and amplitude ratio corresponding to the system's current configuration.
		/// </summary>
		/// <param name="parameters">The GLL model interpreted as a set of parameters.</param>
		/// <returns>A job, that retrieves/calculates the current relative distance and amplitude ratio.</returns>
		public AudioBuffer Lookup(BoxGain parameters)
		{
			var frequency = FrequencyFactory.cpki(FrequencyFactory.FrequencyKind.Default); // Unused parameter, just to satisfy low-level API.
			return parameters.lhmh(frequency);
		}
	}
}
