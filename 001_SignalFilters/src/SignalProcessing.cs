// ********** Functions **********

/// <summary>
/// Frequency function.
/// </summary>
public class AmplitudeFunction {
  /// <summary>
  /// Amplitudes indexed by frequency line. Each constructor makes the array as long as the axis
  /// count, so index i always pairs with axis line i.
  /// </summary>
  private readonly Amplitude[] values;
  private readonly IFrequencyAxis axis;

  /// <summary>
  /// Default constructor. Creation of empty (zero amplitude) function.
  /// </summary>
  public AmplitudeFunction(IFrequencyAxis frequencies) {
    axis = frequencies;
    // Every entry starts as default Amplitude with Value 0, so the function is all zeros until
    // indexed writes fill it.
    values = new Amplitude[frequencies.Count];
  }

  /// <summary>
  /// Constructor.
  /// </summary>
  public AmplitudeFunction(IFrequencyAxis frequencies, System.Collections.Generic.IEnumerable<Amplitude> amplitudes) {
    // The sequence is enumerated here and again by ToArray below, so a lazily generated sequence
    // must yield the same items both times. A mismatch, such as 10 frequencies and 9 amplitudes,
    // throws before any field is set.
    if (frequencies.Count != System.Linq.Enumerable.Count(amplitudes)) {
      throw new System.ArgumentException("Number of frequencies and number of values must match.");
    }

    axis = frequencies;
    values = System.Linq.Enumerable.ToArray(amplitudes);
  }

  /// <summary>
  /// Frequencies at which amplitudes are specified.
  /// </summary>
  public IFrequencyAxis Axis {
    get {
      return axis;
    }
  }

  /// <summary>
  /// Returns amplitude at given frequency line.
  /// </summary>
  public Amplitude this[int i] {
    get {
      return values[i];
    }
    set {
      values[i] = value;
    }
  }

  /// <summary>
  /// The length of the frequency axis.
  /// </summary>
  public int Count {
    get {
      // Count is read from the axis rather than the array. Both agree because each constructor
      // sizes the array to the axis count.
      return Axis.Count;
    }
  }

  public static TransferFunction operator *(AmplitudeFunction func1, TransferFunction func2) {
    // Values are paired by index, so the axes must pass IsCompatibleWith first. Otherwise an
    // ArgumentException is thrown before any work is done.
    CheckAxes(func1.Axis, func2.Axis);

    // The result starts as a TransferFunction built from func2. Each line is then multiplied by
    // the plain double amplitude at the same index, which changes only the scale of that line.
    var result = new TransferFunction(func2);
    for (var i = 0; i < result.Length; i++) {
      result[i] *= func1[i].Value;
    }

    return result;
  }

  public static TransferFunction operator *(TransferFunction func1, AmplitudeFunction func2) {
    CheckAxes(func1.Axis, func2.Axis);
    // Delegates to the AmplitudeFunction-first overload, which runs the same axis check again and
    // performs the scaling.
    return func2 * func1;
  }

  public static TransferFunction operator /(TransferFunction func1, AmplitudeFunction func2) {
    CheckAxes(func1.Axis, func2.Axis);

    // Starts from a TransferFunction built from func1 and divides each line by the double
    // amplitude at the same index.
    var result = new TransferFunction(func1);
    for (var i = 0; i < result.Length; i++) {
      result[i] /= func2[i].Value;
    }

    return result;
  }

  public static AmplitudePhaseSpectrum operator *(AmplitudeFunction func1, AmplitudePhaseSpectrum func2) {
    CheckAxes(func1.Axis, func2.Axis);

    // The result is built on func2's axis. Only the amplitudes multiply and the phase passes
    // through from func2, so 2 times (3, π/2) gives (6, π/2).
    var result = new AmplitudePhaseSpectrum(func2.Axis);
    for (var i = 0; i < result.Size; i++) {
      result[i] = new AmplitudePhase(func1[i] * func2[i].Amplitude, func2[i].Phase);
    }

    return result;
  }

  public static AmplitudePhaseSpectrum operator *(AmplitudePhaseSpectrum func1, AmplitudeFunction func2) {
    return func2 * func1;
  }

  public static AmplitudePhaseSpectrum operator /(AmplitudePhaseSpectrum func1, AmplitudeFunction func2) {
    CheckAxes(func1.Axis, func2.Axis);

    var result = new AmplitudePhaseSpectrum(func2.Axis);
    for (var i = 0; i < result.Size; i++) {
      // Only the amplitude is divided, through Amplitude's operator /. For example, (6, π/2)
      // divided by 2 gives (3, π/2), with the phase untouched.
      result[i] = new AmplitudePhase(func1[i].Amplitude / func2[i], func1[i].Phase);
    }

    return result;
  }

  public static UnwrappedAmplitudePhaseSpectrum operator *(AmplitudeFunction func1, UnwrappedAmplitudePhaseSpectrum func2) {
    CheckAxes(func1.Axis, func2.Axis);

    var result = new UnwrappedAmplitudePhaseSpectrum(func2.Axis);
    for (var i = 0; i < result.Length; i++) {
      // Works like the wrapped overload but keeps the unwrapped phase, so accumulated turns such
      // as 7π survive the scaling.
      result[i] = new AmplitudePhaseUnwrapped(func1[i] * func2[i].Amplitude, func2[i].Phase);
    }

    return result;
  }

