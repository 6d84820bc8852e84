/*
 * Holds a spectrum as one AmplitudePhase value per point of a frequency axis, for work that needs
 * magnitude and wrapped phase separately. It is filled from a complex spectrum through
 * SignalBlockSpectrum's implicit operator or element by element. An AmplitudePhaseSpectrum filter
 * can multiply it in place or on a copy, and it converts back to complex values. Unwrap hands the
 * values to SpectrumMath.UnwrapPhase, which writes straight into a new unwrapped spectrum's array
 * and reports the starting phase.
 */
using System;
using System.Linq;


/// <summary>
/// Spectrum that contains the magnitude and the phase representation.
/// </summary>
public class SignalBlockSpectrumMagPhase : ICloneable, IIdentified, IVersioned, IPersistable, ISerializable
{
    static readonly Version ver = new Version (1, 0);
    const string saveTag = "BRASATRA.SignalProc.SignalBlockSpectrumMagPhase";
    const string saveTagFrequencies = "_frequencies";
    const string saveTagValues = "_values";

    /// <summary>
    /// One value per axis point. The constructors size it from FreqSet.Count, and Count reads the
    /// axis, so the two must agree.
    /// </summary>
    private AmplitudePhase[] spectrum;
    readonly Identity sync = new Identity();

    /// <summary>
    /// Create a new spectrum that has the given frequency spacing, and value zero everywhere.
    /// </summary>
    /// <param name="freqSet">Element counts and frequencies</param>
    public SignalBlockSpectrumMagPhase(IFrequencyAxis freqSet)
    {
        this.FreqSet = freqSet;
        this.spectrum = new AmplitudePhase[FreqSet.Count];
    }

    /// <summary>
    /// Copy a spectrum.
    /// </summary>
    public SignalBlockSpectrumMagPhase (SignalBlockSpectrumMagPhase spec)
    {
        this.FreqSet = spec.FreqSet;
        // Shares the axis and copies the values, so edits to either spectrum stay separate.
        this.spectrum = spec.spectrum.ToArray ();
    }

    /// <summary>
    /// Clone.
    /// </summary>
    public object Clone ()
    {
        return new SignalBlockSpectrumMagPhase (this);
    }

    /// <summary>
    /// Get synchronization data for class
    /// </summary>
    public Identity Id => sync;

    /// <summary>
    /// Get string tag, which identifies this class when saving.
    /// </summary>
    public string TypeName => saveTag;

    ///<inheritdoc/>
    public Version Version => ver;



    ///<inheritdoc/>
    public void Deserialize (DataStore input, Key key, ReadContext context)
    {
        // The axis comes first, then the values, in the same order Serialize writes them.
        FreqSet = (IFrequencyAxis)DataRegistry.ReadObject (input, key + saveTagFrequencies, context);
        input.ReadType<AmplitudePhase> (key + saveTagValues, ref spectrum, null);
    }

    ///<inheritdoc/>
    public void Serialize (DataStore output, Key key, WriteContext context)
    {
        DataRegistry.WriteObject ((ISerializable)FreqSet, output, key + saveTagFrequencies, context);
        output.WriteType<AmplitudePhase> (key + saveTagValues, spectrum);
    }


    /// <summary>
    /// Gets the frequency set.
    /// </summary>
    public IFrequencyAxis FreqSet { get; private set; }
    
    /// <summary>
    /// Gets the number of values
    /// </summary>
    public int Count => FreqSet.Count;

    /// <summary>
    /// Index operator.
    /// </summary>
    public AmplitudePhase this[int i]
    {
        get { return spectrum[i]; }
        set { spectrum[i] = value; }
    }

    /// <summary>
    /// Copies the given spectrum to this object.
    /// </summary>
    /// <param name="spec">magnitude-phase representation.</param>
    public void CopyFrom (SignalBlockSpectrumMagPhase spec)
    {
        // Throws on a different axis instead of adopting it, so this spectrum keeps its own axis
        // and length.
        if (!FreqSet.IsCompatibleWith(spec.FreqSet))
            throw new Exception("Cannot copy from spectrum with different frequency set");

        for (int i = 0; i < Count; i++)
            this.spectrum [i] = spec [i];
    }

    /// <summary>
    /// Multiplies the values of this spectrum pairwise per frequency with the given filter.
    /// Used to apply transfer functions.
    /// </summary>
    /// <param name="Level">Filter over frequency</param>
    public void ApplyFilter(AmplitudePhaseSpectrum Level)
    {
        // Multiplies each value in place by the filter value at the same index, using the
        // AmplitudePhase product. The axis check keeps the indices aligned.
        if (!FreqSet.IsCompatibleWith(Level.Axis))
            throw new Exception("Cannot apply filter with different frequency set");

        for (int i = 0; i < Count; ++i)
            spectrum[i] *= Level[i];
    }

    /// <summary>
    /// Returns a copy of this spectrum with the given filter applied.
    /// </summary>
    /// <param name="Level">Filter over frequency</param>
    /// <returns>Filtered magnitude-phase spectrum</returns>
    public SignalBlockSpectrumMagPhase Filtered(AmplitudePhaseSpectrum Level)
    {
        // The copy constructor copies the values first, so this spectrum is left unchanged.
        SignalBlockSpectrumMagPhase ret = new SignalBlockSpectrumMagPhase(this);
        ret.ApplyFilter(Level);
        return ret;
    }

    /// <summary>
    /// Convert to SignalBlockSpectrum.
    /// </summary>
    public static implicit operator SignalBlockSpectrum(SignalBlockSpectrumMagPhase spec)
    {
        // The result shares this axis, and each value goes through the explicit AmplitudePhase to
        // Complex conversion.
        SignalBlockSpectrum out_spec = new SignalBlockSpectrum(spec.FreqSet);
        for (int i = 0; i < spec.Count; ++i)
            out_spec[i] = (System.Numerics.Complex)spec[i];

        return out_spec;
    }


    /// <summary>
    /// Unwrap phase to a continous spectrum, specified by an initial phase. 
    /// </summary>
    /// <param name="prePhase">The initial phase or the phase of the zero-frequency</param>
    /// <returns>The unwrapped spectrum</returns>
    public SignalBlockSpectrumMagPhaseUnwrapped Unwrap (out double prePhase)
    {
        // The new spectrum starts at default values on the same axis. UnwrapPhase then fills its
        // array from this spectrum's values, so nothing needs copying back.
        SignalBlockSpectrumMagPhaseUnwrapped unwrappedSpec = new SignalBlockSpectrumMagPhaseUnwrapped(FreqSet);
        SpectrumMath.UnwrapPhase(spectrum, unwrappedSpec.GetValues(), out prePhase);
        return unwrappedSpec;
    }

    /// <summary>
    /// Returns the internal array itself, so writes through it change this spectrum.
    /// </summary>
    internal AmplitudePhase[] GetValues () { return spectrum; }


    internal static void RegisterType ()
    {
        // The registry factory builds an instance on a one-frequency axis, because the public
        // constructor needs an axis.
        DataRegistry.Register (saveTag, ver,
            delegate { return new SignalBlockSpectrumMagPhase ((IFrequencyAxis)new FrequencySet (new double[] { 0.0 })); });
    }
}
