/*
 * Models a Butterworth low pass through a response calculator rebuilt from the critical frequency
 * and order whenever either changes, whether in the constructor, the two setters or Load. Unlike
 * the high pass, it obtains that calculator from the catalog's CreateFilterInverse and passes
 * every frequency, zero included, straight to it. Persistence stores both values under fixed keys
 * below the given path. Registration supplies a factory for a default instance with 100 and order
 * 1, which Load then overwrites.
 */
using System;
using System.Numerics;


/// <summary>
/// Butterworth low pass filter with specified critical frequency and order.
/// </summary>
public class ButterworthLowPassFilter : IComplexResponse, IIdentified, IVersioned, IPersistable, ISerializable
{
    private const string _criticalFrequencyName = "_criticalFrequency";
    private const string _orderName = "_order";


    /// <summary>
    /// Initializes a new instance of the ButterworthLowPassFilter class.
    /// </summary>
    public ButterworthLowPassFilter()
    {
        _criticalFrequency = 100.0;
        _order = 1;

        UpdateTransferFunction();
    }


    public Complex Response(double frequency)
    {
        // Wraps the frequency in a one-element array for the calculator and returns the single
        // result.
        return _filter.Evaluate(new double[] { frequency })[0];
    }


    /// <summary>
    /// Retrieves the settings of the filter block from the given settings container.
    /// </summary>
    /// <param name="container">The settings container to retrieve the settings from.</param>
    /// <param name="path">The path within the settings container.</param>
    /// <param name="context">The context for retrieving the settings.</param>
    public void Load(DataStore container, Key path, ReadContext context)
    {
        container.Retrieve(path + _criticalFrequencyName, out _criticalFrequency, 100.0);
        container.Retrieve(path + _orderName, ref _order, 1);

        // Rebuilding after both reads means a loaded order is never combined with a stale
        // frequency.
        UpdateTransferFunction();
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
    /// Writes the settings of the filter block to the given settings container.
    /// </summary>
    /// <param name="container">The settings container to write the settings to.</param>
    /// <param name="path">The path within the settings container.</param>
    /// <param name="context">The context for writing the settings.</param>
    public void Save(DataStore container, Key path, WriteContext context)
    {
        container.Store(path + _criticalFrequencyName, _criticalFrequency);
        container.Store(path + _orderName, _order);
    }


    /// <summary>
    /// Gets or sets the critical frequency of the filter.
    /// </summary>
    /// <remarks>
    /// Must be strictly positive.
    /// </remarks>
    public double CriticalFrequency {
        get {
            return _criticalFrequency;
        }
        set {
            if (value <= 0.0) {
                throw new ArgumentOutOfRangeException("Critical frequency must be positive.");
            }
            _criticalFrequency = value;
            UpdateTransferFunction();
        }
    }


    /// <summary>
    /// Gets or sets the order of the filter.
    /// </summary>
    /// <remarks>
    /// Must be strictly positive.
    /// </remarks>
    public int Order {
        get {
            return _order;
        }
        set {
            if (value <= 0) {
                // Zero or negative orders throw and leave order and calculator unchanged; order 1
                // is the smallest accepted.
                throw new ArgumentOutOfRangeException("Order must must be positive.");
            }
            _order = value;
            UpdateTransferFunction();
        }
    }


    private void UpdateTransferFunction()
    {
        // Same catalog arguments as the high pass, but through CreateFilterInverse; each rebuild
        // discards the previous calculator.
        _filter = new FilterCatalog().CreateFilterInverse(ResponseKind.Butterworth, Topology.SecondKind, _order, _criticalFrequency);
    }


    internal static void RegisterType()
    {
        // Makes the type creatable by its name and version 1.0 through the factory below.
        DataRegistry.Register(_identifier, _parentIdentifier, CreateNewInstance);
    }


    private static IIdentified CreateNewInstance()
    {
        // The constructor already builds a working calculator, so a freshly created instance
        // answers Response even before Load.
        return new ButterworthLowPassFilter();
    }


    /// <summary>
    /// Identity is per instance and read-only after construction.
    /// </summary>
    private readonly Identity _id = new Identity();
    private IResponseCalculator _filter;
    private double _criticalFrequency;
    private int _order;
    private static readonly Version _parentIdentifier = new Version(1, 0);
    private static readonly string _identifier = "BRASATRA.SignalProc.ButterworthLowPassFilter";
}
