/// <summary>
/// Factory for frequency-response calculators. The three filter variants take a shape, topology,
/// order and cutoff, which default to Standard, SecondKind, order 2 and 1000; the gain variant adds
/// a gain that defaults to 1. The curve, attenuation, squared and scaled variants take a cutoff,
/// rolloff and cutdown, which default to 1000, 1 and 10, and the last two also take an order that
/// defaults to 2. Each builder returns a calculator whose Evaluate maps frequencies to complex
/// values.
/// </summary>
public interface IResponseBuilder {
		IResponseCalculator CreateFilter(ResponseKind kind = ResponseKind.Standard, Topology topology = Topology.SecondKind, int order = 2, double cutoff = 1000);

		IResponseCalculator CreateFilterInverse(ResponseKind kind = ResponseKind.Standard, Topology topology = Topology.SecondKind, int order = 2, double cutoff = 1000);

		IResponseCalculator CreateFilterWithGain(ResponseKind kind = ResponseKind.Standard, Topology topology = Topology.SecondKind, int order = 2, double cutoff = 1000, double gain = 1);

		IResponseCalculator CreateGainCurve(double cutoff = 1000, double rolloff = 1, double cutdown = 10);

		IResponseCalculator CreateAttenuation(double cutoff = 1000, double rolloff = 1, double cutdown = 10);

		IResponseCalculator CreateSquaredResponse(int order = 2, double cutoff = 1000, double rolloff = 1, double cutdown = 10);

		IResponseCalculator CreateScaledResponse(int order = 2, double cutoff = 1000, double rolloff = 1, double cutdown = 10);
	}
