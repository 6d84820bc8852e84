/*
 * Exported factory that creates a new CanStartState on each call, watching the given playable and
 * sending its notifications through the shared GUI framework.
 */
using System.ComponentModel.Composition;

/// <summary>
/// Exported object that provides the information if the optimization can be started.
/// </summary>
[Export]
[Export(typeof(CanStartStateFactory2))]
public class CanStartStateFactory : CanStartStateFactory2
{
	private readonly IGuiFramework guiFramework;
	
	[ImportingConstructor]
	public CanStartStateFactory(IGuiFramework guiFramework)
	{
		this.guiFramework = guiFramework;
	}
	public ICanStartState CreateCanStartState(IPlayable receiverDistribution)
	{
		return new CanStartState(receiverDistribution, this.guiFramework);
	}
}
