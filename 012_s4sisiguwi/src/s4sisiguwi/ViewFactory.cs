using System;
using System.Threading;
using s4gwe;
using s4sisigui;
using IViewFactory = s4sisigui.IServiceLocator;
using IModularSettingsEditor = s4sisigui.IOptimizationSettingsPanel;
using IMultiAreaSettingsEditor = s4sisigui.IAreaTargetListEditor;
using ILoudnessDirectivityEditor = s4sisigui.IObjectiveWeightsEditor;
using ILevelFalloffView = s4sisigui.ILevelDecreaseEditor;
using IAdvancedSettingsView = s4sisigui.IOptimizationSettingsEditor;

namespace s4sisiguwi
{
	/// <summary>
	/// Builds the view for a requested interface type. Controls must be created on an STA thread,
	/// so calls from other threads are passed to UiDispatcher.Invoke and run this method again there.
	/// </summary>
	public class ViewFactory : IViewFactory
	{
		public object GetService( Type type )
		{
			object view = null;
			if( Thread.CurrentThread.GetApartmentState() != ApartmentState.STA )
			{
				view = UiDispatcher.Invoke<object>( () => GetService( type ) );
			}
			else
			{
				view = ReflectExportControl( type );
			}
			return view;
		}

		private object ReflectExportControl (Type type)
		{
			// Unlisted types return null rather than throwing, so callers must check the result.
			if (type == typeof(IOptimizerMainView))
			{
				return new OptimizerMainView();
			}
			else if (type == typeof(IModularSettingsEditor))
			{
				return new ModularSettingsEditor();
			}
			else if(type == typeof(IMultiAreaSettingsEditor))
			{
				return new MultiAreaSettingsEditor();
			}
			else if(type == typeof(ILoudnessDirectivityEditor))
			{
				return new LoudnessDirectivityEditor();
			}
			else if (type == typeof(ILevelFalloffView))
			{
				return new LevelFalloffEditor();
			}
			else if (type == typeof(IAdvancedSettingsView))
			{
				return new AdvancedSettingsEditor();
			}
			else
			{
				return null;
			}
		}
	}
}
