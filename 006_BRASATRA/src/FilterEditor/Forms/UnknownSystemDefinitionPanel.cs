/*
 * Shows the name, version, file name and banner of one system definition and offers an import
 * button that hands the definition back through a callback. The constructor fills everything once
 * from _confdef. The button is enabled only when IsValid and IsSupported both hold. _labelInvalid then shows
 * GuiStrings.vvnz when IsValid fails, vvnr when only IsSupported fails, and nothing otherwise. A click
 * disables the button before the callback runs.
 */
using System;
using System.Windows.Forms;

using BRASATRA.Focus.GUI.WinForms;
using s4fgi = BRASATRA.Focus.GUI.Interfaces;


namespace FilterEditor.Forms
{

  /// <summary>
  /// A control that shows the filename, version and name of an unknown system definition to be read (it is definitely
  /// decided that it's an unknown system - have a look somewhere else).
  /// </summary>
  public class UnknownSystemDefinitionPanel: UserControl
  {
    private readonly s4fgi.SystemDefinitionInfo _confdef;         // The system definition to represent.
    private readonly Action<s4fgi.SystemDefinitionInfo, Control> _callback;     // The method being called in case the user wants to import the definition.

    #region Code gefeneriert vom Designer

    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.Button _buttonImport;
    private System.Windows.Forms.Label _labelName;
    private System.Windows.Forms.Label _labelFilename;
    private System.Windows.Forms.Label _labelVersion;
    private System.Windows.Forms.PictureBox _banner;
    private System.Windows.Forms.Label _labelFilenameValue;
    private System.Windows.Forms.Label _labelNameValue;
    private System.Windows.Forms.Label _labelVersionValue;
    private System.Windows.Forms.Label _labelInvalid;
    private System.Windows.Forms.Panel panel1;

    #endregion


		#region Konstruktoren und Destruktoren
		
    /// <summary>
    /// Initializes a new instance of the <see cref="UnknownSystemDefinitionPanel"/> class.
    /// </summary>
    /// <param name="confdef">The system definition to show.</param>
    /// <param name="callback">The method to be called when the user clicks the import button.</param>
    public UnknownSystemDefinitionPanel (s4fgi.SystemDefinitionInfo confdef, Action<s4fgi.SystemDefinitionInfo, Control> callback)
    {
      // Must run first, because it creates the labels, banner and button that the lines below
      // assign.
      InitializeComponent();

      _confdef = confdef;
      _callback = callback;

      _labelNameValue.Text = _confdef.Name;
      _labelVersionValue.Text = _confdef.Version;
      _labelFilenameValue.Text = _confdef.FileName;
      _banner.Image = _confdef.Banner;

      _buttonImport.Enabled = _confdef.IsValid && _confdef.IsSupported;

      // Cleared first so that a definition passing both checks shows no text, whatever the
      // resources set.
      _labelInvalid.Text = String.Empty;

      // IsValid is tested before IsSupported, so a definition failing both shows only vvnz.
      if (!_confdef.IsValid)
        _labelInvalid.Text = GuiStrings.vvnz;
      else
        if (!_confdef.IsSupported)
          _labelInvalid.Text = GuiStrings.vvnr;
    }


    #endregion


    #region Eventhandler


    /// <summary>
    /// Disabling the button before the callback stops repeated clicks from importing twice; this
    /// class never enables it again. A null callback throws NullReferenceException here.
    /// </summary>
    private void onButtonImportClicked (object sender, EventArgs e)
    {
      _buttonImport.Enabled = false;
      // The callback receives this panel as its Control argument, along with the definition.
      _callback (_confdef, this);
    }


    #endregion


    #region Vom Komponenten-Designer generierter Code
		
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if(disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    /// <summary> 
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UnknownSystemDefinitionPanel));
      this._buttonImport = new System.Windows.Forms.Button();
      this._labelName = new System.Windows.Forms.Label();
      this._labelFilename = new System.Windows.Forms.Label();
      this._labelVersion = new System.Windows.Forms.Label();
      this._banner = new System.Windows.Forms.PictureBox();
      this._labelFilenameValue = new System.Windows.Forms.Label();
      this._labelNameValue = new System.Windows.Forms.Label();
      this._labelVersionValue = new System.Windows.Forms.Label();
      this._labelInvalid = new System.Windows.Forms.Label();
      this.panel1 = new System.Windows.Forms.Panel();
      ((System.ComponentModel.ISupportInitialize)(this._banner)).BeginInit();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // _buttonImport
      // 
      resources.ApplyResources(this._buttonImport, "_buttonImport");
      this._buttonImport.Name = "_buttonImport";
      this._buttonImport.UseVisualStyleBackColor = true;
      this._buttonImport.Click += new System.EventHandler(this.onButtonImportClicked);
      // 
      // _labelName
      // 
      resources.ApplyResources(this._labelName, "_labelName");
      this._labelName.Name = "_labelName";
      // 
      // _labelFilename
      // 
      resources.ApplyResources(this._labelFilename, "_labelFilename");
      this._labelFilename.Name = "_labelFilename";
      // 
      // _labelVersion
      // 
      resources.ApplyResources(this._labelVersion, "_labelVersion");
      this._labelVersion.Name = "_labelVersion";
      // 
      // _banner
      // 
      resources.ApplyResources(this._banner, "_banner");
      this._banner.Name = "_banner";
      this._banner.TabStop = false;
      // 
      // _labelFilenameValue
      // 
      this._labelFilenameValue.AutoEllipsis = true;
      resources.ApplyResources(this._labelFilenameValue, "_labelFilenameValue");
      this._labelFilenameValue.Name = "_labelFilenameValue";
      // 
      // _labelNameValue
      // 
      this._labelNameValue.AutoEllipsis = true;
      resources.ApplyResources(this._labelNameValue, "_labelNameValue");
      this._labelNameValue.Name = "_labelNameValue";
      // 
      // _labelVersionValue
      // 
      resources.ApplyResources(this._labelVersionValue, "_labelVersionValue");
      this._labelVersionValue.Name = "_labelVersionValue";
      // 
      // _labelInvalid
      // 
      resources.ApplyResources(this._labelInvalid, "_labelInvalid");
      this._labelInvalid.Name = "_labelInvalid";
      // 
      // panel1
      // 
      this.panel1.BackColor = System.Drawing.SystemColors.Window;
      this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panel1.Controls.Add(this._banner);
      this.panel1.Controls.Add(this._labelName);
      this.panel1.Controls.Add(this._labelFilenameValue);
      this.panel1.Controls.Add(this._labelFilename);
      this.panel1.Controls.Add(this._labelNameValue);
      this.panel1.Controls.Add(this._labelVersion);
      this.panel1.Controls.Add(this._labelVersionValue);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // UnknownSystemDefinitionPanel
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.panel1);
      this.Controls.Add(this._labelInvalid);
      this.Controls.Add(this._buttonImport);
      this.MaximumSize = new System.Drawing.Size(572, 106);
      this.MinimumSize = new System.Drawing.Size(572, 106);
      this.Name = "UnknownSystemDefinitionPanel";
      ((System.ComponentModel.ISupportInitialize)(this._banner)).EndInit();
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.ResumeLayout(false);

    }


    #endregion


  }
}
