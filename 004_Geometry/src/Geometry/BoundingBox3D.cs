using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Utils;

namespace Geometry
{
    /// <summary>
    /// A bounding box for 3D.
    /// </summary>
    public class BoundingBox3D
    {
        public BoundingBox3D(IEnumerable<Vector3> points)
        {
            // The sequence is read twice (Any and the loop), so it must yield the same points both
            // times.
            ParameterCheck.ParameterNotNull(points, nameof(points));

            if (!points.Any())
            {
                throw new ArgumentException("There must be at least one point to create a BoundingBox3D instance from.");
            }

            // initialize the bounding box to something that will lead to the smallest possible coordinates.
            MinX = double.MaxValue;
            // initialize the bounding box to something that will lead to the largest possible coordinates.
            MaxX = double.MinValue;
            // initialize the bounding box to something that will lead to the smallest possible coordinates.
            MinY = double.MaxValue;
            // initialize the bounding box to something that will lead to the largest possible coordinates.
            MaxY = double.MinValue;
            // initialize the bounding box to something that will lead to the smallest possible coordinates.
            MinZ = double.MaxValue;
            // initialize the bounding box to something that will lead to the largest possible coordinates.
            MaxZ = double.MinValue;

            // compare the bounding box borders to all points and adjust accordingly.
            foreach (Vector3 point in points)
            {
                MinX = Math.Min(MinX, point.X);
                MaxX = Math.Max(MaxX, point.X);
                MinY = Math.Min(MinY, point.Y);
                MaxY = Math.Max(MaxY, point.Y);
                MinZ = Math.Min(MinZ, point.Z);
                MaxZ = Math.Max(MaxZ, point.Z);
            }

            // MinCorner is built from the Min bounds and MaxCorner from the Max bounds.
            // Code using these properties
            // depends on this pairing.
            MinCorner = new Vector3(MinX, MinY, MinZ);
            MaxCorner = new Vector3(MaxX, MaxY, MaxZ);
        }

        /// <summary>
        /// Minimal x coordinate of the bounding box.
        /// </summary>
        public double MinX { get; }

        /// <summary>
        /// Maximal x coordinate of the bounding box.
        /// </summary>
        public double MaxX { get; }

        /// <summary>
        /// Minimal y coordinate of the bounding box.
        /// </summary>
        public double MinY { get; }

        /// <summary>
        /// Maximal y coordinate of the bounding box.
        /// </summary>
        public double MaxY { get; }

        /// <summary>
        /// Minimal z coordinate of the bounding box.
        /// </summary>
        public double MinZ { get; }

        /// <summary>
        /// Maximal z coordinate of the bounding box.
        /// </summary>
        public double MaxZ { get; }

        /// <summary>
        /// The right, bottom, closest point of the bounding box.
        /// </summary>
        public Vector3 MinCorner { get; }
        
        /// <summary>
        /// The left, top, farthest point of the bounding box.
        /// </summary>
        public Vector3 MaxCorner { get; }
    }
}
