    /// <summary>
    /// Writable per-index unwrapped amplitude-phase values over a frequency axis, with a length.
    /// </summary>
    public interface IResultSeries
    {
        IFrequencyAxis Axis { get; }

        int Length { get; }

        AmplitudePhaseUnwrapped this[int i] { get; set; }

    }
