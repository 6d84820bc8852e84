// The optimiser's settings view contracts (s4sisigui), written from their two sides: 005's presenters call them
// under these names, and the views of this part implement them (under the names their own files give, joined
// by using-aliases: ILoudnessDirectivityEditor, IAdvancedSettingsView, ILevelFalloffView, IMultiAreaSettingsEditor
// (2), IModularSettingsEditor, IViewFactory, ObjectiveWeightPreset, FilterNormalizationMode, AreaType, IAreaSettings).
// The factories are exported under their interface, so the program's container hands them to the presenters.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace s4sisigui
{
	/// <summary>The objective weight presets; the second names are the ones the weights editor uses.</summary>
	public enum WeightPresetOption
	{
		HighLevel,
		Balanced,
		HighSmoothness,
		StrongAvoidance,
		Custom,
		Loud = HighLevel,
		Smooth = HighSmoothness,
		Avoid = StrongAvoidance
	}

	/// <summary>How the optimised filters are normalised; the second names are the advanced editor's.</summary>
	public enum NormalizationModeOption
	{
		UnityMaxGain,
		GlobalEqualization,
		GlobalEqualizationWithRolloff,
		RetainReferenceReceiverResponse,
		MaxGain = UnityMaxGain,
		GlobalEq = GlobalEqualization,
		GlobalEqWithRolloff = GlobalEqualizationWithRolloff,
		ReferenceReceiver = RetainReferenceReceiverResponse
	}

	/// <summary>
	/// An area's role. Always is the presenters' name for an excluded area: it is listed even without
	/// receivers, and the simplified editor's "ignore" box sets it.
	/// </summary>
	public enum AreaKind
	{
		Audience,
		NonAudience,
		Exclude,
		Always = Exclude
	}

	public interface IObjectiveWeightsEditor : INotifyPropertyChanged
	{
		double Loudness { get; set; }
		double Directivity { get; set; }
		double NonAudienceAreaAvoidance { get; set; }
		double FilterSmoothness { get; set; }
		WeightPresetOption ObjectiveFunctionWeightPreset { get; set; }
		object GetView();
	}

	[InheritedExport]
	public interface IGuiFrameworkProvider
	{
		IObjectiveWeightsEditor CreateObjectiveWeightsEditor();
	}

	public interface IOptimizationSettingsEditor : INotifyPropertyChanged
	{
		double ReceiverLineDensity { get; set; }
		NormalizationModeOption FilterNormalizationMode { get; set; }
		Tuple<double, double> OptimizationFrequencyRange { get; set; }
		int SelectedReferenceReceiverIndex { get; set; }
		ICollection<string> ReferenceReceiverNames { get; set; }
		void SetReferenceReceiversAvailable(bool available);
		object GetView();
	}

	public interface ILevelDecreaseEditor : INotifyPropertyChanged
	{
		double LevelDecreasePerDoublingDistance { get; set; }
		bool IsUniform { get; set; }
		object GetView();
	}

	[InheritedExport]
	public interface IDataObjectProvider
	{
		ILevelDecreaseEditor CreateLevelDecreaseEditor();
	}

	public interface IAreaSettingsEditor
	{
		void SetAreaName(string name);
		bool IncludeArea { get; set; }
		event Action Changed;
		object GetView();
	}

	[InheritedExport]
	public interface IAreaSettingsEditorFactory
	{
		IAreaSettingsEditor Create();
	}

	public interface IAreaSettingsListEditor
	{
		void SetItems(IEnumerable<object> views);
		object GetView();
	}

	[InheritedExport]
	public interface IAreaSettingsListEditorFactory
	{
		IAreaSettingsListEditor Create();
	}

	public interface IAreaTargetInfo : INotifyPropertyChanged
	{
		string AreaName { get; }
		AreaKind AreaType { get; set; }
	}

	public interface IAreaTargetListEditor
	{
		void SetItems(IEnumerable<IAreaTargetInfo> areas);
		object GetView();
	}

	[InheritedExport]
	public interface IPluginSettings
	{
		IAreaTargetListEditor CreateAreaTargetListEditor();
	}

	public interface IOptimizationSettingsPanel
	{
		void SetObjectiveWeightsView(object view);
		void SetReferenceSettingsView(object view);
		void SetAreaTargetsView(object view);
		void SetLevelDecreaseView(object view);
		bool IsManualTrigger { get; set; }
		object GetView();
	}

	public interface IOptimizerMainView
	{
		void SetContent(object viewObject);
		object GetControl();
	}

	public interface ISettingsView
	{
		bool IsEnabled { get; set; }
		void ReplaceContent(object settingsEditor);
		object GetControl();
	}

	public interface ISettingsViewExport
	{
		ISettingsView CreateSettingsView();
	}

	/// <summary>Makes the view for a view interface type, or null for a type it does not know.</summary>
	[InheritedExport]
	public interface IServiceLocator
	{
		object GetService(Type type);
	}
}
