/*
 * Renders text that, when the owner asks for auto-ellipsis, is shortened one character at a time
 * until it fits; the owner gets the full text for a tooltip, or an empty string when nothing was
 * cut.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.SplitContainer
{
    internal class XTextElement : TextElement
	{
        private IEllipsisAware _owner;

        internal XTextElement(IEllipsisAware owner)
        {
            _owner = owner;
        }

        public override void RenderContent(Graphics g, Rectangle r)
		{
            string text = Text;
			Style s = RenderStyle;
            bool mustSetEllipsisToolTip = false;

            // Each pass measures the candidate, inflated by the render style, against Width and
            // Height; the loop ends when it fits or only one character is left.
            if (_owner.AutoEllipsis)
            {
                StringBuilder sb = new StringBuilder(text);
                int len = text.Length;
                bool done = false;
                while (len > 1 && !done)
                {
                    Rectangle rc = Rectangle.Empty;
                    rc.Size = base.Measure(s, g, text, -1);
                    rc = s.Inflate(rc);
                    done = true;

                    if (rc.Width > Width || rc.Height > Height)
                    {
                        // The tooltip gets the untruncated text, set once on the first overflow.
                        if (!mustSetEllipsisToolTip)
                        {
                            _owner.SetEllipsisToolTip(text);
                            mustSetEllipsisToolTip = true;
                        }

                        len--;

                        // Counts the '&' run just before the ellipsis position; an odd run drops
                        // one more character, then trailing whitespace is trimmed, e.g. "Hello
                        // world" first becomes "Hello wor…".
                        bool r2l = true;
                        for (int i = len - 2; i >= 0 && sb[i] == '&'; i--)
                        {
                            r2l = !r2l;
                        }

                        if (!r2l) len--;

                        while (len > 1 && char.IsWhiteSpace(sb[len - 2])) len--;

                        sb.Length = len;
                        sb[len - 1] = '…';
                        text = sb.ToString();
                        done = false;
                    }
                }
            }

            if (!mustSetEllipsisToolTip)
            {
                _owner.SetEllipsisToolTip(string.Empty);
            }

            base.RenderContent(s, g, text, r);
		}

		/// <summary>
		/// Adds to rc the width of each visible sibling overlapping e vertically and the height of
		/// each overlapping it horizontally, plus child spacing for each; nothing changes without
		/// siblings.
		/// </summary>
		static private void GetParentRect(Element e, ref Rectangle rc)
		{
			Element parent = e.Parent;
			if (parent.Children.Count > 1)
			{
				Rectangle eRc = e.Bounds;
				Size spacing = parent.RenderStyle.ChildSpacing;
				for (int i = 0; i < parent.Children.Count; i++)
				{
					Element child = parent.Children[i];
					if (child == e || !child.Visible) continue;
					Rectangle cRc = child.Bounds;
					if (cRc.Width > 0 && cRc.Bottom > eRc.Top && cRc.Top < eRc.Bottom)
						rc.Width += cRc.Width + spacing.Width;
					if (cRc.Height > 0 && cRc.Right > eRc.Left && cRc.Left < eRc.Right)
						rc.Height += cRc.Height + spacing.Height;
				}
			}
		}
	}
}
