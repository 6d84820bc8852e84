/*
 * Assembles one settings panel from four sub-views and drives the objects that supply them. The
 * constructor places each sub-view into the panel and follows the optimization state, so manual
 * triggering is offered only while no run is going. Prepare releases the four suppliers. Finish
 * refreshes the objective settings and then finishes the level-decrease supplier.
 */
using ILifecycle = ICacheCycle;
using IPoolable = IIterator;
using IDisposableResult = IBufferLease;
using IReportBuilder = IResultSource;
using IRunController = IBufferCycle;
using IObjectiveSettings = OptimizationSettings;
using ITriggerSource = IOptimizationState;

namespace jalverix
{
    internal class OptimizationPresenter : ILifecycle
    {
        private readonly s4sisigui.IOptimizationSettingsPanel panel;
        private readonly IDisposableResult weightsController;
        private readonly IReportBuilder areaTargetList;
        private readonly IPoolable settingsController;
        private readonly IRunController levelDecrease;
        private readonly IObjectiveSettings objectiveSettings;
        private readonly ITriggerSource trigger;

        public OptimizationPresenter(s4sisigui.IOptimizationSettingsPanel view
          , IReportBuilder areaTargets
          , IDisposableResult weights
          , IPoolable settings
          , IRunController levelDecreaseController
          , IObjectiveSettings objective
          , ITriggerSource triggerSource)
        {
            areaTargetList = areaTargets;
            weightsController = weights;
            settingsController = settings;
            levelDecrease = levelDecreaseController;
            panel = view;
            // Each sub-view is fetched once, here at construction; no later call fetches them
            // again.
            panel.SetReferenceSettingsView(settingsController.Current());
            panel.SetLevelDecreaseView(levelDecrease.Take());
            panel.SetObjectiveWeightsView(weightsController.Get());
            panel.SetAreaTargetsView(areaTargetList.Result());
            objectiveSettings = objective;
            trigger = triggerSource;
            trigger.StateChanged += this.UpdateTriggerMode;
            // Called directly once so the panel reflects the current state before any StateChanged
            // event arrives.
            this.UpdateTriggerMode();
        }

        public void Prepare()
        {
            areaTargetList.Release();
            weightsController.Dispose();
            settingsController.Advance();
            levelDecrease.Prepare();
        }

        public object Take()
        {
            return panel.GetView();
        }

        public void Finish()
        {
            objectiveSettings.Refresh();
            levelDecrease.Finish();
        }

        private void UpdateTriggerMode()
        {
            // Any state other than Running enables manual triggering.
            panel.IsManualTrigger = trigger.State != ComputationStates.Running;
        }
    }
}
