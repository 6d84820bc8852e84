/*
 * Registers the creator of each geometry type with the object registry once per process, guarded
 * by a static flag so that repeated calls to EnsureInitialized do nothing.
 */
namespace Geometry
{
    internal class Bootstrap
    {
        #region Internal Methods 

        public static void EnsureInitialized()
        {
            if (initialized) return;

            // The flag is set before any registration, so a nested call made during registration
            // returns early.
            initialized = true;
            Rotation2D.RegisterType();
            Translation2D.RegisterType();
            PositionOrientation2D.RegisterType();
            LineSegment2D.RegisterType();
            Polygon.RegisterType();
            Triangle2D.RegisterType();
            Rectangle.RegisterType();
            Orientation2D.RegisterType();
        }

        #endregion Internal Methods 


        #region Private Fields 

        private static bool initialized;

        #endregion Private Fields 
    }
}
