/*
 * Holds name, index and position read from a filter bank spec, and builds a per-document table of
 * summed levels. ComputeLevelTable makes one row per document with one zero-initialised entry per
 * index from indicesOf. Each entry gets the sum of Forces values from the shared geometry table or
 * the document's registry entry, plus the sum of the document's model bank. Command history is
 * suspended during the computation and resumed in finally, even when an exception is thrown.
 */
using System.Collections.Generic;
using System;

public class ObjectInfo
{
    private readonly string name;
    private readonly int index;
    private readonly Point position;
    private Orientation orientation;
    internal ObjectInfo(int index, BankSpec spec)
    {
        this.name = spec.Name;
        this.index = index;
        this.position = spec.Placement.Position;
        this.orientation = spec.Placement.Orientation;
    }
    public string Name { get { return this.name; } }
    public int Index { get { return this.index; } }
    public Point Position { get { return this.position; } }
    public Orientation Orientation { get { return this.orientation; } }
}
internal static class LevelTableBuilder
{
    internal static IList<IList<double>> ComputeLevelTable(CommandHistory history, IDocument[] documents, Func<int, int[]> indicesOf, Func<ArrayGeometryTable> table)
    {
        history.Suspend();
        try
        {
            var levels = new List<IList<double>>();
            for (int documentIndex = 0; documentIndex < documents.Length; documentIndex++)
            {
                var indices = indicesOf(documentIndex);
                var row = new List<double>(new double[indices.Length]);
                levels.Add(row);
                // Documents with a shared registry read banks from the common table; all others
                // read their own registry entries by index.
                if (documents[documentIndex].Registry.Root == SortKind.Shared)
                {
                    AddTableLevels(table, indices, row);
                }
                else
                {
                    AddRegistryLevels(documents, indices, documentIndex, row);
                }
                // Model levels are added in both cases, after the table or registry levels.
                AddModelLevels(documents, documentIndex, indices, row);
            }
            return levels;
        }
        finally {
            history.Resume();
        }
    }
    private static void AddTableLevels(Func<ArrayGeometryTable> table, IList<int> indices, IList<double> row)
    {
        for (int i = 0; i < indices.Count; i++)
        {
            // The table factory is invoked once per index, not once per call.
            var bank = table.Invoke().GetFilterBank(indices[i]);
            for (int j = 0; j < bank.Forces.Count; j++)
            {
                row[i] += bank.Forces[j].Value;
            }
        }
    }
    private static void AddRegistryLevels(IDocument[] documents, IList<int> indices, int documentIndex, IList<double> row)
    {
        for (int i = 0; i < indices.Count; i++)
        {
            var bank = documents[documentIndex].Registry.Slots[indices[i]].Model;
            for (int j = 0; j < bank.Forces.Count; j++)
            {
                row[i] += bank.Forces[j].Value;
            }
        }
    }
    /// <summary>
    /// Adds the same total, the model bank's Forces sum, to every entry in the row; for example,
    /// forces 1 and 2 with three indices add 3 to each entry.
    /// </summary>
    private static void AddModelLevels(IList<IDocument> documents, int documentIndex, ICollection<int> indices, IList<double> row)
    {
        var bank = documents[documentIndex].Model.Model;
        for (int i = 0; i < indices.Count; i++)
        {
            for (int j = 0; j < bank.Forces.Count; j++)
            {
                row[i] += bank.Forces[j].Value;
            }
        }
    }
}
