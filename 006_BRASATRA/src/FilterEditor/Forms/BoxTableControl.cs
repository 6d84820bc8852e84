/*
 * Shows one measurement as a single table row of labels: a number, three coordinates, a delay and,
 * optionally, a total delay. The constructor and SetShowTotalDelay choose a five-column or
 * six-column layout. Each switch clears the TableLayoutPanel and adds the same label instances
 * again with new percentage widths. ShowMeasurement only writes label texts and also updates the
 * total-delay label when it is not in the table, so it works before or after a layout switch.
 */
using System;
using System.Windows.Forms;
using s4fgi = BRASATRA.Focus.GUI.Interfaces;
using BRASATRA.Units;


namespace FilterEditor.Forms
{


  public class BoxTableControl: UserControl
  {
    private bool _showTotalDelay;

    #region Code gefeneriert vom Designer

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel1;
    private System.Windows.Forms.Label _labelNr;
    private System.Windows.Forms.Label _labelX;
    private System.Windows.Forms.Label _labelY;
    private System.Windows.Forms.Label _labelZ;
    private System.Windows.Forms.Label _labelDelay;
    private System.Windows.Forms.Label _labelTotalDelay;

    #endregion


    #region Konstruktoren und Destruktoren


    /// <summary>
    /// Initializes a new instance of the <see cref="BoxTableControl"/> class.
    /// </summary>
    /// <param name="showTotalDelay">if set to <c>true</c>, the total delay column is shown.</param>
    public BoxTableControl (bool showTotalDelay)
    {
      InitializeComponent();

      TabStop = false; // Don't allow users to access the "TableLayoutPanel" with the TAB-key.

      // Must be set before setHeader, which reads it. setHeader also replaces the six-column
      // layout that InitializeComponent built.
      _showTotalDelay = showTotalDelay;
      setHeader();
    }


    #endregion


    #region Schnittstellen- und Helferfunktionen.


    public void SetShowTotalDelay (bool showTotalDelay)
    {
      bool old_showTotalDelay = _showTotalDelay;

      // Setting the current value again does nothing, so the layout is rebuilt only on a real
      // change.
      if (old_showTotalDelay == showTotalDelay)
        return;

      _showTotalDelay = showTotalDelay;
      setHeader();
    }


    private void setHeader()
    {
      if (_showTotalDelay)
        setMultiDimHeader();
      else
        setSingleDimHeader();
    }


    /// <summary>
    /// The widths add up to 100 percent: 12 + 4 × 22.
    /// </summary>
    private void setSingleDimHeader()
    {
      clearHeader();

      _tableLayoutPanel1.Controls.Add (_labelNr, 0, 0);
      _tableLayoutPanel1.Controls.Add (_labelX, 1, 0);
      _tableLayoutPanel1.Controls.Add (_labelY, 2, 0);
      _tableLayoutPanel1.Controls.Add (_labelZ, 3, 0);
      _tableLayoutPanel1.Controls.Add (_labelDelay, 4, 0);

      _tableLayoutPanel1.ColumnStyles.Add (new ColumnStyle (SizeType.Percent, 12.00F));
      _tableLayoutPanel1.ColumnStyles.Add (new ColumnStyle (SizeType.Percent, 22.00F));
      _tableLayoutPanel1.ColumnStyles.Add (new ColumnStyle (SizeType.Percent, 22.00F));
      _tableLayoutPanel1.ColumnStyles.Add (new ColumnStyle (SizeType.Percent, 22.00F));
      _tableLayoutPanel1.ColumnStyles.Add (new ColumnStyle (SizeType.Percent, 22.00F));
      // With five columns, _labelTotalDelay stays outside the panel but keeps its text.
      _tableLayoutPanel1.ColumnCount = 5;
    }


    /// <summary>
    /// The widths add up to 100 percent: 12 + 4 × 15.75 + 25. The total-delay column is wider than
    /// each value column.
    /// </summary>
    private void setMultiDimHeader()
    {
      clearHeader();

      _tableLayoutPanel1.Controls.Add (_labelNr, 0, 0);
      _tableLayoutPanel1.Controls.Add (_labelX, 1, 0);
      _tableLayoutPanel1.Controls.Add (_labelY, 2, 0);
      _tableLayoutPanel1.Controls.Add (_labelZ, 3, 0);
      _tableLayoutPanel1.Controls.Add (_labelDelay, 4, 0);
      _tableLayoutPanel1.Controls.Add (_labelTotalDelay, 5, 0);

      _tableLayoutPanel1.ColumnStyles.Add (new ColumnStyle (SizeType.Percent, 12.00F));
      _tableLayoutPanel1.ColumnStyles.Add (new ColumnStyle (SizeType.Percent, 15.75F));
      _tableLayoutPanel1.ColumnStyles.Add (new ColumnStyle (SizeType.Percent, 15.75F));
      _tableLayoutPanel1.ColumnStyles.Add (new ColumnStyle (SizeType.Percent, 15.75F));
      _tableLayoutPanel1.ColumnStyles.Add (new ColumnStyle (SizeType.Percent, 15.75F));
      _tableLayoutPanel1.ColumnStyles.Add (new ColumnStyle (SizeType.Percent, 25.00F));
      _tableLayoutPanel1.ColumnCount = 6;
    }


