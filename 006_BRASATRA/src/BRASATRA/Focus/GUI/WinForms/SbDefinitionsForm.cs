/*
 * Builds a panel that lists unknown system definitions, one item per definition, and turns its
 * buttons into SaveAll and AllSavedAndCloseRequested events. Each item's delete callback raises
 * DeleteSystem with the definition's ImportId and removes that item from the panel. A MEF-exported
 * factory creates the view from a definition list, and an exported user setting keeps a scaled
 * minimum width.
 */
using BRASATRA.GUI;
using BRASATRA.Utils;
using BRASATRA.Sync.UI.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using FG = BRASATRA.Focus.GUI.Interfaces;
using IS4WinFormsUiEngine = s4fgwi.IViewScaling;
using UnknownSdItemViewModel = FilterEditor.Forms.UnknownSystemDefinitionPanel;

namespace BRASATRA.Focus.GUI.WinForms
{
    public partial class ImportUnknownSystemDefinitionsView : UserControl, FG.ISbDefinitionsView
    {
        public ImportUnknownSystemDefinitionsView(IEnumerable<FG.SystemDefinitionInfo> unknownSystemDefinitions)
        {
            InitializeComponent();
            // Items are cast to Control, so the item type must derive from Control. Each item gets
            // a 7-pixel margin on every side, and an empty sequence leaves the panel empty.
            _items.Controls.AddRange(unknownSystemDefinitions.Select(CreateItem).Cast<Control>().Select(c => { c.Margin = new Padding(7); return c; }).ToArray());
        }

        public event Action<string> DeleteSystem;
        public event Action SaveAll;
        public event Action AllSavedAndCloseRequested;

        public void DisableSaveAll() => _buttonSaveAll.Enabled = false;

        public object GUI => this;

        private void _buttonSaveAll_Click(object sender, EventArgs e) => SaveAll?.Invoke();
        private void _buttonClose_Click(object sender, EventArgs e) => AllSavedAndCloseRequested?.Invoke();

        UnknownSdItemViewModel CreateItem(FG.SystemDefinitionInfo unknownSystemDefinition) => new UnknownSdItemViewModel(unknownSystemDefinition, (systemDefinition, control) =>
        {
            DeleteSystem?.Invoke(systemDefinition.ImportId);
            _items.Controls.Remove(control);
        });

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// With no contract type, Export publishes the factory under its own class type for MEF
    /// imports.
    /// </summary>
    [Export]
    public class ImportUnknownSystemDefinitionsViewFactory : FG.ISbDefinitionsViewFactory
    {
        public FG.ISbDefinitionsView Create(IEnumerable<FG.SystemDefinitionInfo> unknownSystemDefinitions)
        {
            return new ImportUnknownSystemDefinitionsView(unknownSystemDefinitions);
        }
    }

    [Export]
    public class SbUnknownGuiSettings : UserSetting
    {
        int _defaultMinWidth;

        [ImportingConstructor]
        public SbUnknownGuiSettings(IUserSettingsService settingsService, IS4WinFormsUiEngine engine)
        {
            // This value is computed once, when MEF builds the setting through this constructor.
            _inputSdManagementMinimumWidth = engine.Scale(114);
        }
        
        public int _inputSdManagementMinimumWidth
        {
            get
            {
                return _defaultMinWidth;
            }

            set
            {
                _defaultMinWidth = value;
            }
        }
    }
}
