/*
 * Stores a byte array and a SingleSourceModel, and Execute assigns the array to the model's Data.
 * The array is kept by reference, so changes made to it before Execute show up in what is
 * assigned.
 */
using System;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class DataEdit : s4ob.IBoxView
	{
		private readonly byte[] data;
		private readonly SingleSourceModel target;

		public DataEdit(byte[] data, SingleSourceModel assignedGLLBase)
		{
			this.data = data;
			target = assignedGLLBase;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			target.Data = data;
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
