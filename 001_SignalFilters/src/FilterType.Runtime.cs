/*
 * Wraps one choice parameter, three event handles and a tag value into a single track group. Each
 * can be read either as its parameter object or, through the explicit IStatusTrack members, as a
 * plain current value. The constructor hooks the same handler to every parameter's ValueChanged
 * event, so a change to any one of them raises Triggered once through TypeHelper.Notify.
 */
#region Using Directives

using System;

#endregion

#region ShapedFilter

internal class ShapedFilter : ITrackGroup, IStatusTrack, IEventNotifier, IEventHost
{
    readonly Identity state = new Identity();

    readonly ChoiceParameter priority;
    readonly EventHandle minimum;
    readonly EventHandle amount;
    readonly EventHandle maximum;
    readonly TagValue index;

    public ShapedFilter(ChoiceParameter _priority, EventHandle _minimum, EventHandle _amount,
        EventHandle _maximum, TagValue _index)
    {
        priority = _priority;
        minimum = _minimum;
        amount = _amount;
        maximum = _maximum;
        index = _index;

        // The subscriptions go through the properties, which read the fields assigned just above,
        // so the assignments must come first. A null argument fails here with a
        // NullReferenceException.
        Priority.ValueChanged += ParameterChanged;
        Minimum.ValueChanged += ParameterChanged;
        Amount.ValueChanged += ParameterChanged;
        Maximum.ValueChanged += ParameterChanged;
        Index.ValueChanged += ParameterChanged;
    }

    public Identity State
    {
        get { return state; }
    }

    /// <summary>
    /// Each explicit member reads the parameter's Value on every access, so callers see the current
    /// setting, not one taken at construction.
    /// </summary>
    CurveKind IStatusTrack.Priority
    {
        get { return Priority.Value; }
    }

    public ChoiceParameter Priority
    {
        get { return priority; }
    }

    double IStatusTrack.Minimum
    {
        get { return Minimum.Value; }
    }

    public EventHandle Minimum
    {
        get { return minimum; }
    }

    double IStatusTrack.Amount
    {
        get { return Amount.Value; }
    }

    public EventHandle Amount
    {
        get { return amount; }
    }

    double IStatusTrack.Maximum
    {
        get { return Maximum.Value; }
    }

    public EventHandle Maximum
    {
        get { return maximum; }
    }

    int IStatusTrack.Index
    {
        get { return Index.Value; }
    }

    public TagValue Index
    {
        get { return index; }
    }

    void ParameterChanged()
    {
        TypeHelper.Notify(Triggered);
    }

    public event Action Triggered;
}

#endregion