  public static UnwrappedAmplitudePhaseSpectrum operator *(UnwrappedAmplitudePhaseSpectrum func1, AmplitudeFunction func2) {
    return func2 * func1;
  }

  public static UnwrappedAmplitudePhaseSpectrum operator /(UnwrappedAmplitudePhaseSpectrum func1, AmplitudeFunction func2) {
    CheckAxes(func1.Axis, func2.Axis);

    var result = new UnwrappedAmplitudePhaseSpectrum(func2.Axis);
    for (var i = 0; i < result.Length; i++) {
      // Divides only the amplitude and carries the unwrapped phase over as is, whole turns
      // included.
      result[i] = new AmplitudePhaseUnwrapped(func1[i].Amplitude / func2[i], func1[i].Phase);
    }

    return result;
  }

  public static AmplitudeFunction operator *(AmplitudeFunction func1, AmplitudeFunction func2) {
    CheckAxes(func1.Axis, func2.Axis);

    // Element-wise product of the two amplitude sets on func2's axis; Amplitude's operator *
    // multiplies the Values at each line.
    var result = new AmplitudeFunction(func2.Axis);
    for (var i = 0; i < result.Count; i++) {
      result[i] = func1[i] * func2[i];
    }

    return result;
  }

  public static AmplitudeFunction operator /(AmplitudeFunction func1, AmplitudeFunction func2) {
    CheckAxes(func1.Axis, func2.Axis);

    var result = new AmplitudeFunction(func2.Axis);
    for (var i = 0; i < result.Count; i++) {
      // Element-wise quotient; each line goes through Amplitude's operator /, whose constructor
      // clamps the result to 0 or more.
      result[i] = func1[i] / func2[i];
    }

    return result;
  }

  private static void CheckAxes(IFrequencyAxis first, IFrequencyAxis second) {
    // Every arithmetic operator above calls this before pairing values by index. Compatibility is
    // whatever IsCompatibleWith decides.
    if (!first.IsCompatibleWith(second)) {
      throw new System.ArgumentException("Frequency sets of the two functions to be multiplied or divided must be equal.");
    }
  }
}

/// <summary>
/// Transfer function with magnitude and phase.
/// </summary>
public class AmplitudePhaseSpectrum : IBandSeries, System.ICloneable, IIdentified {
  /// <summary>
  /// Not readonly, because Read replaces both the axis and the values array after construction.
  /// </summary>
  private IFrequencyAxis axis;
  private AmplitudePhase[] values;

  /// <summary>
  /// Each instance gets its own Identity, including copies, so a Clone never shares the original's
  /// Id.
  /// </summary>
  private readonly Identity id = new Identity();

  private static readonly Version version = new Version(1, 0);

  /// <summary>
  /// Default constructor. Creates transfer function with magnitude 0 and zero phase.
  /// </summary>
  public AmplitudePhaseSpectrum(IFrequencyAxis frequencies) {
    axis = frequencies;
    // Entries start as default AmplitudePhase, with amplitude 0 and phase 0.
    values = new AmplitudePhase[axis.Count];
  }

  /// <summary>
  /// Constructor.
  /// </summary>
  public AmplitudePhaseSpectrum(IFrequencyAxis frequencies, System.Collections.Generic.ICollection<AmplitudePhase> amplitudePhases) {
    // Taking an ICollection lets Count be checked without enumerating. A mismatch throws a plain
    // System.Exception, unlike AmplitudeFunction, which throws ArgumentException.
    if (frequencies.Count != amplitudePhases.Count) {
      throw new System.Exception("Number of frequencies must be the the same as the number of values.");
    }

    axis = frequencies;
    values = System.Linq.Enumerable.ToArray(amplitudePhases);
  }

  public AmplitudePhaseSpectrum(AmplitudePhaseSpectrum other) {
    // The axis reference is shared with other. The values go into a fresh array of structs, so
    // later index writes on either spectrum do not reach the other.
    axis = other.axis;
    values = System.Linq.Enumerable.ToArray(other.values);
  }

  /// <summary>
  /// Constructor.
  /// </summary>
  public AmplitudePhaseSpectrum(SignalBlockSpectrumMagPhase block) {
    id = new Identity();

    axis = block.Count;
    values = new AmplitudePhase[axis.Count];

    for (var i = 0; i < axis.Count; i++) {
      values[i] = block[i];
    }
  }

  /// <summary>
  /// Clone.
  /// </summary>
  public object Clone() {
    // Goes through the copy constructor, so the clone shares the axis, owns a separate values
    // array and has a new Identity.
    return new AmplitudePhaseSpectrum(this);
  }

  public Identity Id {
    get {
      return id;
    }
  }

  public string TypeName {
    get {
      // This string must match the name passed to the registry in RegisterType. The unwrapped
      // spectrum uses a different name.
      return "BRASATRA.SignalProc.TransferFunctionMagPhase";
    }
  }

