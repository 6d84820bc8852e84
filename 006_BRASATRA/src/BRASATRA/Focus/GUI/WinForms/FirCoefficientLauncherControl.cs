/*
 * A WinForms control that lists FIR presets in a drop-down, with bypass and preset radio buttons
 * and compute, remove and export buttons, and turns user actions into events. Property setters
 * store the preset list, the active id and the mode under _lock, then pass an update method to
 * GuiDispatcher.WaitableAction, which rebuilds the drop-down, radio buttons and panel from those
 * stored fields. The change handlers compare control state with the stored mode and active id, so
 * updates made by the code itself do not raise requests again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.GUI.WinForms.ExtendedControls;
using GuiDispatcher = BRASATRA.GUI.WinForms.ExtendedControls.ActionExtensionMethods;

namespace BRASATRA.Focus.GUI.WinForms
{
	internal class FirCoefficientLauncherControl : UserControl, IFirCoefficientLauncherView
	{
		public FirCoefficientLauncherControl()
		{
			// The list exists before any update method runs, so their Count checks never see null.
			_firPresets = new List<FirPresetItem>();
			InitializeComponent();
			HideFirPresetPanel();
		}

		public IList<System.Tuple<ulong, string>> FirPresets
		{
			set
			{
				// The list is replaced whole rather than cleared, and each tuple is wrapped in a
				// FirPresetItem; a null value makes Cast throw before anything changes.
				lock(_lock)
					_firPresets = new List<FirPresetItem>(from preset in value.Cast<Tuple<ulong, string>>() select new FirPresetItem(preset));
				GuiDispatcher.WaitableAction(UpdateFirPresetList);
			}
		}

		public ulong ActiveFirPresetId
		{
			get { return _activeFirPresetId; }
			set
			{
				// An unchanged id returns early, so the drop-down is not reselected.
				if (_activeFirPresetId == value)
					return;
				_activeFirPresetId = value;
				GuiDispatcher.WaitableAction(UpdateActiveFirPresetSelection);
			}
		}

		public bool ExportEnabled
		{
			get { return _buttonExportFir.Enabled; }
			// Unlike the other setters, this one writes the button directly, with no lock or
			// dispatcher call.
			set { _buttonExportFir.Enabled = value; }
		}

		public FirMode FirMode
		{
			get { return _firMode; }
			set
			{
				// The mode is stored and reapplied even when it has not changed.
				_firMode = value;
				GuiDispatcher.WaitableAction(UpdateFirMode);
			}
		}

		public event Action<ulong> ActiveFirPresetChanged;

		public event Action<ulong> ActivateFirPresetRequested;

		public event Action ComputeFirRequested;

		public event Action<ulong> RemoveFirPresetRequested;

		public event Action ExportFirRequested;

		public event Action<FirMode> FirModeChangeRequested;

		public event Action<string> SaveFirPresetRequested;

		public object GetControl()
		{
			return this;
		}

		private void UpdateFirMode()
		{
			lock (_lock)
			{
				// The field is already set when this runs, so the radio CheckedChanged handlers
				// see a matching mode and raise nothing; Unavailable only disables the whole
				// control and leaves the radio buttons as they were.
				switch (_firMode)
				{
					case FirMode.Bypass:
						Enabled = true;
						_radioButtonActivateFirPreset.Checked = false;
						DisableFirPresetControls();
						_radioButtonBypassFirPreset.Checked = true;
						return;
					case FirMode.Unavailable:
						Enabled = false;
						return;
					case FirMode.Preset:
						Enabled = true;
						_radioButtonActivateFirPreset.Checked = true;
						EnableFirPresetControls();
						_radioButtonBypassFirPreset.Checked = false;
						return;
				}
			}
		}

		private void UpdateFirPresetList()
		{
			lock (_lock)
			{
				// Checking bypass here can raise FirModeChangeRequested(Bypass) if the stored mode
				// is not already Bypass.
				if (_firPresets.Count == 0)
				{
					_radioButtonActivateFirPreset.Checked = false;
					_radioButtonBypassFirPreset.Checked = true;
					HideFirPresetPanel();
					_comboBoxFirPresets.Items.Clear();
				}
				else
				{
					ShowFirPresetPanel();
					var items = _firPresets.GetEnumerator();
					_comboBoxFirPresets.BeginUpdate();
					_comboBoxFirPresets.Items.Clear();
					while (items.MoveNext())
						_comboBoxFirPresets.Items.Add(items.Current);
					// After Items.Clear nothing is selected, so an active id missing from the list
					// falls through to index 0. For example, with ids 5 and 7 and active id 9,
					// item 5 is selected, and in preset mode ActivateFirPresetRequested(5) is
					// raised.
					UpdateActiveFirPresetSelection();
					if (_comboBoxFirPresets.SelectedIndex < 0)
						_comboBoxFirPresets.SelectedIndex = 0;
					_comboBoxFirPresets.EndUpdate();
				}
			}
			// Run once more outside the lock; on an empty list this disables the preset controls.
			UpdateActiveFirPresetSelection();
		}

		private void UpdateActiveFirPresetSelection()
		{
			lock (_lock)
			{
				if (_firPresets.Count < 1)
				{
					DisableFirPresetControls();
					return;
				}
				var index = _firPresets.FindIndex(IsActiveFirPreset);
				// _firPresets can be newer than the drop-down items while a list update is still
				// pending, so an index past the items is ignored.
				if (index < 0 || index >= _comboBoxFirPresets.Items.Count)
					return;
				_comboBoxFirPresets.SelectedIndex = index;
			}
		}

		private void DisableFirPresetControls()
		{
			_comboBoxFirPresets.Enabled = false;
			_buttonRemoveFirPreset.Enabled = false;
		}

		private void EnableFirPresetControls()
		{
			_comboBoxFirPresets.Enabled = true;
			_buttonRemoveFirPreset.Enabled = true;
		}

		private void HideFirPresetPanel()
		{
			_panelAvailableFirPresets.Visible = false;
		}

		private void ShowFirPresetPanel()
		{
			_panelAvailableFirPresets.Visible = true;
		}

		private void OnComputeFirClick(object sender, EventArgs e)
		{
			ComputeFirRequested?.Invoke();
		}

		private void OnRemoveFirPresetClick(object sender, EventArgs e)
		{
			// The handler is copied to a local first, so the null check and the call use the same
			// delegate.
			Action<ulong> handler = RemoveFirPresetRequested;
			if (handler == null)
				return;
			ulong presetId;
			lock (_lock)
				presetId = ((FirPresetItem)_comboBoxFirPresets.SelectedItem).Id;
			handler(presetId);
		}

		private void OnActivateFirPresetCheckedChanged(object sender, EventArgs e)
		{
			lock (_lock)
			{
				// CheckedChanged fires on uncheck too; only a new check whose mode differs from
				// the stored one is forwarded, and the event is raised outside the lock.
				if (!_radioButtonActivateFirPreset.Checked)
					return;
				if (_firMode == FirMode.Preset)
					return;
			}
			RaiseFirModeChangeRequested(FirMode.Preset);
		}

		private void OnBypassFirPresetCheckedChanged(object sender, EventArgs e)
		{
			lock (_lock)
			{
				if (!_radioButtonBypassFirPreset.Checked)
					return;
				if (_firMode == FirMode.Bypass)
					return;
			}
			RaiseFirModeChangeRequested(FirMode.Bypass);
		}

		private void OnFirPresetSelectedIndexChanged(object sender, EventArgs e)
		{
			ulong presetId;
			lock (_lock)
			{
				// A selection counts only in preset mode, and only when it differs from the active
				// id.
				if (!_radioButtonActivateFirPreset.Checked)
					return;
				presetId = ((FirPresetItem)_comboBoxFirPresets.SelectedItem).Id;
				if (_activeFirPresetId == presetId)
					return;
			}
			RaiseActivateFirPresetRequested(presetId);
		}

		private void RaiseActivateFirPresetRequested(ulong presetId)
		{
			ActivateFirPresetRequested?.Invoke(presetId);
		}

		private void OnExportFirClick(object sender, EventArgs e)
		{
			RaiseExportFirRequested();
		}

		private void RaiseExportFirRequested()
		{
			ExportFirRequested?.Invoke();
		}

		private void RaiseFirModeChangeRequested(FirMode mode)
		{
			FirModeChangeRequested?.Invoke(mode);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(FirCoefficientLauncherControl));
			_buttonComputeFir = new Button();
			_helpProvider = new HelpProvider();
			_radioButtonActivateFirPreset = new RadioButton();
			_radioButtonBypassFirPreset = new RadioButton();
			_buttonRemoveFirPreset = new Button();
			_comboBoxFirPresets = new ComboBox();
			_buttonExportFir = new Button();
			_panelAvailableFirPresets = new Panel();
			_panelAvailableFirPresets.SuspendLayout();
			SuspendLayout();
			// 
			// _buttonComputeFir
			// 
			resources.ApplyResources(_buttonComputeFir, "_buttonComputeFir");
			_buttonComputeFir.Name = "_buttonComputeFir";
			_buttonComputeFir.UseVisualStyleBackColor = true;
			_buttonComputeFir.Click += OnComputeFirClick;
			// 
			// _radioButtonActivateFirPreset
			// 
			resources.ApplyResources(_radioButtonActivateFirPreset, "_radioButtonActivateFirPreset");
			_radioButtonActivateFirPreset.Name = "_radioButtonActivateFirPreset";
			_helpProvider.SetShowHelp(_radioButtonActivateFirPreset, ((bool)(resources.GetObject("_radioButtonActivateFirPreset.ShowHelp"))));
			_radioButtonActivateFirPreset.UseVisualStyleBackColor = true;
			_radioButtonActivateFirPreset.CheckedChanged += OnActivateFirPresetCheckedChanged;
			// 
			// _radioButtonBypassFirPreset
			// 
			resources.ApplyResources(_radioButtonBypassFirPreset, "_radioButtonBypassFirPreset");
			_radioButtonBypassFirPreset.Checked = true;
			_radioButtonBypassFirPreset.Name = "_radioButtonBypassFirPreset";
			_helpProvider.SetShowHelp(_radioButtonBypassFirPreset, ((bool)(resources.GetObject("_radioButtonBypassFirPreset.ShowHelp"))));
			_radioButtonBypassFirPreset.TabStop = true;
			_radioButtonBypassFirPreset.UseVisualStyleBackColor = true;
			_radioButtonBypassFirPreset.CheckedChanged += OnBypassFirPresetCheckedChanged;
			// 
			// _buttonRemoveFirPreset
			// 
			resources.ApplyResources(_buttonRemoveFirPreset, "_buttonRemoveFirPreset");
			_buttonRemoveFirPreset.Name = "_buttonRemoveFirPreset";
			_helpProvider.SetShowHelp(_buttonRemoveFirPreset, ((bool)(resources.GetObject("_buttonRemoveFirPreset.ShowHelp"))));
			_buttonRemoveFirPreset.UseVisualStyleBackColor = true;
			_buttonRemoveFirPreset.Click += OnRemoveFirPresetClick;
			// 
			// _comboBoxFirPresets
			// 
			resources.ApplyResources(_comboBoxFirPresets, "_comboBoxFirPresets");
			_comboBoxFirPresets.DropDownStyle = ComboBoxStyle.DropDownList;
			_comboBoxFirPresets.FormattingEnabled = true;
			_comboBoxFirPresets.Name = "_comboBoxFirPresets";
			_helpProvider.SetShowHelp(_comboBoxFirPresets, ((bool)(resources.GetObject("_comboBoxFirPresets.ShowHelp"))));
			_comboBoxFirPresets.SelectedIndexChanged += OnFirPresetSelectedIndexChanged;
			// 
			// _buttonExportFir
			// 
			resources.ApplyResources(_buttonExportFir, "_buttonExportFir");
			_buttonExportFir.Name = "_buttonExportFir";
			_helpProvider.SetShowHelp(_buttonExportFir, ((bool)(resources.GetObject("_buttonExportFir.ShowHelp"))));
			_buttonExportFir.UseVisualStyleBackColor = true;
			_buttonExportFir.Click += OnExportFirClick;
			// 
			// _panelAvailableFirPresets
			// 
			_panelAvailableFirPresets.Controls.Add(_buttonExportFir);
			_panelAvailableFirPresets.Controls.Add(_comboBoxFirPresets);
			_panelAvailableFirPresets.Controls.Add(_buttonRemoveFirPreset);
			_panelAvailableFirPresets.Controls.Add(_radioButtonBypassFirPreset);
			_panelAvailableFirPresets.Controls.Add(_radioButtonActivateFirPreset);
			resources.ApplyResources(_panelAvailableFirPresets, "_panelAvailableFirPresets");
			_panelAvailableFirPresets.Name = "_panelAvailableFirPresets";
			_helpProvider.SetShowHelp(_panelAvailableFirPresets, ((bool)(resources.GetObject("_panelAvailableFirPresets.ShowHelp"))));
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_panelAvailableFirPresets);
			Controls.Add(_buttonComputeFir);
			Name = "GenericOptimizationLauncherControl";
			_helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			_panelAvailableFirPresets.ResumeLayout(false);
			_panelAvailableFirPresets.PerformLayout();
			ResumeLayout(false);
		}

		/// <summary>
		/// Predicate for FindIndex that compares against the current _activeFirPresetId.
		/// </summary>
		private bool IsActiveFirPreset(FirPresetItem item)
		{
			return item.Id == _activeFirPresetId;
		}

		/// <summary>
		/// Shared by the update methods and the UI handlers; read and written under _lock.
		/// </summary>
		private List<FirPresetItem> _firPresets;
		private ulong _activeFirPresetId;
		private FirMode _firMode;

		private readonly object _lock = new object();

		/// <summary>
		/// Drop-down entry: the ComboBox shows its ToString (the preset name), and the handlers
		/// read Id.
		/// </summary>
		private class FirPresetItem
		{
			public FirPresetItem(Tuple<ulong, string> preset)
			{
				this._name = preset.Item2;
				this._id = preset.Item1;
			}

			public ulong Id
			{
				get { return _id; }
			}

			public override string ToString()
			{
				return _name;
			}

			private readonly string _name;

			private readonly ulong _id;
		}

		private System.ComponentModel.IContainer components;
		private Button _buttonComputeFir;
		private HelpProvider _helpProvider;
		private RadioButton _radioButtonActivateFirPreset;
		private RadioButton _radioButtonBypassFirPreset;
		private Button _buttonRemoveFirPreset;
		private ComboBox _comboBoxFirPresets;
		private Button _buttonExportFir;
		private Panel _panelAvailableFirPresets;
	}
}
