/*
 * Stores a byte array and a BoxCluster, and Execute assigns the array to the cluster's Payload.
 */
using System;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class BytesEdit : s4ob.IBoxView
	{
		private readonly byte[] payload;
		private readonly BoxCluster target;

		public BytesEdit(byte[] payload, BoxCluster assignedGLLBase)
		{
			// The array reference is kept without copying, so changes the caller makes to the
			// array before Execute show up in what is assigned.
			this.payload = payload;
			target = assignedGLLBase;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			target.Payload = payload;
		}

		public void Undo()
		{
			throw new NotSupportedException();
		}

		public s4ob.IBoxView MergeWith(s4ob.IBoxView other)
		{
			throw new NotSupportedException();
		}
	}
}
