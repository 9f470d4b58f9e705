/*
 * A collection of a paragraph's inline objects. Write emits each non-empty child in index order.
 * OnValidate filters additions: it accepts list text, flattens a whole paragraph into its content,
 * and rejects anything that is neither IParagraphContent nor a drawing canvas.
 */
using System;

namespace C1.ElbeLio.Objects
{
    internal class RtfParagraphContent : RtfInnerContent
	{
        internal RtfParagraphContent(RtfObject owner)
            : base(owner)
		{
		}

		internal override void Write(RtfWriter writer)
		{
			for (int i = 0; i < this.Count; i++)
			{
				RtfObject obj = this[i];
				if (!obj.IsEmpty)
				{
					obj.Write ( writer);
				}
			}
		}

		internal override bool OnValidate(RtfObject value)
		{
            // List text is accepted at once, without the base check.
            if (value is RtfListText)
            {
                return true;
            }

			// A nested paragraph is not kept as one item: each object of its Content goes through
			// Add on this collection, and false is returned instead of the base result.
			if (value is RtfParagraph)
			{
				foreach(RtfObject obj in ((RtfParagraph)value).Content)
				{
					this.Add ( obj);
				}

				return false;
			}
            else if (!(value is IParagraphContent) && !(value is RtfDrawingCanvas))
			{
                throw new ArgumentException("Collection for only IParagraphContent objects.");
			}

			return base.OnValidate(value);
		}
	}
}
