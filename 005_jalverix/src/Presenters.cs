/*
 * The settings views' presenters (src/jalverix/XmlConfigProperties_*.cs) joined to the global
 * dialect. The Flexible run (FlexibleOptimizerFactory) names them and 012's view contracts under
 * its own names, joined here: the presenters are the area list (ModelHost), the objective weights
 * (ReceiverSourceAdapter), the level falloff (FilterSourceAdapter) and the settings panel
 * (RunComposite); ObjectResolver is 012's view factory, and the views it makes are the advanced
 * settings editor (SoundSystemModel), the settings panel (ResultStore) and the main view
 * (ResultAccessor). Below, the presenters' own contracts that the global dialect has no twin of
 * (from jalveRixOptLib.cs, which stays out of the build).
 */
global using ObjectResolver = s4sisigui.IServiceLocator;
global using ModelComparer = s4sisigui.IPluginSettings;
global using GainSetOwner = s4sisigui.IGuiFrameworkProvider;
global using GainSetCalculator = s4sisigui.IDataObjectProvider;
global using SoundSystemModel = s4sisigui.IOptimizationSettingsEditor;
global using NormalizationModeCode = s4sisigui.NormalizationModeOption;
global using ResultStore = s4sisigui.IOptimizationSettingsPanel;
global using ResultAccessor = s4sisigui.IOptimizerMainView;
global using ModelBuilder = jalverix.AreaTargetInfoFactory;
global using ModelHost = jalverix.AreaTargetListController;
global using ReceiverSourceAdapter = jalverix.ObjectiveWeightsController;
global using FilterSourceAdapter = jalverix.LevelDecreaseSynchronizer;
global using RunComposite = jalverix.OptimizationPresenter;
using System;

internal interface IDisposableHandle : IDisposable
{
    object Value();
}

internal interface IHandleFactory
{
    IDisposableHandle Create(DataSource design);
}

public interface IFilterDesignHandle : s4sisigui.IAreaTargetInfo
{
}

public interface IFilterDesignFactory
{
    IFilterDesignHandle Create(DataSource design);
}
