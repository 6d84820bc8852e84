/*
 * Wraps one choice parameter, three event handles and a tag value into a single track group. Each
 * can be read either as its parameter object or, through the explicit IStatusTrack members, as a
 * plain current value. The constructor hooks the same handler to every parameter's ValueChanged
 * event, so a change to any one of them raises Triggered once through TypeHelper.Notify.
 */
#region Using Directives

using System;
using Core;
using SignalCore;
using SignalFilters;

#endregion

#region ShapedFilter

internal class ShapedFilter : ISecondarySource
{
    readonly ObjectIdentity state = new ObjectIdentity();

    readonly ChoiceSetting priority;
    readonly Signal minimum;
    readonly Signal amount;
    readonly Signal maximum;
    readonly Gate index;

    public ShapedFilter(ChoiceSetting _priority, Signal _minimum, Signal _amount,
        Signal _maximum, Gate _index)
    {
        priority = _priority;
        minimum = _minimum;
        amount = _amount;
        maximum = _maximum;
        index = _index;

        // The subscriptions go through the properties, which read the fields assigned just above,
        // so the assignments must come first. A null argument fails here with a
        // NullReferenceException.
        Category.ValueChanged += ParameterChanged;
        Low.ValueChanged += ParameterChanged;
        Level.ValueChanged += ParameterChanged;
        High.ValueChanged += ParameterChanged;
        Rank.ValueChanged += ParameterChanged;
    }

    public ObjectIdentity State
    {
        get { return state; }
    }

    /// <summary>
    /// Each explicit member reads the parameter's Value on every access, so callers see the current
    /// setting, not one taken at construction.
    /// </summary>
    Category ILevelReading.Category
    {
        get { return Category.Value; }
    }

    public ChoiceSetting Category
    {
        get { return priority; }
    }

    double ILevelReading.Low
    {
        get { return Low.Value; }
    }

    public Signal Low
    {
        get { return minimum; }
    }

    double ILevelReading.Level
    {
        get { return Level.Value; }
    }

    public Signal Level
    {
        get { return amount; }
    }

    double ILevelReading.High
    {
        get { return High.Value; }
    }

    public Signal High
    {
        get { return maximum; }
    }

    int ILevelReading.Rank
    {
        get { return Rank.Value; }
    }

    public Gate Rank
    {
        get { return index; }
    }

    void ParameterChanged()
    {
        Updated.SafeInvoke();
    }

    public event Action Updated;
}

#endregion
