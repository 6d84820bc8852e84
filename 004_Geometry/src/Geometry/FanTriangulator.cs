/*
 * Splits a polygon into a fan of triangles that all share point 0, returned either as point
 * triangles or as index triples. For example, 5 points give (0,1,2), (0,2,3) and (0,3,4), and
 * fewer than 3 points give an empty list.
 */
using System.Collections.Generic;
using Core;



namespace Geometry
{
public class FanTriangulator
{
	public static IList<Triangle2D>
	TriangulateFan
	(
		Polygon points
	) {
		var result = new List<Triangle2D>();
		for ( var tel = 2; tel < points . PointCount; tel += 1 ) {
			var t = new Triangle2D();
			t [ 0 ] = points [ 0 ];
			t [ 1 ] = points [ tel - 1 ];
			t [ 2 ] = points [ tel ];
			result . Add ( t ); }
		return result; }

	public static IList<System.Tuple<int, int, int>> TriangulateFanIndices (Polygon points) {
		var result = new List <System.Tuple<int, int, int>>();
		for ( var tel = 2; tel < points . PointCount; tel += 1 ) {
			var t = new System.Tuple<int, int, int> ( 0, tel - 1, tel );
			result . Add ( t ); }
		return result; }}}
