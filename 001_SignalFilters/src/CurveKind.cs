/// <summary>
/// Four priority levels in rising order: None, Low, Medium and Critical.
/// </summary>
public enum CurveKind
	{
		None = 0,
		Low = 1,
		Medium = 2,
		Critical = 3
	}
