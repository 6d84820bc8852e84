/// <summary>
/// Produces an unwrapped amplitude-phase response for a given bin shift.
/// </summary>
public interface IResponseTransformer {
		AmplitudePhaseUnwrapped Transform(double binShift);
	}
