/*
 * Starts the application two ways. First it composes the container and asks ComposeExports for
 * every export. It checks the count against the catalog and that the GUI framework captured this
 * thread's WinForms synchronization context. Then it runs Program.Main on its own STA thread,
 * where an Application.Idle handler finds the shown window, records its selected tab and closes
 * it. The message loop is expected to end with exit code 0.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BRASATRA.Focus.GUI.WinForms;
using Xunit;

namespace Tests.App
{
    public class StartTests
    {
        [Fact]
        public void StartComposesEveryExportShowsWindowWithTabAndEndsOnClose()
        {
            var previous = SynchronizationContext.Current;
            try
            {
                using (var container = global::App.Program.Compose())
                {
                    var exports = global::App.Program.ComposeExports(container);
                    // There must be one object per export definition in the catalog, so no export
                    // is skipped.
                    Assert.Equal(container.Catalog.Parts.SelectMany(part => part.ExportDefinitions).Count(), exports.Count);
                    Assert.Contains(exports, export => export is FocusFactory);
                    Assert.Contains(exports, export => export is FocusWindowFactory);
                    // 005's GUI actions post to the composing thread's WinForms context (the window's thread in the program).
                    var context = typeof(GuiFramework).GetField("context", BindingFlags.Instance | BindingFlags.NonPublic)
                        .GetValue(exports.OfType<GuiFramework>().Single());
                    Assert.IsType<WindowsFormsSynchronizationContext>(context);
                    // Composing installs a WindowsFormsSynchronizationContext on this thread,
                    // which is why finally puts the previous context back before the second part.
                    Assert.Same(SynchronizationContext.Current, context);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            FocusWindow shown = null;
            TabPage tab = null;
            // Stays -1 unless Main returns.
            int exitCode = -1;
            var thread = new Thread(() =>
            {
                EventHandler idle = null;
                // Idle fires once the loop has no pending messages, so by then the window has been
                // shown. The handler removes itself so that it acts only once.
                idle = (sender, e) =>
                {
                    // Only this thread's window: other tests may run their own message loops.
                    var window = Application.OpenForms.OfType<FocusWindow>().FirstOrDefault(form => !form.InvokeRequired && form.Visible);
                    if (window == null) return;
                    Application.Idle -= idle;
                    shown = window;
                    tab = window.Controls.OfType<TabControl>().Single().SelectedTab;
                    window.Close();
                };
                Application.Idle += idle;
                exitCode = global::App.Program.Main(new string[0]);
            });
            // A WinForms message loop needs a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            // If the window is never found, the loop keeps running, and the join's timeout turns
            // that into a failure rather than a hang.
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "the message loop did not end");
            Assert.Equal(0, exitCode);
            Assert.IsType<FocusTab>(tab);
            Assert.True(shown.IsDisposed);
        }
    }
}
