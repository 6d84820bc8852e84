/// <summary>
/// Computes an unwrapped amplitude-phase spectrum from a result series over a frequency axis.
/// </summary>
public interface IResponseEvaluator : IIdentified, IVersioned, IPersistable, ISerializable
	{
		UnwrappedAmplitudePhaseSpectrum Compute(IResultSeries series, IFrequencyAxis axis);
	}
