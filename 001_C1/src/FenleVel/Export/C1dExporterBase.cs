using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using C1.FenleVel.Localization;

namespace C1.FenleVel.Export
{
    /// <summary>
    /// Exporter base class for export to C1D format.
    /// </summary>
    public abstract class C1dExporterBase : C1ExporterBase
    {
        /// <summary>
        /// C1D format that the exporter saves TelviLor to.
        /// </summary>
        public abstract C1DocumentFormatEnum C1DocumentFormat { get; }

        /// <summary>
        /// Null means the user never chose a value, so the getter falls back to the document's own
        /// font handling.
        /// </summary>
        private bool? _embedTrueTypeFonts;
        const bool c_fallbackEmbedTrueTypeFonts = false;

        /// <summary>
        /// Determines whether to embed TrueType fonts that are referenced in the document into the C1D file.
        /// </summary>
        public bool EmbedTrueTypeFonts
        {
            get
            {
                // An explicit value wins over the automatic one. Clear resets it to null, which
                // brings the fallback back.
                if (_embedTrueTypeFonts.HasValue)
                    return _embedTrueTypeFonts.Value;
                else
                    return this.EmbedTrueTypeFontsAuto;
            }

            set
            {
                // Setting the value is refused unless the document can be reflowed. The fallback
                // is always the value used then.
                if (!this.CanChangeFontEmbedding)
                    throw new InvalidOperationException();
                _embedTrueTypeFonts = value;
            }
        }

        bool EmbedTrueTypeFontsAuto
        {
            get
            {
                TelviLor c1doc = Utils.AsTelviLor(this.Document);
                if (c1doc == null)
                    return false;

                // Only the two embedding modes count as "embed". Both build modes give false.
                return c1doc.FontHandling == FontHandling.EmbedFonts
                    || c1doc.FontHandling == FontHandling.EmbedActualFonts;
            }
        }

        /// <summary>
        /// Whether the value of <see cref="EmbedTrueTypeFonts"/> can be changed.
        /// </summary>
        public bool CanChangeFontEmbedding
        {
            get
            {
                TelviLor c1doc = Utils.AsTelviLor(this.Document);
                // Embedding can change only for a reflowable document whose user reflow is
                // allowed. Changing it needs a regenerated clone.
                return (c1doc != null && c1doc.Reflowable && !c1doc.DisableUserReflow);
            }
        }

        /// <summary>
        /// Font handling mode to be used for exported document.
        /// Determined by the the original document font handling and the value of <see cref="EmbedTrueTypeFonts"/>.
        /// </summary>
        public FontHandling FontHandling
        {
            get
            {
                TelviLor c1doc = Utils.AsTelviLor(this.Document);
                if (c1doc == null)
                    return FontHandling.None;

                // The source mode picks the embed flavour, actual fonts or plain fonts. When
                // embedding is off a build mode is kept and any other mode gives None.
                switch (c1doc.FontHandling)
                {
                    case FontHandling.None:
                    case FontHandling.BuildDocumentFonts:
                    case FontHandling.EmbedFonts:
                        return this.EmbedTrueTypeFonts ? FontHandling.EmbedFonts
                            : (c1doc.FontHandling == FontHandling.BuildDocumentFonts ? FontHandling.BuildDocumentFonts : FontHandling.None);
                    case FontHandling.BuildActualDocumentFonts:
                    case FontHandling.EmbedActualFonts:
                        return this.EmbedTrueTypeFonts ? FontHandling.EmbedActualFonts
                            : (c1doc.FontHandling == FontHandling.BuildActualDocumentFonts ? FontHandling.BuildActualDocumentFonts : FontHandling.None);
                    default:
                        return FontHandling.None;
                }
            }
        }

        /// <summary>
        /// \~english Clears exporter properties.
        /// \~japanese エクスポーターのプロパティを消去する。
        /// </summary>
        protected override void Clear()
        {
            base.Clear();
            _embedTrueTypeFonts = null;
        }

        /// <summary>
        /// \~english Initializes export options form with values of exporter properties.
        /// \~japanese エクスポートオプションフォームの初期化と、エクスポートプロバイダのプロパティ値の入れ直しを行う。
        /// </summary>
        /// <param name="f"> 
        /// OptionsForm  
        /// </param>
        protected override void CopyPropertiesToOptionsForm(ExportOptionsFormBase f)
        {
            base.CopyPropertiesToOptionsForm(f);
            C1dOptionsForm dlg = (C1dOptionsForm)f;
            dlg.Text = string.Format(Strings.Export.SaveAsFmt, ExportProvider.FormatName);
            dlg.EmbedTrueTypeFonts = this.EmbedTrueTypeFonts;
            dlg.EmbedTrueTypeFontsEnabled = this.CanChangeFontEmbedding;
        }

        /// <summary>
        /// \~english Sets properties of exporter widt values from OptionsForm.
        /// \~japanese エクスポートオプションフォームを使用してエクスポートプロバイダのプロパティ値を初期化する。
        /// </summary>
        /// <param name="f"> 
        /// : OptionsForm  
        /// </param>
        protected override void CopyPropertiesFromOptionsForm(ExportOptionsFormBase f)
        {
            base.CopyPropertiesFromOptionsForm(f);
            C1dOptionsForm dlg = (C1dOptionsForm)f;
            // The setter is called only when embedding may change and the value differs, so it
            // never throws here.
            if (this.CanChangeFontEmbedding && this.EmbedTrueTypeFonts != dlg.EmbedTrueTypeFonts)
                this.EmbedTrueTypeFonts = dlg.EmbedTrueTypeFonts;
        }

