/*
 * Gives typed access to the strings of the GuiStrings resource: each static property looks up its
 * own key in one shared ResourceManager at the moment it is read, in the culture held by Culture.
 * The manager is created on first use and kept in a static field, so all properties share it.
 * Setting Culture affects every later read, and leaving it null lets the manager use the current
 * UI culture. FocusWindow, for example, reads ready for its status label.
 */
namespace BRASATRA.Focus.GUI.WinForms {
    /// <summary>
    /// The views' texts, read from GuiStrings.resx (strongly typed resource class).
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class GuiStrings {
        
        /// <summary>
        /// Null until ResourceManager is first read; from then on it holds the one manager that
        /// every property uses.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null unless Culture is set, and passed as it stands to every GetString call.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// All members are static, so no instance is needed to read a string.
        /// </summary>
        internal GuiStrings() {
        }
        
        /// <summary>
        /// Builds the manager on the first read and returns the cached one afterwards. The name
        /// passed must match the base name of the embedded resources in this class's assembly, or
        /// GetString throws MissingManifestResourceException.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // Built into a local and only then stored, so the field is set once the
                    // manager is fully constructed.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BRASATRA.Focus.GUI.WinForms.GuiStrings", typeof(GuiStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Overrides the culture for every property below. With null, GetString uses the thread's
        /// CurrentUICulture, and a culture without its own strings falls back through its parent
        /// cultures to the neutral resources.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Each property reads its key anew on every access, so a change to Culture takes effect at
        /// the next read; a key missing from the resources gives null rather than an exception.
        /// </summary>
        internal static string cancel {
            get {
                return ResourceManager.GetString("cancel", resourceCulture);
            }
        }
        
        internal static string optimization {
            get {
                return ResourceManager.GetString("optimization", resourceCulture);
            }
        }
        
        internal static string optimizing {
            get {
                return ResourceManager.GetString("optimizing", resourceCulture);
            }
        }
        
        /// <summary>
        /// FocusWindow copies this text into its status label once, in its constructor, so a later
        /// Culture change does not update that label.
        /// </summary>
        internal static string ready {
            get {
                return ResourceManager.GetString("ready", resourceCulture);
            }
        }
        
        internal static string AudienceAreaRelativePropertiesView_D {
            get {
                return ResourceManager.GetString("AudienceAreaRelativePropertiesView_D", resourceCulture);
            }
        }
        
        internal static string AudienceAreaRelativePropertiesView_GroupBoxName {
            get {
                return ResourceManager.GetString("AudienceAreaRelativePropertiesView_GroupBoxName", resourceCulture);
            }
        }
        
        internal static string AudienceAreaRelativePropertiesView_Length {
            get {
                return ResourceManager.GetString("AudienceAreaRelativePropertiesView_Length", resourceCulture);
            }
        }
        
        internal static string AudienceAreaRelativePropertiesView_Z {
            get {
                return ResourceManager.GetString("AudienceAreaRelativePropertiesView_Z", resourceCulture);
            }
        }
        
        /// <summary>
        /// ErrorPostfix and ErrorsPostfix are separate keys, so each is looked up on its own.
        /// </summary>
        internal static string ErrorPostfix {
            get {
                return ResourceManager.GetString("ErrorPostfix", resourceCulture);
            }
        }
        
        internal static string ErrorsPostfix {
            get {
                return ResourceManager.GetString("ErrorsPostfix", resourceCulture);
            }
        }
        
        internal static string LockButtonTooltip {
            get {
                return ResourceManager.GetString("LockButtonTooltip", resourceCulture);
            }
        }
        
        internal static string MessagesScriptedToolTip {
            get {
                return ResourceManager.GetString("MessagesScriptedToolTip", resourceCulture);
            }
        }
        
        internal static string NoEarSimulation {
            get {
                return ResourceManager.GetString("NoEarSimulation", resourceCulture);
            }
        }
        
        internal static string NoFiltersAvailable {
            get {
                return ResourceManager.GetString("NoFiltersAvailable", resourceCulture);
            }
        }
        
        internal static string NoInputFilterSettings {
            get {
                return ResourceManager.GetString("NoInputFilterSettings", resourceCulture);
            }
        }
        
        internal static string OptimizerTerminating {
            get {
                return ResourceManager.GetString("OptimizerTerminating", resourceCulture);
            }
        }
        
        internal static string Receivers {
            get {
                return ResourceManager.GetString("Receivers", resourceCulture);
            }
        }
        
        internal static string SideViewButtonTooltip {
            get {
                return ResourceManager.GetString("SideViewButtonTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        /// By default the key is matched as written, including case, so it must stay equal to the
        /// name in the resource file.
        /// </summary>
        internal static string SittingPosition {
            get {
                return ResourceManager.GetString("SittingPosition", resourceCulture);
            }
        }
        
        internal static string Sources {
            get {
                return ResourceManager.GetString("Sources", resourceCulture);
            }
        }
        
        internal static string StandingPosition {
            get {
                return ResourceManager.GetString("StandingPosition", resourceCulture);
            }
        }
        
        internal static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        internal static string StatusLabelText {
            get {
                return ResourceManager.GetString("StatusLabelText", resourceCulture);
            }
        }
        
        internal static string StopOptimization {
            get {
                return ResourceManager.GetString("StopOptimization", resourceCulture);
            }
        }
        
        internal static string TooltipAudioTools {
            get {
                return ResourceManager.GetString("TooltipAudioTools", resourceCulture);
            }
        }
        
        internal static string TooltipDeviceState {
            get {
                return ResourceManager.GetString("TooltipDeviceState", resourceCulture);
            }
        }
        
        internal static string TooltipOptionalComponents {
            get {
                return ResourceManager.GetString("TooltipOptionalComponents", resourceCulture);
            }
        }
        
        internal static string TooltipSpatializerInformation {
            get {
                return ResourceManager.GetString("TooltipSpatializerInformation", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns the format text as stored; any placeholders in it are filled by the caller, not
        /// here.
        /// </summary>
        internal static string VersionFormat {
            get {
                return ResourceManager.GetString("VersionFormat", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property name is the resource key, here and for each property after it.
        /// </summary>
        internal static string vvnd {
            get {
                return ResourceManager.GetString("vvnd", resourceCulture);
            }
        }
        
        internal static string vvnf {
            get {
                return ResourceManager.GetString("vvnf", resourceCulture);
            }
        }
        
        internal static string vvng {
            get {
                return ResourceManager.GetString("vvng", resourceCulture);
            }
        }
        
        internal static string vvnh {
            get {
                return ResourceManager.GetString("vvnh", resourceCulture);
            }
        }
        
        internal static string vvnn {
            get {
                return ResourceManager.GetString("vvnn", resourceCulture);
            }
        }
        
        internal static string vvnr {
            get {
                return ResourceManager.GetString("vvnr", resourceCulture);
            }
        }
        
        internal static string vvnz {
            get {
                return ResourceManager.GetString("vvnz", resourceCulture);
            }
        }
        
        internal static string vvoa {
            get {
                return ResourceManager.GetString("vvoa", resourceCulture);
            }
        }
        
        internal static string vvob {
            get {
                return ResourceManager.GetString("vvob", resourceCulture);
            }
        }
        
        internal static string vvoc {
            get {
                return ResourceManager.GetString("vvoc", resourceCulture);
            }
        }
        
        internal static string vvoe {
            get {
                return ResourceManager.GetString("vvoe", resourceCulture);
            }
        }
        
        internal static string vvof {
            get {
                return ResourceManager.GetString("vvof", resourceCulture);
            }
        }
        
        internal static string vvoj {
            get {
                return ResourceManager.GetString("vvoj", resourceCulture);
            }
        }
        
        internal static string vvol {
            get {
                return ResourceManager.GetString("vvol", resourceCulture);
            }
        }
        
        internal static string vvop {
            get {
                return ResourceManager.GetString("vvop", resourceCulture);
            }
        }
        
        internal static string vvoq {
            get {
                return ResourceManager.GetString("vvoq", resourceCulture);
            }
        }
        
        internal static string vvor {
            get {
                return ResourceManager.GetString("vvor", resourceCulture);
            }
        }
        
        internal static string vvou {
            get {
                return ResourceManager.GetString("vvou", resourceCulture);
            }
        }
        
        internal static string vvov {
            get {
                return ResourceManager.GetString("vvov", resourceCulture);
            }
        }
        
        internal static string vvow {
            get {
                return ResourceManager.GetString("vvow", resourceCulture);
            }
        }
        
        internal static string vvox {
            get {
                return ResourceManager.GetString("vvox", resourceCulture);
            }
        }
        
        internal static string vvoy {
            get {
                return ResourceManager.GetString("vvoy", resourceCulture);
            }
        }
        
        internal static string vvoz {
            get {
                return ResourceManager.GetString("vvoz", resourceCulture);
            }
        }
        
        internal static string vvpa {
            get {
                return ResourceManager.GetString("vvpa", resourceCulture);
            }
        }
        
        internal static string vvpc {
            get {
                return ResourceManager.GetString("vvpc", resourceCulture);
            }
        }
        
        internal static string vvpd {
            get {
                return ResourceManager.GetString("vvpd", resourceCulture);
            }
        }
        
        /// <summary>
        /// These follow the same pattern; their order in the class does not affect lookup, which
        /// goes by key alone.
        /// </summary>
        internal static string vvnj {
            get {
                return ResourceManager.GetString("vvnj", resourceCulture);
            }
        }
        
        internal static string vvnk {
            get {
                return ResourceManager.GetString("vvnk", resourceCulture);
            }
        }
        
        internal static string vvoi {
            get {
                return ResourceManager.GetString("vvoi", resourceCulture);
            }
        }
        
        internal static string vvos {
            get {
                return ResourceManager.GetString("vvos", resourceCulture);
            }
        }
    }
}
