/*
 * Defines an empty row panel type for contextual tab-group headers, and the ribbon caption
 * element, which docks a left panel, the contextual header area and a filling right panel, then
 * draws the window title. SetCaption and SetChildCaption store text and mark the element dirty.
 * ApplyStyleSet decides whether the caption takes title height. RenderContent joins the main and
 * child captions and places the text either beside the contextual headers or by alignment offsets.
 * In design mode, hit testing goes only into the contextual header area.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using C1.Framework;
using C1.Util.Win;

namespace C1.Win.Ribbon
{
	#region XRibbonContextualHeaderArea

	internal class XRibbonContextualHeaderArea : RowPanel
	{
		internal XRibbonContextualHeaderArea()
		{
		}
	}

	#endregion

	#region XRibbonWindowCaption

	// System decorated caption (text, Window Buttons)
	internal class XRibbonWindowCaption : XRibbonElement
	{
		/// <summary>
		/// Never null: both setters replace null with an empty string, so RenderContent can test
		/// Length directly.
		/// </summary>
		private string _windowCaption = string.Empty, _childCaption = string.Empty;
		private DockPanel _dockPanel;
		private RowPanel _leftPanel;
		private XRibbonContextualHeaderArea _contextualHeaderArea;
		private RowPanel _rightPanel;

		internal XRibbonWindowCaption(IRibbonItem ribbonItem) : base (ribbonItem)
		{
			_dockPanel = new DockPanel();
			_leftPanel = new RowPanel();
			// The contextual header area belongs to the ribbon; this caption only places it in its
			// dock panel.
			_contextualHeaderArea = ((C1Ribbon)ribbonItem).ContextualHeaderArea;
			_rightPanel = new RowPanel();

			Children.Add(_dockPanel);
			// Dock order matters: the left panel first, then the contextual headers, and the right
			// panel fills the remaining width.
			_dockPanel.AddChild(_leftPanel, DockStyle.Left);
			_dockPanel.AddChild(_contextualHeaderArea, DockStyle.Left);
			_dockPanel.AddChild(_rightPanel, DockStyle.Fill);

			HitTestable = false;
		}

		#region internal members

		internal override bool IsDraggable
		{
			get { return false; }
		}

		protected override AccessibleRole AccRole
		{
			get { return AccessibleRole.TitleBar; }
		}

		protected override string AccName
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Lists only visible contextual groups. Each child must be an XRibbonContextualTabGroup,
		/// or the foreach cast throws.
		/// </summary>
		protected override ArrayList AccChildren
		{
			get
			{
				ArrayList alc = new ArrayList();
				foreach (XRibbonContextualTabGroup cg in _contextualHeaderArea.Children)
				{
					if (cg.Visible)
					{
						alc.Add(cg);
					}
				}
				return alc;
			}
		}

		internal RowPanel LeftPanel
		{
			get { return _leftPanel; }
		}

		internal RowPanel ContextualHeaderArea
		{
			get { return _contextualHeaderArea; }
		}

		#endregion

		#region internal methods

		internal void SetCaption(string windowCaption)
		{
			if (windowCaption == null)
			{
				windowCaption = string.Empty;
			}

			_windowCaption = windowCaption;

			SetDirty();
		}

		internal void SetChildCaption(string childCaption)
		{
			if (childCaption == null)
			{
				childCaption = string.Empty;
			}

			_childCaption = childCaption;

			SetDirty();
		}

		internal void OnFormBorderUpdated()
		{
			SetDirty();
		}

		#endregion

		#region HitTest

		/// <summary>
		/// Outside design mode the normal hit test runs. In design mode the point is moved into
		/// caption-local coordinates and only the contextual header area is tested.
		/// </summary>
		public override Element HitTest(Point pt)
		{
			if (!IsDesignMode())
			{
				return base.HitTest(pt);
			}

			if (!Visible || !Bounds.Contains(pt))
			{
				return null;
			}

			pt.Offset(-Bounds.X, -Bounds.Y);
			return _contextualHeaderArea.HitTest(pt);
		}

		#endregion

		/// <summary>
		/// The caption takes the form title height when the form has a border, the quick access
		/// toolbar is visible above the ribbon, or any contextual group is visible; otherwise
		/// height is -1.
		/// </summary>
		internal override void ApplyStyleSet(XStyleSet xss)
		{
			C1Ribbon ribbon = (C1Ribbon)RibbonItem;

			RibbonStyle rs = ribbon.RibbonStyle;
			Style = xss[XFormAreaStyles.WindowCaptionArea];

			bool formHasBorder = false;
			if (ribbon.FormHasBorder || (ribbon.Qat.Visible && !ribbon.Qat.BelowRibbon))
			{
				formHasBorder = true;
			}
			else
			{
				foreach (RibbonContextualTabGroup g in ribbon.ContextualTabGroups)
				{
					if (g.Visible)
					{
						formHasBorder = true;
						break;
					}
				}
			}

			// Occupy certain height only if the form border is there, otherwise height = -1 (default) to unoccupy

			Height = formHasBorder ? rs.ConstSet[StyleConst.FormTitleHeight] : -1;

			// contextual header area must be closer to the left border
			_contextualHeaderArea.Style = xss[XCommonStyles.SpreadContents];
			foreach (XRibbonContextualTabGroup cg in _contextualHeaderArea.Children)
			{
				cg.ApplyStyleSet(xss);
			}
		}

		/// <summary>
		/// When elements may sit in the caption, the right-to-left-dependent padding and margin
		/// flags are turned off for the base layout and then set to true again.
		/// </summary>
		protected override void LayoutChildren(Graphics g)
		{
			bool elementsInCaption = true;

			if (((C1Ribbon)RibbonItem).NoElementsInCaption)
			{
				elementsInCaption = false;
			} 

			if (elementsInCaption)
			{
				SetFlags(ElementFlags.HasRightToLeftDependentPadding, false);
				SetFlags(ElementFlags.HasRightToLeftDependentMargin, false);
			}

			base.LayoutChildren(g);

			if (elementsInCaption)
			{
				SetFlags(ElementFlags.HasRightToLeftDependentPadding, true);
				SetFlags(ElementFlags.HasRightToLeftDependentMargin, true);
			}
		}

		#region Rendering

		/// <summary>
		/// Example of the joined text: window "Doc" with child "A" gives "A - Doc", or "Doc - [A]"
		/// when square brackets are chosen.
		/// </summary>
		public override void RenderContent(Graphics g, Rectangle r)
		{
			base.RenderContent(g, r);

			C1Ribbon ribbon = (C1Ribbon)RibbonItem;
			bool childInBracket = ribbon.ChildCaptionInSquareBrackets;
			string s = _windowCaption;
			if (_childCaption.Length > 0)
			{
				if (!childInBracket)
				{
					s = _childCaption + " - " + s;
				}
				else
				{
					s = s + " - [" + _childCaption + "]";
				}
			}

			// If no text or no form border return right off
			if (s.Length == 0 || !ribbon.FormHasBorder)
			{
				return;
			}

			C1RibbonForm form = (C1RibbonForm)ribbon.RibbonForm;
			HorizontalAlignment captionAlignment = ribbon.CaptionAlignment;

			bool rtl = ribbon.Rtl;
			// Right-to-left swaps left and right alignment; center stays unchanged.
			if (rtl)
			{
				if (captionAlignment == HorizontalAlignment.Left)
				{
					captionAlignment = HorizontalAlignment.Right;
				}
				else if (captionAlignment == HorizontalAlignment.Right)
				{
					captionAlignment = HorizontalAlignment.Left;
				}
			}

			// Calculating text rectangle r in LTR/RTL: 
			//	-middle 'long' area has priority,
			//	-otherwise 'longest' area
			if (_contextualHeaderArea.Width > 0)
			{
				// The right panel is weighted by 1.25 (x plus x>>2). Example: a right panel of 200
				// gives 250, so the text goes into the left panel only if that panel is wider than
				// 250; otherwise it goes into the right panel, with a scaled gap of 4 on each
				// side.
				int upperAreaWidth = _rightPanel.Width;
				upperAreaWidth += (upperAreaWidth >> 2);
				// dpi-aware distance between "long" areas and caption
				int distToUpperArea = Util.Scale(4);

				// upper area - wider than contextual header area
				if (_leftPanel.Width > upperAreaWidth)
				{
					if (!rtl)
					{
						r.X += distToUpperArea;
					}
					else
					{
						// In right-to-left the left panel is mirrored to the right edge, so X is
						// measured back from r.Right.
						r.X = r.Right - _leftPanel.Width + distToUpperArea;
					}
					r.Width = _leftPanel.Width - distToUpperArea - distToUpperArea;
				}
				else
				{
					if (!rtl) 
					{
						r.X += _leftPanel.Width + _contextualHeaderArea.Width + distToUpperArea;
					}
					// In right-to-left r.X is left unchanged here.
					r.Width = _rightPanel.Width - distToUpperArea - distToUpperArea;
				}
			}
			else
			{
				int distToFormBorder = ribbon.RibbonStyle.ConstSet[StyleConst.FormTextOffsetX];
				// Half the border offset, rounded up. Example: FormTextOffsetX 7 gives 4, so left
				// alignment moves X by 7 and shrinks width by 11.
				int distToRibbon = (distToFormBorder + 1) >> 1;

				switch (captionAlignment)
				{
					case HorizontalAlignment.Center:
						r.X += distToRibbon;
						r.Width -= distToRibbon + distToRibbon;
						break;

					case HorizontalAlignment.Left:
						r.X += distToFormBorder;
						r.Width -= distToFormBorder + distToRibbon;
						break;

					case HorizontalAlignment.Right:
						r.X += distToRibbon;
						r.Width -= distToFormBorder + distToRibbon;
						break;
				}
			}
		
			// Gives up when fewer than 20 scaled pixels remain for the text.
			if (r.Width < Util.Scale(20))
			{
				return;
			}

			// Common rendering
			Font font = form.CaptionFontInner;

			RibbonStyle rs = ribbon.RibbonStyle;
			Color color = rs.ColorSet[form.CaptionActive ? StyleColor.FormActiveTitleText : StyleColor.FormInactiveTitleText];

			TextFormatFlags tff = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;

			// Non-default DPI modes center the text vertically; the default mode instead shifts
			// the rectangle down by FormTextOffsetY.
			if (Util.DpiMode != DpiMode.Default)
			{
				tff |= TextFormatFlags.VerticalCenter;
			}
			else
			{
				int captionOffsetY = rs.ConstSet[StyleConst.FormTextOffsetY];
				r.Height -= captionOffsetY;
				r.Y += captionOffsetY;
			}

			if (captionAlignment == HorizontalAlignment.Center)
			{
				tff |= TextFormatFlags.HorizontalCenter;
			}
			else if (captionAlignment == HorizontalAlignment.Right)
			{
				tff |= TextFormatFlags.Right;
			}

			if (rtl)
			{
				tff |= TextFormatFlags.RightToLeft;
			}

			TextRenderer.DrawText(g, s, font, r, color, tff); 
		}

		#endregion RenderContent
	}
	#endregion XRibbonWindowCaption
}
