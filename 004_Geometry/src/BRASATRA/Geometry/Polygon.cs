/*
 * Holds an ordered list of 2D points that is copied in at construction and exposed read-only by
 * index, and saves or loads that list under one key of a property store. The type registry builds
 * an empty instance through the private constructor and then fills it with LoadFrom, so loaded
 * points go into the same list the instance owns.
 */
using System;
using System.Collections.Generic;
using S4.Core;
using S4.LoadSave;

namespace BRASATRA.Geometry
{
	public class Polygon : IGeometryObject
	{
		private readonly List<Point2D> points;
		private readonly Identity id = new Identity();

		/// <summary>
		/// Used only by Create, so the registry can make an empty polygon for LoadFrom to fill.
		/// </summary>
		private Polygon()
		{
			points = new List<Point2D>();
		}

		/// <summary>
		/// Copies the points one by one, so later changes to the source list don't reach this
		/// polygon.
		/// </summary>
		public Polygon(IList<Point2D> source)
		{
			points = new List<Point2D>();
			for (int i = 0; i < source.Count; i++)
			{
				points.Add(source[i]);
			}
		}

		/// <summary>
		/// The copy gets a fresh Identity of its own instead of sharing the other polygon's.
		/// </summary>
		public Polygon(Polygon other)
		{
			id = new Identity();
			points = new List<Point2D>();
			for (int i = 0; i < other.Count; i++)
				points.Add(other[i]);
		}

		public Point2D this[int i]
		{
			get
			{
				// Valid indices run from 0 to Count - 1; anything else throws instead of returning
				// a point.
				if (i < 0 || i >= points.Count)
					throw new ArgumentOutOfRangeException();

				return points[i];
			}
		}

		public int Count => points.Count;

		#region IGeometryObject

		public Identity Id => id;

		/// <summary>
		/// Must stay equal to PolygonNames.TypeName, the name registered with TypeRegistry.
		/// </summary>
		public string TypeName => 
			"S4.Geometry.Polygon";

		public TypeDescriptor TypeDescriptor => PolygonNames.Descriptor;

		public void LoadFrom(IPropertyStore store, KeyPrefix prefix, ReadOptions options)
		{
			PersistenceWriter.ReadValue(store, prefix + PolygonNames.PointsKey, points);
		}

		public void SaveTo(IPropertyStore store, KeyPrefix prefix, WriteOptions options)
		{
			PersistenceWriter.WriteValue(store, prefix + PolygonNames.PointsKey, points);
		}

		#endregion

		#region static stuff

		private static IGeometryObject Create()
		{
			return new Polygon();
		}

		internal static void RegisterType()
		{
			TypeRegistry.Register(PolygonNames.TypeName, PolygonNames.Descriptor, Create);
		}

		private static class PolygonNames
		{
			public const string TypeName = "S4.Geometry.Polygon";
			public const string PointsKey = "Points";

			public static TypeDescriptor Descriptor => descriptor;

			private static readonly TypeDescriptor descriptor = new TypeDescriptor(1, 0);
		}
		
		#endregion
	}
}