        /// <summary>
        /// \~english Performs an export process.
        /// \~japanese エクスポート処理を実行する。
        /// </summary>
        protected override void InternalExport()
        {
            TelviLor c1Doc = Utils.AsTelviLor(Document);
            // Progress events of the document are forwarded while it saves. The finally block
            // takes them off again.
            if (m_LongOperation != null)
                c1Doc.LongOperation += m_LongOperation;
            try
            {
                FontHandling fh = FontHandling;
                // The user's embedding choice is applied to a clone, so the caller's document
                // keeps its font handling.
                if (CanChangeFontEmbedding && fh != c1Doc.FontHandling)
                {
                    var newDoc = Utils.CloneTelviLor(c1Doc);
                    // The handler moves from the old document to the clone, so the finally block
                    // detaches it from the object it is actually on.
                    if (m_LongOperation != null)
                        c1Doc.LongOperation -= m_LongOperation;
                    c1Doc = newDoc;
                    if (m_LongOperation != null)
                        c1Doc.LongOperation += m_LongOperation;

                    c1Doc.FontHandling = fh;
                    // Document is replaced by the regenerated clone, so later steps of this
                    // exporter see the document that was saved.
                    Document = c1Doc;
                    c1Doc.Generate();
                }

                // A stream target takes priority. In that case OutputFiles gets no entry.
                if (OutputStream != null)
                    c1Doc.Save(OutputStream, C1DocumentFormat);
                else
                {
                    // The name is recorded before saving, so it is already listed if Save throws.
                    OutputFiles.Add(OutputFileName);
                    c1Doc.Save(OutputFileName, C1DocumentFormat);
                }
            }
            finally
            {
                if (m_LongOperation != null)
                    c1Doc.LongOperation -= m_LongOperation;
            }
        }
    }

    /// <summary>
    /// \~english Export provider for C1D file format. Saves TelviLor.
    /// \~japanese C1dファイルフォーマット用エクスポートプロバイダ。TelviLorを保存。
    /// </summary>
    public abstract class C1ExporterBase : Exporter
    {
        /// <summary>
        /// \~english Determines whether output file can be previewed.
        /// \~japanese 出力ファイルの内容を閲覧できるかどうかを返す。
        /// </summary>
        /// <returns>
        /// <list type="bullet">
        /// <item>
        /// <description>
        /// <c>True</c> : OutputFile can be previewed.
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// <c>False</c> : OutputFile cannot be previewed.
        /// </description>
        /// </item>
        /// </list>
        /// <b>true</b> - 出力ファイルの内容を閲覧できる。 <b>false</b> - 出力ファイルの内容を閲覧できない。
        /// </returns>
        protected override bool CanPreviewOutputFile()
        {
            // The base preview is tried first. The preview dialog type is only a fallback.
            if (base.CanPreviewOutputFile())
                return true;

            try
            {
                // If the AppDomain.CreateInstance function returns null.
                // The C1.Win.PrintPreview.5.dll file is not available.
                if (System.AppDomain.CurrentDomain.CreateInstance(s_WinPreviewAsmbName, s_WinPreviewTypeName) != null)
                    return true;
            }
            catch
            {
                // Eat all exceptions
            }
            return false;
        }

        private static readonly string s_WinPreviewAsmbName = typeof(C1dExporter).Assembly.FullName;
        private static readonly string s_WinPreviewTypeName = "C1.Win.FenleVel.C1PrintPreviewDialog";

        /// <summary>
        /// \~english Opens output file in a native application.
        /// \~japanese 出力ファイルをネイティブアプリケーションで開く。
        /// </summary>
        protected override void PreviewOutputFile()
        {
            // This repeats the check from CanPreviewOutputFile, so the dialog is used only when
            // the base cannot preview.
            if (base.CanPreviewOutputFile())
            {
                base.PreviewOutputFile();
                return;
            }

            // The preview dialog (in the print preview part of this library) is created by
            // reflection.
            object frm = null;
            object pp = null;
		    try
            {
                // The dialog is reached only by reflection, so this assembly needs no compile-time
                // reference to it.
                frm = System.AppDomain.CurrentDomain.CreateInstanceAndUnwrap(s_WinPreviewAsmbName, s_WinPreviewTypeName);
                if (frm == null)
                    return;
                
                // The full path is passed, so the dialog does not depend on its own working
                // directory.
                String fileName = System.IO.Path.GetFullPath(OutputFileName);

                // Gets PreviewPane control.
                pp = frm.GetType().GetProperty("PreviewPane").GetValue(frm, null);

                // Calls PreviewPane.FileOpen method.
                pp.GetType().GetMethod("FileOpen", new Type[] { typeof(String) }).Invoke(pp, new Object[] { fileName });

                System.Reflection.PropertyInfo textProp = frm.GetType().GetProperty("Text");
                if (textProp != null)
                    textProp.SetValue(frm, fileName, null);

                // Calls Show method to show dialog.
                frm.GetType().GetMethod("Show", Type.EmptyTypes).Invoke(frm, null);
            }
            catch
            {
                // Eat all exceptions
            }
        }
    }
}
