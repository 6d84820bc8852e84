/*
 * Exported through MEF as a factory whose CreateAreaTargetListEditor returns a new
 * MultiAreaSettingsEditor on every call.
 */
using System.ComponentModel.Composition;
using s4sisigui;
using IMultiAreaEditorExport = s4sisigui.IPluginSettings;
using IMultiAreaSettingsEditor = s4sisigui.IAreaTargetListEditor;

namespace s4sisiguwi
{
	[Export]
	public class MultiAreaSettingsEditorExport : IMultiAreaEditorExport
	{
		public IMultiAreaSettingsEditor CreateAreaTargetListEditor()
		{
			return new MultiAreaSettingsEditor();
		}
	}
}
