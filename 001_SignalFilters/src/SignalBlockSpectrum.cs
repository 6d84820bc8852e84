/*
 * Holds complex values over a frequency axis, one per frequency, and provides the arithmetic and
 * conversions used to filter and combine signal spectra. Every per-index operation between two
 * spectra first checks the axes with IsCompatibleWith and throws on a mismatch. The exception is
 * CopyFrom, which adopts the other axis instead. Implicit operators turn the values into
 * magnitude-only or magnitude-phase spectra, and ToUnwrappedMagPhase chains the second conversion
 * with phase unwrapping. TransferFunction multiplies the internal array directly through
 * ApplyToValues.
 */
using System;
using System.Numerics;
using System.Linq;


/// <summary>
/// Class that represents a frequency spectrum of a signal.
/// </summary>
public class SignalBlockSpectrum : ICloneable, IIdentified, IVersioned, IPersistable, ISerializable
{
    static readonly Version ver = new Version (1, 0);
    const string saveTag = "BRASATRA.SignalProc.SignalBlockSpectrum";
    const string saveTagFrequencies = "_frequencies";
    const string saveTagValues = "_values";

    
    /// <summary>
    /// The axis is shared by reference with whatever spectrum or filter it came from. Only CopyFrom
    /// and Deserialize replace it.
    /// </summary>
    IFrequencyAxis freqSet;
    /// <summary>
    /// One value per axis point. Count reads the axis, so the two lengths must stay equal for the
    /// loops to index correctly.
    /// </summary>
    Complex[] spectrum;
    readonly Identity sync = new Identity();

    /// <summary>
    /// Create a new spectrum that has the given frequency spacing, and
    /// value zero.
    /// </summary>
    public SignalBlockSpectrum(IFrequencyAxis freq)
    {
        this.freqSet = freq;
        this.spectrum = new Complex[freqSet.Count];

        for (int i = 0; i < this.spectrum.Length; i++)
            this.spectrum[i] = new Complex(0.0, 0.0);
    }

    /// <summary>
    /// Copy a spectrum.
    /// </summary>
    public SignalBlockSpectrum(SignalBlockSpectrum spec)
    {
        // The axis is shared, not copied, while the values are copied with ToArray, so changing
        // one spectrum leaves the other untouched.
        this.freqSet = spec.freqSet;
        this.spectrum = spec.spectrum.ToArray ();
    }

    ///<inheritdoc/>
    public object Clone()
    {
        return new SignalBlockSpectrum (this);
    }

    /// <summary>
    /// Get synchronization data for class
    /// </summary>
    public Identity Id => sync;

    /// <summary>
    /// Get tag, which identifies this class when saving.
    /// </summary>
    public string TypeName => saveTag;

    ///<inheritdoc/>
    public Version Version => ver;


    ///<inheritdoc/>
    public void Deserialize (DataStore input, Key key, ReadContext context)
    {
        // The axis is read first as a separate object through the registry; then the values
        // replace the array in one step.
        freqSet = (IFrequencyAxis)DataRegistry.ReadObject (input, key + saveTagFrequencies, context);
        input.Read (key + saveTagValues, ref spectrum, null);
    }

    ///<inheritdoc/>
    public void Serialize (DataStore output, Key key, WriteContext context)
    {
        // The axis must implement ISerializable, or this cast throws.
        DataRegistry.WriteObject ((ISerializable)freqSet, output, key + saveTagFrequencies, context);
        output.Write (key + saveTagValues, spectrum);
    }


    /// <summary>
    /// Return frequency set.
    /// </summary>
    public IFrequencyAxis FreqSet => freqSet;

    /// <summary>
    /// Get number of complex values.
    /// </summary>
    public int Count => freqSet.Count;

    /// <summary>
    /// Get or set the complex number at index i.
    /// </summary>
    public Complex this[int i]
    {
        get { return spectrum[i]; }
        set { spectrum[i] = value; }
    }

