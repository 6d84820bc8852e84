using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Core;
using Persistence;

namespace Geometry
{
    /// <summary>
    /// This class represents a triangle in 2D space.
    /// </summary>
    public class Triangle2D : IPersistable, ISaveable, IBinaryPersistable, IDescribable
    {
        #region Fields

        /// <summary>
        /// Always exactly three points. The constructors and the Points setter enforce this, and
        /// the indexer accepts only 0 to 2.
        /// </summary>
        private Point2D[] _points;
        private Action _valueChanged;

        private readonly Identifier _identification = new Identifier();

        #endregion

        #region Construction

        /// <summary>
        /// Creates a new triangle with all points at the origin [0, 0].
        /// </summary>
        public Triangle2D()
        {
            _points = new Point2D[3];

            for (int i = 0; i < 3; ++i)
            {
                _points[i] = new Point2D(0.0, 0.0);
            }
        }

        /// <summary>
        /// Creates a new triangle with the points from another triangle.
        /// </summary>
        public Triangle2D(Triangle2D triangle)
        {
            _identification = new Identifier();
            _points = new Point2D[3];

            for (int i = 0; i < 3; ++i)
            {
                // Reads through the indexer, so the source must hold three points. The copy gets a
                // new identifier and no subscribers.
                _points[i] = triangle[i];
            }
        }
        
        /// <summary>
        /// Create a new triangle from an array of three points.
        /// </summary>
        /// <param name="points">
        /// The points of the triangle as an array of <see cref="Point2D" /> instances. The length of the array must be three.
        /// </param>
        public Triangle2D(Point2D[] points)
        {
            _identification = new Identifier();
            // Goes through the Points setter, which copies the input to an array, checks the count
            // and notifies (no subscribers exist yet).
            Points = points;
        }

        /// <summary>
        /// Lock-free subscription: the combined delegate is published only if the field is
        /// unchanged since it was read, else the loop retries.
        /// </summary>
        private event Action ChangedInternal
        {
            add
            {
                Action prevHandler;
                Action newHandler = _valueChanged;

                do
                {
                    prevHandler = newHandler;
                    Action newHandlerTemp = (Action) Delegate.Combine(prevHandler, value);
                    newHandler = Interlocked.CompareExchange(ref _valueChanged, newHandlerTemp, prevHandler);
                } while (!ReferenceEquals(newHandler, prevHandler));
            }
            remove
            {
                Action prevHandler;
                Action newHandler = _valueChanged;

                do
                {
                    prevHandler = newHandler;
                    Action newHandlerTemp = (Action) Delegate.Remove(prevHandler, value);
                    newHandler = Interlocked.CompareExchange(ref _valueChanged, newHandlerTemp, prevHandler);
                } while (!ReferenceEquals(newHandler, prevHandler));
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Event that is raised when a point in the triangle has changed.
        /// </summary>
        public event Action Changed
        {
            add => this.ChangedInternal += value;
            remove => this.ChangedInternal -= value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the area of the triangle.
        /// </summary>
        public double Area
        {
            get
            {
                // Half the absolute shoelace determinant, so vertex order does not matter.
                // Example: (0,0), (4,0), (0,3) gives 0.5 * |12| = 6. Collinear points give 0.
                return 0.5 * Math.Abs( (-_points[1].Y*_points[2].X) + _points[0].Y*(-_points[1].X + _points[2].X) + _points[0].X*(_points[1].Y - _points[2].Y) + _points[1].X*_points[2].Y);
            }
        }

        /// <summary>
        /// The points of the triangle as an enumerable of <see cref="Point2D" />.
        /// </summary>
        /// <exception cref="Exception">Thrown in case the number of points is not three.</exception>
        public IEnumerable<Point2D> Points
        {
            set
            {
                // Materialises the sequence once, so a lazy enumerable is evaluated a single time
                // and the stored array is the triangle's own copy.
                Point2D[] points = value.ToArray();

                if (points.Length != 3)
                {
                    throw new Exception("A Triangle2D must have three points.");
                }

                this._points = points;

                // Always notifies, even if the new points equal the old ones.
                Notifier.SafeInvoke(this._valueChanged);
            }
            // Returns the internal array itself, not a copy.
            get => this._points;
        }

        /// <summary>
        /// Enables indexed access to the points of a triangle.
        /// </summary>
        /// <param name="i">Index of the point to get.</param>
        [IndexerName("Point")]
        public Point2D this[int i]
        {
            get
            {
                // Only vertices 0, 1 and 2 exist.
                if (i < 0 || i > 2)
                {
                    throw new ArgumentOutOfRangeException();
                }

                return _points[i];
            }
            set
            {
                if (i < 0 || i > 2)
                {
                    throw new ArgumentOutOfRangeException();
                }

                // Notifies only when the vertex really moves.
                if (value.X != _points[i].X || value.Y != _points[i].Y)
                {
                    _points[i] = value;
                    Notifier.SafeInvoke(_valueChanged);
                }
            }
        }

        /// <summary>
        /// The identifier of this instance.
        /// </summary>
        public Identifier Id => _identification;

        /// <summary>
        /// The qualified type name used for persistence.
        /// </summary>
        public string Label => Registration.QualifiedName;

        /// <summary>
        /// The schema version used for persistence.
        /// </summary>
        public SchemaVersion Metadata => Registration.Descriptor;

        /// <summary>
        /// Reads the points of the triangle from the given store.
        /// </summary>
        public void Push(DataWriter store, PropertyName tag, IReadContext context)
        {
            // Restores into the existing three-element array, under the key tag + "Triangle2D"
            // that Serialize writes.
            ListSerializer.ReadVector2Array(store, tag + Registration.BareName, out _points);
        }

        /// <summary>
        /// Writes the points of the triangle to the given store.
        /// </summary>
        public void Read(DataWriter store, PropertyName tag, DataReader reader)
        {
            ListSerializer.WriteQuaternionList(store, tag + Registration.BareName, _points);
        }

        private static IPersistable Create()
        {
            // Registry factory. It starts with all three points at the origin until Deserialize
            // fills them.
            return new Triangle2D();
        }

        internal static void RegisterType()
        {
            // Must run before loading data that contains this type name.
            ObjectRegistry.RegisterCreator(Registration.QualifiedName, Registration.Descriptor, new ObjectFactory(Create));
        }

        private static class Registration
        {
            /// <summary>
            /// The persisted type key. Renaming it would break loading of existing files.
            /// </summary>
            public const string QualifiedName = "BRASATRA.Geometry.Triangle2D";
            public const string BareName = "Triangle2D";

            public static SchemaVersion Descriptor => descriptor;

            private static readonly SchemaVersion descriptor = new SchemaVersion(1, 0);
        }

        #endregion
    }
}
