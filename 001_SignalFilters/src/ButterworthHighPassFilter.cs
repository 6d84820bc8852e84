/*
 * Models a Butterworth high pass as a stored response calculator built from the critical frequency
 * and order. The constructor, both setters and Load rebuild that calculator, and Response
 * evaluates it per frequency, returning exactly zero at 0 Hz without consulting it. Save and Load
 * keep the two values under fixed key names below the given path. RegisterType hands the registry
 * the type name, version and a factory that makes a default instance, which Load then fills.
 */
using System;
using System.Numerics;


/// <summary>
/// Butterworth high pass filter with specified critical frequency and order.
/// </summary>
public class ButterworthHighPassFilter : IComplexResponse, IIdentified, IVersioned, IPersistable, ISerializable
{
    private const string _criticalFrequencyName = "_criticalFrequency";
    private const string _orderName = "_order";


    /// <summary>
    /// Initializes a new instance of the ButterworthHighPassFilter class.
    /// </summary>
    public ButterworthHighPassFilter()
    {
        _criticalFrequency = 8000.0;
        _order = 1;

        UpdateTransferFunction();
    }


    public Complex Response(double frequency)
    {
        // Zero frequency is answered directly with a zero response; any other value, including a
        // negative one, goes to the calculator.
        if (frequency == 0.0) {
            return new Complex(0.0, 0.0);
        }
        else {
            return _filter.Evaluate(new double[] { frequency })[0];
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
        container.Retrieve(path + _criticalFrequencyName, out _criticalFrequency, 8000.0);
        container.Retrieve(path + _orderName, ref _order, 1);

        // Both values are read before this single rebuild, so the calculator always reflects the
        // pair as loaded.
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
                // Zero and negative values throw before the field changes, so a rejected value
                // leaves the current calculator in place.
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
                throw new ArgumentOutOfRangeException("Order must must be positive.");
            }
            _order = value;
            UpdateTransferFunction();
        }
    }


    private void UpdateTransferFunction()
    {
        // A new catalog is made on every rebuild; the Butterworth calculator uses the SecondKind
        // topology with the current order and critical frequency, so the defaults ask for order 1
        // at 8000.
        _filter = new FilterCatalog().CreateFilter(ResponseKind.Butterworth, Topology.SecondKind, _order, _criticalFrequency);
    }


    internal static void RegisterType()
    {
        // Registers under the fixed type name and version 1.0; the factory below supplies the
        // instance that loading then fills.
        DataRegistry.Register(_identifier, _parentIdentifier, CreateNewInstance);
    }


    private static IIdentified CreateNewInstance()
    {
        return new ButterworthHighPassFilter();
    }


    /// <summary>
    /// Each instance gets its own identity, created with the object and never replaced.
    /// </summary>
    private readonly Identity _id = new Identity();
    private IResponseCalculator _filter;
    private double _criticalFrequency;
    private int _order;
    private static readonly Version _parentIdentifier = new Version(1, 0);
    private static readonly string _identifier = "BRASATRA.SignalProc.ButterworthHighPassFilter";
}
