using System;
using C1.Win.Ribbon;
using System.ComponentModel;
using C1.Framework;
using System.Drawing;
using C1.Win.RibbonPreview.Localization;
using C1.Win.Design;


namespace C1.Win.RibbonPreview
{
	/// <summary>
	/// This class represents a clickable component with arbitrary text and icon placed on the Ribbon displayed in the <see cref="C1RibbonPreview"/> control.
	/// </summary>
	public class ButtonPreviewElement : BasePreviewElement
	{
		/// <summary>
		/// ribbonItem must be a RibbonButton or a RibbonSplitButton. Any other type throws
		/// InvalidCastException in the cast below.
		/// </summary>
		public ButtonPreviewElement(C1RibbonPreview rpc, RibbonIconItem ribbonItem, RibbonPreviewAction action, bool forMinimizedRibbon = false)
			: base(rpc, ribbonItem, action, forMinimizedRibbon)
		{
			_iconSet = new IconSet();

			var item = ribbonItem as RibbonButton;
			if (item != null)
			{
				_textDefault = item.Text;
				_keyTipDefault = item.KeyTip;
			}
			else
			{
				var rsb = (RibbonSplitButton)ribbonItem;
				_textDefault = rsb.Text;
				_keyTipDefault = rsb.KeyTip;
			}
			// In design mode the working set is replaced by a clone of the item's icons. At run
			// time it stays empty until icons are added.
			if (DesignUtil.IsInDesignMode())
			{
				_defaultIconSet = ribbonItem.IconSet.Clone() as IconSet;
				_iconSet = (RibbonItem as RibbonIconItem)?.IconSet.Clone() as IconSet;
			}
			// Subscribed after a possible replacement, so the handler is attached to the set that
			// is actually kept.
			_iconSet.CollectionChanged += _iconSet_CollectionChanged;
			_compactLayoutDefault = ribbonItem.TextImageRelation == TextImageRelation.Automatic;
			// Reads the current QAT membership as the default. The ribbon's QAT must already be
			// populated.
			_showInQatDefault = this.ShowInQat;
		}

