/*
 * Statistics contract for a series, exposing length, points, named summaries, mean, deviation,
 * keyed source buckets and a group.
 */
using System;
using System.Collections.Generic;

public interface ISeriesStatistics
{
    int Length { get; }

    Point Minimum { get; }
    Orientation Maximum { get; }
    Point Start { get; }

    Tuple<string, double> Summary { get; }
    IEnumerable<Tuple<string, double>> Summaries { get; }

    ISystemSource Leader { get; }
    Dictionary<string, ISystemSource> Buckets { get; }

    double Mean { get; }
    double Deviation { get; }

    IGroupSource Group { get; }

    /// <summary>
    /// Each Record overload takes one kind of input; Record, Scale and Offset all return a Change.
    /// </summary>
    Change Record(Tuple<string, double> entry);
    Change Record(Point point);
    Change Record(Orientation orientation);
    Change Record(ISystemSource source);
    Change Scale(double factor);
    Change Offset(double offset);

    event Action<ValueKind> Updated;
    event PropertyChangedHandler Changed;
}
