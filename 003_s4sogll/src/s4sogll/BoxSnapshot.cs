using System;
using s3;
using eaba;

namespace s4sogll {
	/// <summary>Provides access to a boundary box</summary>
	/// <remarks>Holds the name, index and position of a boundary box.</remarks>
	public class BoxSnapshot {

        /// <summary>Name</summary>
        private readonly string name;

        /// <summary>Index</summary>
        private readonly int index;

        /// <summary>Position</summary>
        private readonly Vector3 position;

        /// <summary>Orientation</summary>
        private Duration orientation;

        internal BoxSnapshot(int index, atbm box) {
			name = box.Name;
			this.index = index;
			position = box.Position;
		}

		/// <summary>Name</summary>
		/// <remarks>Name of the box</remarks>
		/// <returns>Returns the name of the box</returns>
		public string Name {
			get {
				return name;
			}
		}

		/// <summary>Index</summary>
		/// <remarks>Index of the box</remarks>
		/// <returns>Returns the index of the box</returns>
		public int Index {
			get {
				return index;
			}
		}

		/// <summary>Position</summary>
		/// <remarks>Position of box</remarks>
		/// <returns>Returns the position of the box</returns>
		public Vector3 Position {
			get {
				return position;
			}
		}

		/// <summary>Orientation</summary>
		/// <remarks>Orientation of box</remarks>
		/// <returns>Returns the orientation of the box</returns>
		public Duration Orientation {
			get {
				return orientation;
			}
		}
	}
}
