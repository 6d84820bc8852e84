/*
 * Exported through MEF to create a new SettingsView for each request.
 */
using System.ComponentModel.Composition;
using s4sisigui;

namespace s4sisiguwi
{
	[Export]
	public class SettingsViewExport : ISettingsViewExport
	{
		public ISettingsView CreateSettingsView()
		{
			return new SettingsView();
		}
	}
}
