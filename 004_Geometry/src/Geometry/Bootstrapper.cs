#region Using

#endregion

namespace Geometry
{
	/// <summary>
	/// Is responsible for bootstrapping the assembly.
	/// </summary>
	public class Bootstrapper
	{
		/// <summary>
		/// Guards against registering every type twice when Initialize is called more than once.
		/// </summary>
		private static bool initialized;

		#region Public methods

		/// <summary>
		/// Bootstraps this assembly by registering all components and
		/// constructors required for serialization.
		/// </summary>
		public static void Initialize()
		{
			// This check is not locked, so two threads calling at once can both run the
			// registration.
			if (initialized)
				return;
			initialized = true;

			//points
			Bootstrap.EnsureInitialized();
			// The shared bootstrap runs first so that the registry exists before any type
			// registers with it.
			Position.RegisterType();

			//vectors
			Translation.RegisterType();

			//motions
			Rotation.RegisterType();

			//poses
			Orientation.RegisterType();

			//objects
			PositionOrientation.RegisterType();
			LineSegment.RegisterType();
			Plane.RegisterType();

			Triangle2.RegisterType();

			Box.RegisterType();

			//coordinate systems
			HierarchicalCoordinateSystems.RegisterType();
		}

		#endregion
	}
}
