/// <summary>
/// Creates reader, writer and cursor views, each from a FilterSpecSet.
/// </summary>
public interface IStreamFactory
{
    ClusterView CreateReader(FilterSpecSet specs);
    LinearrayView CreateWriter(FilterSpecSet specs);
    LoudspeakerView CreateCursor(FilterSpecSet specs);
}
