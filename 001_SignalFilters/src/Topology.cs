/// <summary>
/// Four numbered topology variants, passed to response builders and squared responses.
/// </summary>
public enum Topology {
		FirstKind = 0,
		SecondKind = 1,
		ThirdKind = 2,
		FourthKind = 3
	}
