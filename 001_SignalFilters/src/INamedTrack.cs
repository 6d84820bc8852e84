/// <summary>
/// Scalar track whose Amount is redeclared as an event handle instead of a double.
/// </summary>
public interface INamedTrack : IScalarTrack, IEventNotifier, IEventHost
	{
		new EventHandle Amount { get; }

    }