  public Version Version {
    get {
      return version;
    }
  }

  public void Read(DataStore store, Key key, ReadContext context) {
    // Uses the same two key suffixes as Write. The axis entry replaces the current axis, then
    // values is passed by ref so the store can replace the array.
    axis = (IFrequencyAxis)DataRegistry.atku(store, key + "_frequencies", context);
    store.trfk(key + "_values", ref values, null);
  }

  public void Write(DataStore store, Key key, WriteContext context) {
    // The axis is stored under key + "_frequencies" and the values under key + "_values". Changing
    // a suffix here without changing Read makes the two disagree.
    DataRegistry.atku((ISerializable)axis, store, key + "_frequencies", context);
    store.trdo(key + "_values", values);
  }

  /// <summary>
  /// Returns the frequency set against which magnitude and phase are defined.
  /// </summary>
  public IFrequencyAxis Axis {
    get {
      return axis;
    }
  }

  /// <summary>
  /// Returns the length of the frequency axis.
  /// </summary>
  public int Size {
    get {
      return axis.Count;
    }
  }

  /// <summary>
  /// Gets and sets magnitude and phase at given frequency line.
  /// </summary>
  public AmplitudePhase this[int i] {
    get {
      return values[i];
    }
    set {
      values[i] = value;
    }
  }

  /// <summary>
  /// Copies the data from another spectrum with identical frequency set.
  /// In case the frequency set is different, an exception will be thrown.
  /// </summary>
  public void CopyFrom(AmplitudePhaseSpectrum other) {
    // Only a compatible axis is accepted. Values are copied line by line into the existing array,
    // so this spectrum keeps its own axis object and Identity.
    if (!axis.IsCompatibleWith(other.Axis)) {
      throw new System.Exception("Cannot copy from spectrum with different frequency set");
    }

    for (var i = 0; i < Size; i++) {
      values[i] = other[i];
    }
  }

  public SignalBlockSpectrumMagPhase ApplyTo(SignalBlockSpectrumMagPhase block) {
    // Builds a new SignalBlockSpectrumMagPhase from the given block, calls ApplyFilter on it with
    // this spectrum, and returns that new block.
    var result = new SignalBlockSpectrumMagPhase(block);
    result.ApplyFilter(this);
    return result;
  }

  public static implicit operator TransferFunction(AmplitudePhaseSpectrum spec) {
    // Builds a TransferFunction on the same axis and assigns each AmplitudePhase to the matching
    // line, relying on the implicit conversions defined for AmplitudePhase.
    var result = new TransferFunction(spec.axis);
    for (var i = 0; i < spec.Size; i++) {
      result[i] = spec[i];
    }

    return result;
  }

  public UnwrappedAmplitudePhaseSpectrum Unwrap(out double phaseOffset) {
    // The result is created on the same axis. SpectrumMath.tbgm reads the wrapped values, writes
    // straight into the result's backing array (exposed by GetValues), and returns a phase offset
    // through the out parameter.
    var result = new UnwrappedAmplitudePhaseSpectrum(axis);
    SpectrumMath.tbgm(values, result.GetValues(), out phaseOffset);
    return result;
  }

  internal AmplitudePhase[] GetValues() {
    // Returns the live backing array, not a copy, so code in the same assembly can write entries
    // in place; Unwrap relies on this.
    return values;
  }

  internal static void RegisterType() {
    // Registers the TypeName string and version with a factory that builds an instance on a
    // one-line FrequencySet. Read, when called, replaces both its axis and its values.
    DataRegistry.atku("BRASATRA.SignalProc.TransferFunctionMagPhase", version, () => new AmplitudePhaseSpectrum(new FrequencySet(new double[1])));
  }
}

/// <summary>
/// Transfer function with magnitude and unwrapped phase.
/// </summary>
public class UnwrappedAmplitudePhaseSpectrum : IResultSeries, System.ICloneable, IIdentified {
  /// <summary>
  /// Read, Write, TypeName and RegisterType all share these constants, so the key suffixes and the
  /// stored name cannot drift apart.
  /// </summary>
  private const string FrequenciesSuffix = "_frequencies";
  private const string ValuesSuffix = "_values";
  private const string SerializedName = "BRASATRA.SignalProc.TransferFunctionMagPhaseUnwrapped";

  private AmplitudePhaseUnwrapped[] values;
  private IFrequencyAxis axis;

  /// <summary>
  /// A fresh Identity per instance, so copies and clones get their own Id.
  /// </summary>
  private readonly Identity id = new Identity();

  private static readonly Version version = new Version(1, 0);

  /// <summary>
  /// Default constructor. Creates transfer function with magnitude 0 and zero phase.
  /// </summary>
  public UnwrappedAmplitudePhaseSpectrum(IFrequencyAxis frequencies) {
    // Entries start as default AmplitudePhaseUnwrapped, with amplitude 0 and unwrapped phase 0.
    Axis = frequencies;
    values = new AmplitudePhaseUnwrapped[Axis.Count];
  }

