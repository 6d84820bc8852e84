/*
 * Describes an evenly stepped frequency grid by first value, step and count, computing each
 * frequency on demand instead of storing a list. Indexing, enumeration and comparison all derive
 * values from these three numbers, and only they are saved and loaded. The layout depends only on
 * the count and the first value: Mono when the grid is non-empty and starts at zero, Surround
 * otherwise, never the log class.
 */
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Linearly-spaced frequency set.
/// </summary>
public class LinearFrequencySet : IFrequencyAxis, IReadOnlyCollection<double>, IIdentified, IVersioned, IPersistable, ISerializable
{
    private const string _firstName = "_first";
    private const string _stepName = "_step";
    private const string _countName = "_count";


    /// <summary>
    /// Initializes a new instance of the LinearFrequencySet class which is linearly spaced.
    /// </summary>
    /// <param name="first">
    /// First frequency value. Must not be negative.
    /// </param>
    /// <param name="step">
    /// Frequency increment. Must not be negative.
    /// </param>
    /// <param name="count">
    /// Number of frequencies described by this frequency set. Must not be negative.
    /// </param>
    public LinearFrequencySet(double first, double step, int count)
    {
        // All three values only need to be non-negative, so a step of 0 or a count of 0 is
        // accepted.
        if (first < 0.0) {
            throw new Exception("First frequency must not be negative.");
        }
        if (step < 0.0) {
            throw new Exception("Frequency increment must not be negative.");
        }
        if (count < 0) {
            throw new Exception("Frequency count must not be negative.");
        }
        _first = first;
        _step = step;
        _count = count;
    }


    #region Implementation of IFrequencyAxis


    /// <summary>
    /// Gets the number of frequency values in this collection.
    /// </summary>
    public int Count {
        get {
            return _count;
        }
    }


    /// <summary>
    /// Gets the frequency with the given zero-based index in this collection.
    /// </summary>
    public double this[int i] {
        get {
            // E.g. first 0, step 10: index 3 gives 30. No array is kept, so every access
            // recomputes.
            return _first + i * _step;
        }
    }


    /// <summary>
    /// Gets the layout class to which this frequency set corresponds.
    /// </summary>
    public ChannelLayout Layout {
        get {
            // An empty grid is Surround even when it starts at zero.
            if (Count == 0) {
                return ChannelLayout.Surround;
            }
            // Only the start is tested; spacing is linear by construction, so a zero start is
            // enough for Mono.
            if (_first == 0.0)  {
                return ChannelLayout.Mono;
            }
            else {
                return ChannelLayout.Surround;
            }
        }
    }
    

    /// <summary>
    /// Gets a value that indicates whether this frequency grid is equal to the specified frequency grid.
    /// </summary>
    public bool IsCompatibleWith(IFrequencyAxis otherFrequencies)
    {
        return CompareElements(otherFrequencies);
    }


    #endregion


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
    /// Retrieves the settings of the frequency set from the given settings container.
    /// </summary>
    /// <param name="container">The settings container to retrieve the settings from.</param>
    /// <param name="path">The path within the settings container.</param>
    /// <param name="context">The context for retrieving the settings.</param>
    public void Load(DataStore container, Key path, ReadContext context)
    {
        container.Retrieve(path + _firstName, out _first, 0.0);
        container.Retrieve(path + _stepName, out _step, 0.0);
        // The three fields are read as stored; no layout is cached here, so nothing needs
        // recomputing after loading.
        container.Retrieve(path + _countName, ref _count, 0);
    }


    /// <summary>
    /// Writes the settings of the frequency set to the given settings container.
    /// </summary>
    /// <param name="container">The settings container to write the settings to.</param>
    /// <param name="path">The path within the settings container.</param>
    /// <param name="context">The context for writing the settings.</param>
    public void Save(DataStore container, Key path, WriteContext context)
    {
        container.Store(path + _firstName, _first);
        container.Store(path + _stepName, _step);
        container.Store(path + _countName, _count);
    }


    #region IEnumerable<double> member


    public IEnumerator<double> GetEnumerator()
    {
        return new Enumerator(this);
    }


    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }


    #endregion


    private bool CompareElements(IFrequencyAxis otherFrequencies)
    {
        // The other grid must also implement IReadOnlyCollection<double>, otherwise the cast
        // throws; counts must match before values are compared.
        if (Count != ((IReadOnlyCollection<double>) otherFrequencies).Count) {
            return false;
        }
        for (int i = 0; i < Count; i++) {
            // Absolute tolerance of 1e-7 per point, the same as the general frequency set, so a
            // linear and a general set with equal values compare equal.
            if (Math.Abs(this[i] - otherFrequencies[i]) > 1e-7) {
                return false;
            }
        }
        return true;
    }


    internal static void RegisterType()
    {
        DataRegistry.Register(_identifier, _parentIdentifier, CreateNewInstance);
    }


    private static IIdentified CreateNewInstance()
    {
        // Default instance: one frequency at 0 with step 1, whose layout is Mono.
        return new LinearFrequencySet(0.0, 1.0, 1);
    }


    #region Enumerator


    /// <summary>
    /// Internal class for enumerating the frequency list.
    /// </summary>
    private class Enumerator : IEnumerator<double>
    {
        public Enumerator(LinearFrequencySet fsl)
        {
            _fsl = fsl;
            // Starts before the first element, so the first MoveNext moves to index 0.
            _currIndex = -1;
        }


        public void Dispose()
        {
            // Releases the reference to the set; after this, MoveNext and Current cannot reach it.
            _fsl = null;
        }


        public bool MoveNext()
        {
            _currIndex++;
            // Compares with the live count of the set, reading it on each step.
            return (_currIndex < _fsl._count);
        }


        public void Reset()
        {
            // Rewinds to before the first element, so enumeration can restart.
            _currIndex = -1;
        }


        public double Current {
            get {
                // Values come through the set's indexer, computed from first and step.
                return _fsl[_currIndex];
            }
        }


        object IEnumerator.Current {
            get {
                return Current;
            }
        }


        private LinearFrequencySet _fsl;
        private int _currIndex;
    }


    #endregion


    private double _first;
    private double _step;
    private int _count;
    private readonly Identity _id = new Identity();
    private static readonly Version _parentIdentifier = new Version(1, 0);
    private static readonly string _identifier = "BRASATRA.SignalProc.FrequencySetLinear";
}
