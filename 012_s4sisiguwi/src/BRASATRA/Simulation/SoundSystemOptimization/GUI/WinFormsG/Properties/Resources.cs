// The part's string resources (Properties/Resources.resx, embedded under this class's name): NoReferenceReceiver
// (key qupd) is the placeholder item the reference-receiver list shows while no reference receiver can be chosen.
namespace BRASATRA.Simulation.SoundSystemOptimization.GUI.WinFormsG.Properties
{
	internal class Resources
	{
		private static System.Resources.ResourceManager resourceManager;

		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceManager == null)
				{
					resourceManager = new System.Resources.ResourceManager("BRASATRA.Simulation.SoundSystemOptimization.GUI.WinFormsG.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceManager;
			}
		}

		internal static string NoReferenceReceiver => ResourceManager.GetString("qupd");
	}
}
