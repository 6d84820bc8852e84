/// <summary>
/// Series contract holding a raw byte payload with statistics and a weight; mutators return a
/// Change.
/// </summary>
public interface IBinarySeries : IBounds
{
    ISeriesStatistics Statistics { get; }
    byte[] Payload { get; }
    double Weight { get; }

    event PropertyChangedHandler Changed;

    Change Append(Point point);
    Change Append(Orientation orientation);
    Change Write(byte[] data);
}
