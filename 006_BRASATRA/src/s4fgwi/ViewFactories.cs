namespace s4fgwi {
    using s4fgi;
    using s4un;
    using s4dti;
    using s4syui;
    using BRASATRA.Focus.GUI.Interfaces;
    
    /// <summary>
    /// No Export attribute, unlike most factories here, so MEF only discovers this one if it is
    /// registered some other way.
    /// </summary>
    public class MessageViewFactory : hxxu {
        
        public hxuv wxij() {
            return new sicx();
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class ModelViewFactory : hxxo {
        
        public hxvn almw() {
            return new sibv();
        }
    }
    
    /// <summary>
    /// No Export attribute either; it needs registering outside attribute discovery.
    /// </summary>
    public class SyncViewFactory : hxxp {
        
        public aicw apwc() {
            return new sibm();
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class DialogViewFactory : hxxc {
        
        public hxxb llne() {
            return new sidi();
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class PanelViewFactory : hxxg {
        
        public hxxf lfrf() {
            return new sidj();
        }
    }
    
    /// <summary>
    /// No Export attribute either; it needs registering outside attribute discovery.
    /// </summary>
    public class ToolViewFactory : hxxq {
        
        public hxwh arxp() {
            return new sico();
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class DrawingViewFactory : hxxr {
        
        private readonly aitz drawing;
        
        /// <summary>
        /// The drawing passed in is shared by every view this factory creates; no null check is
        /// made here.
        /// </summary>
        public DrawingViewFactory(aitz drawing) {
            this.drawing = drawing;
        }
        
        public hxvf awjz() {
            return new sidk(drawing);
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class SystemsViewFactory : hxxs {
        
        private readonly aitz drawing;
        
        public SystemsViewFactory(aitz drawing) {
            this.drawing = drawing;
        }
        
        public hxvg mvxm() {
            return new sibt(drawing);
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class SelectSystemDefinitionViewFactory : hxxt {
        
        private readonly IViewScaling scaling;
        
        public SelectSystemDefinitionViewFactory(IViewScaling scaling) {
            this.scaling = scaling;
        }
        
        /// <summary>
        /// Each call builds a new view around the shared scaling passed in at construction.
        /// </summary>
        public ISelectSystemDefinitionView fbww() {
            return new sibx(scaling);
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class ChartViewFactory : hxxv {
        
        private readonly aitz drawing;
        
        public ChartViewFactory(aitz drawing) {
            this.drawing = drawing;
        }
        
        public hxvc fjln() {
            return new sica(drawing);
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class SettingsViewFactory : hxxw {
        
        private readonly IViewScaling scaling;
        
        public SettingsViewFactory(IViewScaling scaling) {
            this.scaling = scaling;
        }
        
        public hxve mmvv() {
            return new sibs(scaling);
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class UnitsViewFactory : hxxx {
        
        private readonly lhyh units;
        
        private readonly aitz drawing;
        
        /// <summary>
        /// Both dependencies are stored as given and shared by every view created.
        /// </summary>
        public UnitsViewFactory(lhyh units, aitz drawing) {
            this.units = units;
            this.drawing = drawing;
        }
        
        public hxvh aljq() {
            return new sibu(units, drawing);
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class InfoViewFactory : hxvi {
        
        public hxwi xrgv() {
            return new sicy();
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class PrimaryOptionViewFactory : hxvj {
        
        private static hxvj instance;
        
        /// <summary>
        /// Each construction overwrites the static Instance, so it refers to whichever factory was
        /// created last, and stays null until one is created.
        /// </summary>
        public PrimaryOptionViewFactory() {
            Instance = this;
        }
        
        /// <summary>
        /// Settable from outside, so whatever assigns it replaces the instance this factory
        /// registered for itself.
        /// </summary>
        public static hxvj Instance {
            get {
                return instance;
            }
            set {
                instance = value;
            }
        }
        
        public hxvo pftn() {
            return new sida();
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class SecondaryOptionViewFactory : hxvp {
        
        private static hxvp instance;
        
        /// <summary>
        /// Same last-one-wins rule as PrimaryOptionViewFactory: Instance is null until a factory is
        /// built.
        /// </summary>
        public SecondaryOptionViewFactory() {
            Instance = this;
        }
        
        public static hxvp Instance {
            get {
                return instance;
            }
            set {
                instance = value;
            }
        }
        
        /// <summary>
        /// Returns the same hxvo type as PrimaryOptionViewFactory.pftn but builds sicp rather than
        /// sida, so the two option factories cannot be swapped.
        /// </summary>
        public hxvo fwkl() {
            return new sicp();
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class ListViewFactory : hxxy {
        
        public hxwj evst() {
            return new sics();
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class TreeViewFactory : hxvr {
        
        public hxvq ttwi() {
            return new sicb();
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class ChangeSystemViewFactory : hxxz {
        
        private readonly IViewScaling scaling;
        
        public ChangeSystemViewFactory(IViewScaling scaling) {
            this.scaling = scaling;
        }
        
        /// <summary>
        /// Builds the same sibx type as SelectSystemDefinitionViewFactory.fbww, so one view class
        /// serves both the change and select system definition screens.
        /// </summary>
        public IChangeSystemView yqwt() {
            return new sibx(scaling);
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class ResultViewFactory : hxvw {
        
        public hxwn wvuf() {
            return new sidb();
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class SummaryViewFactory : hxya {
        
        private readonly IItemCountProvider countProvider;
        
        private readonly lhyh units;
        
        /// <summary>
        /// The count provider and units are passed unchanged to each new summary view.
        /// </summary>
        public SummaryViewFactory(IItemCountProvider countProvider, lhyh units) {
            this.countProvider = countProvider;
            this.units = units;
        }
        
        public hxwo bpkv() {
            return new sidc(countProvider, units);
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class SyncDialogViewFactory : aics {
        
        /// <summary>
        /// Every call returns a fresh dialog view; nothing is cached.
        /// </summary>
        public aicx becy() {
            return new siby();
        }
    }
}
