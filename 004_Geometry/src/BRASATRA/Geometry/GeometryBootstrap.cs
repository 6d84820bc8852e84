/*
 * Registers the persistence factory of each geometry type once; a static flag makes every later
 * call return immediately.
 */
using BRASATRA.Geometry.Meshing;
using BRASATRA.Geometry.Voronoi;

namespace BRASATRA.Geometry
{
    internal class GeometryBootstrap
    {
        public static void EnsureInitialized()
        {
            if(initialized)
            {
                return;
            }
            // Set before registering, so a re-entrant call during registration returns without
            // registering twice.
            initialized=true;
            Rotation2D.RegisterType();
            Translation2D.RegisterType();
            PositionOrientation2D.RegisterType();
            LineSegment.RegisterType();
            Polygon.RegisterType();
            Triangle2D.RegisterType();
            Rectangle.RegisterType();
        }
        private static bool initialized = false;
    }
}
