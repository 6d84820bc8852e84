/// <summary>
/// Event notifier with a curve-kind priority, a minimum, an amount, a maximum and an integer index.
/// </summary>
public interface IStatusTrack : IEventNotifier, IEventHost
	{
		CurveKind Priority { get; }

		double Minimum { get; }

		double Amount { get; }

		double Maximum { get; }

		int Index { get; }

    }
