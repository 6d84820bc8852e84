using Core;
using Persistence;
using System;


namespace Geometry
{
    /// <summary>
    /// A plane in 3D space.
    /// </summary>
    public class Plane : IPersistable, ISaveable, IBinaryPersistable, IDescribable
    {
        /// <summary>
        /// The value is relative: it is scaled by squared lengths before it is compared.
        /// </summary>
        private const double epsilon = 1e-16;      // tolerance for degenerate vectors

        private Vector3 _Normal;

        private double _DistanceFromOrigin;

        private readonly Identifier _Id = new Identifier();

        /// <summary>
        /// Standard constructor
        /// </summary>
        public Plane()
        {
            _Normal = new Vector3(0, 0, 1);
            _DistanceFromOrigin = 0;
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="copy"></param>
        public Plane(Plane copy)
        {
            _Normal = copy._Normal;
            _DistanceFromOrigin = copy._DistanceFromOrigin;
        }

        /// <summary>
        /// Constructor that sets the normal and distance from the origin of the plane
        /// </summary>
        /// <param name="normal">Vector standing normal on the plane (is normalized)</param>
        /// <param name="distanceFromOrigin">Distance from the origin. Must be positive</param>
        public Plane(Vector3 normal, double distanceFromOrigin)
        {
            // The normal is normalized but its sign is kept as given.
            if (distanceFromOrigin < 0) throw new Exception("Distances are per definition always positive");

            this._Normal = normal.Normalized();
            this._DistanceFromOrigin = distanceFromOrigin;
        }

        /// <summary>
        /// Constructor that sets the plane from a point and two vectors spanning the plane
        /// </summary>
        /// <param name="point">A point lying on the plane</param>
        /// <param name="vector">First vector spanning the plane</param>
        /// <param name="otherVector">Second vector spanning the plane</param>
        public Plane(Vector3 point, Vector3 vector, Vector3 otherVector)
        {
            var otherNormal = vector.Cross(otherVector);
            // The threshold scales with the squared span lengths, so the collinearity test does
            // not depend on the units of the input.
            if (otherNormal.SqrMagnitude < (vector.SqrMagnitude + otherVector.SqrMagnitude) * epsilon) throw new Exception("The two span vectors must not be null or collinear.");

            SetFromPointAndNormal(point, otherNormal);
        }

        /// <summary>
        /// Constructor that sets the plane from a point and a vector normal on the plane
        /// </summary>
        /// <param name="point">A point lying on the plane</param>
        /// <param name="normal">Vector normal on the plane</param>
        public Plane(Vector3 point, Vector3 normal)
        {
            SetFromPointAndNormal(point, normal);
        }

        /// <summary>
        /// The normalized vector standing normal on the plane
        /// </summary>
        public Vector3 Normal
        {
            get => _Normal;

            set
            {
                if (value.Magnitude == 0) throw new Exception("The normal vector must not be zero.");

                var normalized = value.Normalized();
                // A change smaller than double.Epsilon in squared length is ignored and the old
                // normal stays.
                if ((normalized - _Normal).SqrMagnitude >= double.Epsilon) _Normal = normalized;
            }
        }

        /// <summary>
        /// The distance of the plane from the origin of the coordinate system
        /// </summary>
        public double Distance
        {
            get => _DistanceFromOrigin;

            set
            {
                if (value < 0) throw new Exception("Distances are per definition always positive");
                // No event is raised here; the check only avoids a redundant write.
                if (_DistanceFromOrigin != value) _DistanceFromOrigin = value;
            }
        }

        /// <summary>
        /// The absolute distance between the point and the plane
        /// </summary>
        public double DistanceTo(Vector3 point)
        {
            return Math.Abs(SignedDistance(point));
        }

        /// <summary>
        /// The distance between the point and the plane, negative below the plane
        /// (in direction of the inverted normal vector)
        /// </summary>
        public double SignedDistance(Vector3 point)
        {
            // Uses the Hesse normal form, n·p − d, which assumes the normal has unit length.
            return _Normal.Dot(point) - _DistanceFromOrigin;
        }

        /// <inheritdoc />
        public Identifier Id => _Id;

        /// <inheritdoc />
        public string Label => PlaneMeta.TypeName;

        /// <inheritdoc />
        public SchemaVersion Metadata => PlaneMeta.Descriptor;

        /// <summary>
        /// Load function for the xml. Should not be used by the user
        /// </summary>
        public void Push(DataWriter reader, PropertyName name, IReadContext context)
        {
            ListSerializer.ReadVector3(reader, name + "NormalVector", out _Normal);
            // When the value is missing it defaults to 0, and the normal keeps its previous value
            // unless one is read.
            reader.ExchangePrimitive(name + "DistanceFromOrigin", out _DistanceFromOrigin, 0d);
        }

        /// <summary>
        /// Store function for the Xml. Should not be used by the user
        /// </summary>
        public void Read(DataWriter writer, PropertyName name, DataReader context)
        {
            ListSerializer.WriteVector3(writer, name + "NormalVector", _Normal);
            writer.WriteValue(name + "DistanceFromOrigin", _DistanceFromOrigin);
        }

        private static IPersistable LoadPlane()
        {
            return new Plane();
        }

        internal static void RegisterType()
        {
            ObjectRegistry.RegisterCreator(PlaneMeta.TypeName, PlaneMeta.Descriptor, LoadPlane);
        }

        /// <summary>
        /// Projects a point onto the plane
        /// </summary>
        public Vector3 Project(Vector3 vector)
        {
            double distanceInNormalDirection = vector.Dot(_Normal);

            // This moves the point along the normal by d − n·p; for normal (0,0,1), d=2 and point
            // (1,1,5) it moves by −3 to (1,1,2).
            var distance = (_DistanceFromOrigin - distanceInNormalDirection) * _Normal;

            return vector + distance;
        }

        /// <summary>
        /// Intersects this plane with another plane.
        /// </summary>
        /// <returns>An empty result if the planes are parallel, the line of intersection otherwise.</returns>
        public Optional<Line> IntersectPlane(Plane plane)
        {
            var intersectionDirectionVector = Normal.Cross(plane.Normal);
            // Nearly parallel normals produce an empty result instead of an unstable line.
            if (intersectionDirectionVector.SqrMagnitude < epsilon) return default(Optional<Line>);

            // Calculate a point that lies on both planes
            var footPoint = _DistanceFromOrigin * _Normal;
            // The point d·n lies on this plane, and a line inside this plane perpendicular to the
            // intersection direction must cross the other plane, which gives a point common to
            // both.
            var lpp = new Line(footPoint, footPoint + intersectionDirectionVector.Cross(Normal)).IntersectPlane(plane).Value;

            return new Optional<Line>(new Line(lpp, lpp + intersectionDirectionVector));
        }

        private void SetFromPointAndNormal(Vector3 point, Vector3 normal)
        {
            if (normal.SqrMagnitude == 0) throw new ArgumentException("Normal vector must not be null.");

            // The normal is flipped so the point lies on its positive side, which keeps the
            // distance non-negative. A point at the origin takes the negated normal and a distance
            // of 0.
            if (point.Dot(normal) > 0) _Normal = normal.Normalized();
            else _Normal = -normal.Normalized();

            _DistanceFromOrigin = _Normal.Dot(point);
        }

        private static class PlaneMeta
        {
            public const string TypeName = "BRASATRA.Geometry.Plane";
            public const string NormalVectorName = "NormalVector";
            public const string DistanceName = "DistanceFromOrigin";

            public static SchemaVersion Descriptor => _Version;
            private static readonly SchemaVersion _Version = new SchemaVersion(1, 0);
        }
    }
}
