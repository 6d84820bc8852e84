/// <summary>
/// Holds one absorption coefficient per frequency line, each in [0, 1]. The array constructor and
/// the indexer setter reject values outside that range with an ArgumentException.
/// </summary>
public class AbsorptionCoefficients : FrequencyValuesBase<double>, IAbsorptionCoefficients, IMutableResponseSeries<double> {
  public AbsorptionCoefficients(IFrequencyAxis frequencies)
    : base(frequencies) {
  }

  public AbsorptionCoefficients(IFrequencyAxis frequencies, double[] coefficients)
    : base(frequencies, coefficients) {
    // Runs after the base constructor has already received the array.
    foreach (var d in coefficients) {
      Validate(d);
    }
  }

  private static void Validate(double coefficient) {
    if (coefficient < 0 || coefficient > 1) {
      throw new System.ArgumentException(string.Format("Input absorption coefficients have to be in interval [0, 1]. Given input was {0}.", coefficient));
    }
  }

  public override double this[int frequencyIndex] {
    get {
      return base[frequencyIndex];
    }
    set {
      Validate(value);
      base[frequencyIndex] = value;
    }
  }
}