    private void clearHeader()
    {
      // Removes the labels without disposing them, so the fields can add them again.
      _tableLayoutPanel1.Controls.Clear();
      // Without this, the Add calls would append to the old styles and leave 10 or 11 column
      // styles.
      _tableLayoutPanel1.ColumnStyles.Clear();
    }


    /// <summary>
    /// Shows the values in <paramref name="coordinate"/> as a line in the table-like structure.
    /// </summary>
    public void ShowMeasurement (s4fgi.BoxMeasurement coordinate)
    {
      _labelNr.Text = coordinate.Number.ToString();
      // Each of the three values, indices 0 to 2 of Position, passes through ToDisplayLength and is formatted
      // with two decimals in the current culture. For example, 3.14159 becomes "3.14", or "3,14"
      // where the decimal separator is a comma.
      _labelX.Text = String.Format ("{0:F2}", NumberConverter.ToDisplayLength (coordinate.Position[0]));
      _labelY.Text = String.Format ("{0:F2}", NumberConverter.ToDisplayLength (coordinate.Position[1]));
      _labelZ.Text = String.Format ("{0:F2}", NumberConverter.ToDisplayLength (coordinate.Position[2]));
      // Delay and TotalDelay are multiplied by 1000 and shown with one decimal, so 0.0123 becomes "12.3".
      // The total delay is written even while its column is hidden.
      _labelDelay.Text = String.Format ("{0:F1}", 1000 * coordinate.Delay);
      _labelTotalDelay.Text = String.Format ("{0:F1}", 1000 * coordinate.TotalDelay);
    }


      #endregion


    #region Vom Komponenten-Designer generierter Code
		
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


    /// <summary> 
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BoxTableControl));
      this._tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this._labelNr = new System.Windows.Forms.Label();
      this._labelX = new System.Windows.Forms.Label();
      this._labelY = new System.Windows.Forms.Label();
      this._labelZ = new System.Windows.Forms.Label();
      this._labelDelay = new System.Windows.Forms.Label();
      this._labelTotalDelay = new System.Windows.Forms.Label();
      this._tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // _tableLayoutPanel1
      // 
      resources.ApplyResources(this._tableLayoutPanel1, "_tableLayoutPanel1");
      this._tableLayoutPanel1.Controls.Add(this._labelNr, 0, 0);
      this._tableLayoutPanel1.Controls.Add(this._labelX, 1, 0);
      this._tableLayoutPanel1.Controls.Add(this._labelY, 2, 0);
      this._tableLayoutPanel1.Controls.Add(this._labelZ, 3, 0);
      this._tableLayoutPanel1.Controls.Add(this._labelDelay, 4, 0);
      this._tableLayoutPanel1.Controls.Add(this._labelTotalDelay, 5, 0);
      this._tableLayoutPanel1.Name = "_tableLayoutPanel1";
      // 
      // _labelNr
      // 
      resources.ApplyResources(this._labelNr, "_labelNr");
      this._labelNr.Name = "_labelNr";
      // 
      // _labelX
      // 
      resources.ApplyResources(this._labelX, "_labelX");
      this._labelX.Name = "_labelX";
      // 
      // _labelY
      // 
      resources.ApplyResources(this._labelY, "_labelY");
      this._labelY.Name = "_labelY";
      // 
      // _labelZ
      // 
      resources.ApplyResources(this._labelZ, "_labelZ");
      this._labelZ.Name = "_labelZ";
      // 
      // _labelDelay
      // 
      resources.ApplyResources(this._labelDelay, "_labelDelay");
      this._labelDelay.Name = "_labelDelay";
      // 
      // _labelTotalDelay
      // 
      resources.ApplyResources(this._labelTotalDelay, "_labelTotalDelay");
      this._labelTotalDelay.Name = "_labelTotalDelay";
      // 
      // BoxTableControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._tableLayoutPanel1);
      this.Name = "BoxTableControl";
      this._tableLayoutPanel1.ResumeLayout(false);
      this._tableLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);

    }
		
    #endregion

  }
}
