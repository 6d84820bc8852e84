/*
 * Combines a list of frequency responses in series by multiplying them per frequency, then applies
 * a global delay, a global gain and optional polarity inversion. Per-filter bypass flags, a solo
 * index and a global bypass decide which responses enter the product. The bypass array is parallel
 * to the filter list and indexed the same way, and the solo index is -1 when solo is off. Save and
 * Load persist the filters, the two global blocks and every flag under fixed keys below the given
 * path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;


/// <summary>
/// Bank of several filters which are arranged in series.
/// </summary>
internal class FilterBank : IFilterModel, IComplexResponse, IIdentified, IVersioned, IPersistable, ISerializable
{
    private const string _filtersName = "_filters";
    private const string _globalDelayName = "_globalDelay";
    private const string _globalGainName = "_globalGain";
    private const string _globalBypassName = "_globalBypass";
    private const string _bypassName = "_bypass";
    private const string _soloName = "_solo";
    private const string _invertPolarityName = "InvertPolarity";


    /// <summary>
    /// Initializes a new instance of the FilterBank class.
    /// </summary>
    /// <param name="filters">The filters from which the filter bank is composed.</param>
    public FilterBank(ICollection<IComplexResponse> filters)
    {
        // The list is a copy, so later changes to the caller's collection do not alter the bank;
        // the bypass array is sized from the same count.
        _filters = new List<IComplexResponse>(filters);
        _globalBypass = false;
        _bypass = new bool[filters.Count];
        _solo = -1;
    }


    public Complex Response(double frequency)
    {
        Complex value = new Complex(1.0, 0.0);

        // Global bypass returns unity at once, so delay, gain and polarity inversion are skipped
        // as well.
        if (_globalBypass) {
            return value;
        }
        if (_solo == -1) {
            for (int filter_index = 0; filter_index < _filters.Count; filter_index++) {
                if (!_bypass[filter_index]) {
                    value *= _filters.ElementAt(filter_index).Response(frequency);
                }
            }
        }
        else {
            // In solo mode only the solo filter may contribute; if it is also bypassed, the
            // product stays 1 and only the global blocks apply. E.g. filters with responses 2 and
            // 0.5, solo 1, none bypassed: the product is 0.5.
            if (!_bypass[_solo]) {
                value *= _filters.ElementAt(_solo).Response(frequency);
            }
        }
        // Global delay and gain apply in every mode except global bypass.
        value *= _globalDelay.Response(frequency) * _globalGain.Response(frequency);
        if (_invertPolarity) {
            value *= _polarityInverter.Response(frequency);
        }
        return value;
    }


    public double Level {
        get {
            // Level reads and writes the delay time of the global delay block.
            return _globalDelay.DelayTime;
        }
        set {
            _globalDelay.DelayTime = value;
        }
    }


    public Decibel Mode {
        get {
            // Mode reads and writes the gain of the global gain block.
            return _globalGain.Gain;
        }
        set {
            _globalGain.Gain = value;
        }
    }


    public bool IsEnabled {
        get {
            // True here means Response returns unity regardless of all other settings.
            return _globalBypass;
        }
        set {
            _globalBypass = value;
        }
    }


    public bool IsActive {
        get {
            return _invertPolarity;
        }
        set {
            _invertPolarity = value;
        }
    }


    public void SetState(int filterIndex, bool bypass)
    {
        // Valid indices run from 0 to the filter count minus one; anything else throws before the
        // flag changes.
        if (filterIndex < 0) {
            throw new Exception("Filter index must not be negative.");
        }
        if (filterIndex >= _filters.Count) {
            throw new Exception("Filter number too large.");
        }
        _bypass[filterIndex] = bypass;
    }


    public bool HasState(int filterIndex)
    {
        if (filterIndex < 0) {
            throw new Exception("Filter index must not be negative.");
        }
        if (filterIndex >= _filters.Count) {
            throw new Exception("Filter number too large.");
        }
        else {
            return _bypass[filterIndex];
        }
    }


    public void ClearState(int filterIndex)
    {
        // Accepts -1, which turns solo mode off, up to the last filter index; other values throw
        // and leave the solo index unchanged.
        if (filterIndex < -1) {
            throw new Exception("Filter index must not be negative. Pass the value -1 if no filter is to be applied in solo mode.");
        }
        if (filterIndex >= _filters.Count) {
            throw new Exception("Filter number too large.");
        }
        _solo = filterIndex;
    }


    public int CountStates()
    {
        // Returns the solo index set through ClearState, or -1 when solo is off.
        return _solo;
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
        // The filters load first so that the default bypass array below is sized to the loaded
        // filter count.
        DataRegistry.Load<IComplexResponse>(_filters, container, path + _filtersName, context);
        // The loaded objects replace the global blocks; a stored block of another type makes the
        // cast throw.
        _globalDelay = (DelayFilter)DataRegistry.Load(container, path + _globalDelayName, context);
        _globalGain = (GainFilter)DataRegistry.Load(container, path + _globalGainName, context);
        container.Retrieve(path + _globalBypassName, out _globalBypass, false);
        container.Retrieve(path + _bypassName, ref _bypass, new bool[_filters.Count]);
        container.Retrieve(path + _soloName, ref _solo, -1);
        bool invertPolarity;
        container.Retrieve(path + _invertPolarityName, out invertPolarity, false);
        // Goes through IsActive, which only stores the flag.
        IsActive = invertPolarity;
    }


    /// <summary>
    /// Writes the settings of the filter block to the given settings container.
    /// </summary>
    /// <param name="container">The settings container to write the settings to.</param>
    /// <param name="path">The path within the settings container.</param>
    /// <param name="context">The context for writing the settings.</param>
    public void Save(DataStore container, Key path, WriteContext context)
    {
        DataRegistry.Save<IComplexResponse>(_filters, container, path + _filtersName, context);
        DataRegistry.Save((ISerializable)_globalDelay, container, path + _globalDelayName, context);
        DataRegistry.Save((ISerializable)_globalGain, container, path + _globalGainName, context);
        container.Store(path + _globalBypassName, _globalBypass);
        container.Store(path + _bypassName, _bypass);
        container.Store(path + _soloName, _solo);
        container.Store(path + _invertPolarityName, IsActive);
    }


    internal static void RegisterType()
    {
        DataRegistry.Register(_identifier, _parentIdentifier, CreateNewInstance);
    }


    private static IIdentified CreateNewInstance()
    {
        return new FilterBank(new List<IComplexResponse>());
    }


    private readonly ICollection<IComplexResponse> _filters;
    private readonly Identity _id = new Identity();
    private readonly PolarityInverter _polarityInverter = new PolarityInverter();
    private DelayFilter _globalDelay = new DelayFilter();
    private GainFilter _globalGain = new GainFilter();
    private bool _globalBypass;
    private bool[] _bypass;
    private int _solo;
    private bool _invertPolarity;
    private static readonly Version _parentIdentifier = new Version(1, 0);
    private static readonly string _identifier = "BRASATRA.SignalProc.FilterBank";
}
