/// <summary>
/// Selects response shape; Squared makes SquaredResponse square each value, Reference feeds shared
/// coefficients.
/// </summary>
public enum ResponseKind
	{
		Standard = 0,
		Inverse = 1,
		Squared = 2,
		Reference = 3
	}
