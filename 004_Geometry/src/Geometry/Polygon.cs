/*
 * Holds an ordered list of points with an identifier and exposes them through a bounds-checked
 * indexer. It is persisted under the "Points" key with schema version 1.0. RegisterType links the
 * type key to a private parameterless factory, so stored polygons can be created empty and then
 * filled.
 */
using System.Collections.Generic;
using Core;
using Persistence;

namespace Geometry
{
    public class Polygon : IPersistable, ISaveable, IBinaryPersistable, IDescribable
    {
        private readonly List<Point2D> points;
        private readonly Identifier id = new Identifier();

        private Polygon()
        {
            points = new List<Point2D>();
        }

        /// <summary>
        /// Copies the points one by one; later changes to source do not affect this polygon.
        /// </summary>
        public Polygon(IList<Point2D> source)
        {
            points = new List<Point2D>();

            for (var i = 0; i < source.Count; i++) points.Add(source[i]);
        }

        public Polygon(Polygon source)
        {
            // The copy gets a fresh Identifier rather than the source's identifier.
            id = new Identifier();
            points = new List<Point2D>();

            for (var i = 0; i < source.PointCount; i++) points.Add(source[i]);
        }

        public Point2D this[int i]
        {
            get
            {
                // Out-of-range indices throw ArgumentOutOfRangeException instead of the list's own
                // exception.
                if (i < 0 || i >= points.Count) throw new System.ArgumentOutOfRangeException();

                return points[i];
            }
        }

        public int PointCount => points.Count;

        public Identifier Id => id;

        public string Label => "BRASATRA.Geometry.Polygon";

        public SchemaVersion Metadata => PolygonConstants.Descriptor;

        /// <summary>
        /// Hands the points list to ListSerializer under prefix + "Points".
        /// </summary>
        public void Push(DataWriter writer, PropertyName prefix, IReadContext context)
        {
            ListSerializer.ReadQuaternionList(writer, prefix + "Points", points);
        }

        public void Read(DataWriter writer, PropertyName prefix, DataReader reader)
        {
            ListSerializer.WriteQuaternionList(writer, prefix + "Points", points);
        }

        private static IPersistable Create()
        {
            return new Polygon();
        }

        /// <summary>
        /// Must be called before stored polygons can be created through ObjectRegistry.
        /// </summary>
        internal static void RegisterType()
        {
            ObjectRegistry.RegisterCreator("BRASATRA.Geometry.Polygon", PolygonConstants.Descriptor, Create);
        }

        private static class PolygonConstants
        {
            public const string TypeKey = "BRASATRA.Geometry.Polygon";
            public const string PointsKey = "Points";

            private static readonly SchemaVersion descriptor = new SchemaVersion(1, 0);

            public static SchemaVersion Descriptor => descriptor;
        }
    }
}
