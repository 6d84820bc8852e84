/// <summary>
/// Immutable ray of an origin and a direction; the direction is stored as given, not normalized.
/// </summary>
public class Ray {
	private readonly Point3D _origin;
	private readonly Point3D _direction;

	public Point3D Origin { get { return _origin; } }
	public Point3D Direction { get { return _direction; } }

	public Ray(Point3D origin, Point3D direction) {
		_origin = origin;
		_direction = direction;
	}
}
