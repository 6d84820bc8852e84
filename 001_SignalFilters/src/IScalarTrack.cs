/// <summary>
/// Event notifier exposing a single double amount.
/// </summary>
public interface IScalarTrack : IEventNotifier, IEventHost
	{
		double Amount { get; }

    }
