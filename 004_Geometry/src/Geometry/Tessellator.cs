/*
 * Triangulates an outline with holes through LibTessDotNet. Each polygon becomes a contour, and
 * the even-odd rule treats areas inside a hole as outside. The output vertices and flat element
 * array become points and index triples.
 */
using System.Linq;
using System.Collections.Generic;
using Core;
using LibTessDotNet.Double;



namespace Geometry
{



public class Tessellator : IPolygonSplitter {
	public IPolygonResult Split(
		Polygon outline,
		System.Collections.Generic.IEnumerable<Polygon> holes
	) {

		var tess = new LibTessDotNet.Double.Tess();
		tess.NoEmptyPolygons = true;

		tess.AddContour(ToContour (outline));

		foreach ( var hole in holes ) {
			tess.AddContour(ToContour (hole) ); }

		tess.Tessellate(WindingRule.EvenOdd, ElementType.Polygons, 3);

		var points = tess.Vertices.Select(vertex => new Point2D(vertex.Position.X, vertex.Position.Y)).ToList();

		// Each element takes three consecutive entries of Elements, which index tess.Vertices
		// rather than the input polygons.
		var trians = new IntTriple [ tess.ElementCount ];
		for (int index = 0; index < tess.ElementCount; index += 1) {
			int first = tess.Elements [index * 3];
			int second = tess.Elements [index * 3 + 1];
			int third = tess.Elements [index * 3 + 2];
			trians [index] = new IntTriple (first, second, third); }
		return new TessellationResult (points, trians); }

	static ContourVertex[] ToContour ( Polygon outline ) {
		var result = new ContourVertex [ outline . PointCount ];

		for ( int index = 0; index < outline . PointCount; index += 1 ) {
			// ContourVertex is a struct, so a ref local writes into the array element rather than
			// into a copy. Z stays 0.
			ref ContourVertex cvertex = ref result [ index ];
			cvertex . Position = new Vec3 ();
			cvertex . Position . X = outline [ index ] . X;
			cvertex . Position . Y = outline [ index ] . Y; }
		return result; }}}
