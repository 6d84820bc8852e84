/*
 * Builds a Computation status from progress, optimization, memory-warning and can-start sources,
 * and checks how its DisplayState, State and Progress follow them. Two Holder data objects are
 * passed as the main and final data, and beginning and ending their updates drives the status. The
 * Gui class runs each BeginInvoke action inline, so property changes are already visible when the
 * next assert runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xunit;

namespace Tests.jalverix
{
    class Holder : DataObjectBase
    {
        public Holder() : base(DataObjectType.Data) { }
    }

    class Gui : sssogi.IGuiFramework
    {
        public void BeginInvoke(Action action) => action();
    }

    class StartFlag : ICanStartState
    {
        bool canStart = true;
        /// <summary>
        /// The setter raises CanStartChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool CanStart { get => canStart; set { canStart = value; CanStartChanged?.Invoke(); } }
        public event Action CanStartChanged;
    }

    public class StatusTests
    {
        [Fact]
        public void StatusFollowsProgressStateAndStart()
        {
            var gui = new Gui();
            Holder main = new Holder(), final = new Holder();
            var canStart = new StartFlag();
            Computation status = new OptimizationStatusFactory2().CreateStatus(
                new ProgressStateFactory2(gui).CreateProgressState(main), canStart,
                new OptimizationStateFactory2(gui).CreateOptimizationState(main, final),
                new NullMemoryWarningStateFactory().CreateMemoryWarningState());
            var names = new List<string>();
            status.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            Assert.Equal(StatusKind.Invalid, status.DisplayState);
            main.BeginUpdate();
            final.BeginUpdate();
            Assert.Equal(StatusKind.Running, status.DisplayState);
            main.SetProgress(0.5f);
            Assert.Equal(0.5, status.Progress, 6);
            // Ending only the main update is enough for State to become Ready while final is still
            // updating.
            main.EndUpdate();
            Assert.Equal(ComputationStates.Ready, status.State);
            Assert.Equal(StatusKind.Ready, status.DisplayState);
            canStart.CanStart = false;
            Assert.Equal(StatusKind.CannotStart, status.DisplayState);
            Assert.Contains("ComputationState", names);
            Assert.Contains("OptimizationProgress", names);
            Assert.Contains("CanStart", names);
            Assert.Contains("UserInfoMessage", names);
        }

        [Fact]
        public void StatusRejectsMissingStates()
        {
            // The call passes null for the progress, optimization and memory-warning states and
            // must throw ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new OptimizationStatusFactory2().CreateStatus(null, new StartFlag(), null, null));
            Assert.Throws<ArgumentNullException>(() => new ProgressStateFactory2(new Gui()).CreateProgressState(null));
        }
    }
}
