/// <summary>
/// Immutable holder of a triangle's vertex array and normal; the array is stored as passed, not
/// copied.
/// </summary>
public class Triangle {

	private readonly Point3D[] _points;
	private readonly Point3D _normal;

	public Triangle(Point3D[] points, Point3D normal) {
		this._points = points;
		this._normal = normal;
	}

	public Point3D[] Points { get { return _points; } }
	public Point3D Normal { get { return _normal; } }
}
