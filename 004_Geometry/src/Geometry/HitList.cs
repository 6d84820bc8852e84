#region Using

using System.ComponentModel.Composition;
using Core;

#endregion

namespace Geometry
{
	/// <summary>
	/// Holds a list of ray hits.
	/// </summary>
	public class HitList
	{
		#region Fields

		/// <summary>
		/// Contains the hits.
		/// </summary>
		private readonly System.Collections.Generic.IList<RayHit>
			hits;

		#endregion

		/// <summary>
		/// Creates a new hit list.
		/// </summary>
		/// <param name="hits">Is the list of hits.</param>
		public HitList(System.Collections.Generic.IList<RayHit> hits)
		{
			// The list is kept as given, not copied, so the caller and this list share changes.
			this.hits = hits;
		}

		#region Properties

		/// <summary>
		/// Provides the hits.
		/// </summary>
		public System.Collections.Generic.IList<RayHit>
			Hits
		{
			get { return this.hits; }
		}

		#endregion
	}
}
