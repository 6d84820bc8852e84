/*
 * Splits a polygon into a fan of triangles that all share its first vertex, returned either as
 * point triangles or as index triples. A polygon with n points gives n - 2 triangles, and one with
 * fewer than three points gives none.
 */
using System;
using System.Collections.Generic;

namespace BRASATRA.Geometry
{
	public class FanTriangulator
	{
		public static IList<Triangle2D> FanTriangles(Polygon source)
		{
			var result = new List<Triangle2D>();
			// For five points this gives (0,1,2), (0,2,3) and (0,3,4).
			for (var i = 2; i < source.Count; i++)
			{
				var polygon = new Triangle2D();
				polygon[0] = source[0];
				polygon[1] = source[i - 1];
				polygon[2] = source[i];
				result.Add(polygon);
			}

			return result;
		}

		public static IList<Tuple<int, int, int>> FanIndices(Polygon source)
		{
			var result = new List<Tuple<int, int, int>>();
			for (var i = 2; i < source.Count; i++)
			{
				// Same fan as FanTriangles, with indices into the polygon in place of the points.
				var polygon = new Tuple<int, int, int>(0, i - 1, i);
				result.Add(polygon);
			}

			return result;
		}
	}
}
