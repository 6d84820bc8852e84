// Angle units for the handles' circles (BRASATRA.Units, s4un).
namespace BRASATRA.Units
{
    internal interface IAngleConverter
    {
        double DegreesToRadians(double degrees);
    }

    internal class AngleConverter : IAngleConverter
    {
        double IAngleConverter.DegreesToRadians(double degrees)
        {
            return degrees * System.Math.PI / 180.0;
        }
    }
}
