/*
 * A Windows Forms dialog that collects HTML export options: an image folder name, a scaling
 * percentage, one file per page, page separator lines, a kind of links and a location for those
 * links. Each public property reads or writes its control directly, and some setters change the
 * value they are given so that dependent options stay consistent with Paginated and PagePerFile.
 * The three link-kind radio buttons share one CheckedChanged handler, which enables the allowed
 * locations and checks a default one. ProcessPaginated and Init adjust which controls are
 * available from the paginated flag and from whether the document has outlines. Callers should set
 * GenerateOutline or GeneratePageLinks before LinksLocation, because changing the link kind makes
 * the handler overwrite the location with its default.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.Localization;

namespace C1.FenleVel.Export
{
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  [SmartAssembly.Attributes.DoNotObfuscateType()]
  [EndUserLocalizeOptions()]
  public class HtmlOptionsForm : ComplexExporterOptionsForm
  {
    /// <summary>
    /// Dispose releases this container only when it is non-null.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool HasOutlines
    {
      get
      {
        // True only when Utils.AsTelviLor returns a non-null document with at least one outline,
        // so a null document or zero outlines gives false.
        TelviLor doc = Utils.AsTelviLor(Document);
        return doc != null && doc.Outlines.Count > 0;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual string ImageFolder
    {
      get
      {
        return m_txtImageFolder.Text;
      }
      set
      {
        m_txtImageFolder.Text = value;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual float Scaling
    {
      get
      {
        // The control allows 10 to 500 and starts at 100, so the default scaling is 100 percent.
        return (float)m_txtScaling.Value;
      }
      set
      {
        // NumericUpDown throws ArgumentOutOfRangeException for a value outside 10 to 500, for
        // example 5.
        m_txtScaling.Value = (decimal)value;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool PagePerFile
    {
      get
      {
        // Returns false while not paginated, even if the checkbox is still checked.
        if (!Paginated)
          return false;
        return m_chkPagePerFile.Checked;
      }
      set
      {
        if (!Paginated)
          value = false;
        m_chkPagePerFile.Checked = value;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool GeneratePageSeparators
    {
      get
      {
        // Reported only without one file per page, so PagePerFile true with the box checked gives
        // false.
        return !PagePerFile && m_chkGeneratePageSeparators.Checked;
      }
      set
      {
        if (PagePerFile)
          value = false;
        m_chkGeneratePageSeparators.Checked = value;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool GenerateOutline
    {
      get
      {
        // The three link-kind buttons share m_grpLinks, so at most one of GenerateOutline and
        // GeneratePageLinks is true at a time.
        return m_rbtnLinksOutline.Checked;
      }
      set
      {
        m_rbtnLinksOutline.Checked = value;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool GeneratePageLinks
    {
      get
      {
        return m_rbtnLinksPageLinks.Checked;
      }
      set
      {
        m_rbtnLinksPageLinks.Checked = value;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual HtmlExporter.LinksLocationsEnum LinksLocation
    {
      get
      {
        // Tests the buttons in order and returns the first checked one, falling back to None when
        // no button is checked.
        if (m_rbtnLinksLocationNone.Checked)
          return HtmlExporter.LinksLocationsEnum.None;
        if (m_rbtnLinksLocationTopPage.Checked)
          return HtmlExporter.LinksLocationsEnum.TopPage;
        if (m_rbtnLinksLocationTopFrame.Checked)
          return HtmlExporter.LinksLocationsEnum.TopFrame;
        if (m_rbtnLinksLocationLeftFrame.Checked)
          return HtmlExporter.LinksLocationsEnum.LeftFrame;
        if (m_rbtnLinksLocationRightFrame.Checked)
          return HtmlExporter.LinksLocationsEnum.RightFrame;
        if (m_rbtnLinksLocationBottomFrame.Checked)
          return HtmlExporter.LinksLocationsEnum.BottomFrame;
        return HtmlExporter.LinksLocationsEnum.None;
      }
      set
      {
        // With no link kind selected, the location is forced to None and the given value is
        // ignored.
        if (!GenerateOutline && !GeneratePageLinks)
        {
          m_rbtnLinksLocationNone.Checked = true;
          return;
        }
        // Every button is assigned, so only the button that matches value ends up checked.
        m_rbtnLinksLocationNone.Checked = (value == HtmlExporter.LinksLocationsEnum.None);
        m_rbtnLinksLocationTopPage.Checked = (value == HtmlExporter.LinksLocationsEnum.TopPage);
        m_rbtnLinksLocationTopFrame.Checked = (value == HtmlExporter.LinksLocationsEnum.TopFrame);
        m_rbtnLinksLocationLeftFrame.Checked = (value == HtmlExporter.LinksLocationsEnum.LeftFrame);
        m_rbtnLinksLocationRightFrame.Checked = (value == HtmlExporter.LinksLocationsEnum.RightFrame);
        m_rbtnLinksLocationBottomFrame.Checked = (value == HtmlExporter.LinksLocationsEnum.BottomFrame);
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public HtmlOptionsForm()
    {
      // The controls must exist before LocalizeControl can apply localized strings to them.
      InitializeComponent();
      C1.Win.Localization.StringsManager.LocalizeControl(typeof(C1.FenleVel.Localization.Strings), this, typeof(HtmlOptionsForm));
    }

    #region Events
    /// <summary>
    /// Adds link and page options to the base handling of Paginated. The non-paginated branch
    /// clears every dependent choice back to its off or None state. The paginated branch leaves the
    /// location group to the link-kind handler.
    /// </summary>
    protected override void ProcessPaginated()
    {
      base.ProcessPaginated();
      if (Paginated)
      {
        m_grpLinks.Enabled = true;
        m_chkPagePerFile.Enabled = true;
        m_rbtnLinksPageLinks.Enabled = true;
        m_chkGeneratePageSeparators.Enabled = true;
      }
      else
      {
        m_chkPagePerFile.Enabled = false;
        m_chkPagePerFile.Checked = false;
        m_rbtnLinksPageLinks.Enabled = false;
        // Unchecking m_chkPagePerFile two lines above fires its handler, which re-enables the
        // separators box, so it has to be disabled again after that.
        m_chkGeneratePageSeparators.Enabled = false;
        m_chkGeneratePageSeparators.Checked = false;
        m_grpLinksLocation.Enabled = false;
        m_rbtnLinksLocationNone.Checked = true;
        m_grpLinks.Enabled = false;
        // If this button was not already checked, checking it raises the shared handler, which
        // also disables every location option.
        m_rbtnLinksNone.Checked = true;
      }
    }

    protected override void Init()
    {
      base.Init();
      TelviLor doc = Utils.AsTelviLor(Document);
      // Uses the same outline test as HasOutlines, so documents without outlines cannot select the
      // outline option.
      m_rbtnLinksOutline.Enabled = (doc != null && doc.Outlines.Count > 0);
    }

    private void m_chkPagePerFile_CheckedChanged(object sender, EventArgs e)
    {
      // One file per page and separators exclude each other, so checking page per file disables
      // and clears separators, and unchecking it enables them again.
      m_chkGeneratePageSeparators.Enabled = !m_chkPagePerFile.Checked;
      if (m_chkPagePerFile.Checked)
        m_chkGeneratePageSeparators.Checked = false;
    }

    /// <summary>
    /// Shared by all three link-kind buttons and driven by the current checked state rather than by
    /// sender. A switch raises CheckedChanged on both the old and the new button, and both calls
    /// reach the same result.
    /// </summary>
    private void m_rbtnLinksNone_CheckedChanged(object sender, EventArgs e)
    {
      if (m_rbtnLinksNone.Checked)
      {
        m_rbtnLinksLocationNone.Checked = true;
        m_rbtnLinksLocationNone.Enabled = true;
        m_rbtnLinksLocationTopPage.Enabled = false;
        m_rbtnLinksLocationLeftFrame.Enabled = false;
        m_rbtnLinksLocationTopFrame.Enabled = false;
        m_rbtnLinksLocationRightFrame.Enabled = false;
        m_rbtnLinksLocationBottomFrame.Enabled = false;
        m_grpLinksLocation.Enabled = false;
      }
      else if (m_rbtnLinksOutline.Checked)
      {
        // An outline allows only the left or right frame.
        m_rbtnLinksLocationNone.Enabled = false;
        m_rbtnLinksLocationTopPage.Enabled = false;
        m_rbtnLinksLocationLeftFrame.Enabled = true;
        m_rbtnLinksLocationTopFrame.Enabled = false;
        m_rbtnLinksLocationRightFrame.Enabled = true;
        m_rbtnLinksLocationBottomFrame.Enabled = false;
        // LeftFrame becomes the default, which replaces any location that was set earlier.
        m_rbtnLinksLocationLeftFrame.Checked = true;
        m_grpLinksLocation.Enabled = true;
      }
      else if (m_rbtnLinksPageLinks.Checked)
      {
        m_rbtnLinksLocationNone.Enabled = false;
        m_rbtnLinksLocationTopPage.Enabled = true;
        m_rbtnLinksLocationLeftFrame.Enabled = true;
        m_rbtnLinksLocationTopFrame.Enabled = true;
        m_rbtnLinksLocationRightFrame.Enabled = true;
        m_rbtnLinksLocationBottomFrame.Enabled = true;
        // Page links allow every location except None, and TopPage is the default.
        m_rbtnLinksLocationTopPage.Checked = true;
        m_grpLinksLocation.Enabled = true;
      }
      else
      {
        // Reached when no link-kind button is checked, for example after GeneratePageLinks is set
        // to false.
        m_rbtnLinksLocationNone.Enabled = false;
        m_rbtnLinksLocationTopPage.Enabled = false;
        m_rbtnLinksLocationLeftFrame.Enabled = false;
        m_rbtnLinksLocationTopFrame.Enabled = false;
        m_rbtnLinksLocationRightFrame.Enabled = false;
        m_rbtnLinksLocationBottomFrame.Enabled = false;
        m_grpLinksLocation.Enabled = false;
        m_rbtnLinksLocationNone.Checked = true;
      }
    }
    #endregion

    #region Dispose
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out and wires the added controls and repositions the inherited buttons. The location
    /// buttons start disabled with None checked, and the page-links option and the separators box
    /// start disabled until ProcessPaginated enables them. Each SetChildIndex call with 0 brings
    /// that control to the front of the z-order.
    /// </summary>
    private void InitializeComponent()
    {
      this.m_txtImageFolder = new System.Windows.Forms.TextBox();
      this.m_lblImagesFolder = new System.Windows.Forms.Label();
      this.m_txtScaling = new System.Windows.Forms.NumericUpDown();
      this.m_lblScaling = new System.Windows.Forms.Label();
      this.m_chkPagePerFile = new System.Windows.Forms.CheckBox();
      this.m_chkGeneratePageSeparators = new System.Windows.Forms.CheckBox();
      this.m_grpLinksLocation = new System.Windows.Forms.GroupBox();
      this.m_rbtnLinksLocationBottomFrame = new System.Windows.Forms.RadioButton();
      this.m_rbtnLinksLocationTopFrame = new System.Windows.Forms.RadioButton();
      this.m_rbtnLinksLocationRightFrame = new System.Windows.Forms.RadioButton();
      this.m_rbtnLinksLocationLeftFrame = new System.Windows.Forms.RadioButton();
      this.m_rbtnLinksLocationTopPage = new System.Windows.Forms.RadioButton();
      this.m_rbtnLinksLocationNone = new System.Windows.Forms.RadioButton();
      this.m_grpLinks = new System.Windows.Forms.GroupBox();
      this.m_rbtnLinksPageLinks = new System.Windows.Forms.RadioButton();
      this.m_rbtnLinksOutline = new System.Windows.Forms.RadioButton();
      this.m_rbtnLinksNone = new System.Windows.Forms.RadioButton();
      ((System.ComponentModel.ISupportInitialize)(this.m_txtScaling)).BeginInit();
      this.m_grpLinksLocation.SuspendLayout();
      this.m_grpLinks.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_btnOk
      // 
      this.m_btnOk.Location = new System.Drawing.Point(248, 317);
      this.m_btnOk.TabIndex = 15;
      // 
      // m_btnCancel
      // 
      this.m_btnCancel.Location = new System.Drawing.Point(329, 317);
      this.m_btnCancel.TabIndex = 16;
      // 
      // m_btnDocumentInfo
      // 
      this.m_btnDocumentInfo.Location = new System.Drawing.Point(114, 317);
      this.m_btnDocumentInfo.TabIndex = 14;
      this.m_btnDocumentInfo.Visible = false;
      // 
      // m_chkPreview
      // 
      this.m_chkPreview.Location = new System.Drawing.Point(12, 293);
      this.m_chkPreview.TabIndex = 12;
      // 
      // m_btnOutputRange
      // 
      this.m_btnOutputRange.Location = new System.Drawing.Point(12, 317);
      this.m_btnOutputRange.TabIndex = 13;
      // 
      // m_txtImageFolder
      // 
      this.m_txtImageFolder.Location = new System.Drawing.Point(124, 59);
      this.m_txtImageFolder.Name = "m_txtImageFolder";
      this.m_txtImageFolder.Size = new System.Drawing.Size(280, 20);
      this.m_txtImageFolder.TabIndex = 3;
      // 
      // m_lblImagesFolder
      // 
      this.m_lblImagesFolder.AutoSize = true;
      this.m_lblImagesFolder.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.m_lblImagesFolder.Location = new System.Drawing.Point(12, 62);
      this.m_lblImagesFolder.Name = "m_lblImagesFolder";
      this.m_lblImagesFolder.Size = new System.Drawing.Size(102, 13);
      this.m_lblImagesFolder.TabIndex = 2;
      this.m_lblImagesFolder.Text = "Images folder name:";
      // 
      // m_txtScaling
      // 
      this.m_txtScaling.Location = new System.Drawing.Point(124, 85);
      this.m_txtScaling.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
      this.m_txtScaling.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
      this.m_txtScaling.Name = "m_txtScaling";
      this.m_txtScaling.Size = new System.Drawing.Size(72, 20);
      this.m_txtScaling.TabIndex = 5;
      this.m_txtScaling.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
      // 
      // m_lblScaling
      // 
      this.m_lblScaling.AutoSize = true;
      this.m_lblScaling.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.m_lblScaling.Location = new System.Drawing.Point(52, 87);
      this.m_lblScaling.Name = "m_lblScaling";
      this.m_lblScaling.Size = new System.Drawing.Size(62, 13);
      this.m_lblScaling.TabIndex = 4;
      this.m_lblScaling.Text = "Scaling (%):";
      // 
      // m_chkPagePerFile
      // 
      this.m_chkPagePerFile.AutoSize = true;
      this.m_chkPagePerFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.m_chkPagePerFile.Location = new System.Drawing.Point(12, 121);
      this.m_chkPagePerFile.Name = "m_chkPagePerFile";
      this.m_chkPagePerFile.Size = new System.Drawing.Size(158, 18);
      this.m_chkPagePerFile.TabIndex = 6;
      this.m_chkPagePerFile.Text = "Generate one file per page";
      this.m_chkPagePerFile.UseVisualStyleBackColor = true;
      this.m_chkPagePerFile.CheckedChanged += new System.EventHandler(this.m_chkPagePerFile_CheckedChanged);
      // 
      // m_chkGeneratePageSeparators
      // 
      this.m_chkGeneratePageSeparators.AutoSize = true;
      this.m_chkGeneratePageSeparators.Enabled = false;
      this.m_chkGeneratePageSeparators.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.m_chkGeneratePageSeparators.Location = new System.Drawing.Point(12, 144);
      this.m_chkGeneratePageSeparators.Name = "m_chkGeneratePageSeparators";
      this.m_chkGeneratePageSeparators.Size = new System.Drawing.Size(217, 18);
      this.m_chkGeneratePageSeparators.TabIndex = 7;
      this.m_chkGeneratePageSeparators.Text = "Generate delimiter lines between pages";
      this.m_chkGeneratePageSeparators.UseVisualStyleBackColor = true;
      // 
      // m_grpLinksLocation
      // 
      this.m_grpLinksLocation.Controls.Add(this.m_rbtnLinksLocationBottomFrame);
      this.m_grpLinksLocation.Controls.Add(this.m_rbtnLinksLocationTopFrame);
      this.m_grpLinksLocation.Controls.Add(this.m_rbtnLinksLocationRightFrame);
      this.m_grpLinksLocation.Controls.Add(this.m_rbtnLinksLocationLeftFrame);
      this.m_grpLinksLocation.Controls.Add(this.m_rbtnLinksLocationTopPage);
      this.m_grpLinksLocation.Controls.Add(this.m_rbtnLinksLocationNone);
      this.m_grpLinksLocation.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.m_grpLinksLocation.Location = new System.Drawing.Point(206, 181);
      this.m_grpLinksLocation.Name = "m_grpLinksLocation";
      this.m_grpLinksLocation.Size = new System.Drawing.Size(198, 96);
      this.m_grpLinksLocation.TabIndex = 9;
      this.m_grpLinksLocation.TabStop = false;
      this.m_grpLinksLocation.Text = " Links location ";
      // 
      // m_rbtnLinksLocationBottomFrame
      // 
      this.m_rbtnLinksLocationBottomFrame.AutoSize = true;
      this.m_rbtnLinksLocationBottomFrame.Enabled = false;
      this.m_rbtnLinksLocationBottomFrame.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.m_rbtnLinksLocationBottomFrame.Location = new System.Drawing.Point(102, 67);
      this.m_rbtnLinksLocationBottomFrame.Name = "m_rbtnLinksLocationBottomFrame";
      this.m_rbtnLinksLocationBottomFrame.Size = new System.Drawing.Size(93, 18);
      this.m_rbtnLinksLocationBottomFrame.TabIndex = 5;
      this.m_rbtnLinksLocationBottomFrame.Text = "Bottom frame";
      this.m_rbtnLinksLocationBottomFrame.UseVisualStyleBackColor = true;
      // 
      // m_rbtnLinksLocationTopFrame
      // 
      this.m_rbtnLinksLocationTopFrame.AutoSize = true;
      this.m_rbtnLinksLocationTopFrame.Enabled = false;
      this.m_rbtnLinksLocationTopFrame.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.m_rbtnLinksLocationTopFrame.Location = new System.Drawing.Point(102, 43);
      this.m_rbtnLinksLocationTopFrame.Name = "m_rbtnLinksLocationTopFrame";
      this.m_rbtnLinksLocationTopFrame.Size = new System.Drawing.Size(79, 18);
      this.m_rbtnLinksLocationTopFrame.TabIndex = 4;
      this.m_rbtnLinksLocationTopFrame.Text = "Top frame";
      this.m_rbtnLinksLocationTopFrame.UseVisualStyleBackColor = true;
      // 
      // m_rbtnLinksLocationRightFrame
      // 
      this.m_rbtnLinksLocationRightFrame.AutoSize = true;
      this.m_rbtnLinksLocationRightFrame.Enabled = false;
      this.m_rbtnLinksLocationRightFrame.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.m_rbtnLinksLocationRightFrame.Location = new System.Drawing.Point(102, 19);
      this.m_rbtnLinksLocationRightFrame.Name = "m_rbtnLinksLocationRightFrame";
      this.m_rbtnLinksLocationRightFrame.Size = new System.Drawing.Size(85, 18);
      this.m_rbtnLinksLocationRightFrame.TabIndex = 3;
      this.m_rbtnLinksLocationRightFrame.Text = "Right frame";
      this.m_rbtnLinksLocationRightFrame.UseVisualStyleBackColor = true;
      // 
      // m_rbtnLinksLocationLeftFrame
      // 
      this.m_rbtnLinksLocationLeftFrame.AutoSize = true;
      this.m_rbtnLinksLocationLeftFrame.Enabled = false;
      this.m_rbtnLinksLocationLeftFrame.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.m_rbtnLinksLocationLeftFrame.Location = new System.Drawing.Point(6, 67);
      this.m_rbtnLinksLocationLeftFrame.Name = "m_rbtnLinksLocationLeftFrame";
      this.m_rbtnLinksLocationLeftFrame.Size = new System.Drawing.Size(78, 18);
      this.m_rbtnLinksLocationLeftFrame.TabIndex = 2;
      this.m_rbtnLinksLocationLeftFrame.Text = "Left frame";
      this.m_rbtnLinksLocationLeftFrame.UseVisualStyleBackColor = true;
      // 
      // m_rbtnLinksLocationTopPage
      // 
      this.m_rbtnLinksLocationTopPage.AutoSize = true;
      this.m_rbtnLinksLocationTopPage.Enabled = false;
      this.m_rbtnLinksLocationTopPage.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.m_rbtnLinksLocationTopPage.Location = new System.Drawing.Point(6, 43);
      this.m_rbtnLinksLocationTopPage.Name = "m_rbtnLinksLocationTopPage";
      this.m_rbtnLinksLocationTopPage.Size = new System.Drawing.Size(89, 18);
      this.m_rbtnLinksLocationTopPage.TabIndex = 1;
      this.m_rbtnLinksLocationTopPage.Text = "Top of page";
      this.m_rbtnLinksLocationTopPage.UseVisualStyleBackColor = true;
      // 
      // m_rbtnLinksLocationNone
      // 
      this.m_rbtnLinksLocationNone.AutoSize = true;
      this.m_rbtnLinksLocationNone.Checked = true;
      this.m_rbtnLinksLocationNone.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.m_rbtnLinksLocationNone.Location = new System.Drawing.Point(6, 19);
      this.m_rbtnLinksLocationNone.Name = "m_rbtnLinksLocationNone";
      this.m_rbtnLinksLocationNone.Size = new System.Drawing.Size(57, 18);
      this.m_rbtnLinksLocationNone.TabIndex = 0;
      this.m_rbtnLinksLocationNone.TabStop = true;
      this.m_rbtnLinksLocationNone.Text = "None";
      this.m_rbtnLinksLocationNone.UseVisualStyleBackColor = true;
      // 
      // m_grpLinks
      // 
      this.m_grpLinks.Controls.Add(this.m_rbtnLinksPageLinks);
      this.m_grpLinks.Controls.Add(this.m_rbtnLinksOutline);
      this.m_grpLinks.Controls.Add(this.m_rbtnLinksNone);
      this.m_grpLinks.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.m_grpLinks.Location = new System.Drawing.Point(12, 181);
      this.m_grpLinks.Name = "m_grpLinks";
      this.m_grpLinks.Size = new System.Drawing.Size(188, 96);
      this.m_grpLinks.TabIndex = 8;
      this.m_grpLinks.TabStop = false;
      this.m_grpLinks.Text = " Links ";
      // 
      // m_rbtnLinksPageLinks
      // 
      this.m_rbtnLinksPageLinks.AutoSize = true;
      this.m_rbtnLinksPageLinks.Enabled = false;
      this.m_rbtnLinksPageLinks.Location = new System.Drawing.Point(6, 66);
      this.m_rbtnLinksPageLinks.Name = "m_rbtnLinksPageLinks";
      this.m_rbtnLinksPageLinks.Size = new System.Drawing.Size(125, 17);
      this.m_rbtnLinksPageLinks.TabIndex = 2;
      this.m_rbtnLinksPageLinks.Text = "Export page numbers";
      this.m_rbtnLinksPageLinks.UseVisualStyleBackColor = true;
      this.m_rbtnLinksPageLinks.CheckedChanged += new System.EventHandler(this.m_rbtnLinksNone_CheckedChanged);
      // 
      // m_rbtnLinksOutline
      // 
      this.m_rbtnLinksOutline.AutoSize = true;
      this.m_rbtnLinksOutline.Location = new System.Drawing.Point(6, 43);
      this.m_rbtnLinksOutline.Name = "m_rbtnLinksOutline";
      this.m_rbtnLinksOutline.Size = new System.Drawing.Size(139, 17);
      this.m_rbtnLinksOutline.TabIndex = 1;
      this.m_rbtnLinksOutline.Text = "Export document outline";
      this.m_rbtnLinksOutline.UseVisualStyleBackColor = true;
      this.m_rbtnLinksOutline.CheckedChanged += new System.EventHandler(this.m_rbtnLinksNone_CheckedChanged);
      // 
      // m_rbtnLinksNone
      // 
      this.m_rbtnLinksNone.AutoSize = true;
      this.m_rbtnLinksNone.Checked = true;
      this.m_rbtnLinksNone.Location = new System.Drawing.Point(6, 20);
      this.m_rbtnLinksNone.Name = "m_rbtnLinksNone";
      this.m_rbtnLinksNone.Size = new System.Drawing.Size(51, 17);
      this.m_rbtnLinksNone.TabIndex = 0;
      this.m_rbtnLinksNone.TabStop = true;
      this.m_rbtnLinksNone.Text = "None";
      this.m_rbtnLinksNone.UseVisualStyleBackColor = true;
      this.m_rbtnLinksNone.CheckedChanged += new System.EventHandler(this.m_rbtnLinksNone_CheckedChanged);
      // 
      // HtmlOptionsForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(416, 352);
      this.Controls.Add(this.m_txtImageFolder);
      this.Controls.Add(this.m_lblImagesFolder);
      this.Controls.Add(this.m_txtScaling);
      this.Controls.Add(this.m_lblScaling);
      this.Controls.Add(this.m_grpLinks);
      this.Controls.Add(this.m_chkPagePerFile);
      this.Controls.Add(this.m_chkGeneratePageSeparators);
      this.Controls.Add(this.m_grpLinksLocation);
      this.Name = "HtmlOptionsForm";
      this.Text = "Save as HTML";
      this.Controls.SetChildIndex(this.m_chkOpenXmlDocument, 0);
      this.Controls.SetChildIndex(this.m_btnCancel, 0);
      this.Controls.SetChildIndex(this.m_btnOk, 0);
      this.Controls.SetChildIndex(this.m_chkPreview, 0);
      this.Controls.SetChildIndex(this.m_btnDocumentInfo, 0);
      this.Controls.SetChildIndex(this.m_btnOutputRange, 0);
      this.Controls.SetChildIndex(this.m_grpLinksLocation, 0);
      this.Controls.SetChildIndex(this.m_chkGeneratePageSeparators, 0);
      this.Controls.SetChildIndex(this.m_chkPagePerFile, 0);
      this.Controls.SetChildIndex(this.m_grpLinks, 0);
      this.Controls.SetChildIndex(this.m_lblScaling, 0);
      this.Controls.SetChildIndex(this.m_txtScaling, 0);
      this.Controls.SetChildIndex(this.m_lblImagesFolder, 0);
      this.Controls.SetChildIndex(this.m_txtImageFolder, 0);
      this.Controls.SetChildIndex(this.m_chkFixedPositioning, 0);
      this.Controls.SetChildIndex(this.m_chkPaginated, 0);
      ((System.ComponentModel.ISupportInitialize)(this.m_txtScaling)).EndInit();
      this.m_grpLinksLocation.ResumeLayout(false);
      this.m_grpLinksLocation.PerformLayout();
      this.m_grpLinks.ResumeLayout(false);
      this.m_grpLinks.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    #region Controls
    /// <summary>
    /// Protected, so forms derived from this one can reach the controls.
    /// </summary>
    protected TextBox m_txtImageFolder;
    protected Label m_lblImagesFolder;
    protected NumericUpDown m_txtScaling;
    protected Label m_lblScaling;
    protected CheckBox m_chkPagePerFile;
    protected CheckBox m_chkGeneratePageSeparators;
    protected GroupBox m_grpLinksLocation;
    protected RadioButton m_rbtnLinksLocationTopPage;
    protected RadioButton m_rbtnLinksLocationNone;
    protected RadioButton m_rbtnLinksLocationLeftFrame;
    protected RadioButton m_rbtnLinksLocationBottomFrame;
    protected RadioButton m_rbtnLinksLocationTopFrame;
    protected RadioButton m_rbtnLinksLocationRightFrame;
    protected GroupBox m_grpLinks;
    protected RadioButton m_rbtnLinksNone;
    protected RadioButton m_rbtnLinksPageLinks;
    protected RadioButton m_rbtnLinksOutline;
    #endregion
  }
}
