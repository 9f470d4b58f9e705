using System.Drawing;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// The caption of a ribbon group, under its items. It is the accessible text of its group,
	/// and a caption wider than the group is cut with an ellipsis instead of widening the group
	/// beyond its items when the group trims its caption.
	/// </summary>
	internal class RibbonGroupTextElement : RibbonTextElement
	{
		private readonly XRibbonGroup _group;

		internal RibbonGroupTextElement(XRibbonGroup group)
			: base(group)
		{
			_group = group;
		}

		/// <summary>
		/// The group's caption, also where the label holds none (a reduced group, or
		/// TrimLongCaption): there it is shown trimmed to the group's width.
		/// </summary>
		public override object GetValue()
		{
			return _group.Text;
		}

		/// <summary>A trimmed caption (a reduced group, or TrimLongCaption) takes no width of its own.</summary>
		protected override Size MeasureContent(Graphics g, Style s, int maxWidth)
		{
			Size size = base.MeasureContent(g, s, maxWidth);
			if (!_group.HasLongCaption)
				size.Width = 0;
			return size;
		}

		public override void RenderContent(Graphics g, Rectangle r)
		{
			Style s = RenderStyle;
			if (s.Trimming != StringTrimming.EllipsisCharacter)
			{
				s = s.Clone();
				s.Trimming = StringTrimming.EllipsisCharacter;
				s.WordWrap = false;
			}
			RenderContent(s, g, GetValue(), r);
		}
	}
}
