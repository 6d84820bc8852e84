using System;
using System.Collections.Generic;

namespace FilterEditor.Forms
{
    // The interfaces of the filter editor's views (their presenters are not in the repo).

    public interface IFrequencyView
    {
        void SelectClosestFrequency(double frequency);
        event Action<double> FrequencyChanged;
        event Action<bool> PowerSumChanged;
        void SetPowerSumChecked(bool complexSummation);
        void LoadFrequencies(IEnumerable<double> frequencies);
    }

    public interface IProgressDialog
    {
        int ProgressMaximum { get; set; }
        int ProgressValue { get; set; }
        void CloseDialog();
        void ShowImportDialog();
    }

    public interface IToolbarProvider
    {
        IEnumerable<object> GetToolbarItems();
    }

    internal static class EnumerableExtensions
    {
        /// <summary>The element whose key is smallest (the first of equals); throws on an empty sequence.</summary>
        public static T MinBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> key) where TKey : IComparable<TKey>
        {
            using (var e = source.GetEnumerator())
            {
                if (!e.MoveNext()) throw new InvalidOperationException("Sequence contains no elements");
                T best = e.Current;
                TKey bestKey = key(best);
                while (e.MoveNext())
                {
                    TKey k = key(e.Current);
                    if (k.CompareTo(bestKey) < 0) { best = e.Current; bestKey = k; }
                }
                return best;
            }
        }
    }
}
