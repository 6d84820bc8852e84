/*
 * Assigns a stored IProductDescriptor to a BoxCluster's Descriptor when executed.
 */
using System;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class ModeEdit : s4ob.IBoxView
	{
		private readonly IProductDescriptor descriptor;
		private readonly BoxCluster target;

		public ModeEdit(IProductDescriptor descriptor, BoxCluster assignedGLLBase)
		{
			// The descriptor is not null-checked, so a null descriptor reaches the Descriptor
			// setter unchanged. Name, Undo and MergeWith throw NotSupportedException.
			this.descriptor = descriptor;
			target = assignedGLLBase;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			target.Descriptor = descriptor;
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
