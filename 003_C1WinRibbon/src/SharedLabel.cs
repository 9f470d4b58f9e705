/*
 * Keeps the text and the minimum and maximum text widths shared across the XRibbonLabel elements
 * of one label. Append copies these values onto a new element, and the setters push changes to all
 * elements.
 */
namespace C1.Win.Ribbon
{
	internal class SharedLabel : SharedItem
	{
		private int _minTextWidth;
		private int _maxTextWidth;
		private string _text = string.Empty;

		#region Constructors & others

		internal SharedLabel(XRibbonLabel firstElement)
			: base(firstElement)
		{
		}

		internal override void Append(XRibbonElement newElement)
		{
			XRibbonLabel label = (XRibbonLabel)newElement;
			label.Text = _text;
			label.MinTextWidth = _minTextWidth;
			label.MaxTextWidth = _maxTextWidth;
			base.Append(newElement);
		}

		#endregion

		#region Public properties

		internal string Text
		{
			get { return _text; }
			set
			{
				if (_text != value)
				{
					_text = value;
					foreach (XRibbonLabel label in SyncElements)
						label.Text = value;
				}
			}
		}

		internal int MinTextWidth
		{
			get { return _minTextWidth; }
			set
			{
				// Negative or unchanged values are ignored. A nonzero minimum above a nonzero
				// maximum first raises the maximum. For example, with max 50, setting min 80 sets
				// max to 80 before the minimum is stored. The old minimum is still in place during
				// that nested call, so the nested setter does not adjust the minimum back.
				if (_minTextWidth != value && value >= 0)
				{
					if (value != 0 && MaxTextWidth != 0 && value > MaxTextWidth)
						MaxTextWidth = value;
					_minTextWidth = value;
					foreach (XRibbonLabel label in SyncElements)
						label.MinTextWidth = value;
				}
			}
		}		
		internal int MaxTextWidth
		{
			get { return _maxTextWidth; }
			set
			{
				if (_maxTextWidth != value && value >= 0)
				{
					// Mirrors the minimum rule. For example, with min 40, setting max 30 lowers
					// the minimum to 30 first.
					if (value != 0 && MinTextWidth != 0 && value < MinTextWidth)
						MinTextWidth = value;
					_maxTextWidth = value;
					foreach (XRibbonLabel label in SyncElements)
						label.MaxTextWidth = value;
				}
			}
		}
		#endregion
	}
}
