/// <summary>
/// Complex spectrum sampled from a continuous transfer function at the frequencies of an axis.
/// </summary>
internal class ContinuousTransferFunctionResponse : IComplexSpectrum {
  private readonly IFrequencyAxis axis;
  private readonly System.Collections.Generic.List<System.Numerics.Complex> values = new System.Collections.Generic.List<System.Numerics.Complex>();

  /// <summary>
  /// Samples the continuous transfer function once, during construction, so later reads only index
  /// the stored list.
  /// </summary>
  public ContinuousTransferFunctionResponse(IResponseTransformer continuousTf, IFrequencyAxis frequencies) {
    exin.vtib(continuousTf, "continuousTf");
    exin.vtib(frequencies, "frequencies");
    axis = frequencies;
    Compute(continuousTf);
  }

  public IFrequencyAxis Axis {
    get {
      return axis;
    }
  }

  public int Length {
    get {
      return axis.Count;
    }
  }

  public System.Numerics.Complex this[int i] {
    get {
      return values[i];
    }
    set {
      // The response is read-only; writing any line throws NotSupportedException.
      throw new System.NotSupportedException();
    }
  }

  private void Compute(IResponseTransformer continuousTf) {
    for (var i = 0; i < axis.Count; i++) {
      var response = continuousTf.Transform(axis[i]);
      var magnitude = response.Amplitude.Value;
      var radians = response.Phase.Radians;
      // Converts the polar response at axis[i] to rectangular form and appends it, so values[i]
      // lines up with axis line i.
      values.Add(new System.Numerics.Complex(magnitude * System.Math.Cos(radians), magnitude * System.Math.Sin(radians)));
    }
  }
}