  /// <summary>
  /// Constructor.
  /// </summary>
  public UnwrappedAmplitudePhaseSpectrum(IFrequencyAxis frequencies, System.Collections.Generic.ICollection<AmplitudePhaseUnwrapped> amplitudePhases) {
    if (frequencies.Count != amplitudePhases.Count) {
      throw new System.Exception("Number of frequencies must be the the same as the number of values.");
    }

    Axis = frequencies;
    values = System.Linq.Enumerable.ToArray(amplitudePhases);
  }

  /// <summary>
  /// Shares the axis reference and copies the struct values into a new array, so later writes on
  /// one spectrum do not affect the other.
  /// </summary>
  public UnwrappedAmplitudePhaseSpectrum(UnwrappedAmplitudePhaseSpectrum other) {
    Axis = other.Axis;
    values = System.Linq.Enumerable.ToArray(other.values);
  }

  /// <summary>
  /// Constructor.
  /// </summary>
  public UnwrappedAmplitudePhaseSpectrum(SignalBlockSpectrumMagPhaseUnwrapped block) {
    id = new Identity();

    Axis = block.Count;
    values = new AmplitudePhaseUnwrapped[Axis.Count];

    for (var i = 0; i < Axis.Count; i++) {
      values[i] = block[i];
    }
  }

  /// <summary>
  /// Clone.
  /// </summary>
  public object Clone() {
    return new UnwrappedAmplitudePhaseSpectrum(this);
  }

  public Identity Id {
    get {
      return id;
    }
  }

  public string TypeName {
    get {
      return SerializedName;
    }
  }

  public Version Version {
    get {
      return version;
    }
  }

  public void Read(DataStore store, Key key, ReadContext context) {
    // Reads back from exactly the keys Write uses, the axis first, then passes the values array by
    // ref to the store.
    Axis = (IFrequencyAxis)DataRegistry.atku(store, key + FrequenciesSuffix, context);
    store.trfk(key + ValuesSuffix, ref values, null);
  }

  public void Write(DataStore store, Key key, WriteContext context) {
    DataRegistry.atku((ISerializable)Axis, store, key + FrequenciesSuffix, context);
    store.trdo(key + ValuesSuffix, values);
  }

  /// <summary>
  /// Returns the frequency set against which magnitude and phase are defined.
  /// </summary>
  public IFrequencyAxis Axis {
    get {
      return axis;
    }
    // Private setter, so only constructors and Read can change the axis.
    private set {
      axis = value;
    }
  }

  /// <summary>
  /// Returns the length of the frequency axis.
  /// </summary>
  public int Length {
    get {
      return Axis.Count;
    }
  }

  /// <summary>
  /// Gets and sets magnitude and phase at given frequency line.
  /// </summary>
  public AmplitudePhaseUnwrapped this[int i] {
    get {
      return values[i];
    }
    set {
      values[i] = value;
    }
  }

  /// <summary>
  /// Copies the data from another spectrum with identical frequency set.
  /// In case the frequency set is different, an exception will be thrown.
  /// </summary>
  public void CopyFrom(UnwrappedAmplitudePhaseSpectrum other) {
    if (!Axis.IsCompatibleWith(other.Axis)) {
      throw new System.Exception("Cannot copy from spectrum with different frequency set.");
    }

    for (var i = 0; i < Length; i++) {
      values[i] = other[i];
    }
  }


  public SignalBlockSpectrumMagPhaseUnwrapped ApplyTo(SignalBlockSpectrumMagPhaseUnwrapped block) {
    // Builds a new block from the given one and applies this spectrum to it through ApplyFilter.
    var result = new SignalBlockSpectrumMagPhaseUnwrapped(block);
    result.ApplyFilter(this);
    return result;
  }

  /// <summary>
  /// Creates a complex spectrum.
  /// </summary>
  public static implicit operator TransferFunction(UnwrappedAmplitudePhaseSpectrum spec) {
    var result = new TransferFunction(spec.Axis);
    for (var i = 0; i < spec.Length; i++) {
      result[i] = spec[i];
    }

    return result;
  }

  /// <summary>
  /// Each phase passes through the conversion to AmplitudePhase, which wraps it into [0, 2π) and
  /// drops the turn count. An unwrapped 7 rad becomes about 0.717 rad, so getting back to unwrapped
  /// form means unwrapping again.
  /// </summary>
  public static implicit operator AmplitudePhaseSpectrum(UnwrappedAmplitudePhaseSpectrum spec) {
    var result = new AmplitudePhaseSpectrum(spec.Axis);
    for (var i = 0; i < spec.Length; i++) {
      result[i] = spec[i];
    }

    return result;
  }

  /// <summary>
  /// Returns the live backing array, the same one the indexer reads and writes.
  /// </summary>
  internal AmplitudePhaseUnwrapped[] GetValues() {
    return values;
  }

  internal static void RegisterType() {
    // The factory builds an instance on a one-line FrequencySet under SerializedName and version.
    // Read, when called, replaces both its axis and its values.
    DataRegistry.atku(SerializedName, version, () => new UnwrappedAmplitudePhaseSpectrum(new FrequencySet(new double[1])));
  }
}

