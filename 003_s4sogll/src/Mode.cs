/// <summary>
/// Internal four-value mode, First to Fourth, visible only inside this assembly.
/// </summary>
internal enum Mode
{
    First,
    Second,
    Third,
    Fourth,
}
