namespace Core
{
    /// <summary>
    /// The 11-type variant as a union (Switch/Match in UnionExtensions) that compares its value (Contains, Contains2..11).
    /// </summary>
    public interface VariantBase11<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> : Union11<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>
    {
        bool Contains(T1 value);
        bool Contains2(T2 value);
        bool Contains3(T3 value);
        bool Contains4(T4 value);
        bool Contains5(T5 value);
        bool Contains6(T6 value);
        bool Contains7(T7 value);
        bool Contains8(T8 value);
        bool Contains9(T9 value);
        bool Contains10(T10 value);
        bool Contains11(T11 value);
    }

    /// <summary>
    /// The 12-type variant as a union (Switch/Match in UnionExtensions) that compares its value (Contains, Contains2..12).
    /// </summary>
    public interface VariantBase12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> : Union12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>
    {
        bool Contains(T1 value);
        bool Contains2(T2 value);
        bool Contains3(T3 value);
        bool Contains4(T4 value);
        bool Contains5(T5 value);
        bool Contains6(T6 value);
        bool Contains7(T7 value);
        bool Contains8(T8 value);
        bool Contains9(T9 value);
        bool Contains10(T10 value);
        bool Contains11(T11 value);
        bool Contains12(T12 value);
    }

    /// <summary>
    /// The 13-type variant as a union (Switch/Match in UnionExtensions) that compares its value (ContainsValue, ContainsValue2..13).
    /// </summary>
    public interface Variant13Base<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13> : Union13<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13>
    {
        bool ContainsValue(T1 value);
        bool ContainsValue2(T2 value);
        bool ContainsValue3(T3 value);
        bool ContainsValue4(T4 value);
        bool ContainsValue5(T5 value);
        bool ContainsValue6(T6 value);
        bool ContainsValue7(T7 value);
        bool ContainsValue8(T8 value);
        bool ContainsValue9(T9 value);
        bool ContainsValue10(T10 value);
        bool ContainsValue11(T11 value);
        bool ContainsValue12(T12 value);
        bool ContainsValue13(T13 value);
    }

    /// <summary>
    /// The 14-type variant as a union (Switch/Match in UnionExtensions) that compares its value (ContainsValue, ContainsValue2..14).
    /// </summary>
    public interface Variant14Base<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14> : Union14<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14>
    {
        bool ContainsValue(T1 value);
        bool ContainsValue2(T2 value);
        bool ContainsValue3(T3 value);
        bool ContainsValue4(T4 value);
        bool ContainsValue5(T5 value);
        bool ContainsValue6(T6 value);
        bool ContainsValue7(T7 value);
        bool ContainsValue8(T8 value);
        bool ContainsValue9(T9 value);
        bool ContainsValue10(T10 value);
        bool ContainsValue11(T11 value);
        bool ContainsValue12(T12 value);
        bool ContainsValue13(T13 value);
        bool ContainsValue14(T14 value);
    }
}
