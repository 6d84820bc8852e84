/// <summary>
/// Event notifier exposing a single double value.
/// </summary>
public interface IValueTrack : IEventNotifier, IEventHost
	{
		double Value { get; }

    }
