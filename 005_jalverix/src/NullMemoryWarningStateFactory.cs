/*
 * Exported factory that returns a new never-warning state on each call and takes no inputs.
 */
using System.ComponentModel.Composition;

/// <summary>
/// Exported object that creates memory warning states that never report a warning.
/// </summary>
[Export]
[Export(typeof(NeverWarnFactory))]
public class NullMemoryWarningStateFactory : NeverWarnFactory
{
	public IMemoryWarningState CreateMemoryWarningState()
	{
		return new NullMemoryWarningState();
	}
}
