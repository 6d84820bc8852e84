/*
 * Factory classes that build a new view object on each call and return it through an interface
 * from the BRASATRA UI namespaces. Factories that need collaborators receive them through MEF
 * importing constructors and keep them in readonly fields. They then hand the same instances to
 * every view they create. MessageViewFactory and SyncViewFactory take no dependencies and carry no
 * Export attribute, while the other factories are exported under their own concrete type.
 * SecondaryOptionViewFactory also stores itself in a static property when it is constructed, so
 * code outside composition can reach a factory instance.
 */
namespace s4fgwi {
    using System.ComponentModel.Composition;
    using BRASATRA.Focus.GUI.WinForms;
    using SelectSystemDefinitionView = BRASATRA.Focus.GUI.WinForms.SelectSystemDefinitionView;
    using IUnitSystemManager = BRASATRA.Units.IUnitSystemManager;
    using IIconLoader = BRASATRA.Drawing.Themes.Interfaces.IIconLoader;
    using BRASATRA.Sync.UI.Interfaces;
    using BRASATRA.Focus.GUI.Interfaces;
    
    /// <summary>
    /// Holds no state, so each call simply allocates a fresh sicx and nothing is shared between the
    /// dialogs it returns.
    /// </summary>
    public class MessageViewFactory : IAutoSplayDialogFactory {
        
        public IAutoSplayDialog CreateAutoSplayDialog() {
            return new sicx();
        }
    }
    
    /// <summary>
    /// Like MessageViewFactory, it has no fields, and every call yields an independent sibm.
    /// </summary>
    public class SyncViewFactory : IResultFilterFactory {
        
        public IResultFilter CreateResultFilter() {
            return new sibm();
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class SelectSystemDefinitionViewFactory : ISelectSystemDefinitionViewFactory {
        
        /// <summary>
        /// Set once by the importing constructor and shared by every view this factory builds.
        /// </summary>
        private readonly IViewScaling scaling;
        
        [ImportingConstructor]
        public SelectSystemDefinitionViewFactory(IViewScaling scaling) {
            this.scaling = scaling;
        }
        
        /// <summary>
        /// Each call creates a separate view, but all of them are given the same scaling object.
        /// </summary>
        public ISelectSystemDefinitionView CreateSelectSystemDefinitionView() {
            return new SelectSystemDefinitionView(scaling);
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class UnitsViewFactory : IStepToolFactory {
        
        private readonly IUnitSystemManager units;
        
        private readonly IIconLoader drawing;
        
        [ImportingConstructor]
        public UnitsViewFactory(IUnitSystemManager units, IIconLoader drawing) {
            this.units = units;
            this.drawing = drawing;
        }
        
        /// <summary>
        /// Every step tool receives the same unit system manager and icon loader that were captured
        /// at construction, in that argument order.
        /// </summary>
        public IStepTool CreateStepTool() {
            return new sibu(units, drawing);
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class SecondaryOptionViewFactory : IOptimizationRunPanelFactory {
        
        /// <summary>
        /// Static, so one value is shared across all instances. It stays null until a factory is
        /// constructed or the setter is called.
        /// </summary>
        private static IOptimizationRunPanelFactory instance;
        
        /// <summary>
        /// Each construction overwrites the shared Instance, so it ends up holding the most
        /// recently built factory unless the setter changes it afterwards.
        /// </summary>
        public SecondaryOptionViewFactory() {
            Instance = this;
        }
        
        /// <summary>
        /// The public setter accepts any IOptimizationRunPanelFactory, so after an assignment
        /// Instance need not be a SecondaryOptionViewFactory at all.
        /// </summary>
        public static IOptimizationRunPanelFactory Instance {
            get {
                return instance;
            }
            set {
                instance = value;
            }
        }
        
        /// <summary>
        /// Returns the same IOptimizationRunPanel type as PrimaryOptionViewFactory.pftn but builds sicp rather than
        /// sida, so the two option factories cannot be swapped.
        /// </summary>
        public IOptimizationRunPanel CreateOptimizationPanel() {
            return new sicp();
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class ChangeSystemViewFactory : IChangeSystemViewFactory {
        
        /// <summary>
        /// Kept so that every change-system view gets the same scaling object that
        /// SelectSystemDefinitionViewFactory would supply.
        /// </summary>
        private readonly IViewScaling scaling;
        
        [ImportingConstructor]
        public ChangeSystemViewFactory(IViewScaling scaling) {
            this.scaling = scaling;
        }
        
        /// <summary>
        /// Builds the same SelectSystemDefinitionView type as SelectSystemDefinitionViewFactory.CreateSelectSystemDefinitionView, so one view class
        /// serves both the change and select system definition screens.
        /// </summary>
        public IChangeSystemView CreateChangeSystemView() {
            return new SelectSystemDefinitionView(scaling);
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class SummaryViewFactory : IArrayPropertiesViewFactory {
        
        private readonly IDpiSettings dpiSettings;
        
        private readonly IUnitSystemManager units;
        
        /// <summary>
        /// The DPI settings and units are passed unchanged to each new summary view.
        /// </summary>
        [ImportingConstructor]
        public SummaryViewFactory(IDpiSettings dpiSettings, IUnitSystemManager units) {
            this.dpiSettings = dpiSettings;
            this.units = units;
        }
        
        /// <summary>
        /// Creates a new sidc on each call, passing the DPI settings before the unit system
        /// manager.
        /// </summary>
        public IArrayPropertiesView CreateArrayPropertiesView() {
            return new sidc(dpiSettings, units);
        }
    }
}
