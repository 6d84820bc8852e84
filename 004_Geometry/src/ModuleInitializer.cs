/// <summary>
/// Registers every geometry type with the type registry; the static flag makes each later
/// Initialize call return at once, so bootstrap and registration run only once.
/// </summary>
public class ModuleInitializer {
	private static bool s_ns;
	public static void Initialize() {
		if (s_ns) {
			return;
		}

		s_ns = true;

		GeometryBootstrap.EnsureInitialized();
		Position.Register();
		Translation.Register();
		Rotation.Register();
		Orientation.Register();
		PositionOrientation.Register();
		LineSegment2.Register();
		Plane.Register();
		Triangle2.Register();
		Box.RegisterType();
		HierarchicalCoordinateSystems.RegisterType();
	}
}
