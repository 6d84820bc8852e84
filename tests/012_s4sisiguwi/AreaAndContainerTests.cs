/*
 * Drives the WinForms views directly. Data goes in through the editor interfaces, then the tests
 * set or read named child controls through the Child and Show helpers of SettingsViewTests. The
 * area list follows each area's PropertyChanged event, and checking a control writes back to the
 * area, so changes travel both ways. The simplified list and its rows come from the program's
 * composition container. The panel containers stack or replace child controls with fixed docking,
 * and ViewFactory resolves views by interface type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using s4sisigui;
using s4sisiguwi;
using Xunit;
using static Tests.s4sisiguwi.SettingsViewTests;

namespace Tests.s4sisiguwi
{
    public class AreaAndContainerTests
    {
        /// <summary>An area as the presenters hand it to the list: a name and a role, with change events.</summary>
        private class Area : IAreaTargetInfo
        {
            private AreaKind kind;
            public string AreaName { get; set; }
            /// <summary>
            /// Only AreaType raises a change event. Setting AreaName raises none.
            /// </summary>
            public AreaKind AreaType { get => kind; set { kind = value; Raise("AreaType"); } }
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Lets a test raise any property name, including ones the editor does not handle.
            /// </summary>
            public void Raise(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        [Fact]
        public void AreaListSetsEachAreasRoleAndRejectsUnknownProperties()
        {
            var list = (IAreaTargetListEditor)new ViewFactory().GetService(typeof(IAreaTargetListEditor));
            var stage = new Area { AreaName = "Stage" };
            var balcony = new Area { AreaName = "Balcony", AreaType = AreaKind.Exclude };
            list.SetItems(new IAreaTargetInfo[] { stage, balcony });
            // The view is shown only for the lifetime of this using block.
            using (Show(list.GetView()))
            {
                var rows = Child<Panel>(list.GetView(), "_panelAreaEditors").Controls.Cast<Control>().ToList();
                // Rows come back sorted by name, Balcony before Stage, whatever order SetItems
                // received.
                Assert.Equal(new[] { "Balcony", "Stage" }, rows.Select(row => Child<Label>(row, "_labelArea").Text));
                Assert.True(Child<RadioButton>(rows[0], "_radioButtonExclude").Checked);
                // Checking a row's radio button sets the area's AreaType.
                Child<RadioButton>(rows[1], "_radioButtonNonAudience").Checked = true;
                Assert.Equal(AreaKind.NonAudience, stage.AreaType);
                // The setter's event moves the row's selection to match.
                balcony.AreaType = AreaKind.Audience;
                Assert.True(Child<RadioButton>(rows[0], "_radioButtonAudience").Checked);
                // "Weight" is accepted silently. An unhandled name such as "Colour" throws a plain
                // Exception that quotes the name.
                balcony.Raise("Weight");
                var error = Assert.Throws<Exception>(() => balcony.Raise("Colour"));
                Assert.Equal("Unknown property changed(ASE): Colour", error.Message);

                // A shorter list reuses the first editor and drops the other, which stops following its area.
                var droppedExclude = Child<RadioButton>(rows[1], "_radioButtonExclude");
                list.SetItems(new IAreaTargetInfo[] { stage });
                Assert.Equal("Stage", Child<Label>(Child<Panel>(list.GetView(), "_panelAreaEditors").Controls[0], "_labelArea").Text);
                Assert.Single(Child<Panel>(list.GetView(), "_panelAreaEditors").Controls);
                stage.AreaType = AreaKind.Exclude;
                Assert.False(droppedExclude.Checked);
            }
        }

        [Fact]
        public void SimplifiedListIncludesOrIgnoresAreasThroughTheProgramsContainer()
        {
            // Compose builds the program's container. Disposing it ends the test's use of its
            // exports.
            using (var container = global::App.Program.Compose())
            {
                var list = container.GetExportedValue<IAreaSettingsListEditorFactory>().Create();
                var rowFactory = container.GetExportedValue<IAreaSettingsEditorFactory>();
                var first = rowFactory.Create();
                var second = rowFactory.Create();
                first.SetAreaName("Floor");
                second.SetAreaName("Gallery");
                list.SetItems(new[] { first.GetView(), second.GetView() });
                using (Show(list.GetView()))
                {
                    // Rows get tab indices in the order given to SetItems.
                    Assert.Equal(new[] { 0, 1 }, new[] { first, second }.Select(row => ((Control)row.GetView()).TabIndex));
                    Assert.True(first.IncludeArea);
                    int changed = 0;
                    first.Changed += () => changed++;
                    // The checkbox is the inverse of IncludeArea: checked means ignored.
                    Child<CheckBox>(first.GetView(), "_checkBoxIgnoreArea").Checked = true;
                    Assert.False(first.IncludeArea);
                    first.IncludeArea = true;
                    Assert.False(Child<CheckBox>(first.GetView(), "_checkBoxIgnoreArea").Checked);
                    // One change comes from the checkbox and one from the setter. Using ">="
                    // allows extra raises.
                    Assert.True(changed >= 2);
                    Assert.Equal("Floor", Child<Label>(first.GetView(), "_labelAreaName").Text);
                }
            }
        }

        [Fact]
        public void ContainersStackAndReplaceEditors()
        {
            var factory = new ViewFactory();
            var panel = (IOptimizationSettingsPanel)factory.GetService(typeof(IOptimizationSettingsPanel));
            var weights = (Control)((IObjectiveWeightsEditor)factory.GetService(typeof(IObjectiveWeightsEditor))).GetView();
            var levels = (Control)((ILevelDecreaseEditor)factory.GetService(typeof(ILevelDecreaseEditor))).GetView();
            panel.SetObjectiveWeightsView(weights);
            panel.SetLevelDecreaseView(levels);
            var stack = (Control)panel.GetView();
            // Controls are added in the order set, weights then levels, each docked Top so they
            // stack.
            Assert.Equal(new[] { weights, levels }, stack.Controls.Cast<Control>());
            Assert.All(stack.Controls.Cast<Control>(), control => Assert.Equal(DockStyle.Top, control.Dock));
            // Clearing IsManualTrigger disables the whole stack.
            panel.IsManualTrigger = false;
            Assert.False(stack.Enabled);

            var main = (IOptimizerMainView)factory.GetService(typeof(IOptimizerMainView));
            main.SetContent(stack);
            // SetContent makes the main view's control the parent of the stack.
            Assert.Same(main.GetControl(), stack.Parent);

            var settings = new SettingsViewExport().CreateSettingsView();
            var first = new Panel();
            var second = new Panel();
            settings.ReplaceContent(first);
            settings.ReplaceContent(second);
            var view = (Control)settings.GetControl();
            // Each ReplaceContent puts the newest control first, docked Fill, and moves the
            // previous one to Bottom with a later tab index. The previous control is kept, not
            // removed.
            Assert.Equal(new Control[] { second, first }, view.Controls.Cast<Control>());
            Assert.Equal(DockStyle.Fill, second.Dock);
            Assert.Equal(DockStyle.Bottom, first.Dock);
            Assert.True(second.TabIndex < first.TabIndex);
        }

        [Fact]
        public void ViewFactoryMakesEachViewByInterfaceAndNullForOthers()
        {
            var factory = new ViewFactory();
            // ISettingsView is not made here; it comes from SettingsViewExport. Unknown types also
            // get null.
            Assert.Null(factory.GetService(typeof(ISettingsView)));
            Assert.Null(factory.GetService(typeof(string)));
            foreach (Type type in new[] { typeof(IOptimizerMainView), typeof(IOptimizationSettingsPanel), typeof(IAreaTargetListEditor), typeof(IObjectiveWeightsEditor), typeof(ILevelDecreaseEditor), typeof(IOptimizationSettingsEditor) })
            {
                Assert.IsAssignableFrom(type, factory.GetService(type));
            }
            // From a thread that is not STA, the view is made on an STA thread.
            object made = null;
            // Asking from an MTA thread checks that GetService itself moves view creation onto an
            // STA thread.
            var worker = new Thread(() => made = factory.GetService(typeof(ILevelDecreaseEditor)));
            worker.SetApartmentState(ApartmentState.MTA);
            worker.Start();
            worker.Join();
            Assert.IsAssignableFrom<ILevelDecreaseEditor>(made);
        }
    }
}
