/*
 * Exported through MEF as a factory whose CreateObjectiveWeightsEditor returns a new
 * LoudnessDirectivityEditor on every call.
 */
using System.ComponentModel.Composition;
using s4sisigui;
using ILoudnessEditorExport = s4sisigui.IGuiFrameworkProvider;
using ILoudnessDirectivityEditor = s4sisigui.IObjectiveWeightsEditor;

namespace s4sisiguwi
{
	[Export]
	public class LoudnessEditorExport : ILoudnessEditorExport
	{
	    public ILoudnessDirectivityEditor CreateObjectiveWeightsEditor()
	    {
	        return new LoudnessDirectivityEditor();
	    }
	}
}
