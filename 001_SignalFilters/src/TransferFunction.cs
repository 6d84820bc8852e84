/*
 * Holds complex filter coefficients over a frequency axis and applies them to complex spectra by
 * multiplying value by value. Coefficients come from zeros, a given collection, another complex
 * spectrum, or the ratio of two measured spectra. SignalBlockSpectrum.ApplyFilter checks the axes,
 * then calls ApplyToValues to multiply its array in place; ApplyToSpectrum does the same on a
 * copy. Implicit conversion to AmplitudePhaseSpectrum followed by Unwrap gives the form that
 * ToFilter returns.
 */
using System.Numerics;
using System.Linq;
using System;
using System.Collections.Generic;


/// <summary>
/// Represents a filter given as a set of complex-valued filter coefficients.
/// </summary>
public class TransferFunction : IComplexSpectrum, ICloneable, IIdentified, IVersioned, IPersistable, ISerializable
{
    static readonly Version ver = new Version (1, 0);
    const string saveTag = "BRASATRA.SignalProc.TransferFunction";
    const string saveTagFrequencies = "_frequencies";
    const string saveTagValues = "_values";

    /// <summary>
    /// One coefficient per axis point. Length reads the axis, so the two must stay the same size.
    /// </summary>
    Complex[] coefficients;

    readonly Identity sync = new Identity();

    /// <summary>
    /// Create a filter of given size and frequency spacing all of which
    /// are zero.
    /// </summary>
    public TransferFunction (IFrequencyAxis freq)
    {
        this.Axis = freq;
        // All coefficients start at 0 + 0i, so applying a new function zeroes a spectrum.
        this.coefficients = new Complex[Axis.Count];
    }

    /// <summary>
    /// Create a filter of given size and frequency spacing which are
    /// defined by the given array.
    /// </summary>
    public TransferFunction(IFrequencyAxis freq, ICollection<Complex> values)
    {
        // The count is checked before anything is stored, so a mismatched collection leaves no
        // half-built object.
        if (freq.Count != values.Count)
            throw new Exception("Number of frequencies must be the the same as the number of values.");

        this.Axis = freq;
        this.coefficients = values.ToArray();
    }

    /// <summary>
    /// Create a filter filled with the given values.
    /// </summary>
    /// <param name="func">Values of filter func.</param>
    public TransferFunction (IComplexSpectrum func)
    {
        sync = new Identity ();
        this.Axis = func.Axis;

        // Copies func.Length values one by one, so the result does not share func's storage.
        this.coefficients = new Complex[func.Length];
        for (int i = 0; i < func.Length; ++i)
            this.coefficients[i] = func[i];
    }

    /// <summary>
    /// Create TransferFunction.
    /// </summary>
    /// <param name="Output">First spectrum; its values are the divisors.</param>
    /// <param name="Input">Second spectrum; its values are the dividends.</param>
    public TransferFunction(SignalBlockSpectrum Output, SignalBlockSpectrum Input)
    {
        sync = new Identity();
        Axis = Output.FreqSet;

        // The axis comes from Output, and Input must match it.
        if (!Axis.IsCompatibleWith(Input.FreqSet))
            throw new Exception("Frequency spectra of output and input do not match!");

        coefficients = new Complex[Axis.Count];
        Complex[] out_spec = Output.GetValues();
        Complex[] in_spec = Input.GetValues();

        for (int i = 0; i < coefficients.Length; ++i)
        {
            // Each coefficient is Input over Output at that index, the opposite of the parameter
            // order. For example, Output 2 and Input 1 + 1i give 0.5 + 0.5i. A point where both
            // are zero gets 0 instead of 0/0.
            if ((out_spec[i] == new Complex(0, 0)) && (in_spec[i] == new Complex(0, 0)))
                coefficients[i] = new Complex(0.0, 0.0);
            else
                coefficients[i] = in_spec[i] / out_spec[i];
        }
    }

    /// <summary>
    /// Clone.
    /// </summary>
    public object Clone()
    {
        // The cast selects the IComplexSpectrum constructor, which copies the coefficients into a
        // new array.
        return new TransferFunction((IComplexSpectrum)this);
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
        // The axis comes first, then the coefficients, in the order Serialize writes them.
        Axis = (IFrequencyAxis)DataRegistry.ReadObject (input, key + saveTagFrequencies, context);
        input.Read (key + saveTagValues, ref coefficients, null);
    }

