/// <summary>
/// Indexed values with a minimum and a maximum valid index.
/// </summary>
public interface IRangeInfo
    {
		double this[int i] { get; }

        int MinIndex { get; }

        int MaxIndex { get; }

    }
