using System;
using System.Drawing.Printing;
using C1.FenleVel;

namespace C1.FenleVel.Export
{
  /// <summary>
  /// Base class for providers with plural exported files.
  /// </summary>
  public abstract class ComplexExportProvider : ExportProvider
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ComplexExportProvider"/> class.
    /// </summary>
    protected ComplexExportProvider()
    {
    }

    /// <summary>
    /// Returns whether the <see cref="ExportProvider"/> allows to export of the specified object object.
    /// </summary>
    /// <param name="obj">The object to check.</param>
    /// <returns>Whether the <see cref="ExportProvider"/> allows to export of the specified object object.</returns>
    public override bool CanExportObject(object obj)
    {
      // A null document is never exportable.
      if (obj == null)
      {
        return false;
      }

      // PrintDocument and metafiles it can print.
      if (Utils.IsC1Document(obj) ||
        obj is PrintDocument ||
        Utils.ObjectIsMetafileList(obj, false))
        return true;

      // Anything other than a C1 document, a PrintDocument or a metafile list is rejected.
      return false;
    }

    /// <summary>
    /// Returns whether the <see cref="ExportProvider"/> allows to export of the specified document type.
    /// </summary>
    /// <param name="documentType">The object to check.</param>
    /// <returns>Whether the <see cref="ExportProvider"/> allows to export of the specified document type.</returns>
    public override bool CanExportType(Type documentType)
    {
      // Only the type check for C1 documents is applied here; PrintDocument and metafile lists
      // pass only through the object check.
      return Utils.IsC1DocumentType(documentType);
    }
  }
}
