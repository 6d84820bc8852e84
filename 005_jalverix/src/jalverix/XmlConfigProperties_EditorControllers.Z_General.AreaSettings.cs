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
            panel.SetReferenceSettingsView(settingsController.Get());
            panel.SetLevelDecreaseView(levelDecrease.Current());
            panel.SetObjectiveWeightsView(weightsController.Result());
            panel.SetAreaTargetsView(areaTargetList.Report());
            objectiveSettings = objective;
            trigger = triggerSource;
            trigger.Fired += this.UpdateTriggerMode;
            this.UpdateTriggerMode();
        }

        public void Initialize()
        {
            areaTargetList.Flush();
            weightsController.Dispose();
            settingsController.Return();
            levelDecrease.Begin();
        }

        public object Current()
        {
            return panel.GetView();
        }

        public void Finish()
        {
            objectiveSettings.Reset();
            levelDecrease.End();
        }

        private void UpdateTriggerMode()
        {
            panel.IsManualTrigger = trigger.Kind != TriggerKind.Automatic;
        }
    }
}
