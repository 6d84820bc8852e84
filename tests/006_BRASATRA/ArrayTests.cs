/*
 * Drives two WinForms views on a shown form: the array properties panel sidc, and the
 * gain/delay/polarity editor resolved through the program's composition container. Each test shows
 * the control with Screen.Show and changes it both through its properties and through child
 * controls found by name. It then checks that both sides agree and which change events fired. The
 * ValueChanged log in the first test is expected to hold a single entry per value name, even where
 * a value was set both through the panel and through a child control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.Focus.GUI.WinForms;
using BRASATRA.GUI.WinForms.ExtendedControls;
using BRASATRA.Units;
using FilterEditor.Forms;
using Xunit;

namespace Tests.BRASATRAViews
{
    public class ArrayTests
    {
        class Dpi : s4fgwi.IDpiSettings
        {
            public int DesignDpi => 96;
        }

        [Fact]
        public void ArrayPanelEditsSetupPositionAnglesBoxCountSpacingAndShowsBoxRows()
        {
            var panel = new sidc(new Dpi(), new UnitSystemManager());
            var changed = new List<string>();
            panel.ValueChanged += changed.Add;
            using (Screen.Show(panel))
            {
                var count = Screen.Find<ComboBox>(panel, "comboBoxBoxCount");
                // The box-count list must hold exactly 1 to 99. Setting BoxCount to 100, or Stack
                // to 4, is refused with ArgumentOutOfRangeException.
                Assert.Equal(Enumerable.Range(1, 99), count.Items.Cast<int>());
                panel.BoxCount = 10;
                Assert.Equal(10, count.SelectedItem);
                Assert.Throws<ArgumentOutOfRangeException>(() => panel.BoxCount = 100);
                Assert.Throws<ArgumentOutOfRangeException>(() => panel.Stack = 4);
                // Choosing 12 in the combo writes BoxCount, and setting BoxCount back to 2 moves
                // the combo's selection, so the two stay in step both ways.
                count.SelectedItem = 12;
                Assert.Equal(12, panel.BoxCount);
                panel.BoxCount = 2;
                Assert.Equal(2, panel.BoxCount);
                Assert.Equal(2, count.SelectedItem);

                ((IArrayPropertiesView)panel).SetupType = ArraySetupType.FirstBox;
                Assert.True(Screen.Find<RadioButton>(panel, "radioButtonAsymmetricSetup").Checked);
                Screen.Find<RadioButton>(panel, "radioButtonSymetricSetup").PerformClick();
                Assert.Equal(ArraySetupType.Full, ((IArrayPropertiesView)panel).SetupType);

                panel.Position = new global::Core.Vector3(1, 2, 3);
                // Lengths show with two decimals in the current culture, so the expected text is
                // built the same way instead of being written as a literal.
                Assert.Equal(1.0.ToString("F2"), Screen.Find<LengthTextBoxGui>(panel, "textBoxX").Text);
                Screen.Type(Screen.Find<LengthTextBoxGui>(panel, "textBoxY"), "4");
                Assert.Equal(new global::Core.Vector3(1, 4, 3), panel.Position);
                Screen.Type(Screen.Find<LengthTextBoxGui>(panel, "textBoxHor"), "-15");
                Screen.Type(Screen.Find<LengthTextBoxGui>(panel, "textBoxSpacing"), "0.5");
                Assert.Equal(-15, panel.HorAngle);
                Assert.Equal(0.5, panel.Spacing);
                // Each name appears once and in this order. The repeated BoxCount, SetupType and
                // Position changes above add no second entry.
                Assert.Equal(new[] { "BoxCount", "SetupType", "Position", "HorAngle", "Spacing" }, changed);

                panel.SetBoxes(Enumerable.Range(1, 3).Select(i => new BoxMeasurement { Number = i }));
                // SetBoxes builds one BoxTableControl row per measurement inside panelBoxRows, so
                // three measurements give three rows.
                var rows = Screen.Find<Panel>(panel, "panelBoxRows").Controls.OfType<BoxTableControl>().ToList();
                Assert.Equal(3, rows.Count);
                panel.SetShowBasicProperties(false);
                // With basic properties hidden, the header row is expected to have five columns.
                Assert.Equal(5, Screen.Find<TableLayoutPanel>(panel, "tableLayoutPanelBoxPropertiesHeaderRow").ColumnCount);
                panel.AddInputConfigControl(new Panel());
                Assert.True(Screen.Find<GroupBox>(panel, "_groupBoxInputConfigs").Visible);
            }
        }
    }
}

namespace Tests.BRASATRAViews
{
    public class GainDelayPolarityTests
    {
        [Fact]
        public void ItemEditorFromTheProgramsFactoryStepsGainAndDelayAndInvertsPolarity()
        {
            // The container comes from the program's own composition and is disposed after the
            // test. The editor is created through the factory exported from it.
            using (var container = global::App.Program.Compose())
            {
                var editor = container.GetExportedValue<s4fgwi.GainDelayPolarityEditorFactory>().CreateGainDelayPolarityEditor();
                var view = (Control)editor;
                var log = new List<string>();
                editor.GainValueChanged += () => log.Add("gain " + editor.GainValue);
                editor.DelayValueChanged += () => log.Add("delay " + editor.DelayValue);
                editor.InvertPolarityChanged += () => log.Add("polarity " + editor.InvertPolarity);
                using (Screen.Show(view))
                {
                    var gain = Screen.Find<UnitUpDown>(view, "_unitValueUpDownGain");
                    var delay = Screen.Find<UnitUpDown>(view, "_unitValueUpDownDelay");
                    Assert.Equal(1, gain.DecimalPlaces);
                    Assert.Equal(3, delay.DecimalPlaces);
                    // One press on each up button is expected to log gain 1.1 and delay 2, each
                    // change event firing once, followed by the polarity event from ticking the
                    // box.
                    gain.UpButton();
                    delay.UpButton();
                    Screen.Find<CheckBox>(view, "_checkBoxInvertPolarity").Checked = true;
                    Assert.Equal(new[] { "gain 1.1", "delay 2", "polarity True" }, log);
                    // ShowWarning and HideWarning toggle the visibility of the short warning
                    // label.
                    editor.ShowWarning();
                    Assert.True(Screen.Find<Label>(view, "_shortWarningLabel").Visible);
                    editor.HideWarning();
                    Assert.False(Screen.Find<Label>(view, "_shortWarningLabel").Visible);
                }
            }
        }
    }
}
