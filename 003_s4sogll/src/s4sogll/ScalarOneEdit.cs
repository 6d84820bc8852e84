/*
 * Stores a double and a SoundSource, and Execute assigns it to the source's High property.
 * ScalarTwoEdit sets Low; nothing here keeps the two values in any order.
 */
using System;

namespace s4sogll
{
	/// <summary>
	/// Internal use only.
	/// Encapsulates events and handles the logic.
	/// </summary>
	internal class ScalarOneEdit : s4ob.IBoxView
	{
		private readonly SoundSource target;
		private readonly double value;

		public ScalarOneEdit(double value, SoundSource assignedLAT)
		{
			this.value = value;
			target = assignedLAT;
		}

		public string Name => throw new NotSupportedException();
		public bool CanExecute => true;
		public bool CanMerge => false;

		public void Execute()
		{
			target.High = value;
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
