using System.ComponentModel;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// Stores images of visited pages.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class VisitedDocumentStorageImages : VisitedDocumentStorage
	{
		/// <summary>
		/// Creates the document from the stream.
		/// </summary>
		/// <param name="stream">The stream holding the saved page images.</param>
		/// <returns>The list of page images.</returns>
		protected override object CreateDocument(System.IO.Stream stream)
		{
			System.Collections.ArrayList pages = new System.Collections.ArrayList();
			// Records are read until the stream ends; each is a type flag, a length, and the data
			// bytes.
			while (stream.Position < stream.Length)
			{
				int magic = C1.FenleVel.Utils.ReadInt(stream);
				System.Drawing.Image img;
				int imgSize = C1.FenleVel.Utils.ReadInt(stream);
				byte[] imgData = new byte[imgSize];
				// A single Read may return fewer bytes than asked for, and the count isn't
				// checked.
				stream.Read(imgData, 0, imgData.Length);
				if (magic == 1)
				{
					// metafile
					img = C1.FenleVel.GraphicsUtils.ReadMetafileFromMemory(imgData);
				}
				else
				{
					// some image
					System.IO.MemoryStream ms = new System.IO.MemoryStream(imgData);
					// The stream is left open, since the image reads from it for as long as
					// the image lives.
					img = System.Drawing.Image.FromStream(ms);
				}
				// Records that don't give an image are dropped, so page positions can shift.
				if (img != null)
				{
					pages.Add(img);
				}
			}
			return pages;
		}
	}
}
