using System.Collections.Generic;

/// <summary>
/// Creates track groups from priority, bound, amount and index parameters, and lists the available
/// priority kinds.
/// </summary>
public interface ITrackGroupFactory {
		ITrackGroup Create(ChoiceParameter priority, EventHandle minimum, EventHandle amount, EventHandle maximum, TagValue index);

        IReadOnlyList<CurveKind> Priorities { get; }
	}
