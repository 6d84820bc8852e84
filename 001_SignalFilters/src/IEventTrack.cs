/// <summary>
/// Value track whose Value is redeclared as an event handle instead of a double.
/// </summary>
public interface IEventTrack : IValueTrack, IEventNotifier, IEventHost
	{
		new EventHandle Value { get; }

    }
