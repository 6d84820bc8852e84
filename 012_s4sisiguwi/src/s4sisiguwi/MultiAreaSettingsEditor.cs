/*
 * Shows one AreaSettingsEditor row for each area entry. SetItems replaces the stored entries under
 * _lockObject and asks UiDispatcher to rebuild the rows. Rebuilding waits for the Load event, then
 * reuses existing row controls, adds missing ones and disposes extras from the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using s4gwe;
using s4sisigui;
using IMultiAreaSettingsEditor = s4sisigui.IAreaTargetListEditor;
using IAreaSettings = s4sisigui.IAreaTargetInfo;

namespace s4sisiguwi
{
	internal partial class MultiAreaSettingsEditor : UserControl, IMultiAreaSettingsEditor
	{
	    private readonly LinkedList<IAreaSettings> _settingsEditorEntryList = new LinkedList<IAreaSettings>();
	    private readonly List<AreaSettingsEditor> _settingsEditorEntryControlList = new List<AreaSettingsEditor>();
	    private readonly object _lockObject = new object();
	    private bool loadFinished;

		internal MultiAreaSettingsEditor()
		{
			InitializeComponent();
			Load += HandleLoad;
		}

		public void SetItems( IEnumerable<IAreaSettings> enumerable )
		{
			lock( _lockObject )
			{
				_settingsEditorEntryList.Clear();
				foreach( IAreaSettings settingsEditorEntry in enumerable )
				{
					// AddFirst stores the entries in reverse: input A, B, C is kept as C, B, A.
					_settingsEditorEntryList.AddFirst( settingsEditorEntry );
				}

				UiDispatcher.Invoke( new Action( HandleLoad ) );
			}
		}
		
		public object GetView()
		{
			return this;
		}

		private void HandleLoad(object sender, EventArgs eventArgs)
		{
			loadFinished = true;
			HandleLoad();
		}

		private void HandleLoad()
		{
			// Before Load, SetItems only stores the entries; the Load handler sets the flag and
			// builds the rows then.
			if( !loadFinished ) { return; }

            lock( _lockObject )
			{
				int index = 0;
				foreach( IAreaSettings settingsEditorEntry in _settingsEditorEntryList )
				{
					if( index >= ( _settingsEditorEntryControlList.Count ) )
					{
						AreaSettingsEditor settingsEditorEntryControl = new AreaSettingsEditor( settingsEditorEntry );
						settingsEditorEntryControl.Dock = DockStyle.Top;
						_panelAreaEditors.Controls.Add( settingsEditorEntryControl );
						_settingsEditorEntryControlList.Add( settingsEditorEntryControl );
					}
					else
					{
						// Existing rows are reused in place by swapping in the new entry instead
						// of being recreated.
						_settingsEditorEntryControlList[index].SetAreaSettings(settingsEditorEntry);
					}

					++index;
				}

				// With 5 rows and 3 entries, this removes and disposes rows 4 and 3.
				while( _settingsEditorEntryControlList.Count > _settingsEditorEntryList.Count )
				{
					int lastIndex = _settingsEditorEntryControlList.Count - 1;
					AreaSettingsEditor removedControl = _settingsEditorEntryControlList[lastIndex];
					_settingsEditorEntryControlList.RemoveAt( lastIndex );
					// The panel holds only these rows, added in the same order, so its child index
					// matches the list index.
					_panelAreaEditors.Controls.RemoveAt( lastIndex );
					removedControl.Dispose();
				}
			}
		}
	}
}
