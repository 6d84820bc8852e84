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
using SignalCore;
using SignalFilters;

#endregion

#region PrimarySourceProvider

[Export]
public class PrimarySourceProvider : IRepository<IMeasurable>
{
    public Collection<IMeasurable> Query(ISourceStore _group)
    {
        return _group.Secondary;
    }
}

#endregion

#region SecondarySourceProvider

[Export]
public class SecondarySourceProvider : IRepository<IPrimarySource>
{
    public Collection<IPrimarySource> Query(ISourceStore _group)
    {
        return _group.Primary;
    }
}

#endregion

#region TertiarySourceProvider

[Export]
public class TertiarySourceProvider : IRepository<ISecondarySource>
{
    public Collection<ISecondarySource> Query(ISourceStore _group)
    {
        return _group.Tertiary;
    }
}

#endregion

#region FilterFactory

[Export]
public class FilterFactory : ISectionMaker
{
    public IMeasurable Create(Signal _handle)
    {
        return new EventTrack(_handle);
    }
}

#endregion

#region SettingsFactory

[Export]
public class SettingsFactory : IQueryBuilder
{
    readonly Core.IObservableCollection<IObservable> notifiers;

    /// <summary>
    /// Every group opened by this factory receives the same notifier source passed in here.
    /// </summary>
    [ImportingConstructor]
    public SettingsFactory(Core.IObservableCollection<IObservable> _notifiers)
    {
        notifiers = _notifiers;
    }

    public ISourceStore Build()
    {
        return new DeviceGroup(notifiers);
    }
}

#endregion

#region TransferFactory

[Export]
public class TransferFactory : IPrimaryMaker
{
    public IPrimarySource Make(Signal _handle)
    {
        return new NamedTrack(_handle);
    }
}

#endregion

#region ShapedFilterFactory

[Export]
public class ShapedFilterFactory : ISecondaryGenerator
{
    public ISecondarySource Generate(ChoiceSetting _priority, Signal _minimum, Signal _amount,
        Signal _maximum, Gate _index)
    {
        if (PriorityIsInvalid(_priority))
            throw new ArgumentException("Not all demanded filter shapes are supported by this filter type!");

        return new ShapedFilter(_priority, _minimum, _amount, _maximum, _index);
    }

    /// <summary>
    /// This is the only shape the factory accepts, and PriorityIsInvalid checks against this list.
    /// </summary>
    public IReadOnlyList<Category> Categories { get; } =
        new[] {Category.Peak};

    bool PriorityIsInvalid(ChoiceSetting _priority)
    {
        // Except is a set difference, so a parameter allowing only Critical passes. A parameter
        // allowing Critical plus any other CurveKind is rejected.
        return _priority.ValidValues.Except(Categories).Any();
    }
}

#endregion

#region ResponseFactory

public class ResponseFactory : IAssembler
{
    public IFilterModel Assemble(ICollection<IComplexResponse> _responses)
    {
        return new FilterBank(_responses);
    }
}

#endregion
