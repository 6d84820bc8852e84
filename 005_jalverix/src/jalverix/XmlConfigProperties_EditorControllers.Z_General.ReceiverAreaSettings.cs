/*
 * Shows one area-settings editor for each receiver area that currently has receivers or is of the
 * Excluded kind, and rebuilds that list when the area tracker reports a change. A MEF-exported
 * factory creates the list controller with the design collection and the tracker; each row's
 * controller comes from the injected handle factory. A rebuild happens only when the designs to
 * show differ from those last shown and the design count matches the tracker's area count. Dispose
 * unhooks the tracker and disposes every row controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;

using IFilterDesign = DataSource;
using IFilterDesignCollection = IOptimizerInputs;
using IStageSource = IReceiversInAreasTracker;
using IDisposableFactory = ISessionFactory;
using IDisposableProvider = ISession;
using InputKind = BRASATRA.Simulation.SoundSystemOptimization.AreaKind;

namespace jalverix
{
    [Export]
    [Export(typeof(IDisposableFactory))]
    internal class AreaSettingsListControllerFactory : IDisposableFactory
    {
        private readonly s4sisigui.IAreaSettingsListEditorFactory editorFactory;
        private readonly IHandleFactory controllerFactory;

        [ImportingConstructor]
        public AreaSettingsListControllerFactory(s4sisigui.IAreaSettingsListEditorFactory listEditorFactory
          , IHandleFactory areaSettingsControllerFactory)
        {
            editorFactory = listEditorFactory;
            controllerFactory = areaSettingsControllerFactory;
        }

        public IDisposableProvider CreateSession(IFilterDesignCollection designs
          , IStageSource stages)
        {
            return new AreaSettingsListController(editorFactory, controllerFactory, designs, stages);
        }
    }

    internal class AreaSettingsListController : IDisposableProvider, IDisposable
    {
        private readonly IHandleFactory controllerFactory;
        private readonly IFilterDesignCollection designs;
        private readonly IStageSource stages;
        private readonly s4sisigui.IAreaSettingsListEditor listEditor;
        /// <summary>
        /// Row controllers for the current editors, kept so they can be disposed on a rebuild and
        /// on Dispose.
        /// </summary>
        private readonly List<IDisposableHandle> controllers = new List<IDisposableHandle>();
        /// <summary>
        /// Designs currently shown, in display order; HasDesignsChanged compares against this list
        /// so an unchanged set causes no rebuild.
        /// </summary>
        private readonly List<IFilterDesign> shownDesigns = new List<IFilterDesign>();

        public AreaSettingsListController(s4sisigui.IAreaSettingsListEditorFactory editorFactory
          , IHandleFactory areaSettingsControllerFactory
          , IFilterDesignCollection receiverAreaTargetInfosDataObject
          , IStageSource receiverDistribution)
        {
            ArgumentGuard.NotNull(editorFactory, "editorFactory");
            ArgumentGuard.NotNull(areaSettingsControllerFactory, "areaSettingsControllerFactory");
            ArgumentGuard.NotNull(receiverAreaTargetInfosDataObject, "receiverAreaTargetInfosDataObject");
            ArgumentGuard.NotNull(receiverDistribution, "receiverDistribution");
            listEditor = editorFactory.Create();
            controllerFactory = areaSettingsControllerFactory;
            designs = receiverAreaTargetInfosDataObject;
            stages = receiverDistribution;
            // Runs once before subscribing to build the initial rows. If no design qualifies,
            // HasDesignsChanged reports no change and the list editor gets no item list here.
            this.OnStagesChanged();
            stages.AreasChanged += this.OnStagesChanged;
        }

        public object Open()
        {
            return listEditor.GetView();
        }

        public void Dispose()
        {
            stages.AreasChanged -= this.OnStagesChanged;
            this.DisposeControllers();
        }

        private void OnStagesChanged()
        {
            // No rebuild when the shown designs would be identical, for example when a receiver
            // moves within an area that already had receivers.
            if (!this.HasDesignsChanged())
            {
                return;
            }
            // HasEditor indexes ReceiversInAreas by design position, so the rebuild waits until
            // both collections have the same count.
            if (designs.TargetInfos.Count != stages.ReceiversInAreas.Count)
            {
                return;
            }
            this.RebuildEditors();
        }

        private bool HasDesignsChanged()
        {
            // Compared with the designs that RebuildEditors would show now, so an area that gains or loses
            // its receivers counts as a change.
            List<IFilterDesign> toShow = designs.TargetInfos.Where((design, index) => index >= stages.ReceiversInAreas.Count
              || this.HasEditor(index)).ToList();
            // Example: shown [A, C]; area B gains its first receiver, so toShow becomes [A, B, C]
            // and the count check reports a change. Designs are compared by reference.
            if (shownDesigns.Count != toShow.Count)
            {
                return true;
            }
            for (int index = 0; index < shownDesigns.Count; index++)
            {
                if (shownDesigns[index] != toShow[index])
                {
                    return true;
                }
            }
            return false;
        }

        private void RebuildEditors()
        {
            // Old row controllers are disposed first, so their design subscriptions end before new
            // controllers hook the same designs.
            this.DisposeControllers();
            shownDesigns.Clear();
            List<object> views = new List<object>();
            for (int index = 0; index < designs.TargetInfos.Count; index++)
            {
                if (this.HasEditor(index))
                {
                    IDisposableHandle controller = controllerFactory.Create(designs.TargetInfos[index]);
                    controllers.Add(controller);
                    views.Add(controller.Value());
                    shownDesigns.Add(designs.TargetInfos[index]);  // Remember the valid one.
                }
                else
                {
                    // Do not create the editor for current receiver area.
                }
            }
            // The editor receives the complete new list of views at once; no row is reused between
            // rebuilds.
            listEditor.SetItems(views);
        }

        /// <summary>
        /// Precondition: index is valid for both TargetInfos and ReceiversInAreas.
        /// </summary>
        private bool HasEditor(int index)
        {
            // Create editor for the current area item only if there are receivers
            // in that area (or if it's the Always area).
            return stages.ReceiversInAreas[index].Positions.Count > 0
              || designs.TargetInfos[index].AreaType == InputKind.Excluded;  // Always.
        }

        private void DisposeControllers()
        {
            foreach (IDisposableHandle controller in controllers)
            {
                controller.Dispose();
            }
            // Cleared after disposal so a later DisposeControllers does not dispose the same
            // controllers a second time.
            controllers.Clear();
        }
    }
}
