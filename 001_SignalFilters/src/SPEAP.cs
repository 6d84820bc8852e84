/// <summary>
/// Represents a frequency together with a its name.
/// </summary>
public class FrequencyLabels {
  private readonly string number;
  private readonly string hz;
  private readonly string display;
  private readonly string shortName;

  /// <summary>
  /// Only stores the four prepared strings; OctaveBandFormatter computes them.
  /// </summary>
  public FrequencyLabels(string number, string hz, string display, string shortName) {
    this.number = number;
    this.hz = hz;
    this.display = display;
    this.shortName = shortName;
  }

  public string Number {
    get {
      return number;
    }
  }

  public string Hz {
    get {
      return hz;
    }
  }

  public string Display {
    get {
      return display;
    }
  }

  public string Short {
    get {
      return shortName;
    }
  }
}

[System.ComponentModel.Composition.Export]
public class OctaveBandFormatter : IResponseFactory {
  public FrequencyLabels CreateResponse(double centerFrequency, int bandsPerOctave) {
    // Snaps the center frequency to a nominal band frequency, then formats it with a fixed "."
    // separator. kHz forms apply from 1000 Hz up: 2000 gives "2000", "2000 Hz", "2 kHz" and "2k",
    // while 500 gives "500 Hz" and "500".
    double frequency = GetNominalFrequency(centerFrequency, bandsPerOctave);

    System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "." };
    var nameHz = frequency.ToString(provider);
    var nameKHz = (frequency / 1000.0).ToString(provider);
    var kilo = frequency >= 1000;

    var namelv = kilo ? nameKHz + " kHz" : nameHz + " Hz";
    var nameB = kilo ? nameKHz + "k" : nameHz;

    return new FrequencyLabels(nameHz, nameHz + " Hz", namelv, nameB);
  }

  private double GetNominalFrequency(int index, int referenceIndex, int bandsPerOctave) {
    // For these band counts, k steps 24/bands entries through the 80-entry table for each factor
    // of 10. At 3 bands, index 1 gives k 8 and mantissa 1.25, so 1250 Hz; index -1 gives k -8, uk
    // 72 and mantissa 8.00 times 10^-1, so 800 Hz.
    if (System.Linq.Enumerable.Contains(new int[] { 1, 3, 6, 12, 24 }, bandsPerOctave)) {
      var k = (index - referenceIndex) * (24 / bandsPerOctave);
      var uk = (k % 80 + 80) % 80;
      return preferredMantissas[uk] * 1000 * System.Math.Pow(10, System.Math.Floor(k / 80.0));
    } else {
      // Other band counts use the exact base-2 value rounded to 0.1 Hz, so 2 bands and index 1
      // give 1414.2.
      return System.Math.Round(1000 * System.Math.Pow(2, (index - referenceIndex) / (double)bandsPerOctave), 1);
    }
  }

  private double GetNominalFrequency(double frequency, int bandsPerOctave) {
    // The band index is the nearest whole number of 1/bands-octave steps from 1000 Hz, so 2000 Hz
    // at 3 bands gives round(3) = 3.
    return GetNominalFrequency((int)System.Math.Round(bandsPerOctave * System.Math.Log((frequency / 1000), 2)), 0, bandsPerOctave);
  }

  private static readonly double[] preferredMantissas = {
    /* homogenity between 1E3 and 10E3
     */
    1.00, 1.03, 1.06, 1.09, 1.12, 1.15, 1.18, 1.22, 1.25, 1.28, 1.32, 1.36, 
    1.40, 1.45, 1.50, 1.55, 1.60, 1.65, 1.70, 1.75, 1.80, 1.85, 1.90, 1.95, 
    2.00, 2.06, 2.12, 2.18, 2.24, 2.30, 2.36, 2.43, 
    2.50, 2.58, 2.65, 2.72, 2.80, 2.90, 3.00, 3.07, 
    3.15, 3.25, 3.35, 3.45, 3.55, 3.65, 3.75, 3.87, 
    4.00, 4.12, 4.25, 4.37, 4.50, 4.62, 4.75, 4.87, 
    5.00, 5.15, 5.30, 5.45, 5.60, 5.80, 6.00, 6.15, 
    6.30, 6.50, 6.70, 6.90, 7.10, 7.30, 7.50, 7.75, 
    8.00, 8.25, 8.50, 8.75, 9.00, 9.25, 9.50, 9.75, };
}