    /// <summary>
    /// Create a spectrum that has the given frequency set,
    /// and zero everywhere.
    /// </summary>
    public static SignalBlockSpectrum FromFrequencies(IFrequencyAxis freqSet)
    {
        return new SignalBlockSpectrum(freqSet);
    }

    /// <summary>
    /// Create a spectrum that has the given frequency set,
    /// and one everywhere.
    /// </summary>
    public static SignalBlockSpectrum CreateUnit(IFrequencyAxis freqSet)
    {
        SignalBlockSpectrum spec = new SignalBlockSpectrum(freqSet);
       
        for (int i = 0; i < spec.Count; i++)
            spec[i] = new Complex(1.0, 0.0);

        return spec;
    }

    /// <summary>
    /// Copy the given spectrum. No internal type conversions are
    /// performed, and the size of the buffer is adjusted accordingly.
    /// </summary>
    /// <param name="spec">The spectrum that should be copied.</param>
    public void CopyFrom (SignalBlockSpectrum spec)
    {
        // When the axes match, this spectrum keeps its own axis and array. Otherwise it takes
        // spec's axis and allocates a new array only if the lengths differ; every value is then
        // overwritten from spec. Example: copying a 30-point spectrum into a 10-point one switches
        // to the 30-point axis and a 30-element array.
        if (!freqSet.IsCompatibleWith(spec.FreqSet))
        {
            freqSet = spec.FreqSet;
            if (this.spectrum.Length != spec.spectrum.Length)
                this.spectrum = new Complex[spec.Count];
        }

        for (int i = 0; i < this.Count; i++){
            this.spectrum[i] = spec[i];
        }
    }

    /// <summary>
    /// Convert to SignalBlockSpectrumAmplitude
    /// </summary>
    public static implicit operator SignalBlockSpectrumAmplitude(SignalBlockSpectrum spec)
    {
        // Keeps only the magnitude of each value and drops the phase, so 3 + 4i becomes an
        // amplitude of 5.
        SignalBlockSpectrumAmplitude out_spec = new SignalBlockSpectrumAmplitude(spec.freqSet);
        for (int i = 0; i < spec.Count; ++i)
            out_spec[i] = new Amplitude(spec[i].Magnitude);

        return out_spec;
    }

    /// <summary>
    /// Convert to SignalBlockSpectrumMagPhase
    /// </summary>
    public static implicit operator SignalBlockSpectrumMagPhase(SignalBlockSpectrum spec)
    {
        SignalBlockSpectrumMagPhase out_spec = new SignalBlockSpectrumMagPhase(spec.freqSet);
        // Each value goes through the explicit Complex to AmplitudePhase conversion, and the
        // result shares this axis.
        for (int i = 0; i < spec.Count; ++i)
            out_spec[i] = (AmplitudePhase)spec[i];

        return out_spec;
    }

    /// <summary>
    /// Apply the given spectrum filter.
    /// </summary>
    /// <param name="Filter">Spectrum filter.</param>
    public void ApplyFilter(TransferFunction Filter)
    {
        // The filter multiplies this spectrum's array in place. The axis check is what keeps its
        // coefficient count in step with the values.
        if (!freqSet.IsCompatibleWith(Filter.Axis))
            throw new Exception("Cannot apply filter with different frequency set");

        Filter.ApplyToValues(spectrum);
    }

    /// <summary>
    /// Apply the given frequency response.
    /// </summary>
    /// <param name="spec">Frequency response.</param>
    public void ApplyResponse(IComplexResponse spec)
    {
        // Evaluates the response at each axis frequency and multiplies, so no axis check is
        // needed. freqSet[i] is passed as the frequency value itself, not as the index.
        for (int i = 0; i < Count; i++)
            spectrum[i] *= spec.Response(freqSet[i]);
    }

    /// <summary>
    /// Apply the given gain.
    /// </summary>
    /// <param name="spec">Gain.</param>
    public void ApplyGain(Decibel spec)
    {
        // Multiplies in place, using the operation that Complex and Decibel support together.
        for (int i = 0; i < Count; i++)
            spectrum[i] *= spec;
    }

