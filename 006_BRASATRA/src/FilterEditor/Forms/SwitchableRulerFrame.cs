/*
 * Places a content control inside a panel laid over _frame and moves and resizes that panel to one
 * of two layouts, chosen by _frame.ShowRulers. ShowRulers and HideRulers set it and apply their layout
 * at once. On Load, the current ShowRulers picks the same layout. SetViewport and SetZoomFactor only
 * compute values and write them into _frame.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using s4fgi = BRASATRA.Focus.GUI.Interfaces;
using s3g = BRASATRA.GUI;


namespace FilterEditor.Forms
{
  public class SwitchableRulerFrame: UserControl, s4fgi.IRulerFrame
  {
    private System.ComponentModel.IContainer components = null;

    private s3g.RulerFrame _frame;
    private Panel _mainAreaPanel;
 


    public SwitchableRulerFrame()
    {
      InitializeComponent();
      // Load applies the layout that matches the initial ShowRulers; without it, the panel keeps its
      // fixed position from InitializeComponent until ShowRulers or HideRulers is called.
      Load += frameLoaded;
      _frame.CornerClick += onFrameEvent;
    }


    private void frameLoaded (object sender, EventArgs e)
    {
      if (_frame.ShowRulers)
        innerFrameLoaded();
      else
        outerFrameLoaded();
    }

    /// <summary>
    /// Sets Handled on every CornerClick event without looking at the other arguments.
    /// </summary>
    private void onFrameEvent (object sender, s3g.RulerFrameEventArgs e)
    {
      e.Handled = true;
    }


    public void ShowRulers ()
    {
      _frame.ShowRulers = true;
      innerFrameLoaded();
    }


    /// <summary>
    /// Leaves a margin of RulerWidth + 1 pixels at the top and left and 1 pixel at the right and bottom.
    /// For example, RulerWidth 10 on a 515 by 515 control puts the panel at (11,11) with a size of 503 by
    /// 503.
    /// </summary>
    private void innerFrameLoaded()
    {
      _mainAreaPanel.Location = new Point(_frame.RulerWidth+1, _frame.RulerWidth+1);
      _mainAreaPanel.Width = Width-_frame.RulerWidth-2;
      _mainAreaPanel.Height = Height-_frame.RulerWidth-2;
    }


    public void HideRulers ()
    {
      _frame.ShowRulers = false;
      outerFrameLoaded();
    }


    /// <summary>
    /// Fills the whole control except a one-pixel border; PanelX then returns 1.
    /// </summary>
    private void outerFrameLoaded()
    {
      _mainAreaPanel.Location = new Point(1,1);
      _mainAreaPanel.Width = Width-2;
      _mainAreaPanel.Height = Height-2;
    }


    /// <summary>
    /// Example: with x1 0, x2 100 and a panel width of 499, scale is 500/100 = 5; a panel X of 11
    /// gives oldCenterX 11/5/2 = 1.1. Equal x1 and x2 divide by zero and give an infinite scale.
    /// </summary>
    public void SetViewport (double x1, double y1, double x2, double y2)
    {
      double centerX = (x2 + x1) / 2;
      double centerY = (y2 + y1) / 2;
      double scale = (_mainAreaPanel.Width+1) / (x2 - x1);
      double oldCenterX = (_mainAreaPanel.Location.X / scale) / 2;
      double oldCenterY = (_mainAreaPanel.Location.Y / scale) / 2;

      _frame.Origin = new PointF ((float)(-centerX+oldCenterX), (float)(-centerY-oldCenterY));
      _frame.PixelsPerUnit = (float)scale;
    }


    /// <summary>
    /// Throws InvalidCastException unless area is a UserControl. Fill docking makes the content
    /// follow every panel resize done by the layout methods.
    /// </summary>
    public void AddContent (object area)
    {
      var c = ((UserControl)area);
      c.Dock = DockStyle.Fill;
      _mainAreaPanel.Controls.Add(c);
    }


    public object GetControl()
    {
      return this;
    }


    public int PanelX
    {
      get { return _mainAreaPanel.Location.X; }
    }


    public void SetZoomFactor (double offset)
    {
      _frame.Zoom = (float)offset;
    }



    #region Code gefeneriert vom Designer

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose (bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose (disposing);
    }


    #region Vom Komponenten-Designer generierter Code

    /// <summary> 
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SwitchableRulerFrame));
      this._frame = new s3g.RulerFrame();
      this._mainAreaPanel = new System.Windows.Forms.Panel();
      this.SuspendLayout();
      // 
      // _frame
      // 
      this._frame.sgqj = false;
      this._frame.RulerColor = System.Drawing.Color.Black;
      this._frame.Center = ((System.Drawing.PointF)(resources.GetObject("_frame.Center")));
      this._frame.MarkerColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(187)))));
      this._frame.Cursor = System.Windows.Forms.Cursors.Default;
      this._frame.Dock = System.Windows.Forms.DockStyle.Fill;
      this._frame.Location = new System.Drawing.Point(0, 0);
      this._frame.Name = "_frame";
      this._frame.Origin = ((System.Drawing.PointF)(resources.GetObject("_frame.Origin")));
      this._frame.TickSpacing = 10F;
      this._frame.Size = new System.Drawing.Size(515, 515);
      this._frame.PageSize = new System.Drawing.Size(100, 100);
      this._frame.TabIndex = 0;
      this._frame.UpperLeft = ((System.Drawing.PointF)(resources.GetObject("_frame.UpperLeft")));
      this._frame.ShowFrame = false;
      this._frame.ShowGrid = false;
      this._frame.ShowRulers = true;
      this._frame.ShowCenter = false;
      // 
      // _mainAreaPanel
      // 
      this._mainAreaPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._mainAreaPanel.Location = new System.Drawing.Point(14, 14);
      this._mainAreaPanel.Name = "_mainAreaPanel";
      this._mainAreaPanel.Size = new System.Drawing.Size(500, 500);
      this._mainAreaPanel.TabIndex = 1;
      // 
      // SwitchableRulerFrame
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._mainAreaPanel);
      this.Controls.Add(this._frame);
      this.DoubleBuffered = true;
      this.Name = "SwitchableRulerFrame";
      this.Size = new System.Drawing.Size(515, 515);
      this.ResumeLayout(false);

    }
		
    #endregion

    #endregion


  }



}
