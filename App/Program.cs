using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.Focus.GUI.WinForms;
using BRASATRA.Units;
using BRASATRA.GUI.VirtualEQ.GuiInterfaces;
using AppGrid = App.Grid;

namespace App
{
    /// <summary>The program's start: the composition root.</summary>
    public static class Program
    {
        /// <summary>
        /// The part assemblies (App.csproj references each one): every export in them joins the
        /// container, so a part's exports are composed as soon as its files are in its build.
        /// </summary>
        private static readonly string[] PartAssemblies =
        {
            "SignalFilters", "s4syno", "s4sogll", "Geometry", "jalverix", "BRASATRA", "Core",
            "AppGrid", "Editors", "Persistence", "MigraDocReporting", "s4sisiguwi", "DspControl"
        };

        [STAThread]
        public static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Geometry.Bootstrapper.Initialize();
            global::ModuleInitializer.EnsureInitialized();
            SignalFilters.FilterRegistry.RegisterAll();
            using (CompositionContainer container = Compose())
            {
                ComposeExports(container);
                Application.Run((Form)CreateMainWindow(container));
            }
            return 0;
        }

        /// <summary>
        /// A container over the part assemblies, holding the host services that the exports'
        /// constructors import.
        /// </summary>
        public static CompositionContainer Compose()
        {
            var catalog = new AggregateCatalog(PartAssemblies.Select(name => PartCatalog(Assembly.Load(name))));
            var container = new CompositionContainer(catalog, CompositionOptions.DisableSilentRejection);
            var hostServices = new CompositionBatch();
            var unitSystemManager = new UnitSystemManager();
            hostServices.AddExportedValue<IUnitSystemManager>(unitSystemManager);
            NumberConverter.UnitSystemManager = unitSystemManager;
            hostServices.AddExportedValue<s4fgwi.IViewScaling>(new DisplayLogger());
            hostServices.AddExportedValue<BRASATRA.GUI.IUserSettingsService>(new BRASATRA.GUI.UserSettingsService());
            hostServices.AddExportedValue<BRASATRA.Drawing.Themes.Interfaces.IIconLoader>(new BRASATRA.Drawing.Themes.IconLoader());
            hostServices.AddExportedValue<s4fgwi.IDpiSettings>(new s4fgwi.DpiSettings());
            // The two view factories without [Export] (006's ViewFactories.cs), registered here.
            hostServices.AddExportedValue(new s4fgwi.MessageViewFactory());
            hostServices.AddExportedValue(new s4fgwi.SyncViewFactory());
            hostServices.AddExportedValue<IGuiFactoryInterface>(new GuiFactory());
            hostServices.AddExportedValue<Core.IObservableCollection<SignalFilters.IObservable>>(new Core.ObservableSet<SignalFilters.IObservable>());
            container.Compose(hostServices);
            return container;
        }

        /// <summary>
        /// Builds every export of the part assemblies, so a part that cannot be composed fails
        /// at start, and returns them. The calling thread (the window's) gets its WinForms context
        /// first: 005's GuiFramework keeps it and posts its actions there, pumped by Application.Run.
        /// </summary>
        public static IList<object> ComposeExports(CompositionContainer container)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var contracts = container.Catalog.Parts.SelectMany(part => part.ExportDefinitions)
                .Select(export => export.ContractName).Distinct();
            return contracts.SelectMany(contract => container.GetExports(
                    new ImportDefinition(export => export.ContractName == contract, contract, ImportCardinality.ZeroOrMore, false, false)))
                .Select(export => export.Value).ToList();
        }

        /// <summary>
        /// The main window from FocusWindowFactory, holding a tab from FocusFactory.
        /// </summary>
        public static IFocusWindow CreateMainWindow(CompositionContainer container)
        {
            IFocusWindow window = container.GetExportedValue<FocusWindowFactory>().Create();
            IFocus focus = container.GetExportedValue<FocusFactory>().Create();
            window.AddFocus(focus);
            OpenViews(container, (Control)focus);
            OpenEqualizer((Form)window);
            return window;
        }

        /// <summary>
        /// The property views of 006's view factories, in a side bar of the main tab: the array
        /// properties, the audience zones, the move/turn step tool, the result filter and the item's
        /// gain/delay/polarity. (The auto-splay and FIR settings dialogs are opened by their callers.)
        /// </summary>
        public static Control OpenViews(CompositionContainer container, Control tab)
        {
            var side = new FlowLayoutPanel { Dock = DockStyle.Left, Width = 400, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            side.Controls.Add((Control)container.GetExportedValue<s4fgwi.SummaryViewFactory>().CreateArrayPropertiesView());
            side.Controls.Add((Control)container.GetExportedValue<s4fgwi.AudienceZonesViewFactory>().CreateAudienceZonesView());
            side.Controls.Add((Control)container.GetExportedValue<s4fgwi.UnitsViewFactory>().CreateStepTool().GetView());
            side.Controls.Add((Control)container.GetExportedValue<s4fgwi.SyncViewFactory>().CreateResultFilter().View);
            side.Controls.Add((Control)container.GetExportedValue<s4fgwi.GainDelayPolarityEditorFactory>().CreateGainDelayPolarityEditor());
            tab.Controls.Add(side);
            return side;
        }

        /// <summary>
        /// The virtual EQ (008, 009): a session on a host context, its editors and chart in a tab of the window.
        /// </summary>
        public static AppGrid.EqualizerGui OpenEqualizer(Form window)
        {
            var views = new Editors.ControlFactory();
            var host = new BRASATRA.GUI.VirtualEQ.Model.Canvas();
            host.Bands.Add(new BandSettings { Label = "EQ 1", ThemeColor = "Blue", ThemeColorDark = "Navy", Type = FilterKind.Bell });
            host.Bands.Add(new BandSettings { Label = "EQ 2", ThemeColor = "Green", ThemeColorDark = "DarkGreen", Type = FilterKind.HighShelf, Frequency = 8000 });
            var session = new AppGrid.ChannelBindingFactory().OpenSession(host, (IMasterViewer)views.GetService(typeof(IMasterViewer)));
            var equalizer = new AppGrid.EqualizerGui(host, views, session.Handle);
            var page = new TabPage("Virtual EQ");
            page.Controls.Add((Control)equalizer.Control);
            ((Control)equalizer.Control).Dock = DockStyle.Fill;
            window.Controls.OfType<TabControl>().Single().TabPages.Add(page);
            window.FormClosed += (sender, e) => { equalizer.Dispose(); session.Dispose(); };
            return equalizer;
        }

        /// <summary>
        /// The types of a part assembly; where some of them cannot load here (their base class is
        /// in an assembly Mono lacks, such as WPF's), the others still join.
        /// </summary>
        private static ComposablePartCatalog PartCatalog(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(type => type != null).ToArray();
            }
            return new TypeCatalog(types);
        }
    }
}
