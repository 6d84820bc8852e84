/// <summary>
/// Transforms a complex spectrum on an axis, returning a spectrum plus one scalar out value.
/// </summary>
public interface ISignalProcessor {
		IComplexSpectrum Process(IComplexSpectrum spectrum, IFrequencyAxis axis, out double value);
	}
