/*
 * Processor contract computing responses and level ranges from points, force input, filters and
 * policies, with byte data, a header, a Flushed event, cloning and nested result lists.
 */
using System;
using System.Collections.Generic;

public interface IProcessor
{
    CommandHistory Header { get; }
    byte[] Data { get; set; }

    event Action Flushed;

    /// <summary>
    /// Index-based overloads also return a numeric value beside the Response; the point-only
    /// overload returns just the Response.
    /// </summary>
    void Process(int index, Point point, ForceInput input, bool enabled, Filter filter, out Response response, out double value);
    void Process(int first, int second, Point point, ForceInput input, bool enabled, Filter filter, out Response response, out double value);
    void Process(Point point, ForceInput input, bool enabled, Filter filter, out Response response);
    /// <summary>
    /// Level overloads return lower and upper Levels with numeric minimum and maximum; the second
    /// also takes an index array.
    /// </summary>
    void Process(bool enabled, Filter filter, Policy policy, out Level lower, out Level upper, out double minimum, out double maximum);
    void Process(int index, int[] indices, bool enabled, Filter filter, Policy policy, out Level lower, out Level upper, out double minimum, out double maximum);
    IList<IList<IDocument>> GetGroups();
    IProcessor Clone();
    IList<IList<IList<double>>> GetMatrix();
    IList<IList<IList<Point>>> GetLabels();
    IList<double> GetValues();
}
