/// <summary>
/// Produces a response calculator for callers that evaluate frequency responses.
/// </summary>
public interface IResponseProvider
    {
        IResponseCalculator CreateCalculator();
	}
