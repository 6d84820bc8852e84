/*
 * Holds a tessellation output: a list of points, and index triples into that list (one per
 * triangle) under the name Segments. Both keep the references passed to the constructor and can
 * only be set there.
 */
using System.Collections.Generic;
using Core;



namespace Geometry
{



public class TessellationResult : IPolygonResult
{
	public TessellationResult (
		System.Collections.Generic.IList<Point2D> points,
		System.Collections.Generic.IEnumerable<IntTriple> triangles ) {
		Points = points;
		Segments = triangles; }



	public System.Collections.Generic.IList<Point2D> Points {
		get {
			return
				points; }
		private set {
			points = value; }}



	public System.Collections.Generic.IEnumerable<IntTriple> Segments {
		get {
			return
				segments; }
		private set {
			segments = value; }}



	System.Collections.Generic.IList<Point2D> points;
	System.Collections.Generic.IEnumerable<IntTriple> segments;
}}
