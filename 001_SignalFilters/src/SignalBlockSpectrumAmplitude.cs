/*
 * Holds one Amplitude per point of a frequency axis, a real-valued magnitude spectrum with no
 * phase, and supports copying, cloning and persistence. It is filled from a complex spectrum
 * through SignalBlockSpectrum's implicit conversion, or from a magnitude-phase spectrum through
 * CopyFrom. CopyFrom keeps only the Amplitude part of each value.
 */
using System;
using System.Linq;



/// <summary>
/// Represents a spectrum that contains a one-sided real-valued
/// frequency representation of complex-valued data.
/// </summary>
public class SignalBlockSpectrumAmplitude : ICloneable, IIdentified, IVersioned, IPersistable, ISerializable
{
    static readonly Version ver = new Version (1, 0);
    const string saveTag = "BRASATRA.SignalProc.SignalBlockSpectrumAmplitude";
    const string saveTagFrequencies = "_frequencies";
    const string saveTagValues = "_values";

    /// <summary>
    /// Sized to SpecFrequencies.Count in the constructors. Count reads the axis, so the array and
    /// axis must stay the same length.
    /// </summary>
    Amplitude[] spectrum;
    readonly Identity sync = new Identity();
    
    /// <summary>
    /// Gets the frequency set.
    /// </summary>
    public IFrequencyAxis SpecFrequencies { get; private set; }

    /// <summary>
    /// Create a new spectrum that has the given frequency spacing, and
    /// value zero everywhere.
    /// </summary>
    /// <param name="freqSet">frequency spacing</param>
    public SignalBlockSpectrumAmplitude (IFrequencyAxis freqSet)
    {
        SpecFrequencies = freqSet;
        // Elements start as default Amplitude values.
        this.spectrum = new Amplitude[SpecFrequencies.Count];
    }
    
    /// <summary>
    /// Copy a spectrum.
    /// </summary>
    /// <param name="spec">spectrum that should be copied.</param>
    public SignalBlockSpectrumAmplitude (SignalBlockSpectrumAmplitude spec)
    {
        // The axis reference is shared and the values are copied, so the two spectra change
        // independently.
        SpecFrequencies = spec.SpecFrequencies;
        this.spectrum = spec.spectrum.ToArray ();
    }

    /// <summary>
    /// Clone.
    /// </summary>
    public object Clone()
    {
        return new SignalBlockSpectrumAmplitude (this);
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
        // The axis is read before the values, in the same order Serialize writes them.
        SpecFrequencies = (IFrequencyAxis)DataRegistry.ReadObject (input, key + saveTagFrequencies, context);
        input.ReadType<Amplitude> (key + saveTagValues, ref spectrum, null);
    }

    ///<inheritdoc/>
    public void Serialize (DataStore output, Key key, WriteContext context)
    {
        DataRegistry.WriteObject ((ISerializable)SpecFrequencies, output, key + saveTagFrequencies, context);
        output.WriteType<Amplitude> (key + saveTagValues, spectrum);
    }


    /// <summary>
    /// Get the number of values.
    /// </summary>
    public int Count => SpecFrequencies.Count;

    /// <summary>
    /// Index operator.
    /// </summary>
    /// <param name="i">Array index.</param>
    public Amplitude this[int i]
    {
        get { return spectrum[i]; }
        set { spectrum[i] = value; }
    }

    /// <summary>
    /// Copies the amplitudes of the given spectrum to this object.
    /// </summary>
    /// <param name="spec">magnitude-phase representation.</param>
    public void CopyFrom (SignalBlockSpectrumMagPhase spec)
    {
        // Unlike SignalBlockSpectrum.CopyFrom, this never adopts a different axis. It throws and
        // leaves this spectrum unchanged.
        if (!SpecFrequencies.IsCompatibleWith(spec.FreqSet))
            throw new System.Exception("Cannot copy from spectrum with different frequency set");

        for (int i = 0; i < Count; i++)
            spectrum [i] = spec [i].Amplitude;
    }

    

    /// <summary>
    /// Returns the internal array itself, so writes through it change this spectrum.
    /// </summary>
    internal Amplitude[] GetValues ()
    {
        return spectrum;
    }

    internal static void RegisterType ()
    {
        // The registry factory builds an instance on a one-frequency axis, because the public
        // constructor needs an axis.
        DataRegistry.Register (saveTag, ver,
            delegate { return new SignalBlockSpectrumAmplitude ((IFrequencyAxis)new FrequencySet (new double[] { 0.0 })); });
    }
}
