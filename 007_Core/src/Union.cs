namespace Core
{
    /// <summary>
    /// A value that holds exactly one of 7 types: Is tells which, ItemN reads it (see UnionExtensions).
    /// </summary>
    public interface Union7<T1, T2, T3, T4, T5, T6, T7>
    {
        bool Is<T>();
        T1 Item1 { get; }
        T2 Item2 { get; }
        T3 Item3 { get; }
        T4 Item4 { get; }
        T5 Item5 { get; }
        T6 Item6 { get; }
        T7 Item7 { get; }
    }

    /// <summary>
    /// A value that holds exactly one of 8 types: Is tells which, ItemN reads it (see UnionExtensions).
    /// </summary>
    public interface Union8<T1, T2, T3, T4, T5, T6, T7, T8>
    {
        bool Is<T>();
        T1 Item1 { get; }
        T2 Item2 { get; }
        T3 Item3 { get; }
        T4 Item4 { get; }
        T5 Item5 { get; }
        T6 Item6 { get; }
        T7 Item7 { get; }
        T8 Item8 { get; }
    }

    /// <summary>
    /// A value that holds exactly one of 9 types: Is tells which, ItemN reads it (see UnionExtensions).
    /// </summary>
    public interface Union9<T1, T2, T3, T4, T5, T6, T7, T8, T9>
    {
        bool Is<T>();
        T1 Item1 { get; }
        T2 Item2 { get; }
        T3 Item3 { get; }
        T4 Item4 { get; }
        T5 Item5 { get; }
        T6 Item6 { get; }
        T7 Item7 { get; }
        T8 Item8 { get; }
        T9 Item9 { get; }
    }

    /// <summary>
    /// A value that holds exactly one of 10 types: Is tells which, ItemN reads it (see UnionExtensions).
    /// </summary>
    public interface Union10<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>
    {
        bool Is<T>();
        T1 Item1 { get; }
        T2 Item2 { get; }
        T3 Item3 { get; }
        T4 Item4 { get; }
        T5 Item5 { get; }
        T6 Item6 { get; }
        T7 Item7 { get; }
        T8 Item8 { get; }
        T9 Item9 { get; }
        T10 Item10 { get; }
    }

    /// <summary>
    /// A value that holds exactly one of 11 types: Is tells which, ItemN reads it (see UnionExtensions).
    /// </summary>
    public interface Union11<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>
    {
        bool Is<T>();
        T1 Item1 { get; }
        T2 Item2 { get; }
        T3 Item3 { get; }
        T4 Item4 { get; }
        T5 Item5 { get; }
        T6 Item6 { get; }
        T7 Item7 { get; }
        T8 Item8 { get; }
        T9 Item9 { get; }
        T10 Item10 { get; }
        T11 Item11 { get; }
    }

    /// <summary>
    /// A value that holds exactly one of 12 types: Is tells which, ItemN reads it (see UnionExtensions).
    /// </summary>
    public interface Union12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>
    {
        bool Is<T>();
        T1 Item1 { get; }
        T2 Item2 { get; }
        T3 Item3 { get; }
        T4 Item4 { get; }
        T5 Item5 { get; }
        T6 Item6 { get; }
        T7 Item7 { get; }
        T8 Item8 { get; }
        T9 Item9 { get; }
        T10 Item10 { get; }
        T11 Item11 { get; }
        T12 Item12 { get; }
    }

    /// <summary>
    /// A value that holds exactly one of 13 types: Is tells which, ItemN reads it (see UnionExtensions).
    /// </summary>
    public interface Union13<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13>
    {
        bool Is<T>();
        T1 Item1 { get; }
        T2 Item2 { get; }
        T3 Item3 { get; }
        T4 Item4 { get; }
        T5 Item5 { get; }
        T6 Item6 { get; }
        T7 Item7 { get; }
        T8 Item8 { get; }
        T9 Item9 { get; }
        T10 Item10 { get; }
        T11 Item11 { get; }
        T12 Item12 { get; }
        T13 Item13 { get; }
    }

    /// <summary>
    /// A value that holds exactly one of 14 types: Is tells which, ItemN reads it (see UnionExtensions).
    /// </summary>
    public interface Union14<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14>
    {
        bool Is<T>();
        T1 Item1 { get; }
        T2 Item2 { get; }
        T3 Item3 { get; }
        T4 Item4 { get; }
        T5 Item5 { get; }
        T6 Item6 { get; }
        T7 Item7 { get; }
        T8 Item8 { get; }
        T9 Item9 { get; }
        T10 Item10 { get; }
        T11 Item11 { get; }
        T12 Item12 { get; }
        T13 Item13 { get; }
        T14 Item14 { get; }
    }

    /// <summary>
    /// A value that holds exactly one of 15 types: Is tells which, ItemN reads it (see UnionExtensions).
    /// </summary>
    public interface Union15<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15>
    {
        bool Is<T>();
        T1 Item1 { get; }
        T2 Item2 { get; }
        T3 Item3 { get; }
        T4 Item4 { get; }
        T5 Item5 { get; }
        T6 Item6 { get; }
        T7 Item7 { get; }
        T8 Item8 { get; }
        T9 Item9 { get; }
        T10 Item10 { get; }
        T11 Item11 { get; }
        T12 Item12 { get; }
        T13 Item13 { get; }
        T14 Item14 { get; }
        T15 Item15 { get; }
    }

    /// <summary>
    /// A value that holds exactly one of 16 types: Is tells which, ItemN reads it (see UnionExtensions).
    /// </summary>
    public interface Union16<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16>
    {
        bool Is<T>();
        T1 Item1 { get; }
        T2 Item2 { get; }
        T3 Item3 { get; }
        T4 Item4 { get; }
        T5 Item5 { get; }
        T6 Item6 { get; }
        T7 Item7 { get; }
        T8 Item8 { get; }
        T9 Item9 { get; }
        T10 Item10 { get; }
        T11 Item11 { get; }
        T12 Item12 { get; }
        T13 Item13 { get; }
        T14 Item14 { get; }
        T15 Item15 { get; }
        T16 Item16 { get; }
    }
}
