/*
 * Holds an arbitrary sorted frequency list as an array and classifies its spacing once, when
 * constructed or loaded. The constructor rejects negative or non-ascending input and copies it.
 * DetermineFrequencyRing then picks the layout: equidistant from zero maps to Mono, geometrically
 * spaced with at least three positive points maps to Stereo, and everything else to Surround.
 * Layout returns that cached class, so it stays valid only while the array is unchanged. Save and
 * Load persist the array under one key, and comparison with another grid uses an absolute
 * tolerance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// General frequency set.
/// </summary>
/// <remarks>
/// This class simply holds a collection of frequencies. The frequencies themselves are stored as double values.
/// </remarks>
public class FrequencySet : IFrequencyAxis, IReadOnlyCollection<double>, IIdentified, IVersioned, IPersistable, ISerializable
{
    private const string _frequenciesName = "_frequencies";


    /// <summary>
    /// Initializes a new instance of the FrequencySet class. The frequency values passed must be sorted in strictly ascending
    /// order and must not contain negative frequencies.
    /// </summary>
    /// <param name="frequencies">Frequency values. They must not be negative and must be sorted in strictly ascending order.</param>
    public FrequencySet(ICollection<double> frequencies)
    {
        // An empty collection passes both checks and yields an empty set classified as Surround.
        for (int frequencyIndex = 0; frequencyIndex < frequencies.Count; frequencyIndex++) {
            if (frequencies.ElementAt(frequencyIndex) < 0.0) {
                throw new Exception("Input frequencies must not be negative.");
            }
        }
        for (int i = 1; i < frequencies.Count; i++) {
            // Equal neighbours are rejected as well, so duplicates throw; e.g. 0, 10, 10 fails at
            // index 2.
            if (frequencies.ElementAt(i) <= frequencies.ElementAt(i - 1)) {
                throw new Exception("Input frequencies must be in strictly ascending order.");
            }
        }
        // ToArray copies the values, so later changes to the caller's collection do not affect
        // this set or its cached layout.
        _frequencies = frequencies.ToArray();
        DetermineFrequencyRing();
    }


    #region Implementation of IFrequencyAxis


    /// <summary>
    /// Gets the number of frequency values in this collection.
    /// </summary>
    public int Count {
        get {
            // Counts the stored array, so the result equals its length.
            return System.Linq.Enumerable.Count<double>(_frequencies);
        }
    }


    /// <summary>
    /// Gets the frequency with the given zero-based index in this collection.
    /// </summary>
    public double this[int i] {
        get {
            return _frequencies[i];
        }
    }


    /// <summary>
    /// Gets the layout class determined from the spacing of the frequencies.
    /// </summary>
    public ChannelLayout Layout {
        get {
            return _frequencyClass;
        }
    }


    /// <summary>
    /// Gets a value that indicates whether this frequency grid is equal to the specified frequency grid.
    /// </summary>
    public bool IsCompatibleWith(IFrequencyAxis otherFrequencies)
    {
        // The same instance matches at once; otherwise the other grid must also implement
        // IReadOnlyCollection<double>, or the cast throws.
        if (object.ReferenceEquals(otherFrequencies, this)) {
            return true;
        }
        else if (Count != ((IReadOnlyCollection<double>) otherFrequencies).Count) {
            return false;
        }
        else {
            for (int i = 0; i < Count; i++) {
                // Per-point absolute tolerance of 1e-7, independent of magnitude; e.g. 1000 and
                // 1000.00000005 match.
                if (Math.Abs(this[i] - otherFrequencies[i]) > 1e-7) {
                    return false;
                }
            }
            return true;
        }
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
        container.Retrieve(path + _frequenciesName, ref _frequencies, (double[]) null);
        // Reclassifies the loaded array so Layout matches it.
        DetermineFrequencyRing();
    }


    /// <summary>
    /// Writes the settings of the frequency set to the given settings container.
    /// </summary>
    /// <param name="container">The settings container to write the settings to.</param>
    /// <param name="path">The path within the settings container.</param>
    /// <param name="context">The context for writing the settings.</param>
    public void Save(DataStore container, Key path, WriteContext context)
    {
        container.Store(path + _frequenciesName, _frequencies);
    }


    #region IEnumerable<double> member


    public IEnumerator<double> GetEnumerator()
    {
        // Enumerates the stored array in index order.
        return ((IEnumerable<double>) _frequencies).GetEnumerator();
    }


    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }


    #endregion


    internal double[] CopyFrequencies()
    {
        return (double[]) _frequencies.Clone();
    }


    internal static void RegisterType()
    {
        DataRegistry.Register(_identifier, _parentIdentifier, CreateNewInstance);
    }


    private static IIdentified CreateNewInstance()
    {
        // A single zero frequency, which the classification below treats as Mono.
        double[] dummyFrequencies = new double[1];
        return new FrequencySet(dummyFrequencies);
    }


    private void DetermineFrequencyRing()
    {
        //
        // Equidistant grid starting at zero
        //
        if (IsFourierClass()) {
            // The two tests exclude each other, since this one needs a zero start and the log test
            // a positive one.
            _frequencyClass = ChannelLayout.Mono;
        }

        //
        // Log-spaced grid
        //
        else if (IsLogClass()) {
            _frequencyClass = ChannelLayout.Stereo;
        }

        //
        // Generic
        //
        else {
            _frequencyClass = ChannelLayout.Surround;
        }
    }


    private bool IsFourierClass()
    {
        //
        // All values present?
        //
        if (_frequencies.Length == 0) {
            // An empty grid is never equidistant.
            return false;
        }
        
        //
        // Does it start at 0 with its first value?
        //
        if (_frequencies[0] != 0.0) {
            return false;
        }

        //
        // Last value (= maximum frequency)
        //
        double maxFrequency = _frequencies[_frequencies.Length - 1];

        //
        // Consistency Check
        //  Note: In the single bin case, there is nothing left to check.
        //
        for (int i = 1; i < _frequencies.Length; i++) {
            // E.g. 0, 50, 100: maximum 100 over two steps gives 50 at index 1 and 100 at index 2,
            // both matching.
            double freq_expected = i * maxFrequency / (_frequencies.Length - 1);
            // A relative deviation above 1e-8 at any point rejects the grid; a single zero bin
            // skips the loop and counts as equidistant.
            if (Math.Abs(_frequencies[i] - freq_expected) / freq_expected > 1e-8) {
                return false;
            }
        }

        //
        // Otherwise: equidistant grid rule holds
        //
        return true;
    }


    private bool IsLogClass()
    {
        //
        // At least three values?
        //  Any grid with exactly two positive values can be regarded as log-spaced, so
        //  at least three values are required for a meaningful check.
        //
        if (_frequencies.Length < 3) {
            return false;
        }

        //
        // Start point > 0 for log.
        //
        if (_frequencies[0] == 0.0) {
            return false;
        }

        //
        // Determine grid points.
        //
        // E[i] = exp(log(f_min) + i * (log(f_max) - log(f_min)) / (N - 1))
        //
        double f_min_log = Math.Log(_frequencies[0]);
        double f_max_log = Math.Log(_frequencies[_frequencies.Length - 1]);

        for (int i = 0; i < _frequencies.Length; i++) {
            // E.g. 10, 100, 1000: at index 1 the grid point is exp((ln 10 + ln 1000) / 2) = 100,
            // so the set is log-spaced.
            double grid = Math.Exp(f_min_log + i * (f_max_log - f_min_log) / (_frequencies.Length - 1));
            // Same relative 1e-8 tolerance as the equidistant test; the end points match by
            // construction.
            if (Math.Abs(_frequencies[i] - grid) / grid > 1e-8) {
                return false;
            }
        }
    
        //
        // Both tests hold; the frequency set is assumed to be log spaced.
        //
        return true;
    }


    private readonly Identity _id = new Identity();
    private double[] _frequencies;
    /// <summary>
    /// Cached classification, written only by DetermineFrequencyRing.
    /// </summary>
    private ChannelLayout _frequencyClass;
    private static readonly Version _parentIdentifier = new Version(1, 0);
    private static readonly string _identifier = "BRASATRA.SignalProc.FrequencySet";
}
