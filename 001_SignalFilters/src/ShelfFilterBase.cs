/*
 * Holds the shelving frequency and gain shared by the low and high shelving filters and keeps a
 * response calculator built from them. Every change to either value, from a setter, the
 * constructor or Load, calls the derived class's CreateFilterFunction and replaces the stored
 * calculator, so Response always evaluates the latest settings. Response, Load and Save are public
 * here, so derived classes that list the response and persistence interfaces satisfy them with
 * these inherited members.
 */
using System;
using System.Numerics;


/// <summary>
/// Common base of shelving filters with shelving frequency and gain.
/// </summary>
public abstract class ShelfFilterBase
{
    private const string _shelvingFrequencyName = "_shelvingFrequency";
    private const string _gainName = "_gain";


    /// <summary>
    /// Creates the filter function from the current shelving frequency and gain.
    /// </summary>
    protected abstract IResponseCalculator CreateFilterFunction();


    /// <summary>
    /// Initializes a new instance of the ShelfFilterBase class.
    /// </summary>
    protected ShelfFilterBase()
    {
        _shelvingFrequency = 100.0;
        _gain = new Decibel(0.0);

        // This calls the abstract factory before the derived constructor body runs, so an override
        // may use only ShelvingFrequency and Gain, which are already set above.
        UpdateTransferFunction();
    }


    public Complex Response(double frequency)
    {
        // Evaluates the calculator on a one-element frequency array and returns its single entry.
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
        container.Retrieve(path + _shelvingFrequencyName, out _shelvingFrequency, 100.0);
        container.Retrieve(path + _gainName, out _gain, new Decibel(0.0));

        // Both values are read into the fields first and the calculator is rebuilt once
        // afterwards, so it never mixes a loaded frequency with an old gain.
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
        container.Store(path + _shelvingFrequencyName, _shelvingFrequency);
        container.Store(path + _gainName, _gain);
    }


    /// <summary>
    /// Gets or sets the shelving frequency of the filter.
    /// </summary>
    /// <exception cref="System.Exception">
    /// If the shelving frequency is not strictly positive.
    /// </exception>
    public double ShelvingFrequency {
        get {
            return _shelvingFrequency;
        }
        set {
            if (value <= 0.0) {
                throw new Exception("Shelving frequency must be positive.");
            }
            _shelvingFrequency = value;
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
            UpdateTransferFunction();
        }
    }


    private void UpdateTransferFunction()
    {
        _filter = CreateFilterFunction();
    }


    private IResponseCalculator _filter;
    private double _shelvingFrequency;
    private Decibel _gain;
}
