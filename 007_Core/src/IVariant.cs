namespace Core
{
    /// <summary>
    /// A value that holds exactly one of 2 types: Is tells which, ItemN reads it, Contains/ContainsN compare it.
    /// </summary>
    public interface IVariant2<T1, T2>
    {
        bool Is<T>();
        T1 Item1 { get; }
        T2 Item2 { get; }
        bool Contains(T1 value);
        bool Contains2(T2 value);
    }

    /// <summary>
    /// A value that holds exactly one of 3 types: Is tells which, ItemN reads it, Contains/ContainsN compare it.
    /// </summary>
    public interface IVariant3<T1, T2, T3>
    {
        bool Is<T>();
        T1 Item1 { get; }
        T2 Item2 { get; }
        T3 Item3 { get; }
        bool Contains(T1 value);
        bool Contains2(T2 value);
        bool Contains3(T3 value);
    }

    /// <summary>
    /// A value that holds exactly one of 4 types: Is tells which, ItemN reads it, Contains/ContainsN compare it.
    /// </summary>
    public interface IVariant4<T1, T2, T3, T4>
    {
        bool Is<T>();
        T1 Item1 { get; }
        T2 Item2 { get; }
        T3 Item3 { get; }
        T4 Item4 { get; }
        bool Contains(T1 value);
        bool Contains2(T2 value);
        bool Contains3(T3 value);
        bool Contains4(T4 value);
    }

    /// <summary>
    /// A value that holds exactly one of 5 types: Is tells which, ItemN reads it, Contains/ContainsN compare it.
    /// </summary>
    public interface IVariant5<T1, T2, T3, T4, T5>
    {
        bool Is<T>();
        T1 Item1 { get; }
        T2 Item2 { get; }
        T3 Item3 { get; }
        T4 Item4 { get; }
        T5 Item5 { get; }
        bool Contains(T1 value);
        bool Contains2(T2 value);
        bool Contains3(T3 value);
        bool Contains4(T4 value);
        bool Contains5(T5 value);
    }

    /// <summary>
    /// A value that holds exactly one of 6 types: Is tells which, ItemN reads it, Contains/ContainsN compare it.
    /// </summary>
    public interface IVariant6<T1, T2, T3, T4, T5, T6>
    {
        bool Is<T>();
        T1 Item1 { get; }
        T2 Item2 { get; }
        T3 Item3 { get; }
        T4 Item4 { get; }
        T5 Item5 { get; }
        T6 Item6 { get; }
        bool Contains(T1 value);
        bool Contains2(T2 value);
        bool Contains3(T3 value);
        bool Contains4(T4 value);
        bool Contains5(T5 value);
        bool Contains6(T6 value);
    }
}
