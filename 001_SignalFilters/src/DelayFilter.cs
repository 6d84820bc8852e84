/*
 * Computes the frequency response of a pure time shift: a unit-magnitude complex number whose
 * phase falls linearly with frequency, at a slope set by the delay time. No calculator is cached;
 * Response uses the stored delay time directly, so a change to DelayTime takes effect on the next
 * call. The delay time is saved and loaded under one key, and registration provides a factory for
 * a zero-delay instance.
 */
using System;
using System.Numerics;


/// <summary>
/// Delay (time shift operator).
/// </summary>
public class DelayFilter : IComplexResponse, IIdentified, IVersioned, IPersistable, ISerializable
{
    private const string _delayTimeName = "_delayTime";


    /// <summary>
    /// Initializes a new instance of the DelayFilter class.
    /// </summary>
    public DelayFilter()
    {
        DelayTime = 0.0;
    }


    public Complex Response(double frequency)
    {
        // E.g. delay 0.001 and frequency 250 give a phase of π/2, so the result below is (0, -1);
        // a zero delay yields 1 at every frequency.
        double phase = 2.0 * Math.PI * frequency * _delayTime;
        // Cosine and negated sine give exp(-i·phase), so the magnitude is always 1 and a positive
        // delay lags in phase.
        return new Complex(Math.Cos(phase), -Math.Sin(phase));
    }


    public Identity Id {
        get {
            return _id;
        }
    }


    public string TypeName {
        get {
            return _identifier;
        }
    }


    public Version TypeInfo {
        get {
            return _parentIdentifier;
        }
    }


    /// <summary>
    /// Retrieves the settings of the filter block from the given settings container.
    /// </summary>
    /// <param name="container">The settings container to retrieve the settings from.</param>
    /// <param name="path">The path within the settings container.</param>
    /// <param name="context">The context for retrieving the settings.</param>
    public void Load(DataStore container, Key path, ReadContext context)
    {
        double delayTime;
        container.Retrieve(path + _delayTimeName, out delayTime, 0.0);
        DelayTime = delayTime;
    }


    /// <summary>
    /// Writes the settings of the filter block to the given settings container.
    /// </summary>
    /// <param name="container">The settings container to write the settings to.</param>
    /// <param name="path">The path within the settings container.</param>
    /// <param name="context">The context for writing the settings.</param>
    public void Save(DataStore container, Key path, WriteContext context)
    {
        container.Store(path + _delayTimeName, DelayTime);
    }


    /// <summary>
    /// Gets or sets the delay time.
    /// </summary>
    public double DelayTime {
        get {
            return _delayTime;
        }
        // Any value is stored as given, including negative or zero.
        set {
            _delayTime = value;
        }
    }


    internal static void RegisterType()
    {
        DataRegistry.Register(_identifier, _parentIdentifier, CreateNewInstance);
    }


    private static IIdentified CreateNewInstance()
    {
        return new DelayFilter();
    }


    private readonly Identity _id = new Identity();
    private double _delayTime;
    private static readonly Version _parentIdentifier = new Version(1, 0);
    private static readonly string _identifier = "BRASATRA.SignalProc.Delay";
}
