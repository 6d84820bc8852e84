/// <summary>
/// Internal four-value mode of a SoundSource, Loudspeaker to LineArray, visible only inside this assembly.
/// </summary>
internal enum Mode
{
    Loudspeaker,
    Free,
    Box,
    LineArray,
}
