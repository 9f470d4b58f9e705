using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace C1.Win.SplitContainer
{
	/// <summary>
	/// Represents a strongly typed collection of <see cref="C1.Win.SplitContainer.C1SplitterPanel"/> objects.
	/// </summary>
	[ListBindable(false), 
	System.ComponentModel.Editor(typeof(C1.Win.SplitContainer.Design.PanelCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
	public class PanelCollection : Collection<C1SplitterPanel>
	{
		private C1SplitContainer _sc;
		private int _updating;

		internal PanelCollection(C1SplitContainer sc)
		{
			_sc = sc;
		}
		internal bool UpdateMode
		{
			get
			{
				return _updating > 0;
			}
		}
		/// <summary>
		/// Suspends arranging the panels during initialization
		/// or batch operations with added or removed panels.
		/// Call the <see cref="EndUpdate"/> method to resume
		/// arranging the panels.
		/// </summary>
		public void BeginUpdate()
		{
			_updating++;
		}
		/// <summary>
		/// Resumes arranging the panels after suspending with the
		/// <see cref="BeginUpdate"/> method.
		/// </summary>
		public void EndUpdate()
		{
			// Nested BeginUpdate calls only decrement; the layout is redone once, when the
			// outermost EndUpdate brings the count to zero. An EndUpdate without a matching
			// BeginUpdate does nothing.
			if (_updating > 1)
				_updating--;
			else if (_updating != 0)
			{
				_updating = 0;
				RealignPanels();
			}
		}
		internal C1SplitContainer SplitContainer
		{
			get
			{
				return _sc;
			}
		}
		/// <summary>
		/// Clears the panels with optional disposing them.
		/// </summary>
		/// <param name="dispose">
		/// Indicates whether the panels should be disposed.
		/// </param>
		public void Clear(bool dispose)
		{
			if (dispose)
			{
				int n = Count;
				if (n > 0)
				{
					// The items are copied before clearing so that disposing them cannot change
					// the list while it is being walked.
					C1SplitterPanel[] items = new C1SplitterPanel[n];
					Items.CopyTo(items, 0);
					base.Clear();
					for (int i = 0; i < n; i++)
						items[i].Dispose();
					// With nothing to dispose, the collection is already empty and base.Clear is
					// skipped.
					return;
				}
			}
			else
				base.Clear();
		}

		#region Overrides

		/// <summary>
		/// Inherited from <see cref="Collection{T}"/>
		/// : Inserts an element into the Collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="panel">The <see cref="C1.Win.SplitContainer.C1SplitterPanel"/> to insert.</param>
		protected override void InsertItem(int index, C1SplitterPanel panel)
		{
			if (panel == null)
				throw new ArgumentNullException("panel");
			// The panel is stored before it gets its owner and site, so the layout pass sees it in
			// the list.
			base.InsertItem(index, panel);
			panel.SetOwner(_sc);
			SitePanel(panel);
			RealignPanels();
		}

		protected override void SetItem(int index, C1SplitterPanel panel)
		{
			if (panel == null)
				throw new ArgumentNullException("panel");
			// The replaced panel loses its owner and is taken out of the container's controls
			// before the new one is stored.
			C1SplitterPanel old = Items[index];
			old.SetOwner(null);
			_sc.Controls.Remove(old);
			base.SetItem(index, panel);
			panel.SetOwner(_sc);
			SitePanel(panel);
			RealignPanels();
		}

		protected override void RemoveItem(int index)
		{
			C1SplitterPanel panel = Items[index];
			base.RemoveItem(index);
			panel.SetOwner(null);
			_sc.Controls.Remove(panel);
			RealignPanels();
		}

		/// <summary>
		/// Owners are reset only after the base list is cleared. Panels are not removed from the
		/// container's controls here, unlike in RemoveItem.
		/// </summary>
		protected override void ClearItems()
		{
			int n = Items.Count;
			C1SplitterPanel[] items = new C1SplitterPanel[n];
			Items.CopyTo(items, 0);
			base.ClearItems();
			for (int i = 0; i < n; i++)
				items[i].SetOwner(null);
		}

		#endregion

		internal void RealignPanels()
		{
			// Layout is skipped while updates are suspended or the container is initializing;
			// EndUpdate redoes it later.
			if (_updating == 0 && !_sc.Initializing)
				_sc.UpdateLayout();
		}

		internal void SitePanel(C1SplitterPanel panel)
		{
			// A panel gets a site only when the container has a component container and the panel
			// has no site yet. The name is made unique within that container.
			if (!_sc.Initializing && panel.Site == null)
			{
				IContainer container = _sc.Container;
				if (container != null)
					container.Add(panel, ScUtil.CreateUniqueName(container, panel.Name));
			}
		}
	}
} // C1.Win.SplitContainer
