/*
 * Declares a persistable curve over a parameter range that tests where it is defined and gives a
 * value and a 3D point per parameter.
 */
namespace Geometry
{
    using System;

    public interface IParameterCurve
        : IPersistable, ISaveable, IBinaryPersistable, IDescribable
    {
        Tuple<double, double> Range { get; }

        bool IsDefinedAt(double parameter);

        double ValueAt(double parameter);

        Vector3 PointAt(double parameter);
    }
}
