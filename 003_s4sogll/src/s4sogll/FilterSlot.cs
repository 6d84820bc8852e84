/*
 * Immutable value describing one pick point: its position in the source list, its name and its
 * location.
 */
using System;
using s3;

namespace s4sogll
{
	public struct FilterSlot
	{
		private int index;
		private string name;
		private Vector3 position;
		/// <summary>
		/// Chains to this() so every field is assigned before the property setters run, as a struct
		/// constructor requires.
		/// </summary>
		internal FilterSlot(int index, string name, Vector3 position)
			: this()
		{
			Index = index;
			Name = name;
			Position = position;
		}
		/// <summary>
		/// Index number.
		/// </summary>
		public int Index
		{
			get
			{
				return this.index;
			}
			private set
			{
				this.index = value;
			}
		}
		/// <summary>
		/// Name.
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
			private set
			{
				this.name = value;
			}
		}
		/// <summary>
		/// Position.
		/// </summary>
		public Vector3 Position
		{
			get
			{
				return this.position;
			}
			private set
			{
				this.position = value;
			}
		}
	}
}
