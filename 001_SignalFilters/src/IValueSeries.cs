/// <summary>
/// Writable per-index decibel values over a frequency axis, with a count.
/// </summary>
public interface IValueSeries
    {
        IFrequencyAxis Axis { get; }

        int Count { get; }

        Decibel this[int i] { get; set; }

    }
