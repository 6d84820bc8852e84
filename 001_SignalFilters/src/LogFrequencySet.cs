/*
 * Builds and holds a fixed grid of frequencies spaced evenly on a log scale between a start and an
 * end value, and compares, enumerates and persists that grid as a frequency axis. The constructor
 * checks its arguments and fills the array once; after that only Deserialize replaces it. The
 * static Create methods derive start and end from a 1000 reference through MTPArgs and
 * MTPLastFreq. Each preset therefore sets a chosen number of points per octave and lands exactly
 * on 1000 at index step.
 */
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Implements a set of <b>logarithmically spaced frequencies</b>
/// <para/>
/// All frequencies <i>f</i> are computed according to the formula
/// <i>f</i> = exp(ln <i>f<sub>0</sub></i> + <i>N</i> ∗ (ln <i>f<sub>1</sub></i> - ln <i>f<sub>0</sub></i>)/(<i>C</i> - 1))
/// where <i>f<sub>0</sub></i> is the starting frequency, <i>f<sub>1</sub></i> the
/// end frequency, <i>N</i> frequency index (0 ≤ <i>N</i> &lt; <i>C</i>),
/// and <i>C</i> the number of frequencies.
/// </summary>
public class LogFrequencySet : IFrequencyAxis, IReadOnlyCollection<double>, IEnumerable<double>, IEnumerable, IIdentified, IVersioned, IPersistable, ISerializable
{
    static readonly Version ver = new Version(1, 0);
    const string saveId = "BRASATRA.SignalProc.FrequencySetLog";
    const string saveTagFrequencies = "_frequencies";


    /// <summary>
    /// Ascending values set by the constructor or replaced wholesale by Deserialize. The indexer,
    /// Count and the enumerator all read this array directly.
    /// </summary>
    double[] frequencies;
    readonly Identity sync = new Identity();

    /// <summary>
    /// Construct a new set of logarithmically spaced frequencies
    /// </summary>
    /// <param name="firstFreq">Starting frequency f<sub>0</sub></param>
    /// <param name="lastFreq">Ending frequency f<sub>1</sub></param>
    /// <param name="freqCount">Frequency count C</param>
    /// <exception cref="ArgumentException">Start frequency is not strictly positive; start frequency
    /// not strictly smaller than end frequency; or frequency count
    /// less than  3.</exception>
    public LogFrequencySet(double firstFreq, double lastFreq, int freqCount)
    {
        // Math.Log below needs a positive start, and the start must lie below the end so the
        // values rise. The count must be at least three before any array is made.
        if (firstFreq <= 0)
            throw new ArgumentException("Starting frequency must be strictly positive.");

        if (firstFreq >= lastFreq)
            throw new ArgumentException("Starting frequency must be strictly smaller than ending frequency.");

        if (freqCount < 3)
            throw new ArgumentException("Frequency count must be at least 3.");

        frequencies = new double[freqCount];

        double logFirstFreq = Math.Log(firstFreq);
        double logLastFreq = Math.Log(lastFreq);
        for (int i = 0; i < freqCount; ++i)
        {
            // Steps by equal amounts in log space, so each frequency is the previous one times
            // (lastFreq/firstFreq)^(1/(freqCount-1)). Example: 100, 1000, 3 gives ln values 4.605,
            // 5.757 and 6.908, that is 100, about 316.2 and 1000. Index 0 and freqCount-1
            // reproduce the two end points up to rounding.
            double logFreq = logFirstFreq + i * (logLastFreq - logFirstFreq) / (freqCount - 1);
            frequencies[i] = Math.Exp(logFreq);
        }
    }

    /// <summary>
    /// Get frequency count C.
    /// </summary>
    public int Count => frequencies.Length;

    /// <summary>
    /// Get the N-th frequency (0 ≤ <i>N</i> &lt; <i>C</i>).
    /// </summary>
    public double this[int i] => frequencies[i];

    ///<inheritdoc/>
    public ChannelLayout Layout => ChannelLayout.Stereo;

    /// <summary>
    /// Get synchronization data for class
    /// </summary>
    public Identity Id => sync;

    ///<inheritdoc/>
    public string TypeName => saveId;

    ///<inheritdoc/>
    public Version Version => ver;



    ///<inheritdoc/>
    public bool IsCompatibleWith(IFrequencyAxis FreqSet)
    {
        // The same instance is compatible without comparing any values.
        if (ReferenceEquals(FreqSet, this))
            return true;

        if (Count != FreqSet.Count)
            return false;

        for (int i = 0; i < Count; ++i)
        {
            // Uses a fixed absolute tolerance of 1e-7, not a relative one, so the check is equally
            // tight at 20 and at 20000. Any axis of the same count whose values all lie within it
            // counts as compatible, whatever its class.
            if (Math.Abs(this[i] - FreqSet[i]) > 0.0000001)
                return false;
        }

        return true;
    }

