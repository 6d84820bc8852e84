/*
 * Exported factory that creates a new ProgressState on each call for the given data object,
 * raising its events through the shared GUI framework.
 */
using System.ComponentModel.Composition;
using sssogi;

/// <summary>
/// Exported object that provides information on the optimization progress.
/// </summary>
[Export]
[Export(typeof(ProgressStateFactory))]
public class ProgressStateFactory2 : ProgressStateFactory
{
	private readonly IGuiFramework guiFramework;

	[ImportingConstructor]
	public ProgressStateFactory2(IGuiFramework guiFramework)
	{
		this.guiFramework = guiFramework;
	}

	public IProgressState CreateProgressState(IDataObject progressDataObject)
	{
		return new ProgressState(progressDataObject, this.guiFramework);
	}
}
