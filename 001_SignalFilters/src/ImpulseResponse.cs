/*
 * Holds a sampled impulse response as a plain array of doubles with its sample rate, and lets
 * callers read, write, scale, truncate, extend and persist it. The sample-count constructor starts
 * from a unit impulse at index 0, and the collection constructor copies the given values. Resize
 * always produces an independent array, while GetSamples hands out the internal one.
 */
using System;
using System.Linq;
using System.Collections.Generic;


/// <summary>
/// Represents signal content of an impulse response.
/// </summary>
public class ImpulseResponse : IIdentified, IVersioned, IPersistable, ISerializable
{
    static readonly Version ver = new Version(1, 0);
    const string tag = "BRASATRA.SignalProc.ImpulseResponse";
    const string tagResponse = "_response";
    const string tagRate = "_rate";


    /// <summary>
    /// Never empty after either public constructor, since both reject fewer than one sample. The
    /// private constructor leaves it null until Deserialize fills it.
    /// </summary>
    double[] response;
    SampleRate rate;

    readonly Identity sync = new Identity();

    /// <summary>
    /// Called only by the registry factory in RegisterType, which needs an instance without
    /// arguments.
    /// </summary>
    private ImpulseResponse()
    {
    }

    /// <summary>
    /// Create impulse response
    /// </summary>
    /// <param name="rate">Sample rate</param>
    /// <param name="reserve">Reserve number of samples</param>
    public ImpulseResponse (SampleRate rate, int reserve)
    {
        // Index 0 is written below, so one sample is the minimum.
        if (reserve < 1)
            throw new System.Exception ("Impulse response needs at least one sample");

        this.rate = rate;
        this.response = new double[reserve];
        // All other samples stay 0, so a fresh response of length 4 is 1, 0, 0, 0.
        this.response [0] = 1;
    }


    /// <summary>
    /// Create impulse response
    /// </summary>
    /// <param name="rate">Sample rate</param>
    /// <param name="response">Impulse response</param>
    public ImpulseResponse (SampleRate rate, ICollection<double> response)
    {
        if (response.Count < 1)
            throw new System.Exception ("Impulse response needs at least one sample");

        this.rate = rate;
        // ToArray makes a private copy, so later changes to the caller's collection do not reach
        // this response.
        this.response = response.ToArray ();
    }

    /// <summary>
    /// Get synchronization data for class
    /// </summary>
    public Identity Id => sync;


    /// <summary>
    /// Get string tag, which identifies this class when saving.
    /// </summary>
    public string TypeName => tag;

    ///<inheritdoc/>
    public Version Version => ver;


    /// <summary>
    /// Load object content
    /// </summary>
    public void Deserialize(DataStore input, Key key, ReadContext context)
    {
        input.Read (key + tagResponse, ref response, null);
        input.ReadType (key + tagRate, out rate, new SampleRate(0.0));
    }

    /// <summary>
    /// Save object content
    /// </summary>
    public void Serialize(DataStore output, Key key, WriteContext context)
    {
        output.Write (key + tagResponse, response);
        output.WriteType (key + tagRate, rate);
    }


    /// <summary>
    /// Get the rate.
    /// </summary>
    public SampleRate Rate => rate;

    /// <summary>
    /// Get the number of samples.
    /// </summary>
    public int Length => response.Length;

    /// <summary>
    /// Get the sample at index "i".
    /// </summary>
    public double this [int i] {
        get { return response [i]; }
        set { response [i] = value; }
    }

    /// <summary>
    /// Return a new ImpulseResponse of the given length, holding the leading samples of this one.
    /// </summary>
    /// <returns>The new impulse response</returns>
    /// <param name="newLength">New length</param>
    public ImpulseResponse Resize(int newLength)
    {
        // Equal length still returns a new object, built through the collection constructor, so
        // its array is a copy.
        if (newLength == response.Length)
            return new ImpulseResponse(rate, response);

        // The new response starts as a unit impulse of newLength samples, and newLength below 1
        // throws there. The loop then overwrites the leading samples, including index 0. Example:
        // 1, 2, 3, 4 resized to 6 gives 1, 2, 3, 4, 0, 0, and resized to 2 gives 1, 2.
        ImpulseResponse resized = new ImpulseResponse(rate, newLength);

        for (int i=0; i<Math.Min(newLength, response.Length); ++i)
            resized.response [i] = response [i];

        return resized;
    }

    /// <summary>
    /// Scale the impulse response by a factor
    /// </summary>
    /// <param name="scale">Scaling factor</param>
    public void Scale (double scale)
    {
        for (int i = 0; i < response.Length; ++i)
            response [i] *= scale;
    }

    /// <summary>
    /// Apply a gain to the impulse response
    /// </summary>
    /// <param name="level">Gain</param>
    public void ApplyGain(Decibel level)
    {
        // Multiplies each sample in place by the Decibel value, through the conversion or operator
        // that type defines.
        for (int i = 0; i < response.Length; ++i)
            response[i] *= level;
    }

    /// <summary>
    /// Returns the internal array itself, so writes through it change this response.
    /// </summary>
    internal double[] GetSamples()
    {
        return response;
    }

    internal static void RegisterType ()
    {
        DataRegistry.Register(tag, ver, () => new ImpulseResponse());
    }
}
