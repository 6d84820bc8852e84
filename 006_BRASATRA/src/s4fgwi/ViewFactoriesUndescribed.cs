// Left out of the build (BRASATRA.csproj, README "### 006_BRASATRA"): these factories, moved here from
// ViewFactories.cs, build views that are not in the first commit and that no file describes (sibv, sibs,
// sibt, siby, sica, sicb, sico, sics, sicy, sida, sidb, sidi, sidj, sidk).
namespace s4fgwi {
    using s4fgi;
    using s4un;
    using s4dti;
    using s4syui;
    using BRASATRA.Focus.GUI.Interfaces;
    
    /// <summary>
    /// Export with no contract type registers the class under its own type, so an importer must ask
    /// for ModelViewFactory itself rather than hxxo; the same holds for each exported factory
    /// below. Each call of almw builds a new sibv, so no two callers share one.
    /// </summary>
    [System.ComponentModel.Composition.Export()]
    public class ModelViewFactory : hxxo {
        
        public hxvn almw() {
            return new sibv();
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
    /// Unlike its neighbours this class has no Export attribute, so attribute-based MEF discovery
    /// does not offer it.
    /// </summary>
    public class ToolViewFactory : hxxq {
        
        public hxwh arxp() {
            return new sico();
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class DrawingViewFactory : hxxr {
        
        /// <summary>
        /// The drawing given at construction is kept for the factory's lifetime and handed to every
        /// sidk that awjz builds, so those views all share one aitz.
        /// </summary>
        private readonly aitz drawing;
        
        public DrawingViewFactory(aitz drawing) {
            this.drawing = drawing;
        }
        
        public hxvf awjz() {
            return new sidk(drawing);
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class SystemsViewFactory : hxxs {
        
        /// <summary>
        /// As with DrawingViewFactory, each sibt built here gets the same aitz.
        /// </summary>
        private readonly aitz drawing;
        
        public SystemsViewFactory(aitz drawing) {
            this.drawing = drawing;
        }
        
        public hxvg mvxm() {
            return new sibt(drawing);
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class ChartViewFactory : hxxv {
        
        /// <summary>
        /// Each sica built here gets the same aitz passed to the constructor.
        /// </summary>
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
        
        /// <summary>
        /// Every sibs this factory builds shares the one scaling object given at construction.
        /// </summary>
        private readonly IViewScaling scaling;
        
        public SettingsViewFactory(IViewScaling scaling) {
            this.scaling = scaling;
        }
        
        public hxve mmvv() {
            return new sibs(scaling);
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
        
        /// <summary>
        /// Static slot shared by all instances: null until a factory is constructed, then the most
        /// recently constructed one, unless code assigns Instance directly.
        /// </summary>
        private static hxvj instance;
        
        /// <summary>
        /// Because each constructor overwrites Instance, building a second factory replaces the
        /// first in the static slot.
        /// </summary>
        public PrimaryOptionViewFactory() {
            Instance = this;
        }
        
        public static hxvj Instance {
            get {
                return instance;
            }
            set {
                instance = value;
            }
        }
        
        /// <summary>
        /// Each call returns a new sida, typed as IOptimizationRunPanel.
        /// </summary>
        public IOptimizationRunPanel pftn() {
            return new sida();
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
    public class ResultViewFactory : hxvw {
        
        public hxwn wvuf() {
            return new sidb();
        }
    }
    
    [System.ComponentModel.Composition.Export()]
    public class SyncDialogViewFactory : aics {
        
        /// <summary>
        /// Each call returns a new siby as an aicx.
        /// </summary>
        public aicx becy() {
            return new siby();
        }
    }
}
