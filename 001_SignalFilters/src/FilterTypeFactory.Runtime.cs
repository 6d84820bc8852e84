/*
 * Supplies MEF-exported parts that bind to a device group or create tracks, groups and filter
 * models. The three providers each return a different list of the same IDeviceGroup. The track and
 * scalar factories wrap an EventHandle. ShapedFilterFactory builds a ShapedFilter only once every
 * value allowed by the choice parameter passes its check.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

#endregion

#region PrimarySourceProvider

[Export]
public class PrimarySourceProvider : IEventBinder<IEventTrack>
{
    public EventList<IEventTrack> Bind(IDeviceGroup _group)
    {
        return _group.Tracks;
    }
}

#endregion

#region SecondarySourceProvider

[Export]
public class SecondarySourceProvider : IEventBinder<INamedTrack>
{
    public EventList<INamedTrack> Bind(IDeviceGroup _group)
    {
        return _group.Scalars;
    }
}

#endregion

#region TertiarySourceProvider

[Export]
public class TertiarySourceProvider : IEventBinder<ITrackGroup>
{
    public EventList<ITrackGroup> Bind(IDeviceGroup _group)
    {
        return _group.Groups;
    }
}

#endregion

#region FilterFactory

[Export]
public class FilterFactory : ITrackFactory
{
    public IEventTrack Create(EventHandle _handle)
    {
        return new EventTrack(_handle);
    }
}

#endregion

#region SettingsFactory

[Export]
public class SettingsFactory : IGroupFactory
{
    readonly IEventSource<IEventNotifier> notifiers;

    /// <summary>
    /// Every group opened by this factory receives the same notifier source passed in here.
    /// </summary>
    public SettingsFactory(IEventSource<IEventNotifier> _notifiers)
    {
        notifiers = _notifiers;
    }

    public IDeviceGroup Open()
    {
        return new DeviceGroup(notifiers);
    }
}

#endregion

#region TransferFactory

[Export]
public class TransferFactory : IScalarFactory
{
    public INamedTrack Create(EventHandle _handle)
    {
        return new NamedTrack(_handle);
    }
}

#endregion

#region ShapedFilterFactory

[Export]
public class ShapedFilterFactory : ITrackGroupFactory
{
    public ITrackGroup Create(ChoiceParameter _priority, EventHandle _minimum, EventHandle _amount,
        EventHandle _maximum, TagValue _index)
    {
        if (PriorityIsInvalid(_priority))
            throw new ArgumentException("Not all demanded filter shapes are supported by this filter type!");

        return new ShapedFilter(_priority, _minimum, _amount, _maximum, _index);
    }

    /// <summary>
    /// This is the only shape the factory accepts, and PriorityIsInvalid checks against this list.
    /// </summary>
    public IReadOnlyList<CurveKind> Priorities { get; } =
        new[] {CurveKind.Critical};

    bool PriorityIsInvalid(ChoiceParameter _priority)
    {
        // Except is a set difference, so a parameter allowing only Critical passes. A parameter
        // allowing Critical plus any other CurveKind is rejected.
        return _priority.ValidValues.Except(Priorities).Any();
    }
}

#endregion

#region ResponseFactory

public class ResponseFactory : IFilterFactory
{
    public IFilterModel Create(ICollection<IComplexResponse> _responses)
    {
        return new FilterBank(_responses);
    }
}

#endregion