// *********************************************** Scalars ********************************************************

/// <summary>
/// Amplitude.
/// </summary>
public struct Amplitude : IBinaryValue {
  /// <summary>
  /// Never negative once constructed, because the constructor clamps; default(Amplitude) holds 0.
  /// </summary>
  private readonly double value;

  /// <summary>
  /// Constructor.
  /// </summary>
  public Amplitude(double amplitude) {
    // Negative input is clamped to 0, so -0.3 becomes 0.
    value = System.Math.Max(amplitude, 0);
  }

  /// <summary>
  /// Value.
  /// </summary>
  public double Value {
    get {
      return value;
    }
  }

  public static Amplitude operator +(Amplitude a1, Amplitude a2) {
    // Even combined values go back through the constructor, so its clamp still applies.
    return new Amplitude(a1.Value + a2.Value);
  }

  public static Amplitude operator *(Amplitude a1, Amplitude a2) {
    return new Amplitude(a1.Value * a2.Value);
  }

  public static Amplitude operator /(Amplitude a1, Amplitude a2) {
    // The quotient goes through the constructor, so 3 divided by 2 gives 1.5.
    return new Amplitude(a1.Value / a2.Value);
  }

  public IBinaryValue FromBytes(byte[] bytes) {
    // Reads a double from the first eight bytes in the machine's byte order and applies the
    // constructor's clamp.
    return new Amplitude(System.BitConverter.ToDouble(bytes, 0));
  }

  public string SerializedTypeName() {
    return "BRASATRA.SignalProc.Amplitude";
  }

  public byte[] ToBytes() {
    // Eight bytes in BitConverter's machine byte order. AmplitudePhase depends on this fixed
    // length to split its serialized form.
    return System.BitConverter.GetBytes(Value);
  }
}

/// <summary>
/// Gain expressed in decibels: negativ values attenuate and positive values amplify the signal.
/// </summary>
public struct Decibel : IBinaryValue {
  /// <summary>
  /// Stored as a level in dB, not as a linear gain.
  /// </summary>
  private readonly double decibels;

  private static double FromDecibels(double level, double reference) {
    // Linear value is reference times 10^(level/20). Level 20 with reference 1 gives 10; level -6
    // gives about 0.501.
    return System.Math.Pow(10, level / 20) * reference;
  }

  private static double ToDecibels(double amplitude, double reference) {
    // Zero maps to double.MinValue instead of negative infinity. FromDecibels of that level gives
    // 0 again, so zero amplitude survives a round trip.
    if (amplitude <= 0) {
      return double.MinValue;
    }

    // Ratio to the reference in dB. Amplitude 10 over reference 1 gives 20; amplitude 0.5 gives
    // about -6.02.
    return 20 * System.Math.Log10(amplitude / reference);
  }

  /// <summary>
  /// Constructor.
  /// </summary>
  public Decibel(Amplitude amplitude, Amplitude reference) {
    decibels = ToDecibels(amplitude.Value, reference.Value);
  }

  /// <summary>
  /// Constructor.
  /// </summary>
  public Decibel(Amplitude amplitude) {
    // Uses reference 1, so the level is relative to unit amplitude.
    decibels = ToDecibels(amplitude.Value, 1);
  }

  /// <summary>
  /// Constructor.
  /// </summary>
  public Decibel(double level) {
    // Takes the level as given with no range check; positive levels amplify and negative ones
    // attenuate.
    decibels = level;
  }

  /// <summary>
  /// Value.
  /// </summary>
  public double Decibels {
    get {
      return decibels;
    }
  }

  /// <summary>
  /// Converts to gain (inverse computation cannot be defined).
  /// </summary>
  public Amplitude ToAmplitude() {
    // Gain relative to unit reference, so 20 dB gives Amplitude 10.
    return new Amplitude(FromDecibels(Decibels, 1));
  }

  /// <summary>
  /// Converts to gain, scales with the supplied value (inverse computation cannot be defined).
  /// </summary>
  public Amplitude ToAmplitude(Amplitude reference) {
    return new Amplitude(FromDecibels(Decibels, reference.Value));
  }

  public static Amplitude operator *(Amplitude op1, Decibel op2) {
    // Scales op1 by the gain, so amplitude 2 times 6.02 dB gives about 4.
    return new Amplitude(FromDecibels(op2.Decibels, op1.Value));
  }

  public static Amplitude operator *(Decibel op1, Amplitude op2) {
    return new Amplitude(FromDecibels(op1.Decibels, op2.Value));
  }

  public static System.Numerics.Complex operator *(Decibel op1, System.Numerics.Complex op2) {
    // The real and imaginary parts are scaled by the same linear factor, so the angle of op2 is
    // kept and only its magnitude changes.
    return new System.Numerics.Complex(FromDecibels(op1.Decibels, op2.Real), FromDecibels(op1.Decibels, op2.Imaginary));
  }

