using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Drawing.Themes;
using BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.GUI.WinForms.ExtendedControls;

namespace BRASATRA.Focus.GUI.WinForms
{
   /// <summary>
   /// Configuration panel for box inputs.
   /// </summary>
   internal partial class SidoraBoxInputConfigPanel : UserControl, IBoxInputConfigPanel
   {
      #region Construction

      /// <summary>
      /// Constructor.
      /// </summary>
      public SidoraBoxInputConfigPanel()
      {
         // UpdateInput fills these lists with one entry per box input.
         _comboBoxList = new List<ComboBox>();
         _labelList = new List<Label>();

         InitializeComponent();
      }
      #endregion

      #region FITNESSE_TEST_FUNCTIONS

#pragma warning disable 612
      /// <summary>
      /// Get name of filter group
      /// </summary>
      /// <returns></returns>
      [Obsolete("Fitnesse test runner access.")]
      internal string FilterGroupName
      {
         get { return _groupBoxFilterMenu.Text; }
      }

      /// <summary>
      /// Get and set current input configuration
      /// </summary>
      /// <returns></returns>
      [Obsolete("Fitnesse test runner access.")]
      internal string CurrentInputConfiguration
      {
         get { return _comboBoxInputConfig.Text; }
         // A matching selection raises SelectedIndexChanged, which sets the node's CurrentConfig.
         set { _comboBoxInputConfig.Text = value; }
      }

      /// <summary>
      /// Gets list of current filter options in the box config dropdown menu
      /// </summary>
      /// <returns>list concatenated as single string</returns>
      [Obsolete("Fitnesse test runner access.")]
      internal string FilterOptionsList
      {
         get
         {
            // Aggregate has no seed, so an empty drop-down throws instead of returning an empty
            // string. Items are joined with commas, e.g. "A,B,C".
            return _comboBoxInputConfig.Items.Cast<object>().Select(o => o.ToString())
               .Aggregate((first, second) => string.Format("{0},{1}", first, second));
         }
      }

      /// <summary>
      /// Get label at position 'index'
      /// </summary>
      /// <param name="index">list index, starting at 1</param>
      /// <returns></returns>
      [Obsolete("Fitnesse test runner access.")]
      internal string GetLabelByIndex(int index)
      {
         if (_labelList.Any() == false) return "";
         // The index is 1-based, so index 1 reads the first label and 0 throws. A hidden label
         // reads as "", the same as having no labels. Labels are hidden when no input offers more
         // than one option.
         return _labelList[index - 1].Visible ? _labelList[index - 1].Text : "";
      }

      /// <summary>
      /// Get number of current filter menus
      /// </summary>
      /// <returns></returns>
      [Obsolete("Fitnesse test runner access.")]
      internal int GetFilterMenuCount()
      {
         // This count includes hidden menus.
         return _comboBoxList.Count;
      }

      /// <summary>
      /// Gets text of current filter menu at dropdown position 'index'
      /// </summary>
      /// <param name="index">list index, starting at 1</param>
      /// <returns>text of the filter menu</returns>
      [Obsolete("Fitnesse test runner access.")]
      internal string GetFilterMenuText(int index)
      {
         if (_comboBoxList.Any() == false) return "";
         // The index is 1-based. A hidden menu reads as "", so tests cannot tell it from an empty
         // one.
         return _comboBoxList[index - 1].Visible ? _comboBoxList[index - 1].Text : "";
      }

      /// <summary>
      /// Sets text of current filter menu at dropdown position 'index'
      /// </summary>
      /// <param name="index">list index, starting at 1</param>
      /// <param name="text">Text to set</param>
      /// <returns>always 0</returns>
      [Obsolete("Fitnesse test runner access.")]
      internal int SetFilterMenuText(int index, string text)
      {
         // Selecting by text raises SelectedIndexChanged, which writes the chosen value to the
         // node's input. There is no empty-list guard here.
         _comboBoxList[index - 1].Text = text;
         return 0;
      }

      /// <summary>
      /// Gets list of current filter menu options at dropdown position 'index'
      /// </summary>
      /// <param name="index">list index, starting at 1</param>
      /// <returns>list concatenated as single string</returns>
      [Obsolete("Fitnesse test runner access.")]
      internal string GetFilterMenuOptionsList(int index)
      {
         if (_comboBoxList.Any() == false)
         {
            return "";
         }
         // Aggregate has no seed, so a drop-down with no options throws, even though menus exist.
         return _comboBoxList[index - 1].Items.Cast<object>().Select(o => o.ToString())
            .Aggregate((first, second) => string.Format("{0},{1}", first, second));
      }

#pragma warning restore 612
      #endregion
   }
}
