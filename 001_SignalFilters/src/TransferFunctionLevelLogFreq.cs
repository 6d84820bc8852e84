/*
 * Holds one Decibel level per point of a frequency axis, a magnitude-only filter. It combines with
 * complex transfer functions or with another level set by multiplying value by value. Both the
 * axis and the level array are fixed at construction, so afterwards only the individual levels
 * change. Every product first checks the axes with IsCompatibleWith and throws on a mismatch.
 */
using System;


/// <summary>
/// Represents a filter given as a set of frequency levels.
/// </summary>
public partial class TransferFunctionLevelLogFreq : IValueSeries, IIdentified, IVersioned, IPersistable, ISerializable
{
    private readonly static Version ver = new Version (1, 0);
    const string saveTag = "BRASATRA.SignalProc.TransferFunctionLevelLogFreq";
    private const string saveTagFrequencies = "_frequencies";
    private const string saveTagValues = "_values";

    /// <summary>
    /// Sized once from the axis in the constructor. Being readonly, the array itself is never
    /// swapped, only its entries.
    /// </summary>
    private readonly Decibel[] gain;
    private readonly IFrequencyAxis freqs;

    readonly Identity sync = new Identity ();
    
    /// <summary>
    /// Initializes a new instance of the <see cref="TransferFunctionLevelLogFreq"/> class.
    /// </summary>
    /// <param name="freqs">The frequencies of the levels</param>
    public TransferFunctionLevelLogFreq(IFrequencyAxis freqs)
    {
        this.freqs = freqs;
        // Axis returns freqs, so freqs must be assigned before this line sizes the array.
        gain = new Decibel[Axis.Count];
    }

    /// <summary>
    /// Get synchronization data for class
    /// </summary>
    public Identity Id => sync;

    /// <summary>
    /// Gets the frequency set.
    /// </summary>
    public IFrequencyAxis Axis => freqs;

    /// <summary>
    /// Gets the number of values.
    /// </summary>
    public int Count => Axis.Count;

    /// <summary>
    /// Index operator.
    /// </summary>
    /// <param name="i">index.</param>
    /// <returns>The level at a given frequency.</returns>
    public Decibel this[int i]
    {
        get{ return gain[i]; }
        set{ gain[i] = value; }
    }

    /// <summary>
    /// Copies the given spectrum to this object.
    /// </summary>
    /// <param name="spec">The spectrum to be copied.</param>
    public void CopyFrom(TransferFunctionLevelLogFreq spec)
    {
        if (!Axis.IsCompatibleWith(spec.Axis))
            throw new System.Exception("Cannot copy from spectrum with different frequency set");

        // The axes match, so both sides have Count entries.
        for (int i = 0; i < Count; ++i)
            this.gain[i] = spec[i];
    }

    /// <summary>
    /// Calculates the pairwise multiplication of two transfer functions.
    /// </summary>
    /// <param name="func1">1. multiplicant</param>
    /// <param name="func2">2. multiplicant</param>
    /// <returns>Product function.</returns>
    public static TransferFunction operator *(TransferFunction func1, TransferFunctionLevelLogFreq func2)
    {
        if (!func1.Axis.IsCompatibleWith(func2.Axis))
            throw new System.Exception("The two transfer functions to be multiplied must have the same frequency base.");

        // The result takes func1's axis. Each complex coefficient is multiplied by the Decibel
        // level at the same index, through the operator the two types define.
        var Out = new TransferFunction(func1.Axis);

        for (int i = 0; i < Out.Length; ++i)
            Out[i] = func1[i] * func2[i];

        return Out;
    }

    /// <summary>
    /// Calculates the pairwise multiplication of two transfer functions.
    /// </summary>
    /// <param name="func1">1. multiplicant</param>
    /// <param name="func2">2. multiplicant</param>
    /// <returns>Product function.</returns>
    public static TransferFunction operator *(TransferFunctionLevelLogFreq func1, TransferFunction func2)
    {
        // Reuses the other operator with the operands swapped, so the result is the same whichever
        // side the level set is on.
        return func2 * func1;
    }

    /// <summary>
    /// Calculates the pairwise multiplication of two transfer functions.
    /// </summary>
    /// <param name="func1">1. multiplicant</param>
    /// <param name="func2">2. multiplicant</param>
    /// <returns>Product function.</returns>
    public static TransferFunctionLevelLogFreq operator *(TransferFunctionLevelLogFreq func1, TransferFunctionLevelLogFreq func2)
    {
        if (!func1.Axis.IsCompatibleWith(func2.Axis))
            throw new System.Exception("The two transfer functions to be multiplied must have the same frequency base.");

        var Out = new TransferFunctionLevelLogFreq(func1.Axis);

        // Each result level is the product of the two Decibel values as that type defines it, on
        // func1's axis.
        for (int i = 0; i < Out.Count; ++i)
            Out[i] = func1[i] * func2[i];

        return Out;
    }

    /// <summary>
    /// Returns the internal array itself, so writes through it change these levels.
    /// </summary>
    internal Decibel[] GetValues() { return gain; }
}
