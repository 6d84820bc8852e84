/*
 * Models a peaking equalizer as a response calculator rebuilt from center frequency, quality
 * factor and gain whenever any of them changes, and Response evaluates the stored calculator at
 * one frequency. The three settings are saved and loaded under fixed keys below the given path,
 * and Load rebuilds only after all three are read. The type registers under a name that differs
 * from the class name, with a factory for an instance at 1000, quality 1 and 0 dB.
 */
using System;
using System.Numerics;


/// <summary>
/// Peaking EQ filter with second order rational function.
/// </summary>
public class PeakFilter : IComplexResponse, IIdentified, IVersioned, IPersistable, ISerializable
{
    private const string _centerFrequencyName = "_centerFrequency";
    private const string _qualityFactorName = "_qualityFactor";
    private const string _gainName = "_gain";


    /// <summary>
    /// Initializes a new instance of the PeakFilter class.
    /// </summary>
    public PeakFilter()
    {
        _centerFrequency = 1000.0;
        _qualityFactor = 1.0;
        _gain = new Decibel(0.0);

        // Builds the calculator at once, so Response works on a new instance before any setter or
        // Load call.
        UpdateTransferFunction();
    }


    public Complex Response(double frequency)
    {
        // One-element array in, first element out.
        return _filter.Evaluate(new double[] { frequency })[0];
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
        container.Retrieve(path + _centerFrequencyName, out _centerFrequency, 1000.0);
        container.Retrieve(path + _qualityFactorName, out _qualityFactor, 1.0);
        container.Retrieve(path + _gainName, out _gain, new Decibel(0.0));

        // A single rebuild after all three reads keeps the calculator consistent with the loaded
        // set.
        UpdateTransferFunction();
    }


    /// <summary>
    /// Writes the settings of the filter block to the given settings container.
    /// </summary>
    /// <param name="container">The settings container to write the settings to.</param>
    /// <param name="path">The path within the settings container.</param>
    /// <param name="context">The context for writing the settings.</param>
    public void Save(DataStore container, Key path, WriteContext context)
    {
        container.Store(path + _centerFrequencyName, _centerFrequency);
        container.Store(path + _qualityFactorName, _qualityFactor);
        container.Store(path + _gainName, _gain);
    }


    /// <summary>
    /// Gets or sets the center frequency of the filter.
    /// </summary>
    /// <exception cref="System.Exception">
    /// If the center frequency is not strictly positive.
    /// </exception>
    public double CenterFrequency {
        get {
            return _centerFrequency;
        }
        set {
            // Zero or negative values throw before anything changes, so the previous calculator
            // remains valid.
            if (value <= 0.0) {
                throw new Exception("Center frequency must be positive.");
            }
            _centerFrequency = value;
            UpdateTransferFunction();
        }
    }


    /// <summary>
    /// Gets or sets the quality factor of the filter.
    /// </summary>
    /// <exception cref="System.Exception">
    /// If the quality factor is not strictly positive.
    /// </exception>
    public double QualityFactor {
        get {
            return _qualityFactor;
        }
        set {
            // Same rule as the center frequency: only values above zero are stored and trigger a
            // rebuild.
            if (value <= 0.0) {
                throw new Exception("Quality Factor must be positive.");
            }
            _qualityFactor = value;
            UpdateTransferFunction();
        }
    }


    /// <summary>
    /// Gets or sets the gain of the filter.
    /// </summary>
    public Decibel Gain {
        get {
            return _gain;
        }
        set {
            _gain = value;
            // Gain has no range check; 0 dB is accepted like any other value.
            UpdateTransferFunction();
        }
    }


    private void UpdateTransferFunction()
    {
        FilterCatalog protoFilterGen = new FilterCatalog();
        // Passes the gain as plain decibels together with the center frequency and quality factor;
        // a fresh catalog is made each time.
        _filter = protoFilterGen.CreateScaledResponse(2, _centerFrequency, _qualityFactor, _gain.Decibels);
    }


    internal static void RegisterType()
    {
        // Registers name, version 1.0 and the factory below.
        DataRegistry.Register(_identifier, _parentIdentifier, CreateNewInstance);
    }


    private static IIdentified CreateNewInstance()
    {
        return new PeakFilter();
    }


    private readonly Identity _id = new Identity();
    private IResponseCalculator _filter;
    private double _centerFrequency;
    private double _qualityFactor;
    private Decibel _gain;
    private static readonly Version _parentIdentifier = new Version(1, 0);
    /// <summary>
    /// Stored type name, used by TypeName and registration; it does not match the class name.
    /// </summary>
    private static readonly string _identifier = "BRASATRA.SignalProc.PeakSymFilter";
}
