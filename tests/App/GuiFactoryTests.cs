/*
 * Checks GuiFactory, which turns a GUI interface type into a new WinForms component, a docking
 * host or an optimisation form. The first test walks every listed kind plus the docking host and
 * the optimisation form. The second covers the error for an unsupported type. The third drives the
 * optimisation form's start button through its modes and records, in order, the events it raises.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.Focus.GUI.WinForms;
using Xunit;

namespace Tests.App
{
    public class GuiFactoryTests
    {
        [Fact]
        public void MakesEachKindADockingHostWithItsTextAndTheOptimisationForm()
        {
            var factory = new GuiFactory();
            var kinds = new[]
            {
                typeof(IToolStripButtonInterface), typeof(IToolStripLabelInterface), typeof(IToolStripSplitButtonInterface),
                typeof(IToolStripDropDownButtonInterface), typeof(IToolStripInterface), typeof(IMinimizingStatusBarControlInterface),
                typeof(IStatusStripInterface), typeof(IStatusBarInterface), typeof(IToolStripStatusLabelInterface),
                typeof(IToolStripProgressBarInterface), typeof(IMenuStripInterface), typeof(IToolStripMenuItemInterface),
                typeof(ISeparatorInterface), typeof(IToolStripComboBoxInterface), typeof(IPanelInterface)
            };
            foreach (var kind in kinds)
            {
                // Each kind must yield a Component that implements its interface, and a second
                // call must give a different object.
                var made = factory.CreateGUIObject(kind);
                Assert.IsAssignableFrom(kind, made);
                Assert.IsAssignableFrom<Component>(made);
                Assert.NotSame(made, factory.CreateGUIObject(kind));
            }
            // The table's docking-host entry only points to CreateDockingHost.
            Assert.Equal("Please use CreateDockingHost method to create this object",
                Assert.Throws<Exception>(() => factory.CreateGUIObject(typeof(IDockingHostInterface))).Message);

            // The window takes the first argument as its title; the second is an identifier
            // string.
            var host = factory.CreateDockingHost("Equalizer", "6c1f0e52-0d1e-4d8e-9a55-1f1a3a0b7c11");
            var window = Assert.IsAssignableFrom<Form>(host.GetWindow());
            Assert.Equal("Equalizer", window.Text);
            var view = new Label();
            host.SetView(view);
            // The view sits in a container that sits in the window, and it is docked to fill that
            // container.
            Assert.Same(window, view.Parent.Parent);
            Assert.Equal(DockStyle.Fill, view.Dock);
            // No DockPanel with a theme here: the host shows as its plain form.
            window.Show();
            Assert.True(window.Visible);
            window.Close();

            Assert.IsType<OptimizationForm>(factory.CreateOptimizationForm());
        }

        [Fact]
        public void UnknownTypeGivesItsError()
        {
            var error = Assert.Throws<Exception>(() => new GuiFactory().CreateGUIObject(typeof(string)));
            Assert.Equal("Cannot create unknown GUI-Control: System.String", error.Message);
        }

        [Fact]
        public void OptimisationStartButtonFollowsTheMode()
        {
            var form = (OptimizationForm)new GuiFactory().CreateOptimizationForm();
            string raised = "";
            form.OptimizationStarted += () => raised += "start ";
            form.CancelOptimization += () => raised += "stop ";
            form.ResultNameEntered += name => raised += name + " ";
            // The search skips nested controls, so the button must sit directly on the form.
            var start = (Button)form.Controls.Find("startButton", false).Single();
            using (var host = new Form())
            {
                host.Controls.Add(form);
                host.Show();
                ((TextBox)form.Controls.Find("resultNameTextBox", true).Single()).Text = "Run 2";
                start.PerformClick();
                form.OptimizationButtonMode = OptimizationControlButtonMode.Stop;
                Assert.Equal("Cancel", start.Text);
                start.PerformClick();
                // Disabled turns the button off and puts its text back to Optimization.
                form.OptimizationButtonMode = OptimizationControlButtonMode.Disabled;
                Assert.False(start.Enabled);
                Assert.Equal("Optimization", start.Text);
            }
            Assert.Equal("Run 2 start stop ", raised);
        }
    }
}
