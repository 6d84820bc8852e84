/*
 * Memory-warning state that never warns: IsOverLimit is always false, and nothing in this class
 * raises OverLimitChanged, although handlers can still be added and removed.
 */
using System;

/// <summary>
/// Never reports a memory warning.
/// </summary>
internal class NullMemoryWarningState : IMemoryWarningState
{
	private Action overLimitChanged;
	
	public bool IsOverLimit => false;

	public event Action OverLimitChanged
	{
		add
		{
			this.overLimitChanged = (Action)Delegate.Combine(this.overLimitChanged, value);
		}

		remove
		{
			this.overLimitChanged = (Action)Delegate.Remove(this.overLimitChanged, value);
		}
	}
}