    /// <summary>
    /// Scale this spectrum in place by the given factor.
    /// </summary>
    /// <param name="spec">The factor by which this spectrum should be scaled.</param>
    public void Scale(double spec)
    {
        // The factor becomes a complex number with zero imaginary part, so it scales the
        // magnitude. A negative factor flips the sign of both parts.
        for (int i = 0; i < Count; i++)
            spectrum[i] *= (Complex)spec;
    }


    /// <summary>
    /// Changes this spectrum by adding the given other spectrum.
    /// The argument spectrums have to have the same frequency axis.
    /// </summary>
    /// <param name="spec">Other spectrum to add.</param>
    public void Add(SignalBlockSpectrum spec)
    {
        // Works in place, unlike the + operator, which leaves both operands unchanged and returns
        // a new spectrum.
        if (!freqSet.IsCompatibleWith(spec.freqSet))
            throw new Exception("The two spectra to be added must have the same frequency base.");

        for (int i = 0; i < Count; i++)
            spectrum[i] += spec.spectrum[i];
    }

    /// <summary>
    /// Adds two spectrums.
    /// </summary>
    public static SignalBlockSpectrum operator +(SignalBlockSpectrum spec1, SignalBlockSpectrum spec2)
    {
        if (!spec1.freqSet.IsCompatibleWith(spec2.freqSet))
            throw new Exception ("The two spectra to be added must have the same frequency base.");

        // The result shares spec1's axis, while spec2's values are read by index only.
        var Out = new SignalBlockSpectrum(spec1.freqSet);

        for (int i = 0; i < Out.Count; i++)
            Out[i] = spec1[i] + spec2[i];

        return Out;
    }

    /// <summary>
    /// All components of the spectrum are subtracted from the corresponding components of minuend.
    /// Spectra must have identical frequency sets.
    /// </summary>
    /// <param name="spec1">The minuend.</param>
    /// <param name="spec2">The subtrahend.</param>
    /// <returns>The difference.</returns>
    public static SignalBlockSpectrum operator -(SignalBlockSpectrum spec1, SignalBlockSpectrum spec2)
    {
        if (!spec1.freqSet.IsCompatibleWith(spec2.freqSet))
            throw new Exception("The two spectra to be added must have the same frequency base.");

        var Out = new SignalBlockSpectrum(spec1.freqSet);

        for (int i = 0; i < Out.Count; i++)
            Out[i] = spec1[i] - spec2[i];

        return Out;
    }

    /// <summary>
    /// Unary negation.
    /// </summary>
    /// <param name="spec">The spectrum to negate.</param>
    /// <returns>The negated spectrum.</returns>
    public static SignalBlockSpectrum operator -(SignalBlockSpectrum spec)
    {
        // Each value becomes -re - im i, which keeps the magnitude and turns the phase by half a
        // turn.
        var Out = new SignalBlockSpectrum(spec.freqSet);
        for (int i = 0; i < Out.Count; i++)
            Out[i] = -spec[i];

        return Out;
    }

    /// <summary>
    /// Unwrap phase into seperate value phase.
    /// </summary>
    public SignalBlockSpectrumMagPhaseUnwrapped ToUnwrappedMagPhase(out double prePhase)
    {
        // Converts to magnitude-phase through the implicit operator, then unwraps that copy.
        // prePhase comes from SpectrumMath.UnwrapPhase.
        return ((SignalBlockSpectrumMagPhase)this).Unwrap(out prePhase);
    }

    /// <summary>
    /// Return the complex array.
    /// </summary>
    internal Complex[] GetValues () { return spectrum; }


    internal static void RegisterType()
    {
        // The registry factory builds an instance on a one-frequency axis holding a single zero
        // value, because the public constructor needs an axis.
        DataRegistry.Register(saveTag, ver, () => new SignalBlockSpectrum((IFrequencyAxis)new FrequencySet(new double[] { 0.0 })));
    }
}
