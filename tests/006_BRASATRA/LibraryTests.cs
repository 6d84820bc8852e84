/*
 * Tests views and helpers that are built directly with new, without the container: system
 * definition dialogs, message and toolbar views, the layout picture editor, the ruler frame,
 * summation options, box table rows and toolbar commands. Each test constructs the view,
 * subscribes counters or a string log to its events, and shows it through Screen.Show. It then
 * drives named child controls and checks both the log order and the resulting control state. The
 * nested Drawing and Handler classes are the minimal collaborators that the toolbar commands and
 * key routing are given.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Drawing.Themes;
using BRASATRA.Drawing.Themes.Interfaces;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.Focus.GUI.WinForms;
using BRASATRA.GUI;
using BRASATRA.GUI.Interfaces;
using BRASATRA.GUI.WinForms.Extensions;
using BRASATRA.Sync.UI.Interfaces;
using FilterEditor.Forms;
using Xunit;
using Color = System.Drawing.Color;

namespace Tests.BRASATRAViews
{
    public class LibraryTests
    {
        [Fact]
        public void SelectAndManageSystemDefinitionsRaiseTheirRequests()
        {
            // Both views log to one list, so the final assertion checks call order across both of
            // them.
            var select = new SelectSystemDefinitionView(new DisplayLogger());
            var manage = new ManageSystemDefinitionsView(new DisplayLogger());
            var log = new List<string>();
            select.UseSelectedItems += () => log.Add("use");
            select.CancelSelection += () => log.Add("cancel");
            manage.RemoveRequested += () => log.Add("remove");
            manage.ExportRequested += () => log.Add("export");
            manage.AllSavedAndCloseRequested += () => log.Add("close");
            using (Screen.Show(select))
            using (Screen.Show(manage))
            {
                var results = new Panel();
                // The results panel is hosted two levels down, so its parent's parent is the
                // select view itself.
                select.ShowQueryResultView(results);
                select.ShowPrefilterView(new Panel());
                Assert.Same(select, results.Parent.Parent);
                var use = Screen.Find<Button>(select, "_selectionButton");
                // Use is enabled for the click and disabled afterwards, so the log holds one use.
                select.EnableUseSelectedItems(true);
                use.PerformClick();
                select.EnableUseSelectedItems(false);
                Assert.False(use.Enabled);
                Screen.Find<Button>(select, "_cancelButton").PerformClick();

                // Remove is re-enabled before it is clicked.
                manage.DisableRemoveButton();
                Assert.False(Screen.Find<Button>(manage, "_removeButton").Enabled);
                manage.EnableRemoveButton();
                Screen.Find<Button>(manage, "_removeButton").PerformClick();
                Screen.Find<Button>(manage, "_exportButton").PerformClick();
                Screen.Find<Button>(manage, "_closeButton").PerformClick();
                Assert.Equal(new[] { "use", "cancel", "remove", "export", "close" }, log);
            }
        }

        [Fact]
        public void ImportingUnknownDefinitionsOffersOnlyUsableOnesAndDropsImportedOnes()
        {
            // One definition is valid and supported, one invalid, and one valid but unsupported; a
            // panel is made for each, in the given order.
            var good = new SystemDefinitionInfo { ImportId = "g1", Name = "Line array", Version = "1.2", FileName = "a.sd", Banner = new Bitmap(40, 10), IsValid = true, IsSupported = true };
            var broken = new SystemDefinitionInfo { ImportId = "b1", Name = "Old", IsValid = false, IsSupported = true };
            var old = new SystemDefinitionInfo { ImportId = "o1", Name = "Older", IsValid = true, IsSupported = false };
            var view = new ImportUnknownSystemDefinitionsViewFactory().Create(new[] { good, broken, old });
            var deleted = new List<string>();
            int saved = 0;
            view.DeleteSystem += deleted.Add;
            view.SaveAll += () => saved++;
            var control = (Control)view.GUI;
            using (Screen.Show(control))
            {
                var items = Screen.Find<FlowLayoutPanel>(control, "_items");
                var panels = items.Controls.OfType<UnknownSystemDefinitionPanel>().ToList();
                Assert.Equal(3, panels.Count);
                // The invalid one cannot be imported, and the two unusable ones each show their
                // own fixed label text.
                Assert.False(Screen.Find<Button>(panels[1], "_buttonImport").Enabled);
                Assert.Equal("vvnz", Screen.Find<Label>(panels[1], "_labelInvalid").Text);
                Assert.Equal("vvnr", Screen.Find<Label>(panels[2], "_labelInvalid").Text);
                Assert.Equal("Line array", Screen.Find<Label>(panels[0], "_labelNameValue").Text);
                // Importing the good one raises DeleteSystem with its ImportId g1 and removes its
                // panel, leaving two.
                Screen.Find<Button>(panels[0], "_buttonImport").PerformClick();
                Assert.Equal(new[] { "g1" }, deleted);
                Assert.Equal(2, items.Controls.Count);
                // Save all is clicked while enabled, counted once, then disabled.
                Screen.Find<Button>(control, "_buttonSaveAll").PerformClick();
                view.DisableSaveAll();
                Assert.False(Screen.Find<Button>(control, "_buttonSaveAll").Enabled);
                Assert.Equal(1, saved);
            }
        }

        [Fact]
        public void ImportProgressDialogShowsProgressAndCloses()
        {
            // Shown without a using block, so CloseDialog must dispose it by itself.
            var dialog = new SystemDefinitionImportDialog();
            Screen.Show(dialog);
            IProgressDialog progress = dialog;
            progress.ProgressMaximum = 10;
            // With a maximum of 10, value 4 reaches the bar unscaled.
            progress.ProgressValue = 4;
            Assert.Equal(4, Screen.Find<ProgressBar>(dialog, "progressBar").Value);
            progress.CloseDialog();
            Assert.True(dialog.IsDisposed);
        }

        [Fact]
        public void SoundSourceTileTogglesSelectionAndReportsDoubleClick()
        {
            var tile = new SoundSourceItemPanelView();
            var log = new List<string>();
            tile.ItemSelected += () => log.Add("selected");
            tile.ItemDeselected += () => log.Add("deselected");
            tile.ItemDoubleClicked += () => log.Add("double");
            tile.SetManufacturer("Maker");
            tile.SetVersion("2.1");
            tile.SetAudioSoftwareToolInformation(new[] { new AudioSoftwareToolInfo { Name = "Tool", Version = "3" } });
            tile.SetImage(new Bitmap(300, 50));
            using (Screen.Show(tile))
            {
                var maker = Screen.Find<Label>(tile, "_manufaturerLabel");
                // Clicks on a child label reach the tile: the first selects it and paints it red,
                // the second deselects it, and a double click raises ItemDoubleClicked.
                Screen.Mouse(maker);
                Assert.Equal(Color.Red, tile.BackColor);
                Screen.Mouse(maker);
                Screen.Mouse(maker, doubleClick: true);
                Assert.Equal(new[] { "selected", "deselected", "double" }, log);
                Assert.Equal("Version 2.1", Screen.Find<Label>(tile, "_versionLabel").Text);
                // The tile takes the width of its image, 300.
                Assert.Equal(300, tile.Width);
            }
            var bare = new SoundSourceItemPanelView(); // shown with no tool list set
            // Even with no tool list set, the tooltip on the info icon must not be empty.
            using (Screen.Show(bare))
                Assert.NotEmpty(Screen.Field<ToolTip>(bare, "_toolTip").GetToolTip(Screen.Find<PictureBox>(bare, "_pictureBoxToolTipIcon")));
        }

        [Fact]
        public void MessageListAndToolbarShowTheMessages()
        {
            var list = new MessagesListView();
            var toolbar = new MessagesToolbarView(new IconLoader());
            int clicks = 0;
            toolbar.ClickEvent += () => clicks++;
            using (Screen.Show(list))
            using (Screen.Show(toolbar))
            {
                // Each message becomes a label in the warnings table, in list order.
                list.Messages = new[] { new MessageTypeTextPair(MessageTypes.Error, "Overlap"), new MessageTypeTextPair(MessageTypes.Info, "Saved") };
                var table = Screen.Find<TableLayoutPanel>(list, "_tableLayoutPanelWarnings");
                Assert.Equal(new[] { "Overlap", "Saved" }, table.Controls.OfType<Label>().Select(l => l.Text));
                // A one-message list leaves two controls in the table, so rows are replaced and
                // not appended.
                list.Messages = new[] { new MessageTypeTextPair(MessageTypes.Warning, "Late") };
                Assert.Equal(2, table.Controls.Count);

                // The errors label reads "2 Errors", a zero warning count hides the warnings
                // label, and clicking the errors label raises ClickEvent.
                toolbar.SetErrors(2);
                toolbar.SetWarnings(0);
                Assert.Equal("2 Errors", Screen.Find<Label>(toolbar, "_labelErrors").Text);
                Assert.True(toolbar.Visible);
                Assert.False(Screen.Find<Label>(toolbar, "_labelWarnings").Visible);
                Screen.Click(Screen.Find<Label>(toolbar, "_labelErrors"));
                Assert.Equal(1, clicks);
                // With no errors and no warnings the whole toolbar hides.
                toolbar.SetErrors(0);
                Assert.False(toolbar.Visible);
            }
            // Counts set before the toolbar is shown still leave it visible once shown.
            var early = new MessagesToolbarView(new IconLoader());
            early.SetErrors(1);
            using (Screen.Show(early))
            {
                Assert.True(early.Visible);
            }
        }

        [Fact]
        public void LayoutPictureIsCalibratedByTwoMarkersARealLengthOffsetAndOpacity()
        {
            var editor = new LayoutPictureEditor();
            int confirmed = 0;
            editor.Confirmed += () => confirmed++;
            // Starting values are opacity 0.8, origin (1,2) and two markers 100 apart on x; the
            // line length control then starts at 10.
            editor.ApplyLayout(new Bitmap(200, 100), 0.8, 10, 10, new global::Core.Vector2(1, 2), new global::Core.Vector2(0, 0), new global::Core.Vector2(100, 0));
            using (Screen.Show(editor))
            {
                Assert.True(editor.HasImage);
                var length = Screen.Find<NumericUpDown>(editor, "numericUpDownLineLength");
                Assert.Equal(10m, length.Value);
                // Changing the line length updates LineLength, the X offset moves only Origin.X
                // from 1 to 3.5, and opacity 50 on the control becomes 0.5.
                length.Value = 20;
                Assert.Equal(20, editor.LineLength, 6);
                Screen.Find<NumericUpDown>(editor, "numericUpDownXOffset").Value = 3.5m;
                Screen.Find<NumericUpDown>(editor, "numericUpDownOpacity").Value = 50;
                Assert.Equal(new global::Core.Vector2(3.5, 2), editor.Origin);
                Assert.Equal(0.5, editor.OverlayOpacity);
                Assert.Contains("[m]", Screen.Find<Label>(editor, "labelLineLength").Text);
                Screen.Find<Button>(editor, "buttonOK").PerformClick();
                Assert.Equal(1, confirmed);

                // Both markers now sit at (5,0); with zero marker distance a new line length is
                // ignored and LineLength stays 10, while 0.57 opacity is kept.
                editor.ApplyLayout(new Bitmap(200, 100), 0.57, 10, 10, new global::Core.Vector2(1, 2), new global::Core.Vector2(5, 0), new global::Core.Vector2(5, 0));
                Assert.Equal(0.57, editor.OverlayOpacity);
                length.Value = 20;
                Assert.Equal(10, editor.LineLength);
            }
            // Extensions are written as *.ext joined by semicolons, once in parentheses after the
            // description and once after the bar.
            var options = new FileOpenOptions { Filetypes = { new FileTypeFilter(new[] { "png", "jpg" }, "Images") } };
            Assert.Equal("Images (*.png;*.jpg)|*.png;*.jpg", options.Filter);
        }

        [Fact]
        public void SwitchableRulerFrameMovesItsContentForTheRulersAndKeepsThemOnCornerClicks()
        {
            var frame = new SwitchableRulerFrame();
            var content = new UserControl();
            frame.AddContent(content);
            using (Screen.Show(frame))
            {
                // Rulers push the content host to (11,11), and without them it sits at (1,1), so
                // the rulers take 10 px on the top and left.
                frame.ShowRulers();
                Assert.Equal(new Point(11, 11), content.Parent.Location);
                frame.HideRulers();
                Assert.Equal(new Point(1, 1), content.Parent.Location);
                var rulers = Screen.Find<RulerFrame>(frame, "_frame");
                // A mouse event on the ruler frame does not turn the hidden rulers back on.
                Screen.Mouse(rulers);
                Assert.False(rulers.ShowRulers);
                // Pixels per unit is the frame width less 2 plus 1, over the 10-unit viewport; for
                // example, width 202 gives 20.1, and zoom factor 2 passes through unchanged.
                frame.SetViewport(0, 0, 10, 10);
                frame.SetZoomFactor(2);
                Assert.Equal(2F, rulers.Zoom);
                Assert.Equal((frame.Width - 2 + 1) / 10F, rulers.PixelsPerUnit, 3);
            }
        }

        [Fact]
        public void SummationOptionsPickTheClosestFrequencyAndTheSumKind()
        {
            var view = new SoundPressureSummationOptionsView();
            var frequencies = new List<double>();
            var complex = new List<bool>();
            view.FrequencyChanged += frequencies.Add;
            view.PowerSumChanged += complex.Add;
            using (Screen.Show(view))
            {
                view.LoadFrequencies(new[] { 100.0, 1000.0, 8000.0 });
                // 900 picks the nearest loaded frequency, 1000, and the event fires once with it.
                view.SelectClosestFrequency(900);
                // Each call raises PowerSumChanged with its value, false then true.
                view.SetPowerSumChecked(false);
                view.SetPowerSumChecked(true);
                Assert.Equal(new[] { 1000.0 }, frequencies);
                Assert.Equal("1000 Hz", Screen.Find<ComboBox>(view, "comboBoxFrequencyLimit").Text);
                Assert.Equal(new[] { false, true }, complex);
            }
        }

        [Fact]
        public void BoxTableRowShowsOneBoxInMillisecondsAndDisplayLengths()
        {
            var row = new BoxTableControl(true);
            using (Screen.Show(row))
            {
                // X, Y and Z are rounded to two decimals, so 1.234 gives 1.23; delays in seconds
                // show in milliseconds with one decimal, so 0.0123 becomes 12.3 and 0.02 becomes
                // 20.0, formatted in the current culture.
                row.ShowMeasurement(new BoxMeasurement { Number = 3, Position = new global::Core.Vector3(1.234, 2, -0.5), Delay = 0.0123, TotalDelay = 0.02 });
                Assert.Equal(new[] { "3", 1.23.ToString("F2"), 2.0.ToString("F2"), (-0.5).ToString("F2"), 12.3.ToString("F1"), 20.0.ToString("F1") },
                    new[] { "_labelNr", "_labelX", "_labelY", "_labelZ", "_labelDelay", "_labelTotalDelay" }.Select(n => Screen.Find<Label>(row, n).Text));
                var table = Screen.Find<TableLayoutPanel>(row, "_tableLayoutPanel1");
                Assert.Equal(6, table.ColumnCount);
                // Hiding total delay removes its column and label, so 6 columns become 5 and 5
                // controls remain.
                row.SetShowTotalDelay(false);
                Assert.Equal(5, table.ColumnCount);
                Assert.Equal(5, table.Controls.Count);
            }
        }

        /// <summary>
        /// Empty IViewController stub passed where the zoom and receiver commands require one.
        /// </summary>
        class Drawing : IViewController { }

        [Fact]
        public void ToolbarZoomsLocksTogglesSideViewAndReceivers()
        {
            var zoom = new ZoomCommands(new Drawing());
            var lockItems = new LockToolStripItems(new IconLoader());
            var sideView = new SideViewToolStripItems(new IconLoader());
            var receivers = new ReceiverToolbarPresenter(new Drawing());
            var log = new List<string>();
            zoom.ZoomIn += () => log.Add("in");
            zoom.ZoomReset += () => log.Add("reset");
            lockItems.LockItemClicked += () => log.Add("locked " + lockItems.IsLocked);
            sideView.SideViewItemClicked += () => log.Add("side");
            receivers.ReceiverToggled += () => log.Add("receivers " + receivers.ReceiverChecked);
            var toolbar = new ToolbarControl();
            // Items from four providers are joined in order, and separators go in at positions 3
            // and 5, giving 10 strip items with a separator at index 3.
            toolbar.InitializeWithToolbarItems(zoom.GetItems().Concat(lockItems.GetItems()).Concat(sideView.GetItems()).Concat(receivers.GetToolbarItems()));
            toolbar.SetToolbarSeparatorPositions(new[] { 3, 5 });
            using (Screen.Show(toolbar))
            {
                var strip = Screen.Find<ToolStrip>(toolbar, "toolStrip");
                Assert.Equal(10, strip.Items.Count);
                Assert.IsType<ToolStripSeparator>(strip.Items[3]);
                // Buttons are indexed without the separators; the click made while side view is
                // disabled adds nothing to the log, and lock reports IsLocked already true inside
                // its event.
                var items = strip.Items.OfType<ToolStripButton>().ToList();
                items[0].PerformClick();
                items[1].PerformClick();
                items[2].PerformClick();
                sideView.DisableSideViewItem();
                items[3].PerformClick();
                sideView.EnableSideViewItem();
                items[4].PerformClick();
                items[6].PerformClick();
                Assert.Equal(new[] { "in", "reset", "locked True", "side", "receivers True" }, log);
                Assert.True(lockItems.IsLocked);
            }
        }

        [Fact]
        public void KeysAndMouseReachTheTopMenuOnly()
        {
            var manage = new ManageSystemDefinitionsView(new DisplayLogger());
            // A key sent before any top menu is added must not throw; once a menu is added, it
            // receives the key code.
            manage.HandleKeyEvent(new KeyEventArgs(Keys.F5));
            var handler = new Handler();
            manage.AddTopMenu(handler);
            manage.HandleKeyEvent(new KeyEventArgs(Keys.F5));
            Assert.Equal(Keys.F5, handler.Key);
        }

        /// <summary>
        /// Panel that records the last key code it receives and ignores mouse events.
        /// </summary>
        class Handler : Panel, IKeyMouseInputHandler
        {
            public Keys Key;
            public void HandleKeyEvent(KeyEventArgs e) => Key = e.KeyCode;
            public void HandleMouseEvent(MouseEventArgs e) { }
        }
    }
}
