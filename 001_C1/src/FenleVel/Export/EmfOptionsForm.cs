/*
 * Shows the options dialog for EMF export: the base dialog with one extra check box that asks for
 * EMF+ content to be converted to EMF-only form. The EmfPlusToEmfOnly property reads and writes
 * the check box directly, so it holds no state of its own.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using C1.FenleVel.Localization;
using Strings = C1.FenleVel.Localization.Strings;
using C1.FenleVel.Export;
using SmartAssembly.Attributes;
using C1.Win.Localization;

namespace C1.FenleVel.Export
{
  /// <summary>
  /// Options form used when exporting to EMF.
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  [DoNotObfuscateType]
  [EndUserLocalizeOptions]
  public class EmfOptionsForm : ExportOptionsFormBase
  {
    private System.ComponentModel.IContainer components = null;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public EmfOptionsForm()
    {
      InitializeComponent();
      // Localization runs after InitializeComponent because it needs the controls to exist.
      StringsManager.LocalizeControl(typeof(C1.FenleVel.Localization.Strings), this, typeof(EmfOptionsForm));
    }

    #region Properties
    /// <summary>
    /// Gets or sets option to convert EMF+ to EMF only.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool EmfPlusToEmfOnly
    {
      // Hidden from the property grid and from designer serialization, since the value lives only
      // in the check box.
      get { return m_chkEmfPlusToEmfOnly.Checked; }
      set { m_chkEmfPlusToEmfOnly.Checked = value; }
    }
    #endregion

    #region Clean up
    protected override void Dispose( bool disposing )
    {
      if( disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #endregion

    #region Windows Form Designer generated code
    /// <summary>
    /// Repositions the inherited buttons, hides the document-info button, adds the check box and
    /// sets the z-order of the controls.
    /// </summary>
    private void InitializeComponent()
    {
      this.m_chkEmfPlusToEmfOnly = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // m_btnOk
      // 
      this.m_btnOk.Location = new System.Drawing.Point(240, 16);
      this.m_btnOk.TabIndex = 2;
      // 
      // m_btnCancel
      // 
      this.m_btnCancel.Location = new System.Drawing.Point(240, 48);
      this.m_btnCancel.TabIndex = 3;
      // 
      // m_btnDocumentInfo
      // 
      this.m_btnDocumentInfo.Location = new System.Drawing.Point(114, 76);
      this.m_btnDocumentInfo.TabIndex = 5;
      this.m_btnDocumentInfo.Visible = false;
      // 
      // m_chkPreview
      // 
      this.m_chkPreview.Location = new System.Drawing.Point(12, 43);
      this.m_chkPreview.TabIndex = 1;
      // 
      // m_btnOutputRange
      // 
      this.m_btnOutputRange.Location = new System.Drawing.Point(12, 76);
      // 
      // m_chkEmfPlusToEmfOnly
      // 
      this.m_chkEmfPlusToEmfOnly.AutoSize = true;
      this.m_chkEmfPlusToEmfOnly.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.m_chkEmfPlusToEmfOnly.Location = new System.Drawing.Point(12, 20);
      this.m_chkEmfPlusToEmfOnly.Name = "m_chkEmfPlusToEmfOnly";
      this.m_chkEmfPlusToEmfOnly.Size = new System.Drawing.Size(213, 18);
      this.m_chkEmfPlusToEmfOnly.TabIndex = 0;
      this.m_chkEmfPlusToEmfOnly.Text = "Convert EmfPlus metafiles to EmfOnly";
      // 
      // EmfOptionsForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(330, 111);
      this.Controls.Add(this.m_chkEmfPlusToEmfOnly);
      this.Name = "EmfOptionsForm";
      this.Text = "Save as EMF";
      this.Controls.SetChildIndex(this.m_btnDocumentInfo, 0);
      this.Controls.SetChildIndex(this.m_btnOutputRange, 0);
      this.Controls.SetChildIndex(this.m_chkPreview, 0);
      this.Controls.SetChildIndex(this.m_chkEmfPlusToEmfOnly, 0);
      this.Controls.SetChildIndex(this.m_btnOk, 0);
      this.Controls.SetChildIndex(this.m_btnCancel, 0);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Protected so derived forms can reach the check box.
    /// </summary>
    protected System.Windows.Forms.CheckBox m_chkEmfPlusToEmfOnly;
  }
}