		void _iconSet_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// An empty set leaves the ribbon icons untouched, so clearing this set does not clear
			// the ribbon.
			if (_iconSet.Count > 0)
			{
				var iconSet = (RibbonItem as RibbonIconItem)?.IconSet;
				if (iconSet != null)
				{
					iconSet.Clear();
					foreach (var icon in _iconSet)
						iconSet.Add(icon.Clone() as C1Icon);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the button is added to Ribbon QAT.
		/// </summary>
		[C1Description("ButtonPreviewElement.ShowInQat", "Gets or sets whether the button is added to Ribbon QAT.")]
		public bool ShowInQat
		{
			get { return RibbonPreview._rpcRibbon.Qat.Items.Contains(this.RibbonItem); }
			set
			{
				RibbonQatItemCollection items = RibbonPreview._rpcRibbon.Qat.Items;
				int i = items.IndexOf(this.RibbonItem);
				if (value)
				{
					if (i < 0)
						items.Add(this.RibbonItem);
				}
				else
				{
					if (i >= 0)
					{
						var removedItem = items[i];
						items.RemoveAt(i);
						// The removed QAT entry is disposed after removal, not the ribbon item
						// this element wraps.
						removedItem.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="ShowInQat"/> property should be serialized.
		/// </summary>
		protected internal bool ShouldSerializeShowInQat()
		{
			return this.ShowInQat != this.ShowInQatDefault;
		}

		/// <summary>
		/// Reset the <see cref="ShowInQat"/> property.
		/// </summary>
		protected internal void ResetShowInQat()
		{
			this.ShowInQat = this.ShowInQatDefault;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShowInQatDefault
		{
			get { return _showInQatDefault; }
			set
			{
				_showInQatDefault = value;
				ResetShowInQat();
			}
		}

		/// <summary>
		/// Gets or sets the button text.
		/// </summary>
		[C1Description("ButtonPreviewElement.Text", "Gets or sets the button text.")]
		public string Text
		{
			get
			{
				return RibbonItem is RibbonSplitButton ? (RibbonItem as RibbonSplitButton).Text :
					(RibbonItem as RibbonButton).Text;
			}
			set
			{
				if (RibbonItem is RibbonSplitButton)
					(RibbonItem as RibbonSplitButton).Text = value;
				else
					(RibbonItem as RibbonButton).Text = value;
				// Clears the cached text so GetTextFormat picks up the new value.
				_textFormat = null;
			}
		}

		/// <summary>
		/// Caches the first text read after each change.
		/// </summary>
		internal string GetTextFormat()
		{
			if (_textFormat == null)
				_textFormat = Text;
			return _textFormat;
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="Text"/> property should be serialized.
		/// </summary>
		protected internal bool ShouldSerializeText()
		{
			return this.Text != this.TextDefault;
		}

		/// <summary>
		/// Reset the <see cref="Text"/> property.
		/// </summary>
		protected internal void ResetText()
		{
			this.Text = this.TextDefault;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string TextDefault
		{
			get { return _textDefault; }
			set
			{
				_textDefault = value ?? string.Empty;
				ResetText();
			}
		}

		/// <summary>
		/// Gets or sets the KeyTip text.
		/// </summary>
		[C1Description("ButtonPreviewElement.KeyTip", "Gets or sets the KeyTip text.")]
		public string KeyTip
		{
			get
			{
				return RibbonItem is RibbonSplitButton ? (RibbonItem as RibbonSplitButton).KeyTip :
					(RibbonItem as RibbonButton).KeyTip;
			}
			set
			{
				if (RibbonItem is RibbonSplitButton)
					(RibbonItem as RibbonSplitButton).KeyTip = value;
				else
					(RibbonItem as RibbonButton).KeyTip = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="KeyTip"/> property should be serialized.
		/// </summary>
		protected internal bool ShouldSerializeKeyTip()
		{
			return this.KeyTip != this.KeyTipDefault;
		}

		/// <summary>
		/// Reset the <see cref="KeyTip"/> property.
		/// </summary>
		protected internal void ResetKeyTip()
		{
			this.KeyTip = this.KeyTipDefault;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string KeyTipDefault
		{
			get { return _keyTipDefault; }
			set
			{
				_keyTipDefault = value ?? string.Empty;
				ResetKeyTip();
			}
		}

		/// <summary>
		/// Gets the icon set.
		/// </summary>
		[C1Description("RibbonItem.IconSet", "Gets the icon set.")]
		[C1Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public IconSet IconSet
		{
			get
			{
				return _iconSet;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="IconSet"/> property should be serialized.
		/// </summary>
		protected internal bool ShouldSerializeIconSet()
		{
			// An empty set is never serialized. Otherwise it is written only when it differs from
			// the design-time snapshot.
			return _iconSet.Count > 0 && !_iconSet.Equals(_defaultIconSet);
		}

		/// <summary>
		/// Reset the <see cref="IconSet"/> property.
		/// </summary>
		protected internal void ResetIconSet()
		{
			// Has effect only in design mode. Here the handler stays on the old set and is not
			// moved to the new clone.
			if (DesignUtil.IsInDesignMode())
			{
				_defaultIconSet = (RibbonItem as RibbonIconItem)?.IconSet.Clone() as IconSet;
				_iconSet = (RibbonItem as RibbonIconItem)?.IconSet.Clone() as IconSet;
			}
		}

		/// <summary>
		/// Gets or sets the button small image.
		/// </summary>
		[C1Description("ButtonPreviewElement.SmallImage", "Gets or sets the button small image.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image SmallImage
		{
			get { return (RibbonItem as RibbonIconItem)?.SmallImage; }
			set
			{
				var ritem = RibbonItem as RibbonIconItem;
				if (ritem != null)
				{
					ritem.SmallImage = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the button large image.
		/// </summary>
		[C1Description("ButtonPreviewElement.LargeImage", "Gets or sets the button large image.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image LargeImage
		{
			get { return (RibbonItem as RibbonIconItem)?.LargeImage; }
			set
			{
				var ritem = RibbonItem as RibbonIconItem;
				if (ritem != null)
				{
					ritem.LargeImage = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the button should display text below the image in one row.
		/// </summary>
		[C1Description("ButtonPreviewElement.CompactLayout", "Gets or sets whether the button should display text below the image in one row.")]
		public bool CompactLayout
		{
			get 
			{
				var ritem = RibbonItem as RibbonIconItem;
				if (ritem != null)
					return ritem.TextImageRelation == TextImageRelation.Automatic;
				// Items without icons report compact, which keeps it equal to the default.
				return true; 
			}
			set
			{
				var ritem = RibbonItem as RibbonIconItem;
				if (ritem != null)
					ritem.TextImageRelation = value ? TextImageRelation.Automatic : TextImageRelation.ImageAboveText;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="CompactLayout"/> property should be serialized.
		/// </summary>
		protected internal bool ShouldSerializeCompactLayout()
		{
			return this.CompactLayout != this.CompactLayoutDefault;
		}

		/// <summary>
		/// Reset the <see cref="CompactLayout"/> property.
		/// </summary>
		protected internal void ResetCompactLayout()
		{
			this.CompactLayout = this.CompactLayoutDefault;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool CompactLayoutDefault
		{
			get { return _compactLayoutDefault; }
			set 
			{
				_compactLayoutDefault = value;
				ResetCompactLayout();
			}
		}

		string _textFormat;
		string _textDefault;
		string _keyTipDefault;
		bool _compactLayoutDefault;
		bool _showInQatDefault;
		IconSet _defaultIconSet;
		IconSet _iconSet;
	}
}
