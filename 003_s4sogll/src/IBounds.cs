/// <summary>
/// Bounds as a lower Point and upper Orientation, inherited by both series contracts.
/// </summary>
public interface IBounds
{
    Point Lower { get; }
    Orientation Upper { get; }
}
