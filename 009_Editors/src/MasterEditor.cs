/*
 * Edits gain, delay, bypass and polarity inversion, and offers a File menu plus a View menu of
 * y-axis limit and spacing choices. Property setters push values into the child controls. User
 * edits come back through the controls' handlers, which store the value and raise PropertyChanged.
 * Each menu item stores its position in Name, and the click handlers parse that into a selection
 * index. The View button's first item is taken as the limits submenu and its second as the
 * spacings submenu. The index setters and both AddToMenu overloads read them by those positions.
 */
using BRASATRA.GUI.VirtualEQ.WinFormsGui.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Editors
    {
    public class MasterEditor : UserControl,IMasterEditor, IDisposable
    {
        #region Fields
        private const int ImpulseResponseIndex = 0;
        private const int AudioFileIndex = 1;

        #region Units
        /// <summary>
        /// These strings are the parameter names on the ParameterGroup and the up-down controls.
        /// They are also the names raised in PropertyChanged for user edits of gain and delay.
        /// </summary>
        private const string GainString = "Gain";
        private const string DelayString = "Delay";
        #endregion Units

        private IEnumerable<IAxisLimit> _axisLimitSource;
        private IEnumerable<IAxisSpace> _axisSpaceSource;

        private bool _bypass;
        private double _delay;
        private double _gain;
        private bool _invertPolarity;
        /// <summary>
        /// Backs SelectedAxisLimitIndex. It is the position of the checked entry in the limits
        /// submenu and starts at 0.
        /// </summary>
        private int _displayChartIndex;
        private int _selectedAxisSpaceIndex;

        private DropDownTreeButton _dropDownTreeButtonFile;
        private DropDownTreeButton _dropDownTreeButtonView;
        private Label _labelGain;
        private UnitValueUpDown _unitValueUpDownGain;
        private Label _labelDelay;
        private CheckBox _checkBoxBypass;
        private UnitValueUpDown _unitValueUpDownDelay;
        private CheckBox _checkBoxInvertPolarity;
        private IContainer components = null;

        #endregion Fields

        #region Events
        public event EventHandler ViewLimitsChanged;
        public event EventHandler ViewSpacesChanged;
        public event EventHandler FileActionRequested;
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion Events

        #region Properties
        public double Gain
        {
            get => _gain;
            // An equal value returns early. Otherwise the new value goes to the control. If the
            // control then reports a change, NumberInputGainEvent finds it equal to _gain and
            // raises nothing.
            set
            {
                if(value == _gain)
                {
                    return;
                }
                _gain = value;
                _unitValueUpDownGain.Value = _gain;
            }
        }
        public double Delay
        {
            get => _delay;
            set
            {
                if (value == _delay)
                {
                    return;
                }
                _delay = value;
                _unitValueUpDownDelay.Value = _delay;
            }
        }
        public bool Bypass
        {
            get => _bypass;
            // Changing Checked fires the check box's CheckedChanged event. So a value that differs
            // here also raises PropertyChanged("Bypass") through _checkBoxBypass_CheckedChanged.
            set
            {
                if (value == _bypass)
                {
                    return;
                }
                _bypass = value;
                _checkBoxBypass.Checked = _bypass;
            }
        }
        public bool InvertPolarity
        {
            get => _invertPolarity;
            set
            {
                if (value == _invertPolarity)
                {
                    return;
                }
                _invertPolarity = value;
                _checkBoxInvertPolarity.Checked = _invertPolarity;
            }
        }
        public IEnumerable<IAxisLimit> AxisLimits
        {
            get => _axisLimitSource;
            // Rebuilds the limits submenu from the new source. The notification uses the name
            // "AxisLimit", so listeners must match that exact string.
            set
            {
                _axisLimitSource = value;
                AddToMenu(AxisLimits);
                OnPropertyChanged("AxisLimit");
            }
        }

        public IEnumerable<IAxisSpace> AxisSpaces
        {
            get => _axisSpaceSource;
            set
            {
                _axisSpaceSource = value;
                AddToMenu(AxisSpaces);
                OnPropertyChanged("AxisSpace");
            }
        }

        public int SelectedAxisLimitIndex
        {
            get => _displayChartIndex;
            // Unchecks the old entry and checks the new one. Both indices must exist in the limits
            // submenu, or the indexer throws. No notification is raised here; OnAxisLimitSelected
            // raises it after a click.
            set
            {
                if (_displayChartIndex == value)
                {
                    return;
                }
                ((_dropDownTreeButtonView.Items[0] as ToolStripMenuItem).DropDownItems[_displayChartIndex] as ToolStripMenuItem).Checked = false;
                _displayChartIndex = value;
                ((_dropDownTreeButtonView.Items[0] as ToolStripMenuItem).DropDownItems[_displayChartIndex] as ToolStripMenuItem).Checked = true;
            }
        }

        public int SelectedAxisSpaceIndex
        {
            get => _selectedAxisSpaceIndex;
            // Works like the limit index, but against the second View item, and it raises
            // PropertyChanged itself. So programmatic and menu changes both notify.
            set
            {
                if (_selectedAxisSpaceIndex == value)
                {
                    return;
                }
                ((_dropDownTreeButtonView.Items[1] as ToolStripMenuItem).DropDownItems[_selectedAxisSpaceIndex] as ToolStripMenuItem).Checked = false;
                _selectedAxisSpaceIndex = value;
                ((_dropDownTreeButtonView.Items[1] as ToolStripMenuItem).DropDownItems[_selectedAxisSpaceIndex] as ToolStripMenuItem).Checked = true;
                OnPropertyChanged(nameof(SelectedAxisSpaceIndex));
            }
        }

        #endregion Properties

        public MasterEditor()
        {
            // The parameter group and binding are built first, but they are attached only after
            // InitializeComponent has created the up-down controls.
            var parameterGroup = new ParameterGroup("Medium");
            parameterGroup.SetScale(GainString, new GainFormatter { Mode = FormatMode.Default, Decimals = 1, StepValue = 0.1 });
            parameterGroup.SetScale(DelayString, new DelayFormatter<DelayUnit, DelayValue> { Mode = FormatMode.Default, Decimals = 3, StepValue = 1d });
            var parameterBinding = new ParameterBinding();
            parameterBinding.SetGroup(parameterGroup);
            InitializeComponent();
            _unitValueUpDownGain.ParameterName = GainString;
            _unitValueUpDownGain.ConvertInfo = parameterBinding;
            _unitValueUpDownDelay.ParameterName = DelayString;
            _unitValueUpDownDelay.ConvertInfo = parameterBinding;
            // Starting at -1.0 means a first Gain or Delay of 0 is not swallowed by the setters'
            // equality check. For example, Gain = 0 compares 0 with -1, so the control is updated.
            _gain = -1.0;
            _delay = -1.0;
            BuildFileMenu();
            BuildViewMenu();

            // Handlers are attached last, after values and menus are set up.
            _unitValueUpDownGain.Changed += NumberInputGainEvent;
            _unitValueUpDownDelay.Changed += NumberInputDelayEvent;
        }

        #region Factory functions
        public object GetControl()
        {
            return this;
        }
        public void BuildFileMenu()
        {
            // Import raises ViewLimitsChanged, Export raises ViewSpacesChanged and Save raises
            // FileActionRequested. All three pass this control as sender.
            _dropDownTreeButtonFile.Text = Resources.TextFile;
            var import = new ToolStripMenuItem(Resources.TextImportFilter);
            import.Click += OnViewLimitsChanged;
            import.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            var export = new ToolStripMenuItem(Resources.TextExportFilter);
            export.Click += OnViewSpacesChanged;
            export.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            var sep = new ToolStripSeparator();
            var save = new ToolStripMenuItem(Resources.TextSaveTransferFunction);
            save.Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel);
            save.Click += OnFileActionRequested;
            _dropDownTreeButtonFile.AddToolStripItem(new List<ToolStripItem>
            {
                import,
                export,
                sep,
                save
            });
        }
        public void BuildViewMenu()
        {
            // The default View menu has five limit entries named "0" to "4" and two spacing
            // entries named "0" and "1". These names are the indices the click handlers parse.
            // Nothing is checked at this point.
            _dropDownTreeButtonView.Text = Resources.TextView;
            var limitSettings = new ToolStripMenuItem(Resources.TextYAxisLimits);
            var def20hz = new ToolStripMenuItem("-48 dB / +48 dB")
            {
                Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel),
                Name = "0"
            };
            def20hz.Click += OnAxisLimitSelected;
            var def1khz = new ToolStripMenuItem("-36 dB / +36 dB")
            {
                Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel),
                Name = "1"
            };
            def1khz.Click += OnAxisLimitSelected;
            var def6khz = new ToolStripMenuItem("-24 dB / +24 dB")
            {
                Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel)
            };
            def6khz.Click += OnAxisLimitSelected;
            def6khz.Name = "2";
            var def12khz = new ToolStripMenuItem("-12 dB / +12 dB")
            {
                Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel)
            };
            def12khz.Click += OnAxisLimitSelected;
            def12khz.Name = "3";
            var def24khz = new ToolStripMenuItem("-6 dB / +6 dB")
            {
                Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel)
            };
            def24khz.Click += OnAxisLimitSelected;
            def24khz.Name = "4";

            limitSettings.DropDownItems.AddRange(new ToolStripItem[]
            {
                def20hz,def1khz,def6khz,def12khz,def24khz
            });

            var distanceSettings = new ToolStripMenuItem(Resources.TextYAxisSpaces);

            var def3db = new ToolStripMenuItem("3 dB")
            {
                Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel),
                Name = "0"
            };
            def3db.Click += OnAxisSpaceSelected;
            var def6db = new ToolStripMenuItem("6 dB")
            {
                Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel),
                Name = "1"
            };
            def6db.Click += OnAxisSpaceSelected;

            distanceSettings.DropDownItems.AddRange(new ToolStripItem[]
           {
                def3db,def6db
            });

            _dropDownTreeButtonView.AddToolStripItem(new List<ToolStripItem>
            {
               limitSettings,distanceSettings
            });
        }
        #endregion Factory functions
        #region Helpers
        #region Properties
        private void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// Names entries "0", "1", … in enumeration order, with text from ToString. The current
        /// spacings submenu is passed along in second position. Then the entry at
        /// _displayChartIndex is checked. With three limits and index 1, the second entry is
        /// checked. A source shorter than index + 1, such as an empty one, makes the indexer throw.
        /// </summary>
        private void AddToMenu(IEnumerable<IAxisLimit> source)
        {
            var chartSettings = new ToolStripMenuItem(Resources.TextYAxisLimits)
            {
                Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel)
            };
            var chartCounter = 0;
            foreach (var chart in source)
            {

                var item = new ToolStripMenuItem(chart.ToString())
                {
                    Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel),
                    Name = chartCounter.ToString()
                };
                item.Click += OnAxisLimitSelected;

                chartSettings.DropDownItems.Add(item);

                chartCounter++;
            }

            _dropDownTreeButtonView.AddToolStripItem(new List<ToolStripItem>
            {
                chartSettings, _dropDownTreeButtonView.Items[1]
            });

            ((_dropDownTreeButtonView.Items[0] as ToolStripMenuItem).DropDownItems[_displayChartIndex] as ToolStripMenuItem).Checked = true;

        }
        /// <summary>
        /// Mirrors the limits overload. The new spacings submenu goes second, behind the existing
        /// limits submenu, and the entry at _selectedAxisSpaceIndex is checked.
        /// </summary>
        private void AddToMenu(IEnumerable<IAxisSpace> source)
        {
            var spaceSettings = new ToolStripMenuItem(Resources.TextYAxisSpaces)
            {
                Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel)
            };
            var spaceCounter = 0;
            foreach (var space in source)
            {

                var item = new ToolStripMenuItem(space.ToString())
                {
                    Font = new Font("Microsoft Sans Serif", 11, GraphicsUnit.Pixel),
                    Name = spaceCounter.ToString()
                };
                item.Click += OnAxisSpaceSelected;

                spaceSettings.DropDownItems.Add(item);

                spaceCounter++;
            }

            _dropDownTreeButtonView.AddToolStripItem(new List<ToolStripItem>
            {
                _dropDownTreeButtonView.Items[0], spaceSettings
            });
            ((_dropDownTreeButtonView.Items[1] as ToolStripMenuItem).DropDownItems[_selectedAxisSpaceIndex] as ToolStripMenuItem).Checked = true;

        }

        private void _checkBoxInvertPolarity_CheckedChanged(object sender, EventArgs e)
        {
            // Writes the field directly rather than through the setter. Writing the setter would
            // set Checked again and skip the notification because the values are equal.
            _invertPolarity = _checkBoxInvertPolarity.Checked;
            OnPropertyChanged(nameof(InvertPolarity));
        }

        private void _checkBoxBypass_CheckedChanged(object sender, EventArgs e)
        {
            _bypass = _checkBoxBypass.Checked;
            OnPropertyChanged(nameof(Bypass));
        }

        #endregion Properties
        #region Events
        private void NumberInputGainEvent()
        {
            // Reads the value the control now shows. Only a real change is stored and reported,
            // under the name "Gain".
            var iNewGain = _unitValueUpDownGain.Value;
            if (iNewGain != _gain)
            {
                _gain = iNewGain;
                OnPropertyChanged(GainString);
            }
        }
        private void NumberInputDelayEvent()
        {
            var iNewDelay = _unitValueUpDownDelay.Value;
            if (iNewDelay != _delay)
            {
                _delay = iNewDelay;
                OnPropertyChanged(DelayString);
            }
        }
        #endregion Events
        #region Menus
        public void OnViewLimitsChanged(object sender, EventArgs e)
        {
            var handler = ViewLimitsChanged;
            handler?.Invoke(this, new EventArgs());
        }
        public void OnViewSpacesChanged(object sender, EventArgs e)
        {
            var handler = ViewSpacesChanged;
            handler?.Invoke(this, new EventArgs());
        }
        public void OnFileActionRequested(object sender, EventArgs e)
        {
            var handler = FileActionRequested;
            handler?.Invoke(this, new EventArgs());
        }
        /// <summary>
        /// Sender must be a menu item with a numeric Name; every item built by this class has one.
        /// The notification is raised even when the index is unchanged. For example, clicking the
        /// already checked "1" makes the setter return early, but PropertyChanged still fires.
        /// </summary>
        public void OnAxisLimitSelected(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;
            var index = int.Parse(item.Name);
            SelectedAxisLimitIndex = index;
            OnPropertyChanged(nameof(SelectedAxisLimitIndex));
        }
        /// <summary>
        /// Relies on the setter's own notification. So picking the current spacing again raises
        /// nothing.
        /// </summary>
        public void OnAxisSpaceSelected(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;
            var index = int.Parse(item.Name);
            SelectedAxisSpaceIndex = index;
        }
        #endregion Menus
        #endregion Helpers

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            // Detaches the value handlers first, so the up-down controls stop calling back into
            // this editor while it is torn down.
            _unitValueUpDownGain.Changed -= NumberInputGainEvent;
            _unitValueUpDownDelay.Changed -= NumberInputDelayEvent;
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MasterEditor));
            this._labelGain = new System.Windows.Forms.Label();
            this._labelDelay = new System.Windows.Forms.Label();
            this._checkBoxBypass = new System.Windows.Forms.CheckBox();
            this._dropDownTreeButtonView = new DropDownTreeButton();
            this._dropDownTreeButtonFile = new DropDownTreeButton();
            this._checkBoxInvertPolarity = new System.Windows.Forms.CheckBox();
            this._unitValueUpDownGain = new UnitValueUpDown();
            this._unitValueUpDownDelay = new UnitValueUpDown();
            this.SuspendLayout();
            // 
            // _labelGain
            // 
            resources.ApplyResources(this._labelGain, "_labelGain");
            this._labelGain.Name = "_labelGain";
            // 
            // _labelDelay
            // 
            resources.ApplyResources(this._labelDelay, "_labelDelay");
            this._labelDelay.Name = "_labelDelay";
            // 
            // _checkBoxBypass
            // 
            resources.ApplyResources(this._checkBoxBypass, "_checkBoxBypass");
            this._checkBoxBypass.Name = "_checkBoxBypass";
            this._checkBoxBypass.UseVisualStyleBackColor = true;
            this._checkBoxBypass.CheckedChanged += new System.EventHandler(this._checkBoxBypass_CheckedChanged);
            // 
            // _unitValueUpDownGain
            // 
            resources.ApplyResources(this._unitValueUpDownGain, "_unitValueUpDownGain");
            this._unitValueUpDownGain.Name = "_unitValueUpDownGain";
            // 
            // _dropDownTreeButtonView
            // 
            resources.ApplyResources(this._dropDownTreeButtonView, "_dropDownTreeButtonView");
            this._dropDownTreeButtonView.Name = "_dropDownTreeButtonView";
            // 
            // _dropDownTreeButtonFile
            // 
            resources.ApplyResources(this._dropDownTreeButtonFile, "_dropDownTreeButtonFile");
            this._dropDownTreeButtonFile.Name = "_dropDownTreeButtonFile";
            // 
            // _unitValueUpDownDelay
            // 
            resources.ApplyResources(this._unitValueUpDownDelay, "_unitValueUpDownDelay");
            this._unitValueUpDownDelay.Name = "_unitValueUpDownDelay";
            // 
            // _checkBoxInvertPolarity
            // 
            resources.ApplyResources(this._checkBoxInvertPolarity, "_checkBoxInvertPolarity");
            this._checkBoxInvertPolarity.Name = "_checkBoxInvertPolarity";
            this._checkBoxInvertPolarity.UseVisualStyleBackColor = true;
            this._checkBoxInvertPolarity.CheckedChanged += new System.EventHandler(this._checkBoxInvertPolarity_CheckedChanged);
            // 
            // MasterEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._checkBoxInvertPolarity);
            this.Controls.Add(this._unitValueUpDownDelay);
            this.Controls.Add(this._checkBoxBypass);
            this.Controls.Add(this._labelDelay);
            this.Controls.Add(this._unitValueUpDownGain);
            this.Controls.Add(this._labelGain);
            this.Controls.Add(this._dropDownTreeButtonView);
            this.Controls.Add(this._dropDownTreeButtonFile);
            this.DoubleBuffered = true;
            resources.ApplyResources(this, "$this");
            this.Name = "MasterEditor";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
