/*
 * Holds a spectrum as one AmplitudePhaseUnwrapped value per point of a frequency axis, the form
 * that SignalBlockSpectrumMagPhase.Unwrap produces. It supports copying, filtering by an
 * UnwrappedAmplitudePhaseSpectrum in place or on a copy, and persistence. Implicit operators
 * convert it back to complex values or to wrapped AmplitudePhase values. Every pairwise operation
 * checks the axes with IsCompatibleWith and throws on a mismatch.
 */
using System;
using System.Linq;


/// <summary>
/// Spectrum that contains the unwrapped magnitude and the phase representation.
/// </summary>
public class SignalBlockSpectrumMagPhaseUnwrapped : ICloneable, IIdentified, IVersioned, IPersistable, ISerializable
{
    static readonly Version ver = new Version (1, 0);
    const string saveTag = "BRASATRA.SignalProc.SignalBlockSpectrumMagPhaseUnwrapped";
    const string saveTagFrequencies = "_frequencies";
    const string saveTagValues = "_values";

    /// <summary>
    /// One value per axis point, sized from FreqSet.Count in the constructors. Unwrap writes into
    /// it through GetValues.
    /// </summary>
    AmplitudePhaseUnwrapped[] spectrum;
    readonly Identity sync = new Identity();

    /// <summary>
    /// Create a new spectrum that has the given frequency spacing, and
    /// value zero everywhere.
    /// </summary>
    public SignalBlockSpectrumMagPhaseUnwrapped (IFrequencyAxis freqSet)
    {
        FreqSet = freqSet;
        // Elements start as default values until Unwrap or the indexer fills them.
        this.spectrum = new AmplitudePhaseUnwrapped[FreqSet.Count];
    }

    /// <summary>
    /// Copy a spectrum.
    /// </summary>
    public SignalBlockSpectrumMagPhaseUnwrapped (SignalBlockSpectrumMagPhaseUnwrapped spec)
    {
        FreqSet = spec.FreqSet;
        // Shares the axis and copies the values, so the two spectra change independently.
        this.spectrum = spec.spectrum.ToArray ();
    }

    /// <summary>
    /// Clone.
    /// </summary>
    public object Clone ()
    {
        return new SignalBlockSpectrumMagPhaseUnwrapped (this);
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
        // The axis comes first, then the values, matching the order Serialize writes them.
        FreqSet = (IFrequencyAxis)DataRegistry.ReadObject (input, key + saveTagFrequencies, context);
        input.ReadType<AmplitudePhaseUnwrapped> (key + saveTagValues, ref spectrum, null);
    }

    ///<inheritdoc/>
    public void Serialize (DataStore output, Key key, WriteContext context)
    {
        DataRegistry.WriteObject ((ISerializable)FreqSet, output, key + saveTagFrequencies, context);
        output.WriteType<AmplitudePhaseUnwrapped> (key + saveTagValues, spectrum);
    }


    /// <summary>
    /// Gets the frequency set.
    /// </summary>
    public IFrequencyAxis FreqSet { get; private set; }

    /// <summary>
    /// Gets the number values.
    /// </summary>
    public int Count => FreqSet.Count;

    /// <summary>
    /// Index operator.
    /// </summary>
    /// <param name="i">Array index.</param>
    public AmplitudePhaseUnwrapped this[int i]
    {
        get { return spectrum[i]; }
        set { spectrum[i] = value; }
    }

    /// <summary>
    /// Copies the given spectrum to this object.
    /// </summary>
    /// <param name="spec">magnitude-phase representation.</param>
    public void CopyFrom(SignalBlockSpectrumMagPhaseUnwrapped spec)
    {
        // A different axis throws instead of being adopted, so the array length never changes
        // here.
        if (!FreqSet.IsCompatibleWith(spec.FreqSet))
            throw new System.Exception("Cannot copy from spectrum with different frequency set");

        for (int i = 0; i < Count; i++)
            spectrum [i] = spec [i];
    }

    /// <summary>
    /// Multiplies the values of this spectrum pairwise per frequency with the given filter.
    /// </summary>
    /// <param name="filter">Filter over frequency</param>
    public void ApplyFilter(UnwrappedAmplitudePhaseSpectrum filter)
    {
        if (!FreqSet.IsCompatibleWith(filter.Axis))
            throw new System.Exception("Cannot apply filter with different frequency set");

        // Multiplies in place, one product per index, through the AmplitudePhaseUnwrapped operator
        // with the filter's value.
        for (int i = 0; i < Count; i++)
            spectrum [i] *= filter [i];
    }

    /// <summary>
    /// Returns a copy of this spectrum with the given filter applied.
    /// </summary>
    /// <param name="filter">Filter over frequency</param>
    /// <returns>Filtered spectrum</returns>
    public SignalBlockSpectrumMagPhaseUnwrapped Filtered(UnwrappedAmplitudePhaseSpectrum filter)
    {
        // Copying first leaves this spectrum unchanged.
        SignalBlockSpectrumMagPhaseUnwrapped ret = new SignalBlockSpectrumMagPhaseUnwrapped(this);
        ret.ApplyFilter(filter);
        return ret;
    }

    /// <summary>
    /// Convert to SignalBlockSpectrum.
    /// </summary>
    public static implicit operator SignalBlockSpectrum(SignalBlockSpectrumMagPhaseUnwrapped spec)
    {
        SignalBlockSpectrum out_spec = new SignalBlockSpectrum(spec.FreqSet);
        // Each value goes through the explicit conversion to Complex, and the resulting spectrum
        // shares this axis.
        for (int i = 0; i < spec.Count; ++i)
            out_spec[i] = (System.Numerics.Complex)spec[i];

        return out_spec;
    }

    /// <summary>
    /// Convert to SignalBlockSpectrumMagPhase.
    /// </summary>
    public static implicit operator SignalBlockSpectrumMagPhase(SignalBlockSpectrumMagPhaseUnwrapped spec)
    {
        SignalBlockSpectrumMagPhase out_spec = new SignalBlockSpectrumMagPhase(spec.FreqSet);
        // Each value is converted through the explicit AmplitudePhase conversion. This lets an
        // unwrapped spectrum be passed where a SignalBlockSpectrumMagPhase is expected.
        for (int i = 0; i < spec.Count; ++i)
            out_spec[i] = (AmplitudePhase)spec[i];

        return out_spec;
    }

    /// <summary>
    /// Returns the internal array itself. SignalBlockSpectrumMagPhase.Unwrap fills it directly.
    /// </summary>
    internal AmplitudePhaseUnwrapped[] GetValues () { return spectrum; }


    internal static void RegisterType ()
    {
        // The registry factory builds an instance on a one-frequency axis, because the public
        // constructor needs an axis.
        DataRegistry.Register (saveTag, ver, delegate {
            return new SignalBlockSpectrumMagPhaseUnwrapped ((IFrequencyAxis)new FrequencySet (new double[] { 0.0 }));
        });
    }
}
