using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.FenleVel;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// Links an input fragment of a shown page (text box, check box, button…) to the WinForms
	/// control that the preview places over it: the control shows and edits the value of the
	/// fragment's render object and reports the user actions to the document handler.
	/// </summary>
	internal class RenderInputLink : IOwnedCollectionItem, IDisposable
	{
		private object _owner;
		private RenderInputFragment _fragment;
		private Control _control;

		public RenderInputLink(RenderInputFragment fragment)
		{
			_fragment = fragment;
		}

		public RenderInputFragment Fragment
		{
			get { return _fragment; }
		}

		public RenderInputBase RenderInput
		{
			get { return _fragment.RenderObject; }
		}

		public C1Page Page
		{
			get { return _fragment.Page; }
		}

		public int PageIndex
		{
			get { return _fragment.PageIndex; }
		}

		public RectangleD InnerBoundsOnPage
		{
			get { return _fragment.InnerBoundsOnPage; }
		}

		/// <summary>
		/// The control, null until <see cref="InitControl"/> is called.
		/// </summary>
		public Control Control
		{
			get { return _control; }
		}

		private DocumentHandlerC1Doc DocHandler
		{
			get { return OwnedItems.OwnerOf(_owner) as DocumentHandlerC1Doc; }
		}

		/// <summary>
		/// Creates the control on the pane on first call, then places it at rc (client coordinates).
		/// </summary>
		public void InitControl(FenleVelPane pane, Rectangle rc)
		{
			if (_control == null)
			{
				_control = RenderInput.CreateControl(_fragment);
				IValueProvider vp = _control as IValueProvider;
				if (vp != null)
				{
					vp.Value = ((IValueProvider)RenderInput).Value;
					vp.ValueChanged += _control_ValueChanged;
				}
				_control.Click += (s, e) => AddUserAction(UserActionEnum.Click);
				_control.MouseUp += (s, e) => AddUserAction(UserActionEnum.MouseUp);
				_control.MouseDown += (s, e) => AddUserAction(UserActionEnum.MouseDown);
				_control.MouseEnter += (s, e) => AddUserAction(UserActionEnum.MouseEnter);
				_control.MouseLeave += (s, e) => AddUserAction(UserActionEnum.MouseLeave);
				_control.Enter += (s, e) => AddUserAction(UserActionEnum.Enter);
				_control.Leave += (s, e) => AddUserAction(UserActionEnum.Leave);
				pane.Controls.Add(_control);
			}
			IScalableControl sc = _control as IScalableControl;
			if (sc != null)
				sc.SetBounds(rc.X, rc.Y, rc.Width, rc.Height, pane.ZoomFactor);
			else
				_control.Bounds = rc;
		}

		private void _control_ValueChanged(object sender, EventArgs e)
		{
			((IValueProvider)RenderInput).Value = ((IValueProvider)_control).Value;
		}

		private void AddUserAction(UserActionEnum userAction)
		{
			DocumentHandlerC1Doc dh = DocHandler;
			if (dh != null)
				dh.AddUserAction(userAction, RenderInput);
		}

		/// <summary>
		/// Removes the control from the pane and disposes it.
		/// </summary>
		public void Dispose()
		{
			if (_control != null)
			{
				IValueProvider vp = _control as IValueProvider;
				if (vp != null)
					vp.ValueChanged -= _control_ValueChanged;
				_control.Parent = null;
				_control.Dispose();
				_control = null;
			}
		}

		object IOwnedCollectionItem.Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}
	}

	/// <summary>
	/// The input links of the pages shown by a <see cref="DocumentHandlerC1Doc"/>.
	/// Clearing the collection disposes the controls of its links.
	/// </summary>
	internal class RenderInputLinkCollection : OwnedCollection
	{
		public RenderInputLinkCollection(DocumentHandlerC1Doc owner)
			: base(owner)
		{
		}

		public RenderInputLink this[int index]
		{
			get { return (RenderInputLink)GetByIndex(index); }
		}

		public int Add(RenderInputLink link)
		{
			return List.Add(link);
		}

		/// <summary>
		/// Gets the link whose control has the focus, or null.
		/// </summary>
		public RenderInputLink FocusedLink
		{
			get
			{
				foreach (RenderInputLink link in InnerList)
					if (link.Control != null && link.Control.ContainsFocus)
						return link;
				return null;
			}
		}

		/// <summary>
		/// Gets the fragment whose control has the focus, or null.
		/// </summary>
		public RenderInputFragment FocusedFragment
		{
			get
			{
				RenderInputLink link = FocusedLink;
				return link == null ? null : link.Fragment;
			}
		}

		public int IndexByFragment(RenderInputFragment fragment)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].Fragment == fragment)
					return i;
			return -1;
		}

		public RenderInputLink FindByFragment(RenderInputFragment fragment)
		{
			int i = IndexByFragment(fragment);
			return i == -1 ? null : this[i];
		}

		public RenderInputLink FindByControl(Control control)
		{
			foreach (RenderInputLink link in InnerList)
				if (link.Control == control)
					return link;
			return null;
		}

		/// <summary>
		/// Removes (and disposes) the links of the specified page.
		/// </summary>
		public void ClearOnPage(int pageIndex)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i].PageIndex == pageIndex)
				{
					this[i].Dispose();
					RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Sets the tab order of the controls: by page, then top to bottom and left to right.
		/// </summary>
		public void UpdateTabIndex()
		{
			List<RenderInputLink> links = new List<RenderInputLink>();
			foreach (RenderInputLink link in InnerList)
				if (link.Control != null)
					links.Add(link);
			links.Sort((a, b) =>
			{
				if (a.PageIndex != b.PageIndex)
					return a.PageIndex.CompareTo(b.PageIndex);
				if (a.InnerBoundsOnPage.Y != b.InnerBoundsOnPage.Y)
					return a.InnerBoundsOnPage.Y.CompareTo(b.InnerBoundsOnPage.Y);
				return a.InnerBoundsOnPage.X.CompareTo(b.InnerBoundsOnPage.X);
			});
			for (int i = 0; i < links.Count; i++)
				links[i].Control.TabIndex = i;
		}

		protected override void OnClear()
		{
			foreach (RenderInputLink link in InnerList)
				link.Dispose();
			base.OnClear();
		}

		protected internal override Type GetItemType()
		{
			return typeof(RenderInputLink);
		}
	}
}
