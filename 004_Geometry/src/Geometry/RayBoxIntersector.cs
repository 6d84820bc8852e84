/*
 * Clips a ray against an axis-aligned box and returns either an empty list or the entry and exit
 * hits. Each face is a plane n·x = point[i] whose normal points into the box. IntersectionAt uses
 * the faces the ray moves along (entry faces), IntersectionBehindZero uses the faces it moves
 * against (exit faces), and Clip pairs the two results.
 */
using System.Collections.Generic;
using Core;

namespace Geometry
{
    internal class RayBoxIntersector : IClipper
    {
        /// <summary>
        /// EPSILON skips faces nearly parallel to the ray and also widens the box when hit points
        /// are checked.
        /// </summary>
        private const double EPSILON = 0.00001;

        // Indices: 0: x, 1: -x, 2: y, 3: -y, 4: z, 5: -z
        private static readonly Vector3[] normalvectors = new[]
        {
            new Vector3(1,0,0),
            new Vector3(-1,0,0),
            new Vector3(0,1,0),
            new Vector3(0,-1,0),
            new Vector3(0,0,1),
            new Vector3(0,0,-1)
        };

        private readonly double[] point;
        private readonly BoundingBox3D aabb;

        /// <summary>
        /// Negating the max bounds lets the -x, -y and -z faces share the plane form, since -x =
        /// -MaxX means x = MaxX.
        /// </summary>
        public RayBoxIntersector(BoundingBox3D aabb)
        {
            point = new double[6];
            this.aabb = aabb;
            point[0] = aabb.MinX;
            point[1] = -aabb.MaxX;
            point[2] = aabb.MinY;
            point[3] = -aabb.MaxY;
            point[4] = aabb.MinZ;
            point[5] = -aabb.MaxZ;
        }

        public HitList Clip(Ray ray)
        {
            List<RayHit> rayIntersectionList = new List<RayHit>();
            // For a box [0,1]^3, origin (-1,0.5,0.5) and direction (1,0,0), the entry on face 0 is
            // at lambda (0+1)/1 = 1 and the exit on face 1 is at (-1-1)/-1 = 2, so both hits are
            // returned.
            RayHit intersectionEntrance = IntersectionAt(ray);

            if (intersectionEntrance == null)
            {
                return new HitList(rayIntersectionList);
            }

            // A hit is reported only when an exit lies strictly beyond the entrance along the ray
            // and in front of the ray origin. Otherwise the list stays empty.
            RayHit intersectionExit = IntersectionBehindZero(ray);

            if (intersectionExit != null && intersectionExit.Distance > 0 && (intersectionExit.Distance - intersectionEntrance.Distance > 0))
            {
                rayIntersectionList.Add(intersectionEntrance);
                rayIntersectionList.Add(intersectionExit);
            }

            return new HitList(rayIntersectionList);
        }

    private RayHit IntersectionAt(Ray ray)
    {
        for (int i = 0; i < 6; ++i)
        {
            // The direction must have a component of at least EPSILON along the inward normal,
            // which also keeps the divisor away from zero.
            if (!(ray.Direction.Dot(normalvectors[i]) < EPSILON))
            {
                var lambda = (point[i] - ray.Origin.Dot(normalvectors[i])) / ray.Direction.Dot(normalvectors[i]);
                var intersection = ray.Origin + lambda * ray.Direction;
                if (liesWithinBoundingBox(intersection))
                {
                    // The first matching face in index order wins, and lambda is negative when the
                    // origin lies inside the box.
                    return new RayHit(intersection, lambda, false);
                }
            }
        }

        return null;
    }

    private RayHit IntersectionBehindZero(Ray ray)
    {
        for (int i = 0; i < 6; ++i)
        {
            // This mirrors the entry test and accepts only faces whose inward normal the direction
            // opposes by at least EPSILON.
            if (!(ray.Direction.Dot(normalvectors[i]) > -EPSILON))
            {
                var lambda = (point[i] - ray.Origin.Dot(normalvectors[i])) / ray.Direction.Dot(normalvectors[i]);
                var intersection = ray.Origin + lambda * ray.Direction;
                if (liesWithinBoundingBox(intersection))
                {
                    return new RayHit(intersection, lambda, true);
                }
            }
        }
        return null;
    }

        private bool liesWithinBoundingBox(Vector3 intersection)
        {
            return intersection.X >= aabb.MinX - EPSILON &&
                   intersection.X <= aabb.MaxX + EPSILON &&
                   intersection.Y >= aabb.MinY - EPSILON &&
                   intersection.Y <= aabb.MaxY + EPSILON &&
                   intersection.Z >= aabb.MinZ - EPSILON &&
                   intersection.Z <= aabb.MaxZ + EPSILON;
        }
    }
    
}
