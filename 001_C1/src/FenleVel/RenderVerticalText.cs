using System;
using System.ComponentModel;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents a text component in which the text is rendered vertically component.
	/// </summary>
	public class RenderVerticalText : RenderText
	{
		/// <summary>
		/// Vertical text sizes itself to its content in both directions.
		/// </summary>
		internal static readonly LengthBase c_DefHeight = LengthBase.Auto;
		internal static readonly LengthBase c_DefWidth = LengthBase.Auto;

		/// <summary>
		/// Rotated text cannot be split across pages in either direction.
		/// </summary>
		internal const SplitBehaviorEnum c_DefSplitHorzBehavior = SplitBehaviorEnum.Never;
		internal const SplitBehaviorEnum c_DefSplitVertBehavior = SplitBehaviorEnum.Never;

		/// <summary>
		/// Creates an instance of the <see cref="RenderVerticalText"/> class.
		/// </summary>
		public RenderVerticalText() : this(null) { }

		/// <summary>
		/// Obsolete.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RenderVerticalText(TelviLor document) : base(document) { }

		/// <summary>
		/// Returns <see cref="Unit"/>.<see cref="Unit.Auto"/>.
		/// </summary>
		protected override Unit GetDefaultHeight() 
		{
			return c_DefHeight;
		}

		/// <summary>
		/// Returns <see cref="Unit"/>.<see cref="Unit.Auto"/>.
		/// </summary>
		protected override Unit GetDefaultWidth() 
		{
			return c_DefWidth;
		}

		/// <summary>
		/// Return <see cref="SplitBehaviorEnum"/>.<see cref="SplitBehaviorEnum.Never"/>.
		/// </summary>
		protected override SplitBehaviorEnum GetDefaultSplitHorzBehavior()
		{
			return c_DefSplitHorzBehavior;
		}

		/// <summary>
		/// Return <see cref="SplitBehaviorEnum"/>.<see cref="SplitBehaviorEnum.Never"/>.
		/// </summary>
		protected override SplitBehaviorEnum GetDefaultSplitVertBehavior()
		{
			// Returns the same value as c_DefSplitVertBehavior.
			return SplitBehaviorEnum.Never;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override RenderTextFragmentBase CreateFragment()
		{
			return new RenderVerticalTextFragment(this);
		}

		/// <summary>
		/// Lets text layout choose vertical rendering without testing the type.
		/// </summary>
		internal override bool IsVerticalText()
		{
			return true;
		}
	}

	/// <summary>
	/// Represents a text component that contains other text components and which text is rendered vertically.
	/// </summary>
	public class RenderVerticalParagraph : RenderParagraph
	{
		/// <summary>
		/// Shares the auto-size defaults of RenderVerticalText, so both vertical components lay out
		/// alike.
		/// </summary>
		protected override Unit GetDefaultHeight()
		{
			return RenderVerticalText.c_DefHeight;
		}

		protected override Unit GetDefaultWidth()
		{
			return RenderVerticalText.c_DefWidth;
		}

		/// <summary>
		/// Return <see cref="SplitBehaviorEnum"/>.<see cref="SplitBehaviorEnum.Never"/>.
		/// </summary>
		protected override SplitBehaviorEnum GetDefaultSplitHorzBehavior()
		{
			return SplitBehaviorEnum.Never;
		}

		/// <summary>
		/// Return <see cref="SplitBehaviorEnum"/>.<see cref="SplitBehaviorEnum.Never"/>.
		/// </summary>
		protected override SplitBehaviorEnum GetDefaultSplitVertBehavior()
		{
			return SplitBehaviorEnum.Never;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override RenderTextFragmentBase CreateFragment()
		{
			return new RenderVerticalParagraphFragment(this);
		}

		/// <summary>
		/// Marks the paragraph for vertical layout, as RenderVerticalText does.
		/// </summary>
		internal override bool IsVerticalText()
		{
			return true;
		}
	}
}
