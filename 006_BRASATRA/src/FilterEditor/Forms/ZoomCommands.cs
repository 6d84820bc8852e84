/*
 * Builds three toolbar buttons and turns their clicks into the ZoomIn, ZoomOut and ZoomReset
 * events. The constructor sets up each button through initButton, which also gives it _drawer, and
 * then subscribes the click handlers. GetItems returns the buttons for a toolbar to host. Each
 * handler passes its event to ActionInvoker.SafeInvoke instead of raising it directly.
 */
using System;
using System.Collections.Generic;

using BRASATRA.Focus.GUI.WinForms;
using s4fgi = BRASATRA.Focus.GUI.Interfaces;
using s4gwe = BRASATRA.GUI.WinForms.Extensions;
using s4dti = BRASATRA.Drawing.Themes.Interfaces;
using ActionInvoker = Core.DelegateExtensions;


namespace FilterEditor.Forms
{


  /// <summary>
  /// A class offering several functionalities regarding a 2D drawer's view.
  /// </summary>
  public class ZoomCommands: s4fgi.IZoomCommands
  {
    private readonly s4dti.IViewController _drawer;

    private readonly s4gwe.ToolbarButton _zoomIn_button = new s4gwe.ToolbarButton();
    private readonly s4gwe.ToolbarButton _zoomOut_button = new s4gwe.ToolbarButton();
    private readonly s4gwe.ToolbarButton _setNormalView_button = new s4gwe.ToolbarButton();


    /// <summary>
    /// Initializes a new instance of the <see cref="ZoomCommands"/> class.
    /// </summary>
    /// <param name="drawer">The drawer to interact with.</param>
    public ZoomCommands (s4dti.IViewController drawer)
    {
      _drawer = drawer;
      initButton (_zoomIn_button, "zoom+_16x16", GuiStrings.vvpc);
      initButton (_zoomOut_button, "zoom-_16x16", GuiStrings.vvpd);
      initButton (_setNormalView_button, "zoom0_16x16", GuiStrings.vvoj);

      _zoomIn_button.Click += new EventHandler (_zoomIn_button_Click);
      _zoomOut_button.Click += new EventHandler (_zoomOut_button_Click);
      _setNormalView_button.Click += new EventHandler (_setNormalView_button_Click);
    }


    #region schnittstelle


    /// <summary>
    /// Returns a new list on each call but the same button instances. The order is zoom in, reset,
    /// zoom out, unlike the order in which they were built.
    /// </summary>
    public IEnumerable<object> GetItems()
    {
      return new List<object>()
        {
          _zoomIn_button,
          _setNormalView_button,
          _zoomOut_button
        };
    }


    public event Action ZoomIn;


    public event Action ZoomOut;


    public event Action ZoomReset;


    #endregion
    #region implementierung


    /// <summary>
    /// Gives every button the same padding and size, 23 by 22, and an image-only display style;
    /// text and imageTag vary per button.
    /// </summary>
    private void initButton (s4gwe.ToolbarButton item, string imageTag, string text)
    {
      item.ViewController = _drawer;
      item.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      item.ImageName = imageTag;
      item.IsThemed = false;
      item.Padding = new System.Windows.Forms.Padding (1);
      item.Size = new System.Drawing.Size (23, 22);
      item.Text = text;
    }


    /// <summary>
    /// All three handlers ignore sender and e, so each button maps to exactly one event.
    /// </summary>
    private void _zoomIn_button_Click (object sender, EventArgs e)
    {
      ActionInvoker.SafeInvoke (ZoomIn);
    }


    private void _zoomOut_button_Click (object sender, EventArgs e)
    {
      ActionInvoker.SafeInvoke (ZoomOut);
    }


    private void _setNormalView_button_Click (object sender, EventArgs e)
    {
      ActionInvoker.SafeInvoke (ZoomReset);
    }


    #endregion


  }
}
