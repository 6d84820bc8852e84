using System.ComponentModel.Composition;
using s4sisigui;

namespace s4sisiguwi
{
	/// <summary>
	/// Exported for MEF composition. Each call returns a new editor instance.
	/// </summary>
	[Export]
	public class MultiAreaSettingsEditorExport : IMultiAreaEditorExport
	{
		public IMultiAreaSettingsEditor CreateMultiAreaSettingsEditor()
		{
			return new MultiAreaSettingsEditor();
		}
	}
}
