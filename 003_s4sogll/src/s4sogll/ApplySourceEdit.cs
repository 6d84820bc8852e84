/*
 * Adds a named transducer to a BoxCluster when executed, through the s4ob.IBoxView interface. The
 * constructor only stores the name, data set, position and orientation, and Execute passes all
 * four to AddBox in one call. Name, Undo and MergeWith throw NotSupportedException, so Execute is
 * the only usable operation.
 */
using System;
using s3;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class ApplySourceEdit : s4ob.IBoxView
	{
		private readonly IDataSet transducer;
		private readonly string transducerName;
		private readonly BoxCluster target;
		private readonly Duration transducerOrientation;
		private readonly Vector3 transducerPosition;

		public ApplySourceEdit(string transducerName, IDataSet transducer, Vector3 transducerPosition, Duration transducerOrientation, BoxCluster assignedGLLBase)
		{
			this.transducerName = transducerName;
			this.transducer = transducer;
			this.transducerPosition = transducerPosition;
			this.transducerOrientation = transducerOrientation;
			target = assignedGLLBase;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			// Each call to Execute calls AddBox again with the same arguments, so running the edit
			// twice asks the cluster to add the same transducer twice.
			target.AddBox(transducerName, transducer, transducerPosition, transducerOrientation);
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
