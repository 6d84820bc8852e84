/// <summary>
/// Status track whose priority, minimum, amount, maximum and index are redeclared as parameter,
/// handle and tag types.
/// </summary>
public interface ITrackGroup : IStatusTrack, IEventNotifier, IEventHost
	{
		new ChoiceParameter Priority { get; }

		new EventHandle Minimum { get; }

		new EventHandle Amount { get; }

		new EventHandle Maximum { get; }

		new TagValue Index { get; }

    }
