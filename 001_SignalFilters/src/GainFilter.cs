/*
 * Provides a frequency-independent response whose value is the gain level converted from decibels
 * to an amplitude, with zero imaginary part. The level is kept as a Decibel, changed through Gain
 * and saved and loaded under one key. The registered factory makes an instance at 0 dB. Because
 * nothing is cached, a change to Gain is seen by the next Response call.
 */
using System;
using System.Numerics;


/// <summary>
/// Gain block (applies a constant scaling factor to the signal).
/// </summary>
public class GainFilter : IComplexResponse, IIdentified, IVersioned, IPersistable, ISerializable
{
    private const string _gainLevelName = "_gainLevel";


    /// <summary>
    /// Initializes a new instance of the GainFilter class.
    /// </summary>
    public GainFilter()
    {
        _gainLevel = new Decibel(0.0);
    }


    public Complex Response(double frequency)
    {
        // The frequency argument is ignored; the conversion runs on every call.
        return new Complex(_gainLevel.ToAmplitude().Value, 0.0);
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
        Decibel gainLevel;
        container.Retrieve(path + _gainLevelName, out gainLevel, new Decibel(0.0));
        // Load assigns through the Gain property, while Save below writes the field; the two hold
        // the same value.
        Gain = gainLevel;
    }


    /// <summary>
    /// Writes the settings of the filter block to the given settings container.
    /// </summary>
    /// <param name="container">The settings container to write the settings to.</param>
    /// <param name="path">The path within the settings container.</param>
    /// <param name="context">The context for writing the settings.</param>
    public void Save(DataStore container, Key path, WriteContext context)
    {
        container.Store(path + _gainLevelName, _gainLevel);
    }


    /// <summary>
    /// Gets or sets the gain level.
    /// </summary>
    public Decibel Gain {
        get {
            return _gainLevel;
        }
        set {
            // Any decibel value is accepted.
            _gainLevel = value;
        }
    }


    internal static void RegisterType()
    {
        DataRegistry.Register(_identifier, _parentIdentifier, CreateNewInstance);
    }


    private static IIdentified CreateNewInstance()
    {
        return new GainFilter();
    }


    /// <summary>
    /// Each gain block has its own identity; inside a filter bank the global gain is a separate
    /// block of this type.
    /// </summary>
    private readonly Identity _id = new Identity();
    private Decibel _gainLevel;
    private static readonly Version _parentIdentifier = new Version(1, 0);
    private static readonly string _identifier = "BRASATRA.SignalProc.Gain";
}
