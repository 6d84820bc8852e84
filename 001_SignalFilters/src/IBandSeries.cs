/// <summary>
/// Writable per-index amplitude-phase values over a frequency axis, with a size.
/// </summary>
public interface IBandSeries
    {
        IFrequencyAxis Axis { get; }

        int Size { get; }

        AmplitudePhase this[int i] { get; set; }

    }
