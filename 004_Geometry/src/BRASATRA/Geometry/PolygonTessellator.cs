/*
 * Triangulates an outline with holes by handing every polygon to LibTessDotNet as a contour, then
 * copying the output vertices and the index triples of each triangle into a Tessellation.
 */
using System.Linq;
using LibTessDotNet.Double;

namespace BRASATRA.Geometry
{
	public class PolygonTessellator : IBooleanOperator
	{
		public IBoundaryResult Combine(Polygon outline, System.Collections.Generic.IEnumerable<Polygon> holes)
		{
			var tess = new Tess { NoEmptyPolygons = true };

			tess.AddContour(ToContour(outline));

			foreach (var hole in holes)
				tess.AddContour(ToContour(hole));

			// Even-odd winding fills a region only where it lies inside an odd number of contours,
			// so holes are cut out whatever their direction; a polygon size of 3 makes every
			// element a triangle.
			tess.Tessellate(WindingRule.EvenOdd, ElementType.Polygons, 3);

			var vertices = tess.Vertices.Select(vertex => new Point2D(vertex.Position.X, vertex.Position.Y)).ToList();
			var triangles = new TriangleIndices[tess.ElementCount];

			for (var i = 0; i < tess.ElementCount; i++)
			{
				// Elements holds three vertex indices per triangle; triangle 1, for example, uses
				// Elements[3], [4] and [5].
				var i0 = tess.Elements[i * 3];
				var i1 = tess.Elements[i * 3 + 1];
				var i2 = tess.Elements[i * 3 + 2];
				triangles[i] = new TriangleIndices(i0, i1, i2);
			}

			return new Tessellation(vertices, triangles);
		}

		private static ContourVertex[] ToContour(Polygon polygon)
		{
			var converted = new ContourVertex[polygon.Count];
			for (var i = 0; i < polygon.Count; i++)
			{
				ref var current = ref converted[i];
				// Z is left at zero, so every contour lies in one plane.
				current.Position = new Vec3 { X = polygon[i].X, Y = polygon[i].Y };
			}

			return converted;
		}
	}
}
