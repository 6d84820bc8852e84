/*
 * Models one operating limit of an array: a kind, a threshold and an enabled flag. Maximum kinds
 * pass values at or below the threshold, all other kinds pass values at or above it, and a
 * disabled limit passes everything. Describe builds the message for an exceeded limit.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Represents an operating limit of a loudspeaker array.
/// </summary>
public class ConstraintLimit : IRangeCheck
{
    /// <summary>
    /// Default thresholds used when none is given; the tilt bounds are symmetric.
    /// </summary>
    internal const double MaxBoxes = 100d;
    internal const double MinBoxes = 1d;
    internal const double MaxTilt = 1000d;
    internal const double MinTilt = -1000d;
    internal const double MaxWeight = 100000d;

    private readonly string prefix;
    private readonly string suffix;
    private readonly bool enabled;
    private readonly Tier mode;
    private readonly double threshold;

    /// <summary>
    /// Only the PerBoxMaximum text has a {0} placeholder, which is filled with the suffix.
    /// </summary>
    private readonly Dictionary<Tier, string> messages = new Dictionary<Tier, string>
    {
        { Tier.BoxesMaximum, "maximum count of boxes" },
        { Tier.PerBoxMaximum, "maximum count of boxes '{0}'" },
        { Tier.TiltMaximum, "maximum allowed tilt angle" },
        { Tier.WeightMaximum, "maximum allowed weight" },
        { Tier.BoxesMinimum, "minimum count of boxes" },
        { Tier.TiltMinimum, "minimum allowed tilt angle" }
    };

    /// <summary>
    /// The defaults constructor and Tolerance throw KeyNotFoundException for any kind missing from
    /// this table.
    /// </summary>
    private readonly Dictionary<Tier, double> defaults = new Dictionary<Tier, double>
    {
        { Tier.BoxesMaximum, MaxBoxes },
        { Tier.PerBoxMaximum, MaxBoxes },
        { Tier.TiltMaximum, MaxTilt },
        { Tier.WeightMaximum, MaxWeight },
        { Tier.BoxesMinimum, MinBoxes },
        { Tier.TiltMinimum, MinTilt }
    };

    internal ConstraintLimit(Tier mode, double threshold, bool enabled, string prefix, string suffix)
    {
        this.mode = mode;
        this.threshold = threshold;
        this.enabled = enabled;
        this.prefix = prefix;
        this.suffix = suffix;
    }

    internal ConstraintLimit(Tier mode, bool enabled, string prefix, string suffix)
    {
        this.mode = mode;
        this.enabled = enabled;
        this.prefix = prefix;
        this.suffix = suffix;
        // Example: Tier.TiltMinimum without a threshold gets -1000.
        threshold = defaults[this.mode];
    }

    /// <summary>
    /// The kind of limit.
    /// </summary>
    public Tier Mode
    {
        get { return mode; }
    }

    /// <summary>
    /// The limit value.
    /// </summary>
    public double Threshold
    {
        get { return threshold; }
    }

    /// <summary>
    /// Whether the limit is checked.
    /// </summary>
    public bool Enabled
    {
        get { return enabled; }
    }

    public string Prefix
    {
        get { return prefix; }
    }

    public string Suffix
    {
        get { return suffix; }
    }

    /// <summary>
    /// The default limit value for the kind of limit.
    /// </summary>
    public double Tolerance
    {
        // Always the default for the kind, not the threshold given to the constructor.
        get { return defaults[mode]; }
    }

    /// <summary>
    /// Tests whether <paramref name="value"/> satisfies the limit. Always true if the limit is
    /// not enabled.
    /// </summary>
    /// <param name="value">the value to test</param>
    /// <returns>true if the value is within the limit</returns>
    public bool IsWithin(double value)
    {
        // A disabled limit is never checked, so any value passes, even NaN.
        return !enabled || Satisfies(value);
    }

    /// <summary>
    /// Returns a message describing the exceeded limit.
    /// </summary>
    /// <returns>the message</returns>
    public string Describe()
    {
        // Example: PerBoxMaximum with suffix X and threshold 12 gives "Limit exceeded, maximum
        // count of boxes 'X' is 12!"; other kinds ignore the suffix.
        string what = string.Format(messages[mode], suffix);
        return string.Format("Limit exceeded, {0} is {1}!", what, threshold);
    }

    private bool Satisfies(double value)
    {
        // Both bounds are inclusive. Example: TiltMinimum at -1000 passes -1000 and fails -1000.5.
        if (!IsUpperLimit())
            return value >= threshold;
        return value <= threshold;
    }

    private bool IsUpperLimit()
    {
        // Any kind not in this list counts as a lower bound.
        return new[] { Tier.BoxesMaximum, Tier.PerBoxMaximum, Tier.TiltMaximum, Tier.WeightMaximum }.Contains(mode);
    }
}
