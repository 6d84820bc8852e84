/*
 * Builds the rows of an area-target list editor: one handle per receiver area that has receivers
 * or is of the Excluded kind. The whole list is rebuilt on every area change. Handles come from an
 * injected design factory and are disposed before each rebuild and on Release.
 */
using System;
using System.Collections.Generic;

using IFilterDesignCollection = IOptimizerInputs;
using IStageSource = IReceiversInAreasTracker;
using IReportBuilder = IResultSource;
using InputKind = BRASATRA.Simulation.SoundSystemOptimization.AreaKind;

namespace jalverix
{
    internal class AreaTargetListController : IReportBuilder
    {
        private readonly IFilterDesignFactory designFactory;
        private readonly IFilterDesignCollection designs;
        private readonly IStageSource stages;
        private readonly s4sisigui.IAreaTargetListEditor listEditor;
        /// <summary>
        /// Null until the first Rebuild; each rebuild assigns a new list rather than clearing the
        /// old one.
        /// </summary>
        private List<IFilterDesignHandle> handles;

        public AreaTargetListController(IFilterDesignFactory factory
          , s4sisigui.IPluginSettings pluginSettings
          , IFilterDesignCollection designCollection
          , IStageSource stageSource)
        {
            designFactory = factory;
            designs = designCollection;
            listEditor = pluginSettings.CreateAreaTargetListEditor();
            stages = stageSource;
            stages.AreasChanged += this.Rebuild;
            this.Rebuild();
        }

        public object Result()
        {
            return listEditor.GetView();
        }

        public void Release()
        {
            stages.AreasChanged -= this.Rebuild;
            this.DisposeHandles();
        }

        private void Rebuild()
        {
            // Every rebuild recreates all handles, even when the shown set is unchanged. The loop
            // runs over the tracker's area count and reads TargetInfos at the same index, so
            // TargetInfos needs at least that many entries.
            this.DisposeHandles();
            handles = new List<IFilterDesignHandle>();
            // For each target information element, create a matching editor...
            for (int index = 0; index < stages.ReceiversInAreas.Count; index++)
            {
                // ... but only if the area has receivers that can be edited.
                if (stages.ReceiversInAreas[index].Positions.Count > 0
                  || designs.TargetInfos[index].AreaType == InputKind.Excluded)  // Handle always arrays.
                {
                    handles.Add(designFactory.Create(designs.TargetInfos[index]));
                }
            }
            listEditor.SetItems((IEnumerable<s4sisigui.IAreaTargetInfo>)handles);
        }

        private void DisposeHandles()
        {
            if (handles == null)
            {
                return;
            }
            // Each handle is disposed through a cast to IDisposable, so every handle the factory
            // returns must implement it or the cast throws InvalidCastException.
            foreach (IFilterDesignHandle handle in handles)
            {
                ((IDisposable)handle).Dispose();
            }
        }
    }
}
