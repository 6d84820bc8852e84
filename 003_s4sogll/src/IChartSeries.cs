/*
 * Contract for a series of sound sources with bounds, count, weight and a Changed event; each
 * mutator returns a Change.
 */
using System.Collections.Generic;

public interface IChartSeries : IBounds
{
    int Count { get; }
    IList<SoundSource> Items { get; }
    double Weight { get; }

    event PropertyChangedHandler Changed;

    Change Append(Point point);
    Change Append(Orientation orientation);
    Change Insert(int index);
    Change AppendRange(string name, Point point, Orientation orientation, double start = 0, double end = 0);
}
