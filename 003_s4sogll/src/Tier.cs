/// <summary>
/// Six tiers, First through Sixth, numbered zero to five by default.
/// </summary>
public enum Tier
{
    First,
    Second,
    Third,
    Fourth,
    Fifth,
    Sixth,
}
