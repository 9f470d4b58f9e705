using System;
using System.Collections.Generic;
using C1.FenleVel.Scripting;
using C1.FenleVel.Util;
using Drawing = System.Drawing;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents the paragraph element in the rendered document.
	/// </summary>
	public class RenderParagraphFragment : RenderTextFragmentBase
	{
		#region ** ctors

		internal RenderParagraphFragment() : base()
		{
		}
		internal RenderParagraphFragment(RenderObject ro) : base(ro)
		{
		}
		#endregion

		#region ** private helpers

		/// <summary>
		/// Maps a paragraph-wide character index to a content object and an offset within it. For
		/// example, lengths 3 and 5 with index 4 give object 1, offset 1. Any index at or past the
		/// total length gives -1 and -1.
		/// </summary>
		private void GetParagraphObjectByCharIndex(int charIndex, out int objectIndex, out int charIndexInObject)
		{
			//collect length:
			int position = 0;
			objectIndex = 0;
			while (objectIndex < RenderObject.Content.Count)
			{
				int length = RenderObject.Content[objectIndex].TextLength;
				// Objects with zero length are skipped, because no index falls inside them.
				if (charIndex < position + length)
					break;
				position += length;
				objectIndex++;
			}
			if (objectIndex >= RenderObject.Content.Count)
			{
				//invalid lenght
				objectIndex = -1;
				charIndexInObject = -1;
			}
			else
			{
				charIndexInObject = charIndex - position;
			}
		}
		/// <summary>
		/// Adds the range [from, from+length) of one content object to c1Text. Script formatting
		/// runs after cutting the substring, so the range indexes the raw rendered text. Objects
		/// that are neither text nor image add nothing.
		/// </summary>
		private void AddParagraphObject(C1TextBase c1Text, int objectIndex, int from, int length, bool drawing)
		{
			ParagraphObject paragraphObject = RenderObject.Content[objectIndex];
			C1LinkTarget linkTarget = paragraphObject.GetLinkTarget(this);

			if (paragraphObject is ParagraphText)
			{
				ParagraphText paragraphText = (ParagraphText)paragraphObject;
				string paragraphString = paragraphText.GetRenderedText();
				paragraphString = paragraphString.Substring(from, length);
				paragraphString = this.Document.ScriptEngine.Format(paragraphString, new ParagraphObject.ScriptContext(paragraphText, this), true);
				c1Text.AddText(this.Document, paragraphString, paragraphObject.Style, null, int.MinValue, paragraphObject.Hyperlink, linkTarget, drawing);
			}
			else if (paragraphObject is ParagraphImage)
			{
				ParagraphImage paragraphImage = (ParagraphImage)paragraphObject;
				c1Text.AddInlineObject(this.Document, paragraphObject.Style, paragraphImage, paragraphObject.Hyperlink, linkTarget);
			}
		}
		#endregion

		// object model
		#region ** object model

		/// <summary>
		/// Gets back <see cref="RenderObject"/> casted to <see cref="RenderParagraph"/>.
		/// </summary>
		public RenderParagraph RenderObject
		{
			get
			{
				return (RenderParagraph)base.RenderObject;
			}
		}
		#endregion

		// overrides
		#region ** override

		/// <summary>
		/// Clones the fragment. The new fragment will have the same <see cref="RenderParagraphFragment.RenderObject"/>.
		/// </summary>
		/// <returns>New fragment instance.</returns>
		protected override RenderFragment CreateSame()
		{
			return new RenderParagraphFragment(RenderObject);
		}

		internal override void InternalBuildC1Text(C1TextBase c1Text, bool drawing)
		{
			// A Length of -1 means the fragment runs to the paragraph end. Zero means there is
			// nothing to add.
			if (Length == 0 || !this.RenderObject.HasContent)
				return;

			//first indexes...
			int currentObjectIndex;
			int currentObjectCharIndex;
			this.GetParagraphObjectByCharIndex(FirstCharIndex, out currentObjectIndex, out currentObjectCharIndex);
			if (currentObjectIndex == -1 || currentObjectCharIndex == -1)
				return;//invalid

			//last indexes...
			int lastObjectIndex;
			int lastObjectCharIndex;
			if (Length == -1)
			{
				int index = RenderObject.Content.Count - 1;

				// Trailing zero-length objects are skipped so the last character falls on a real
				// object. The loop never goes below the first object.
				while (index > currentObjectIndex && RenderObject.Content[index].TextLength <= 0)
					index--;

				lastObjectIndex = index;
				// If the first object also has zero length, this comes out as -1 and the check
				// below returns.
				lastObjectCharIndex = RenderObject.Content[lastObjectIndex].TextLength - 1;
			}
			else
				this.GetParagraphObjectByCharIndex(LastCharIndex - 1, out lastObjectIndex, out lastObjectCharIndex);
			if (lastObjectIndex == -1 || lastObjectCharIndex == -1)
				return;//invalid

			//setup range:
			if (currentObjectIndex > lastObjectIndex)
				return;//invalid
			if (currentObjectIndex == lastObjectIndex && currentObjectCharIndex > lastObjectCharIndex)
				return;//invalid

			if (currentObjectIndex == lastObjectIndex)
			{
				//fragment contains within one paragraph object:
				AddParagraphObject(c1Text, currentObjectIndex, currentObjectCharIndex, lastObjectCharIndex - currentObjectCharIndex + 1, drawing);
			}
			else
			{
				//fragment contains more then one paragraph object:
				//first element
				AddParagraphObject(c1Text, currentObjectIndex, currentObjectCharIndex, RenderObject.Content[currentObjectIndex].TextLength - currentObjectCharIndex, drawing);

				//inner elements
				for (int i = currentObjectIndex + 1; i < lastObjectIndex; i++)
					AddParagraphObject(c1Text, i, 0, RenderObject.Content[i].TextLength, drawing);

				//last element
				AddParagraphObject(c1Text, lastObjectIndex, 0, lastObjectCharIndex + 1, drawing);
			}
		}

		/// <summary>
		/// Called after adding hyperlinks for paragraphs.
		/// Additional paragraph objects could be added in this method to list of hyperlinks, for that could be used special method <see cref="AddHyperlinkInfo"/> which have access to cache i.e. to reduce tex recalculation.
		/// </summary>
		/// <param name="hyperlinks"></param>
		/// <param name="c1Texts"></param>
		/// <param name="pos"></param>
		internal virtual void GetAdditionalHyperlinks(C1HyperlinkInfoCollection hyperlinks, Dictionary<RenderFragment, C1TextBase> c1Texts, int pos)
		{
		}

		internal virtual C1HyperlinkInfo FindAdditionaHyperlink(PointD pt, ref C1TextBase c1Text, int pos)
		{
			return null;
		}

		/// <summary>
		/// Adds all hyperlinks (resolved for this text) in the fragment to the specified <see cref="C1HyperlinkInfoCollection"/>.
		/// Overridden in this class to add the hyperlinks of fields.
		/// </summary>
		/// <param name="hyperlinks">Collection where the hyperlinks from this fragment will be added.</param>
		public override void GetHyperlinks(C1HyperlinkInfoCollection hyperlinks)
		{
			if (RenderObject.HasContent)
			{
				int pos = 0;
				// Caches the C1TextBase built for each fragment during hyperlink collection. Every
				// cached entry is disposed even if collection throws.
				Dictionary<RenderFragment, C1TextBase> c1Texts = new Dictionary<RenderFragment, C1TextBase>();
				try
				{
					// Positions use the rendered text length, which can differ from TextLength for
					// fields, so hyperlink ranges match the laid-out text.
					foreach (ParagraphObject item in RenderObject.Content)
					{
						//resolve hyperlink for inner object path:
						int textlenght;
						if (item is ParagraphText)
							textlenght = ((ParagraphText)item).GetRenderedText(this).Length;
						else
							textlenght = item.TextLength;

						if (item.Hyperlink != null)
						{
							C1LinkTarget lt = item.GetLinkTarget(this);
							AddHyperlinkInfo(hyperlinks, c1Texts, item.Hyperlink, lt, pos, textlenght);
						}
						pos += textlenght;
					}
					GetAdditionalHyperlinks(hyperlinks, c1Texts, pos);
				}
				finally
				{
					foreach (C1TextBase item in c1Texts.Values)
						item.Dispose();
				}
			}
			base.GetHyperlinks(hyperlinks);
		}

		/// <summary>
		/// Searches the hyperlink in the fragment which contains the specified point. In this implementation also searches the hyperlinks of fields.
		/// </summary>
		/// <param name="pt">Point in fragment coordinates.</param>
		/// <returns>Found hyperlink info, null in case when there is no hyperlink under the specified point.</returns>
		public override C1HyperlinkInfo FindHyperlink(PointD pt)
		{
			if (RenderObject.HasContent)
			{
				//find hyperlinks in table, fields, tables:
				C1TextBase c1Text = null;
				try
				{
					int pos = 0;
					foreach (ParagraphObject item in RenderObject.Content)
					{
						//resolve hyperlink for inner object path:
						int textlenght;
						if (item is ParagraphText)
							textlenght = ((ParagraphText)item).GetRenderedText(this).Length;
						else
							textlenght = item.TextLength;

						// CheckHyperlink may create c1Text and reuse it for later items, so it is
						// disposed once in finally.
						C1HyperlinkInfo hi = CheckHyperlink(pt, item.Hyperlink, pos, textlenght, ref c1Text);
						if (hi != null)
							return hi;
						pos += textlenght;
					}

					C1HyperlinkInfo hiAdd = FindAdditionaHyperlink(pt, ref c1Text, pos);
					if (hiAdd != null)
						return hiAdd;
				}
				finally
				{
					if (c1Text != null)
						c1Text.Dispose();
				}
			}

			return base.FindHyperlink(pt);
		}
		#endregion //override
	}
}
