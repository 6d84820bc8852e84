/*
 * Read-only contracts for system sources, definitions, subjects, registries and series results,
 * plus builders whose Add and Set methods return a Change instead of exposing setters. Many of
 * these interfaces raise a Changed event of PropertyChangedHandler. IResultSet and ISeriesSource
 * declare the same GetResult, GetValues and GetVectors signatures, so one class can implement both
 * with a single set of methods.
 */
using System;
using System.Collections.Generic;

public interface ISystemSource
{
    string Name { get; }

    Frame Frame { get; }

    /// <summary>
    /// Each element is a six-value tuple, read through Item1 to Item6, since the type carries no
    /// names.
    /// </summary>
    IEnumerable<Tuple<double, double, double, double, double, double>> Transforms { get; }

    Point Origin { get; }

    double Mass { get; }

    double Length { get; }

    string Label { get; }

    Point Position { get; }

    Point Velocity { get; }

    bool IsFixed { get; }

    double Damping { get; }

    int Count { get; }

    /// <summary>
    /// Keyed by string, while OutputList gives ObjectInfo values as a plain sequence.
    /// </summary>
    IDictionary<string, ObjectInfo> Outputs { get; }

    IEnumerable<ObjectInfo> OutputList { get; }

    IDictionary<string, ILabeledGroup> Inputs { get; }
}

public interface IResultSet : IProcessor
{
    IList<IList<double>> GetValues( int index );

    IList<IList<Point>> GetVectors( int index );

    ISeriesStatistics GetResult( int index );
}

/// <summary>
/// Gets its other members from IBounds, and its Add methods return a Change rather than void.
/// </summary>
public interface ISystemBuilder : IBounds
{
    IDefinition Definition { get; }

    int ParameterCount { get; }

    IList<ISeriesStatistics> Results { get; }

    byte[] Payload { get; }

    double Duration { get; }

    event PropertyChangedHandler Changed;

    Change AddVector( Point point );

    Change AddRange( Orientation orientation );

    Change AddDefinition( IDefinition definition );

    Change AddCount( int count );

    /// <summary>
    /// Takes the same four values, in the same order, that AddSystemChange stores for
    /// SystemModel.AddBox.
    /// </summary>
    Change AddSystem( string name, ISystemSource source, Point position, Orientation orientation );

    Change AddPayload( byte[] payload );
}

public interface IDefinition
{
    string Name { get; }

    string Description { get; }

    IEnumerable<string> Tags { get; }

    IEnumerable<ISystemSource> Sources { get; }

    IEnumerable<Point> Vectors { get; }

    IEnumerable<Orientation> Ranges { get; }

    FilterBankConfig Settings { get; }
}

public interface IModelHolder
{
    FilterBank Model { get; }

    event PropertyChangedHandler Changed;
}

public interface ISubjectHolder
{
    ISubject Subject { get; }

    event PropertyChangedHandler Changed;

    Change AttachSubject( ISubject subject );
}

public interface ISubject
{
    Frame Frame { get; }

    Point Origin { get; }

    string Title { get; }

    string Unit { get; }

    bool IsActive { get; }

    IEnumerable<SampleEntry> Elements { get; }

    Point Offset { get; }

    double Scale { get; }

    ConstraintLimit Primary { get; }

    ConstraintLimit Secondary { get; }

    ConstraintLimit Tertiary { get; }

    ConstraintLimit Quaternary { get; }

    ConstraintLimit Quinary { get; }

    IDictionary<string, ConstraintLimit> Channels { get; }

    /// <summary>
    /// Every class already has ToString from object, so this member is satisfied even without an
    /// override.
    /// </summary>
    string ToString();

    int Index { get; }
}

public interface IDocument
{
    IFieldDefinition Header { get; }

    IRegistry Registry { get; }

    IModelHolder Model { get; }

    string Version { get; }

    event PropertyChangedHandler Changed;
}

public interface ILabeledGroup
{
    string Key { get; }

    string Value { get; }

    IEnumerable<IFieldDefinition> Entries { get; }
}

public interface IRegistry
{
    SortKind Root { get; }

    IValueGroup Secondary { get; }

    /// <summary>
    /// Keyed by int; whether each key equals its slot's Id is left to the implementation.
    /// </summary>
    Dictionary<int, ISlot> Slots { get; }

    /// <summary>
    /// SetRoot and SetSecondary take the same value types that SetPrimaryChange and
    /// SetSecondaryChange store.
    /// </summary>
    Change SetRoot( SortKind root );

    Change SetSecondary( IValueGroup secondary );

    event PropertyChangedHandler Changed;
}

public interface ISlot
{
    int Id { get; }

    string Label { get; }

    FilterBank Model { get; }

    event PropertyChangedHandler Changed;
}

/// <summary>
/// The explicit values pin each member's number, so reordering the members keeps casts and stored
/// ints unchanged.
/// </summary>
public enum ValueKind
{
    Zero = 0,
    One = 1,
    Two = 2,
    Three = 3,
}

public interface IFieldDefinition
{
    Dictionary<string, IValueGroup> Fields { get; }

    string Name { get; }

    int[] Codes { get; }

    bool IsOptional { get; }

    string[] Aliases { get; }
}

public interface IValueGroup
{
    string Title { get; }

    string Symbol { get; }

    IDictionary<string, ConvertedFilter> Series { get; }
}

public interface IRangeCheck
{
    Tier Mode { get; }

    double Threshold { get; }

    bool Enabled { get; }

    string Prefix { get; }

    string Suffix { get; }

    double Tolerance { get; }

    bool IsWithin( double value );

    string Describe();
}

public interface ISeriesSource : IProcessor
{
    IChannelBuilder Reader { get; }

    ISeriesStatistics GetResult( int index );

    IList<IList<double>> GetValues( int index );

    IList<IList<Point>> GetVectors( int index );
}

/// <summary>
/// Like ISystemBuilder, this extends IBounds and offers AddVector, AddRange and AddPayload, each
/// returning a Change.
/// </summary>
public interface IChannelBuilder : IBounds
{
    byte[] Payload { get; }

    Point Origin { get; }

    IStepConfig Config { get; }

    double GetValue( int index );

    int IndexOf( double value );

    Point GetVector( int index );

    event PropertyChangedHandler Changed;

    Change AddVector( Point point );

    Change AddRange( Orientation orientation );

    Change AddPayload( byte[] payload );
}

public interface IStepConfig
{
    int Index { get; }

    ISubjectHolder Subject { get; }

    IList<ISeriesStatistics> Results { get; }

    /// <summary>
    /// Each limit pairs a double with an IRangeCheck, and the pairs are held in an IList, so their
    /// order is kept.
    /// </summary>
    IList<Tuple<double, IRangeCheck>> UpperLimits { get; }

    IList<Tuple<double, IRangeCheck>> LowerLimits { get; }

    double Level { get; }

    Point Anchor { get; }

    event PropertyChangedHandler Changed;

    Change AddStep( int step );
}

public interface IFilteredResult : IProcessor
{
    IBinarySeries Filter { get; }

    ISeriesStatistics GetResult( int index );
}

public interface ISeriesResult : IProcessor
{
    IChartSeries Source { get; }

    IList<IList<double>> GetValues( int index );

    IList<IList<Point>> GetVectors( int index );
}
