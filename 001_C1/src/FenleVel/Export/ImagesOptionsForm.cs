/*
 * Shows the options dialog for image export: the base dialog with its inherited controls
 * repositioned, the document-info button hidden and no options of its own.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using C1.FenleVel.Localization;
using Strings = C1.FenleVel.Localization.Strings;
using SmartAssembly.Attributes;
using C1.Win.Localization;

namespace C1.FenleVel.Export
{
  /// <summary>
  /// Options form used when exporting to images.
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  [DoNotObfuscateType]
  [EndUserLocalizeOptions]
  public class ImagesOptionsForm : ExportOptionsFormBase
  {
    private System.ComponentModel.IContainer components = null;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public ImagesOptionsForm()
    {
      InitializeComponent();
      // Must follow InitializeComponent so the controls exist when their text is localized.
      StringsManager.LocalizeControl( typeof(C1.FenleVel.Localization.Strings), this, typeof(ImagesOptionsForm));
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Only moves and hides inherited controls and sets the dialog size and title.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // m_btnOk
      // 
      this.m_btnOk.Location = new System.Drawing.Point(240, 16);
      // 
      // m_btnCancel
      // 
      this.m_btnCancel.Location = new System.Drawing.Point(240, 48);
      // 
      // m_btnDocumentInfo
      // 
      this.m_btnDocumentInfo.Location = new System.Drawing.Point(114, 48);
      this.m_btnDocumentInfo.Visible = false;
      // 
      // m_chkPreview
      // 
      this.m_chkPreview.Location = new System.Drawing.Point(12, 19);
      // 
      // m_btnOutputRange
      // 
      this.m_btnOutputRange.Location = new System.Drawing.Point(12, 48);
      // 
      // ImagesOptionsForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(330, 79);
      this.Name = "ImagesOptionsForm";
      this.Text = "Save as";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