  public static double operator *(Decibel op1, double op2) {
    // Returns a plain double with no clamp. For example, -20 dB times 5.0 gives 0.5, and a
    // negative op2 stays negative.
    return FromDecibels(op1.Decibels, op2);
  }

  public static double operator *(double op1, Decibel op2) {
    return op2 * op1;
  }

  public static System.Numerics.Complex operator *(System.Numerics.Complex op1, Decibel op2) {
    return op2 * op1;
  }


  public static Decibel operator *(Decibel op1, Decibel op2) {
    // Levels add because the linear gains multiply, so 6 dB times 3 dB gives 9 dB.
    return new Decibel(op1.Decibels + op2.Decibels);
  }

  public IBinaryValue FromBytes(byte[] bytes) {
    // Reads a dB level stored as eight bytes.
    return new Decibel(System.BitConverter.ToDouble(bytes, 0));
  }

  public string SerializedTypeName() {
    return "BRASATRA.SignalProc.Db";
  }

  public byte[] ToBytes() {
    return System.BitConverter.GetBytes(Decibels);
  }
}

/// <summary>
/// Magnitude and phase .
/// </summary>
public struct AmplitudePhase : IBinaryValue {
  private readonly Phase phase;
  private readonly Amplitude amplitude;

  /// <summary>
  /// Byte length of a serialized Amplitude, computed once from a default instance. FromBytes uses
  /// it to split the buffer.
  /// </summary>
  private static readonly int amplitudeSize;

  static AmplitudePhase() {
    amplitudeSize = new Amplitude().ToBytes().Length;
  }

  /// <summary>
  /// Constructor.
  /// </summary>
  public AmplitudePhase(Amplitude amplitude, Phase phase) {
    this.amplitude = amplitude;
    this.phase = phase;
  }

  /// <summary>
  /// Phase in [0, 2PI) radians.
  /// </summary>
  public Phase Phase {
    get {
      return phase;
    }
  }

  /// <summary>
  /// Value.
  /// </summary>
  public Amplitude Amplitude {
    get {
      return amplitude;
    }
  }

  public static AmplitudePhase operator *(AmplitudePhase op1, AmplitudePhase op2) {
    var a1 = new Amplitude(op1.Amplitude.Value * op2.Amplitude.Value);
    // Amplitudes multiply and phases add. The Phase constructor wraps the sum, so 3π/2 plus 3π/2
    // gives π.
    var a2 = new Phase(op1.Phase.Radians + op2.Phase.Radians);
    return new AmplitudePhase(a1, a2);
  }

  public static AmplitudePhase operator +(AmplitudePhase op1, AmplitudePhase op2) {
    // Addition goes through Complex. For example, 1∠0 plus 1∠π/2 becomes 1 + i, which converts
    // back to √2∠π/4.
    System.Numerics.Complex c1 = op1;
    System.Numerics.Complex c2 = op2;
    return (AmplitudePhase)(c1 + c2);
  }

  public static implicit operator System.Numerics.Complex(AmplitudePhase p) {
    // Converts polar to rectangular form: a·cos φ + i·a·sin φ.
    return new System.Numerics.Complex(p.Amplitude.Value * System.Math.Cos(p.Phase.Radians), p.Amplitude.Value * System.Math.Sin(p.Phase.Radians));
  }

  public static implicit operator AmplitudePhase(System.Numerics.Complex c) {
    // Complex.Phase lies in (-π, π]. The Phase constructor moves negative angles up, so -π/2
    // becomes 3π/2.
    return new AmplitudePhase(new Amplitude(c.Magnitude), new Phase(c.Phase));
  }

  /// <summary>
  /// Converts values with unwrapped phase to values with wrapped phase.
  /// </summary>
  public static AmplitudePhase[] ToAmplitudePhaseArray(AmplitudePhaseUnwrapped[] unwrapped) {
    // Each element goes through the implicit conversion from AmplitudePhaseUnwrapped, which wraps
    // its phase into [0, 2π).
    var result = new AmplitudePhase[unwrapped.Length];
    for (var i = 0; i < unwrapped.Length; i++) {
      result[i] = unwrapped[i];
    }

    return result;
  }

  public IBinaryValue FromBytes(byte[] bytes) {
    // The first amplitudeSize bytes are the amplitude and the rest goes whole to Phase.FromBytes,
    // matching the order ToBytes writes.
    var amp = new byte[amplitudeSize];
    System.Array.Copy(bytes, amp, amplitudeSize);

    var rest = bytes.Length - amplitudeSize;
    var phase = new byte[rest];
    System.Array.Copy(bytes, amplitudeSize, phase, 0, rest);

    return new AmplitudePhase(((Amplitude)new Amplitude().FromBytes(amp)), ((Phase)new Phase().FromBytes(phase)));
  }

  public string SerializedTypeName() {
    return "BRASATRA.SignalProc.AmplitudePhase";
  }

  public byte[] ToBytes() {
    // Amplitude bytes come first, then phase bytes, 16 in all. FromBytes depends on this order.
    var amp = Amplitude.ToBytes();
    var page = Phase.ToBytes();

    var result = new System.Collections.Generic.List<byte>();
    result.AddRange(System.Linq.Enumerable.ToList(amp));
    result.AddRange(System.Linq.Enumerable.ToList(page));

    return result.ToArray();
  }
}

