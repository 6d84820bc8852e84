/// <summary>
/// Two sort choices; Shared is the enum default, value zero.
/// </summary>
public enum SortKind
{
    Shared,
    Indexed,
}