    ///<inheritdoc/>
    public void Deserialize(DataStore input, Key key, ReadContext context)
    {
        // Reads the saved array into the field by reference, replacing the grid the instance was
        // built with. No range or spacing checks run on the loaded values.
        input.Read(key + saveTagFrequencies, ref frequencies, null);
    }

    ///<inheritdoc/>
    public void Serialize(DataStore output, Key key, WriteContext context)
    {
        output.Write(key + saveTagFrequencies, frequencies);
    }

    /// <inheritdoc/>
    public IEnumerator<double> GetEnumerator()
    {
        // The cast yields the array's own enumerator, which walks the values in index order.
        return ((IEnumerable<double>)frequencies).GetEnumerator();
    }

    
    /// <summary>
    /// Get a frequency set with one frequency per octave
    /// </summary>
    public static LogFrequencySet CreateDefault()
    {
        // First is 1000*2^-5 = 31.25 and last is 1000*2^((10-5-1)/1) = 16000. So 10 points span 9
        // octaves, one per octave: 31.25, 62.5, ..., 16000.
        return MTPArgs(10, 1, 5);
    }

    /// <summary>
    /// Get a frequency set with three frequencies per octave
    /// </summary>
    public static LogFrequencySet CreateThirdOctave()
    {
        // First is 1000*2^(-16/3) ≈ 24.8 and last is 1000*2^(13/3) ≈ 20159. That puts 30 points
        // over 29/3 octaves, three per octave, with 1000 at index 16.
        return MTPArgs(30, 3, 16);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Get a frequency set with 24 frequencies per octave
    /// </summary>
    public static LogFrequencySet CreateFineGrid()
    {
        // First is 1000*2^-5.5 ≈ 22.1 and last is 1000*2^4.5 ≈ 22627. That gives 241 points at 24
        // per octave, with 1000 at index 132.
        return MTPArgs(241, 24, 132);
    }

    /// <summary>
    /// Get a small frequency set with three frequencies per octave
    /// </summary>
    public static LogFrequencySet CreateCoarse()
    {
        // First is 1000*2^(-10/3) ≈ 99.2 and last is 1000*2^(10/3) ≈ 10079. That gives 21 points
        // at three per octave, with 1000 at index 10.
        return MTPArgs(21, 3, 10);
    }

    /// <summary>
    /// Get a tiny frequency set for testing purposes
    /// </summary>
    public static LogFrequencySet CreateMinimal()
    {
        // Gives seven octave points: 125, 250, 500, 1000, 2000, 4000 and 8000.
        return MTPArgs(7, 1, 3);
    }

    internal static void RegisterType()
    {
        // The factory passes the smallest arguments the constructor accepts; any smaller count or
        // non-rising pair would throw.
        DataRegistry.Register(saveId, ver, () => new LogFrequencySet(1.0, 2.0, 3));
    }

    /// <summary>
    /// Create a frequency set from given parameters.
    /// </summary>
    /// <param name="halfToneSteps">Number of frequencies.</param>
    /// <param name="tonesPerOctave">Number of frequencies per octave.</param>
    /// <param name="step">Number of steps of the first frequency below the 1 kHz reference frequency.</param>
    /// <returns>The frequency set</returns>
    static LogFrequencySet MTPArgs(int halfToneSteps, int tonesPerOctave, int step)
    {
        // The first-frequency overload receives tonesPerOctave in its halfToneSteps parameter, so
        // the start lies step points of that spacing below 1000. The end lies halfToneSteps - step
        // - 1 points above 1000, so the log step is ln 2 / tonesPerOctave and index step lands on
        // 1000.
        var firstFreq = MTPArgs(tonesPerOctave, step);
        var lastFreq = MTPLastFreq(halfToneSteps, tonesPerOctave, step);

        return new LogFrequencySet(firstFreq, lastFreq, halfToneSteps);
    }

    static double MTPArgs(int halfToneSteps, int step){
        return 1000.0 * Math.Pow(2.0, -((double)step / halfToneSteps));
    }

    static double MTPLastFreq (int halfToneSteps, int tonesPerOctave, int step) {
        return 1000.0 * Math.Pow (2.0, (double)(halfToneSteps - step - 1) / tonesPerOctave);
    }
}