/// <summary>
/// Magnitude and unwrapped phase.
/// </summary>
public struct AmplitudePhaseUnwrapped : IBinaryValue {
  private readonly PhaseUnwrapped phase;
  private readonly Amplitude amplitude;

  /// <summary>
  /// Same split length as in AmplitudePhase, taken from a default Amplitude.
  /// </summary>
  private static readonly int amplitudeSize;

  static AmplitudePhaseUnwrapped() {
    amplitudeSize = new Amplitude().ToBytes().Length;
  }

  /// <summary>
  /// Constructor.
  /// </summary>
  public AmplitudePhaseUnwrapped(Amplitude amplitude, PhaseUnwrapped phase) {
    this.amplitude = amplitude;
    this.phase = phase;
  }

  /// <summary>
  /// Phase in radians.
  /// </summary>
  public PhaseUnwrapped Phase {
    get {
      return phase;
    }
  }

  /// <summary>
  /// Value.
  /// </summary>
  public Amplitude Amplitude {
    get {
      return amplitude;
    }
  }

  public static AmplitudePhaseUnwrapped operator *(AmplitudePhaseUnwrapped op1, AmplitudePhaseUnwrapped op2) {
    var a1 = new Amplitude(op1.Amplitude.Value * op2.Amplitude.Value);
    // Unwrapped phases add without wrapping, so 3π/2 plus 3π/2 stays 3π.
    var a2 = new PhaseUnwrapped(op1.Phase.Radians + op2.Phase.Radians);
    return new AmplitudePhaseUnwrapped(a1, a2);
  }

  public static implicit operator System.Numerics.Complex(AmplitudePhaseUnwrapped p) {
    // Because of cos and sin, whole turns in the unwrapped phase do not change the complex value.
    return new System.Numerics.Complex(p.Amplitude.Value * System.Math.Cos(p.Phase.Radians), p.Amplitude.Value * System.Math.Sin(p.Phase.Radians));
  }

  public static implicit operator AmplitudePhase(AmplitudePhaseUnwrapped apu) {
    // The PhaseUnwrapped converts implicitly to Phase, which wraps it into [0, 2π) and drops the
    // turn count.
    return new AmplitudePhase(apu.Amplitude, apu.Phase);
  }

  public IBinaryValue FromBytes(byte[] bytes) {
    // Same layout as AmplitudePhase: amplitude bytes first, then the unwrapped phase, read back
    // without normalizing.
    var amp = new byte[amplitudeSize];
    System.Array.Copy(bytes, amp, amplitudeSize);

    var rest = bytes.Length - amplitudeSize;
    var phase = new byte[rest];
    System.Array.Copy(bytes, amplitudeSize, phase, 0, rest);

    return new AmplitudePhaseUnwrapped(((Amplitude)new Amplitude().FromBytes(amp)), ((PhaseUnwrapped)new PhaseUnwrapped().FromBytes(phase)));
  }

  public string SerializedTypeName() {
    return "BRASATRA.SignalProc.AmplitudePhase";
  }

  public byte[] ToBytes() {
    var amp = Amplitude.ToBytes();
    var page = Phase.ToBytes();

    var result = new System.Collections.Generic.List<byte>();
    result.AddRange(System.Linq.Enumerable.ToList(amp));
    result.AddRange(System.Linq.Enumerable.ToList(page));

    return result.ToArray();
  }
}

/// <summary>
/// Phase in radians.
/// </summary>
public struct Phase : IBinaryValue {
  private readonly double radians;

  private static double Normalize(double value) {
    // C#'s % keeps the sign of the dividend, so -π/2 % 2π stays -π/2 and the check below lifts it
    // to 3π/2. A value of 7 becomes 7 - 2π, about 0.717.
    value %= 2 * System.Math.PI;

    if (value < 0) {
      value += 2 * System.Math.PI;
    }

    return value;
  }

  /// <summary>
  /// Constructor.
  /// </summary>
  public Phase(double value) {
    // Every Phase built through this constructor is normalized; default(Phase) holds 0.
    radians = Normalize(value);
  }

  /// <summary>
  /// Value.
  /// </summary>
  public double Radians {
    get {
      return radians;
    }
  }

  /// <summary>
  /// The caller owns turns and passes the same variable on each call, together with the previous
  /// wrapped phase. This method updates turns whenever a roll-over is detected.
  /// </summary>
  public PhaseUnwrapped UnwrapAgainst(Phase previous, ref double turns, double threshold, out bool jump) {
    // if difference is higher than PI, it is considered that there was roll-over
    var diff = Radians - previous.Radians;
    // Example: previous 0.1 and current 6.2 give diff 6.1, which is above π. turns drops by one
    // and diff becomes about -0.183.
    if (diff > System.Math.PI) {
      turns = turns - 1;
      diff -= 2 * System.Math.PI;
    }

    // Example: previous 6.2 and current 0.1 give diff -6.1. turns rises by one and diff becomes
    // about 0.183.
    if (diff < -System.Math.PI) {
      turns = turns + 1;
      diff += 2 * System.Math.PI;
    }

    // jump reports a step still larger than threshold after the 2π correction. It changes neither
    // turns nor the returned value.
    jump = System.Math.Abs(diff) > threshold;

    // The wrapped value plus 2π for each accumulated turn, so 0.1 with turns 1 gives about 6.383.
    return new PhaseUnwrapped(Radians + (turns * 2) * System.Math.PI);
  }

