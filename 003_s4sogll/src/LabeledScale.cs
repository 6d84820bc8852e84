/*
 * Holds an ordered list of label/value pairs read from a definition, plus two end labels and a
 * directory, and answers range and nearest-value queries over the values. The values are not
 * sorted, so every lookup scans all entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class LabeledScale
{
    private readonly Tuple<string, double>[] _entries;
    private readonly string _baseDirectory;
    private readonly string _highLabel;
    private readonly string _lowLabel;

    internal LabeledScale(LinearrayItemDefinition definition)
    {
        this._entries = new Tuple<string, double>[definition.Values.Count];
        for (int i = 0; i < definition.Values.Count; i++)
        {
            _entries[i] = new Tuple<string, double>(definition.Values[i].Label, definition.Values[i].Value);
        }
        _lowLabel = definition.LowLabel;
        _highLabel = definition.HighLabel;
        _baseDirectory = definition.BaseDirectory;
    }

    public IEnumerable<Tuple<string, double>> Entries
    {
        get
        {
            return _entries.Select(x => new Tuple<string, double>(x.Item1, x.Item2)).ToList();
        }
    }

    public string BaseDirectory
    {
        get
        {
            return _baseDirectory;
        }
    }

    public string LowLabel
    {
        get
        {
            return _lowLabel;
        }
    }

    public string HighLabel
    {
        get
        {
            return _highLabel;
        }
    }

    /// <summary>
    /// Linear scan that keeps the first index with the strictly smallest distance, so ties go to
    /// the earlier entry, and returns -1 when there are no entries. Example: values 0, 10, 20 and
    /// value 15 give distances 15, 5, 5, so the result is 1.
    /// </summary>
    public int NearestIndex(double value)
    {
        int indexValue = -1;
        double smallestDistance = Double.MaxValue;
        for (int i = 0; i < _entries.Length; i++)
        {
            double distance = Math.Abs(_entries[i].Item2 - value);
            if (distance < smallestDistance)
            {
                indexValue = i;
                smallestDistance = distance;
            }
        }
        return indexValue;
    }

    public double FindMax()
    {
        // The appended Double.MinValue lets Max work on an empty scale, which then returns
        // Double.MinValue; FindMin does the same with Double.MaxValue.
        return this._entries.Select(x => x.Item2).Concat(new double[] { Double.MinValue }).Max();
    }

    public double FindMin()
    {
        return this._entries.Select(x => x.Item2).Concat(new double[] { Double.MaxValue }).Min();
    }

    public string LabelFor(bool positiveSide)
    {
        return positiveSide ? _lowLabel : _highLabel;
    }

    public string OppositeLabelFor(bool positiveSide)
    {
        return positiveSide ? _highLabel : _lowLabel;
    }
}
