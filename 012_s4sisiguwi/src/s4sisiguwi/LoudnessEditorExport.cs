using System.ComponentModel.Composition;
using s4sisigui;

namespace s4sisiguwi
{
	/// <summary>
	/// Exported for MEF composition. Each call returns a new editor instance.
	/// </summary>
	[Export]
	public class LoudnessEditorExport : ILoudnessEditorExport
	{
	    public ILoudnessDirectivityEditor CreateLoudnessEditor()
	    {
	        return new LoudnessDirectivityEditor();
	    }
	}
}