  public IBinaryValue FromBytes(byte[] bytes) {
    // The value read back is normalized by the constructor.
    return new Phase(System.BitConverter.ToDouble(bytes, 0));
  }

  public string SerializedTypeName() {
    return "BRASATRA.SignalProc.Phase";
  }

  public byte[] ToBytes() {
    return System.BitConverter.GetBytes(Radians);
  }
}

/// <summary>
/// Phase measured in radians: counting argument multiplied by 2PI.
/// </summary>
public struct PhaseUnwrapped : IBinaryValue {
  /// <summary>
  /// Never normalized, so any number of radians such as 7π is kept.
  /// </summary>
  private readonly double radians;

  public PhaseUnwrapped(double value) {
    radians = value;
  }

  /// <summary>
  /// Value.
  /// </summary>
  public double Radians {
    get {
      return radians;
    }
  }

  public static PhaseUnwrapped operator +(PhaseUnwrapped p1, PhaseUnwrapped p2) {
    return new PhaseUnwrapped(p1.Radians + p2.Radians);
  }

  public static PhaseUnwrapped operator -(PhaseUnwrapped p1, PhaseUnwrapped p2) {
    return new PhaseUnwrapped(p1.Radians - p2.Radians);
  }

  public static implicit operator Phase(PhaseUnwrapped p) {
    // Wraps into [0, 2π) through Phase's constructor, losing whole turns.
    return new Phase(p.Radians);
  }

  public IBinaryValue FromBytes(byte[] bytes) {
    return new PhaseUnwrapped(System.BitConverter.ToDouble(bytes, 0));
  }

  public string SerializedTypeName() {
    return "BRASATRA.SignalProc.PhaseUnwrapped";
  }

  public byte[] ToBytes() {
    return System.BitConverter.GetBytes(Radians);
  }
}

/// <summary>
/// Frequency value [Hz].
/// </summary>
public struct SampleRate : IBinaryValue {
  private readonly double hertz;

  /// <summary>
  /// Constructor.
  /// </summary>
  public SampleRate(double frequency) {
    // Zero and negative rates throw a System.Exception, so 0 gives "Invalid frequency: 0".
    if (frequency <= 0) {
      throw new System.Exception("Invalid frequency: " + frequency);
    }

    hertz = frequency;
  }

  /// <summary>
  /// Frequency value in [Hz].
  /// </summary>
  public double Hertz {
    get {
      return hertz;
    }
  }

  /// <summary>
  /// Returns the time period corresponding to the frequency.
  /// </summary>
  public double Period {
    get {
      // Seconds per sample, so 48000 Hz gives about 20.8 µs.
      return 1 / Hertz;
    }
  }

  /// <summary>
  /// Sample rate of 44,056 [Hz].
  /// </summary>
  public static SampleRate Rate44056 {
    get {
      return new SampleRate(44056);
    }
  }

  /// <summary>
  /// Sample rate of 44.1 kHz.
  /// </summary>
  public static SampleRate Rate44100 {
    get {
      return new SampleRate(44100);
    }
  }

  /// <summary>
  /// Sample rate of 48 kHz.
  /// </summary>
  public static SampleRate Rate48000 {
    get {
      return new SampleRate(48000);
    }
  }

  /// <summary>
  /// Sample rate of 96 kHz.
  /// </summary>
  public static SampleRate Rate96000 {
    get {
      return new SampleRate(96000);
    }
  }

  /// <summary>
  /// Sample rate of 192 kHz.
  /// </summary>
  public static SampleRate Rate192000 {
    get {
      return new SampleRate(192000);
    }
  }

  public IBinaryValue FromBytes(byte[] bytes) {
    // Deserialized rates go through the same check and throw on a stored value of 0 or less.
    return new SampleRate(System.BitConverter.ToDouble(bytes, 0));
  }

  public string SerializedTypeName() {
    return "BRASATRA.SignalProc.SampleRate";
  }

  public byte[] ToBytes() {
    return System.BitConverter.GetBytes(Hertz);
  }

  /// <summary>
  /// Computes relative difference between two frequencies - between 0 (equal) and 1 (different).
  /// </summary>
  public static double RelativeDifference(SampleRate first, SampleRate second) {
    double n, m;
    // Orders the pair so n is the larger rate, which makes the result symmetric. For example,
    // 48000 and 44100 give 3900 / 48000 = 0.08125.
    if (first.Hertz > second.Hertz) {
      n = first.Hertz; m = second.Hertz;
    } else {
      n = second.Hertz; m = first.Hertz;
    }

    return (n - m) / n;
  }
}
