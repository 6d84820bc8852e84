/// <summary>
/// Builds frequency labels from a bin size and a number of bins.
/// </summary>
public interface IResponseFactory {
		FrequencyLabels CreateResponse(double binSize, int numberOfBins);
	}
