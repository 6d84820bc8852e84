/*
 * Static helpers that build a Vector3 or a Vector2 from raw components, chosen by argument count.
 */
namespace Core
{
    public static class VectorFactory
    {
        public static Vector3 Create(double x, double y, double z)
        {
            return new Vector3(x, y, z);
        }

        public static Vector2 Create(double x, double y)
        {
            return new Vector2(x, y);
        }
    }
}
