/*
 * Binds a stored IDataSet to a SoundSource by assigning it to the source's Record property when
 * executed. Neither argument is null-checked. CanMerge is false, and Undo throws
 * NotSupportedException.
 */
using System;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class SourceBindingEdit : s4ob.IBoxView
	{
		private readonly SoundSource target;
		private readonly IDataSet dataSet;

		public SourceBindingEdit(IDataSet dataSet, SoundSource assignedLAT)
		{
			this.dataSet = dataSet;
			target = assignedLAT;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			target.Record = dataSet;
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
