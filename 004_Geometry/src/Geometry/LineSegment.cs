#region Using

using System;
using System.Linq;
using Core;
using Persistence;

#endregion

namespace Geometry
{
	/// <summary>
	/// Provides a representation of a basic line segment.
	/// </summary>
	public class LineSegment : IPersistable, ISaveable, IBinaryPersistable, IDescribable
	{
		#region Fields

		/// <summary>
		/// The start point of the line segment.
		/// </summary>
		private Vector3 start;

		/// <summary>
		/// The end point of the line segment.
		/// </summary>
		private Vector3 end;

		/// <summary>
		/// Triggered whenever the line segment changes.
		/// </summary>
		private Action changed;

		/// <summary>
		/// The identifiable.
		/// </summary>
		private readonly Identifier id = new Identifier();

		#endregion

		#region Constructor

		/// <summary>
		/// Creates a new segment.
		/// </summary>
		public LineSegment()
		{
			// The parameterless form gives a zero-length segment at the origin, which loading then
			// fills in.
			this.start = new Vector3(0, 0, 0);
			this.end = new Vector3(0, 0, 0);
		}

		/// <summary>
		/// Creates a new segment between the first two points in the given 
		/// point enumerable.
		/// </summary>
		/// <param name="points">Is an enumerable of points describing the
		/// start and the end of the segment.</param>
		public LineSegment(System.Collections.Generic.IEnumerable<Vector3> points)
			: this(points.First(), points.Skip(1).First())
		{ }

		/// <summary>
		/// Creates a new segment.
		/// </summary>
		/// <param name="start">Is the start point of the segment.</param>
		/// <param name="end">Is the end point of the segment.</param>
		public LineSegment(Vector3 start, Vector3 end)
		{
			this.start = start;
			this.end = end;
		}

		/// <summary>
		/// Creates a new segment.
		/// </summary>
		/// <param name="segment">Is the segment.</param>
		public LineSegment(LineSegment segment)
		{
			// Copies only the end points; subscribers and identifier are not shared with the
			// source.
			this.start = segment.start;
			this.end = segment.end;
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the line segment changes.
		/// </summary>
		public event Action Changed
		{
			add { this.SegmentChanged += value; }
			remove { this.SegmentChanged -= value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Provides a point along the line segment.
		/// </summary>
		/// <param name="factor">Is the factor where the point should be 
		/// evaluated.</param>
		/// <returns>The evaluated point.</returns>
		public Vector3 PointAt(double factor)
		{
			// A factor of 0 gives the start and 1 the end; values outside that range extend beyond
			// the segment.
			return this.start + factor * (this.end - this.start);
		}

		#endregion

		#region Utilities

		/// <summary>
		/// String representation.
		/// </summary>
		/// <returns>String representation.</returns>
		public override string ToString()
		{
			return String.Format("LineSegment - Start: {0} End: {1}",
				this.Start, this.End);
		}

		/// <summary>
		/// Occurs when the line segment changes.
		/// </summary>
		private event Action SegmentChanged
		{
			// Lock-free subscribe that retries until no other thread replaced the handler between
			// the read and the store.
			add
			{
				Action original;
				Action comparand;

				original = this.changed;

				do
				{
					comparand = original;
					var newValue =
						(Action) Delegate.Combine(comparand, value);
					original = System
						.Threading.Interlocked.CompareExchange(ref changed,
							newValue, comparand);
				} while (original != comparand);
			}
			remove
			{
				Action original;
				Action comparand;

				original = this.changed;

				do
				{
					comparand = original;
					var newValue =
						(Action) Delegate.Remove(comparand, value);
					original = System
						.Threading.Interlocked.CompareExchange(ref changed,
							newValue, comparand);
				} while (original != comparand);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Provides the start point of the segment.
		/// </summary>
		public Vector3 Start
		{
			get { return this.start; }

			set
			{
				// The change event is raised only when at least one component actually differs.
				if ((this.start.X != value.X) ||
					(this.start.Y != value.Y) ||
					(this.start.Z != value.Z))
				{
					this.start = value;
					// The new value is stored before subscribers are told, so handlers read the
					// updated point.
					Notifier.SafeInvoke(this.changed);
				}
			}
		}

		/// <summary>
		/// Provides the end point of the segment.
		/// </summary>
		public Vector3 End
		{
			get { return this.end; }

			set
			{
				if ((this.end.X != value.X) ||
					(this.end.Y != value.Y) ||
					(this.end.Z != value.Z))
				{
					this.end = value;
					Notifier.SafeInvoke(this.changed);
				}
			}
		}

		/// <summary>
		/// Gets the direction from start to end.
		/// </summary>
		public Vector3 Direction { get { return this.end - this.start; } }

		/// <summary>
		/// Gets the length of the line segment.
		/// </summary>
		public double Length
		{
			// Direction points from start to end, while the length is taken from end to start;
			// only the magnitude matters here.
			get { return (this.start - this.end).Magnitude; }
		}

		/// <summary>
		/// Gets the identifiable.
		/// </summary>
		public Identifier Id { get { return this.id; } }

		#endregion

		#region Serialization

		/// <summary>
		/// The names of elements and attributes.
		/// </summary>
		private static class Registration
		{
			#region Constants

			// Types
			public const string TypeName = "BRASATRA.Geometry.LineSegment";

			// Attributes
			public const string StartName = "StartPoint";
			/// <summary>
			/// These names must match the keys used in ReadFrom and WriteTo, which spell them out
			/// again.
			/// </summary>
			public const string EndName = "EndPoint";

			#endregion

			#region Versions

			/// <summary>
			/// The current version (1.0).
			/// </summary>
			private static readonly SchemaVersion CurrentVersion = new SchemaVersion(1, 0);

			#endregion

			#region Public properties

			/// <summary>
			/// Gets the current version.
			/// </summary>
			public static SchemaVersion Version { get { return CurrentVersion; } }

			#endregion
		}

		public string Label { get { return Registration.TypeName; } }

		public SchemaVersion Metadata
		{
			get
			{
				return Registration.Version;
			}
		}

		public void Push(DataWriter data, PropertyName name, IReadContext context)
		{
			// Writes straight into the fields, so loading does not raise Changed.
			ListSerializer.ReadVector3(data, name + "StartPoint", out this.start);
			ListSerializer.ReadVector3(data, name + "EndPoint", out this.end);
		}

		public void Read(DataWriter data, PropertyName name, DataReader context)
		{
			ListSerializer.WriteVector3(data, name + "StartPoint", this.start);
			ListSerializer.WriteVector3(data, name + "EndPoint", this.end);
		}

		private static IPersistable Create()
		{
			return new LineSegment();
		}

		internal static void RegisterType()
		{
			ObjectRegistry.RegisterCreator(Registration.TypeName, Registration.Version, new ObjectFactory(Create));
		}

		#endregion
	}
}
