using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace jalverix
{
    [Export]
    internal class AreaSettingsListControllerFactory : IDisposableFactory
    {
        private readonly s4sisigui.IAreaSettingsListEditorFactory editorFactory;
        private readonly IHandleFactory controllerFactory;

        public AreaSettingsListControllerFactory(s4sisigui.IAreaSettingsListEditorFactory listEditorFactory
          , IHandleFactory areaSettingsControllerFactory)
        {
            editorFactory = listEditorFactory;
            controllerFactory = areaSettingsControllerFactory;
        }

        public IDisposableProvider Create(IFilterDesignCollection designs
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
        private readonly List<IDisposableHandle> controllers = new List<IDisposableHandle>();
        private readonly List<IFilterDesign> shownDesigns = new List<IFilterDesign>();

        public AreaSettingsListController(s4sisigui.IAreaSettingsListEditorFactory editorFactory
          , IHandleFactory areaSettingsControllerFactory
          , IFilterDesignCollection receiverAreaTargetInfosDataObject
          , IStageSource receiverDistribution)
        {
            s4ut.Guard.NotNull(editorFactory, "editorFactory");
            s4ut.Guard.NotNull(areaSettingsControllerFactory, "areaSettingsControllerFactory");
            s4ut.Guard.NotNull(receiverAreaTargetInfosDataObject, "receiverAreaTargetInfosDataObject");
            s4ut.Guard.NotNull(receiverDistribution, "receiverDistribution");
            listEditor = editorFactory.Create();
            controllerFactory = areaSettingsControllerFactory;
            designs = receiverAreaTargetInfosDataObject;
            stages = receiverDistribution;
            this.OnStagesChanged();
            stages.Changed += this.OnStagesChanged;
        }

        public object Value()
        {
            return listEditor.GetView();
        }

        public void Dispose()
        {
            stages.Changed -= this.OnStagesChanged;
            this.DisposeControllers();
        }

        private void OnStagesChanged()
        {
            if (!this.HasDesignsChanged())
            {
                return;
            }
            if (designs.Designs.Count != stages.Stages.Count)
            {
                return;
            }
            this.RebuildEditors();
        }

        private bool HasDesignsChanged()
        {
            if (shownDesigns.Count != designs.Designs.Count)
            {
                return true;
            }
            for (int index = 0; index < shownDesigns.Count; index++)
            {
                if (shownDesigns[index] != designs.Designs[index])
                {
                    return true;
                }
            }
            return false;
        }

        private void RebuildEditors()
        {
            this.DisposeControllers();
            shownDesigns.Clear();
            List<object> views = new List<object>();
            for (int index = 0; index < designs.Designs.Count; index++)
            {
                // Create editor for the current area item only if there are receivers
                // in that area (or if it's the Always area).
                if (stages.Stages[index].Receivers.Count > 0
                  || designs.Designs[index].Kind == InputKind.Always)  // Always.
                {
                    IDisposableHandle controller = controllerFactory.Create(designs.Designs[index]);
                    controllers.Add(controller);
                    views.Add(controller.Value());
                    shownDesigns.Add(designs.Designs[index]);  // Remember the valid one.
                }
                else
                {
                    // Do not create the editor for current receiver area.
                }
            }
            listEditor.SetItems(views);
        }

        private void DisposeControllers()
        {
            foreach (IDisposableHandle controller in controllers)
            {
                controller.Dispose();
            }
            controllers.Clear();
        }
    }
}