    ///<inheritdoc/>
    public void Serialize (DataStore output, Key key, WriteContext context)
    {
        DataRegistry.WriteObject ((ISerializable)Axis, output, key + saveTagFrequencies, context);
        output.Write (key + saveTagValues, coefficients);
    }


    /// <summary>
    /// Gets the frequency set.
    /// </summary>
    public IFrequencyAxis Axis { get; private set; }

    /// <summary>
    /// Gets the number of values.
    /// </summary>
    public int Length => Axis.Count;

    /// <summary>
    /// Index operator.
    /// </summary>
    public Complex this [int i] {
        get { return coefficients [i]; }
        set { coefficients [i] = value; }
    }

    /// <summary>
    /// Copies the given transfer function to this object.
    /// </summary>
    /// <param name="func">The transfer function to be copied.</param>
    public void CopyFrom(TransferFunction func)
    {
        // Throws on a different axis instead of adopting it, so the coefficient count stays fixed.
        if (!Axis.IsCompatibleWith(func.Axis))
            throw new Exception("Cannot copy from spectrum with different frequency set");

        for (int i = 0; i < Length; ++i)
            coefficients[i] = func[i];
    }

    /// <summary>
    /// Applies this transfer function to a copy of the given spectrum.
    /// </summary>
    /// <param name="spec">The spectrum to be filtered.</param>
    /// <returns>The resulting complex spectrum.</returns>
    public SignalBlockSpectrum ApplyToSpectrum(SignalBlockSpectrum spec)
    {
        // Copies the spectrum first, then multiplies the copy through
        // SignalBlockSpectrum.ApplyFilter, which checks the axes.
        SignalBlockSpectrum ret = new SignalBlockSpectrum(spec);
        ret.ApplyFilter(this);
        return ret;
    }

    /// <summary>
    /// Calculates the pairwise multiplication of two transfer functions.
    /// </summary>
    /// <param name="func1">1. multiplicant</param>
    /// <param name="func2">2. multiplicant</param>
    /// <returns>Product function.</returns>
    public static TransferFunction operator *(TransferFunction func1, TransferFunction func2)
    {
        if (!func1.Axis.IsCompatibleWith(func2.Axis))
            throw new Exception("The two transfer functions to be multiplied must have the same frequency base.");

        // The product takes func1's axis. For example, a coefficient of 1 + i times 1 - i gives 2.
        var Out = new TransferFunction(func1.Axis);

        for (int i = 0; i < Out.Length; ++i)
            Out[i] = func1[i] * func2[i];

        return Out;
    }

    /// <summary>
    /// Convert to an amplitude-phase spectrum.
    /// </summary>
    public static implicit operator AmplitudePhaseSpectrum(TransferFunction func)
    {
        // Each coefficient is converted to AmplitudePhase, and the result shares this axis.
        AmplitudePhaseSpectrum spec = new AmplitudePhaseSpectrum(func.Axis);
        for (int i = 0; i < func.Length; ++i)
            spec[i] = (AmplitudePhase)func[i];

        return spec;
    }

    /// <summary>
    /// Converts this transfer function to a filter with unwrapped phase.
    /// </summary>
    /// <param name="prePhase">The initial phase.</param>
    /// <returns>The filter with unwrapped phase.</returns>
    public UnwrappedAmplitudePhaseSpectrum ToFilter(out double prePhase)
    {
        // Converts to AmplitudePhaseSpectrum first, then unwraps that copy, so the coefficients of
        // this function are not changed.
        return ((AmplitudePhaseSpectrum)this).Unwrap(out prePhase);
    }
    
    /// <summary>
    /// Loops over the multiplicands' length and reads coefficients at the same positions, so the
    /// array passed in must be no longer than the coefficients. SignalBlockSpectrum.ApplyFilter
    /// ensures this by checking the axes first.
    /// </summary>
    internal void ApplyToValues (Complex [] multiplicands)
    {
        for (int i = 0; i < multiplicands.Length; ++i)
            multiplicands [i] *= coefficients [i];
    }
    
    /// <summary>
    /// Returns the internal array itself, so writes through it change this function.
    /// </summary>
    internal Complex[] GetValues () { return coefficients; }
    
    internal static void RegisterType ()
    {
        // The registry factory builds an instance on a one-frequency axis, because every
        // constructor needs an axis or values.
        DataRegistry.Register(saveTag, ver,
            delegate () { return new TransferFunction ((IFrequencyAxis)new FrequencySet (new double[] { 0.0 })); });
        
    }
}
