using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Utils;

namespace Geometry
{
    /// <summary>
    /// A bounding box for 2D.
    /// </summary>
    public class BoundingBox2D2
    {
        public BoundingBox2D2(IEnumerable<Point2D> points)
        {
            // The sequence is enumerated twice (Any and the loop), so it should give the same
            // points each time.
            ParameterCheck.ParameterNotNull(points, nameof(points));

            if (!points.Any())
            {
                throw new ArgumentException("There must be at least one point to create a BoundingBox2D instance from.");
            }

            // initialize the bounding box to something that will lead to the smallest possible coordinates.
            MinX = double.MaxValue;
            // initialize the bounding box to something that will lead to the largest possible coordinates.
            MaxX = double.MinValue;
            // initialize the bounding box to something that will lead to the smallest possible coordinates.
            MinY = double.MaxValue;
            // initialize the bounding box to something that will lead to the largest possible coordinates.
            MaxY = double.MinValue;

            // compare the bounding box borders to all points and adjust accordingly.
            foreach (Point2D point in points)
            {
                MinX = Math.Min(MinX, point.X);
                MaxX = Math.Max(MaxX, point.X);
                MinY = Math.Min(MinY, point.Y);
                MaxY = Math.Max(MaxY, point.Y);
            }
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
    }
    
}
