using System;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Security.Permissions;
using C1.Framework;
using C1.Win.SplitContainer.Localization;

namespace C1.Win.SplitContainer
{
	/// <summary>
	/// Represents a child control of the Multi-Panel Splitter.
	/// </summary>
	[
	ToolboxItem(false)
	]
	public class C1SplitterPanel : ScrollableControl
	{
		#region Private variables

		private XPanelHost _panelHost;

		private C1SplitContainer _sc;

		private double _sizeRatio = 50.0;

		private int _height = 100;
		private int _width = 200;

		private int _minHeight = 40;
		private int _minWidth = 40;

		private BorderStyle _borderStyle;

		private PanelDockStyle _dock;
		private int _borderWidth = 0;

		private string _collapsedToolTip = string.Empty;
		private string _collapsingToolTip = string.Empty;
		private string _closeButtonToolTip = string.Empty;

		private PanelTextAlign _headerTextAlign;

		private Color _borderColor = Color.Empty;
		private Color _headerBackColor = Color.Empty;
		private Color _headerForeColor = Color.Empty;
		private Color _headerLineColor = Color.Empty;

		private int _freeSpace = 0;
		private int _sizeDelta = 0;
		private int _lastFullSize = 0;
		private int _innerSize = 0;

		private bool _keepRelativeSize = true;
		private bool _resizable = true;
		private bool _collapsible = false;
		private bool _showCloseButton = false;

		private bool _innerUpdate = false;
		private bool _hasCaption = false;
		private bool _resizeWhileDragging = false;

		private bool _collapsed = false;

		#region Visual style reflection variables

		/// <summary>
		/// These handles point to Control's non-public ShouldSerialize methods.
		/// UnsyncStyleProperties uses them to tell an inherited value from one set on the nested
		/// container.
		/// </summary>
		static readonly MethodInfo _shouldSerializeBackColorMethod;
		static readonly MethodInfo _shouldSerializeForeColorMethod;
		static readonly MethodInfo _shouldSerializeFontMethod;

		static C1SplitterPanel()
		{
			#region Reflection objects!
			Type ctrlType = typeof(Control);

			_shouldSerializeBackColorMethod =
				ctrlType.GetMethod("ShouldSerializeBackColor",
				BindingFlags.Instance | BindingFlags.NonPublic);

			_shouldSerializeForeColorMethod =
				ctrlType.GetMethod("ShouldSerializeForeColor",
				BindingFlags.Instance | BindingFlags.NonPublic);

			_shouldSerializeFontMethod =
				ctrlType.GetMethod("ShouldSerializeFont",
				BindingFlags.Instance | BindingFlags.NonPublic);
			#endregion
		}

		#endregion

		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="C1SplitterPanel"/> class.
		/// </summary>
		public C1SplitterPanel()
		{
			// The host is created first because HeightInt and WidthInt read from it.
			_panelHost = new XPanelHost(this);

			// Disable unused/unneeded styles!
			SetStyle(ControlStyles.ContainerControl, false); // don't use Control as a container!
			// UserPaint is on so painting goes through the control's own paint handling.
			SetStyle(ControlStyles.UserPaint, true); // user wants to draw!

			// The ShouldSerializePadding and ResetPadding methods compare against this starting
			// value.
			base.Padding = DefaultPadding;

			base.Text = string.Empty;

			base.TabStop = false;

			// _collapsed is the opposite of Visible. It is also updated in SetVisibleCore and
			// OnVisibleChanged.
			_collapsed = !Visible;
		}

		#endregion

		#region Destruction

		/// <summary>
		/// <see cref="Control.Dispose(bool)"/>
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unregister our panel from the splitter!
				if (_sc != null)
				{
					// The panel takes itself out of the owner's collection before dropping the
					// reference, so the container keeps no disposed panel.
					PanelCollection panels = _sc.Panels;
					if (panels != null && panels.Count > 0)
					{
						panels.Remove(this);
					}

					// With _sc cleared, Initializing becomes true, so later property sets on the
					// disposed panel do not call into the container.
					_sc = null;
				}
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Basic overridings

		#region Box model (hidden)

		/// <summary>
		/// Hidden as Top-bottom BorderWidth controls panel size in splitter's owner direction!
		/// </summary>
		[
		Browsable(false),
		DefaultValue(BorderStyle.None),
		EditorBrowsable(EditorBrowsableState.Never),
		]
		public BorderStyle BorderStyle
		{
			get
			{
				return _borderStyle;
			}

			set
			{
				if (_borderStyle != value)
				{
					_borderStyle = value;

					// UpdateStyles re-reads CreateParams, so the border bits below apply to an
					// existing window too.
					UpdateStyles();
				}
			}
		}

		/// <summary>Not used.</summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new bool DoubleBuffered
		{
			get { return base.DoubleBuffered; }
			set { base.DoubleBuffered = value; }
		}

		/// <summary>
		/// Hidden as Top-bottom BorderWidth controls panel size in splitter's owner direction!
		/// </summary>
		[
		C1Category("Appearance"),
		C1Description("C1SplitterPanel.BorderColor", "Specifies the border color of a C1SplitterPanel."),
		Localizable(true),
		]
		public Color BorderColor
		{
			get { return _borderColor; }
			set
			{
				if (_borderColor != value)
				{
					_borderColor = value;

					// The theme is reapplied only when a border is actually drawn.
					if (_borderWidth > 0)
					{
						ReapplyTheme();
					}
				}
			}
		}

		internal Color GetBorderColor()
		{
			Color res = _borderColor;
			// An empty BorderColor means the container's FixedLineColor is used.
			if ((res.IsEmpty) && (_sc != null))
			{
				res = _sc.FixedLineColor;
			}
			return res;
		}

		/// <summary>
		/// Determines whether the <see cref="BorderColor"/> property should be persisted to the InitializeComponent method code.
		/// </summary>
		/// <returns>true if the <see cref="BorderColor"/> property should be persisted to the InitializeComponent method code; otherwise, false.</returns>
		[
		EditorBrowsable(EditorBrowsableState.Never)
		]
		protected bool ShouldSerializeBorderColor()
		{
			return (!this.BorderColor.IsEmpty);
		}

		/// <summary>
		/// Resets the value of the <see cref="BorderColor"/> property to its default value.
		/// </summary>
		public void ResetBorderColor()
		{
			this.BorderColor = Color.Empty;
		}

		/// <summary>
		/// Top-bottom BorderWidth of 1 px, otherwise there will be no theme appearance!
		/// </summary>
		[
		C1Category("Layout"),
		C1Description("C1SplitterPanel.BorderWidth", "Specifies the border width of a C1SplitterPanel."),
		DefaultValue(0),
		Localizable(true),
		]
		public int BorderWidth
		{
			get { return _borderWidth; }
			set
			{
				// The width is clamped to 0..ScConst.MaxBorderWidth before comparing. Any change
				// triggers a layout pass, because the border adds to the panel's outer size.
				if (value < 0)
				{
					value = 0;
				}
				if (value > ScConst.MaxBorderWidth)
				{
					value = ScConst.MaxBorderWidth;
				}

				if (_borderWidth != value)
				{
					_borderWidth = value;

					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Specifies the interior spacing of the panel.
		/// </summary>
		[
		C1Category("Layout"),
		C1Description("C1SplitterPanel.Padding", "The interior spacing of the C1SplitterPanel."),
		Localizable(true),
		]
		public new Padding Padding
		{
			get { return base.Padding; }
			set { base.Padding = value; }
		}

		/// <summary>
		/// Determines whether the <see cref="Padding"/> property should be persisted to the InitializeComponent method code.
		/// </summary>
		/// <returns>true if the <see cref="Padding"/> property should be persisted to the InitializeComponent method code; otherwise, false.</returns>
		[
		EditorBrowsable(EditorBrowsableState.Never)
		]
		protected bool ShouldSerializePadding()
		{
			return (this.Padding != DefaultPadding);
		}

		/// <summary>
		/// Resets the value of the <see cref="Padding"/> property to its default value.
		/// </summary>
		public void ResetPadding()
		{
			this.Padding = DefaultPadding;
		}

		#endregion

		#region Other overridings

		/// <summary>
		/// <see cref="Control.CreateParams"/>
		/// </summary>
		protected override CreateParams CreateParams
		{
			[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
			get
			{
				CreateParams cp = base.CreateParams;

				#region BorderStyle

				// The border style is applied through window style bits. FixedSingle sets a bit in
				// Style, and Fixed3D sets one in ExStyle. None adds nothing.
				switch (_borderStyle)
				{
					case BorderStyle.FixedSingle:
						cp.Style |= 0x800000;
						break;
					case BorderStyle.Fixed3D:
						cp.ExStyle |= 0x00000200;
						break;
				}

				#endregion

				return cp;
			}
		}

		#region Visibility and others

		/// <summary>
		/// <see cref="Control.OnVisibleChanged(EventArgs)"/>.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			// The container lays out again whenever this panel is shown or hidden.
			UpdateLayout();

			_collapsed = !base.Visible;
		}

		/// <summary>
		/// <see cref="Control.SetVisibleCore"/>
		/// </summary>
		protected override void SetVisibleCore(bool value)
		{
			base.SetVisibleCore(value);

			_collapsed = !value;
		}

		#region Complex style synchronization code

		/// <summary>
		/// <see cref="Control.OnControlAdded"/>
		/// </summary>
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);

			// The check on Initializing guarantees that _sc is not null here. Nested containers
			// added while loading are not restyled, so their serialized values survive.
			if (!this.Initializing && _sc.UpdateNestedContainers)
			{
				#region Sync style properties

				C1SplitContainer nested = e.Control as C1SplitContainer;

				if (nested != null)
				{
					// At design time Dock is set through its property descriptor so the designer
					// records the change. At run time only a nested container that is already
					// Fill-docked inherits the styling.
					if (nested.InDesignMode)
					{
						PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(nested);
						PropertyDescriptor pd = pdc.Find("Dock", false);
						pd.SetValue(nested, DockStyle.Fill);

						SyncAllStyleProperties(nested);
					}
					else if (nested.Dock == DockStyle.Fill)
					{
						SyncAllStyleProperties(nested);
					}
				}

				#endregion
			}
		}

		#endregion

		#endregion

		#region Complex style synchronization code

		internal bool Initializing
		{
			get
			{
				// Without an owner the panel counts as still initializing. This makes
				// UpdateLayout, ReapplyTheme and the other _sc accesses behind this check no-ops
				// before SetOwner and after Dispose.
				return ((_sc == null) || (_sc.Initializing));
			}
		}

		internal bool InDesignMode
		{
			get
			{
				return this.DesignMode;
			}
		}

		#endregion

		#endregion

		#endregion

		#region Public properties

		/// <summary>
		/// Provides access to internal calculator for panel geometry.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1SplitContainer SplitContainer
		{
			get { return _sc; }
		}

		#region Container behavior

		/// <summary>
		/// Specifies which panel border is docked to its parent control and determines how the panel is resized.
		/// </summary>
		[
		C1Category("Layout"),
		C1Description("C1SplitterPanel.Dock", "Specifies which panel border is docked to its parent C1SplitContainer."),
		DefaultValue(PanelDockStyle.Top),
		Localizable(true),
		]
		public PanelDockStyle Dock
		{
			get { return _dock; }
			set
			{
				if (_dock != value)
				{
					_dock = value;

					OnDockChanged(EventArgs.Empty);

					UpdateLayout();
				}
			}
		}

		#region Size management

		/// <summary>
		/// Specifies the size of a panel as percentage of the whole remaining area.
		/// </summary>
		[
		C1Category("Layout"),
		C1Description("C1SplitterPanel.SizeRatio", "Specifies the size of a panel as percentage of the whole remaining area."),
		RefreshProperties(RefreshProperties.Repaint),
		Localizable(true),
		]
		public double SizeRatio
		{
			get { return _sizeRatio; }
			set
			{
				#region Normalization, etc.

				if (value < 0.0)
				{
					value = 0.0;
				}
				if (value > 100.0)
				{
					value = 100.0;
				}

				// Rounds to three decimals, so 33.33333 is stored as 33.333. The equality check
				// below compares the rounded value.
				value = Math.Round(value, 3); // for eye pleasing values in property grid!

				#endregion

				if (_sizeRatio != value)
				{
					_sizeRatio = value;

					if (!this.Initializing)
					{
						#region Internal size update

						// Pixel and ratio values are kept in step only after _lastFullSize has
						// been set above 0. Until then the two values are independent, and a
						// division by zero is avoided.
						if (!_innerUpdate && _lastFullSize > 0)
						{
							// _innerUpdate stops the Height or Width setter from converting the
							// size back into a ratio, which would recurse into this setter. It
							// must be cleared again afterwards, or later size changes will no
							// longer update SizeRatio.
							_innerUpdate = true;

							// Converts the ratio into pixels of the last full size. For example, a
							// ratio of 25 with _lastFullSize 640 gives 160.
							int size = (int)Math.Round((value * _lastFullSize) * 0.01);

							if (this.TopBottomDocked)
							{
								this.Height = size;
							}
							else
							{
								this.Width = size;
							}

							_innerUpdate = false;
						}

						#endregion
						
						// In relative mode the container has to lay out again after the ratio
						// changes. In fixed mode the pixel size set above is what drives the
						// layout.
						if (_keepRelativeSize)
						{
							UpdateLayout(); // we don't care about inner update below!
						}
					}
				}
			}
		}

		/// <summary>
		/// Determines whether the <see cref="SizeRatio"/> property should be persisted to the InitializeComponent method code.
		/// </summary>
		/// <returns>true if the <see cref="SizeRatio"/> property should be persisted to the InitializeComponent method code; otherwise, false.</returns>
		[
		EditorBrowsable(EditorBrowsableState.Never)
		]
		protected bool ShouldSerializeSizeRatio()
		{
			// 50.0 is the implicit default. It must match the field's initial value and
			// ResetSizeRatio, because there is no DefaultValue attribute.
			return (_sizeRatio != 50.0);
		}

		/// <summary>
		/// Resets the value of the <see cref="SizeRatio"/> property to its default value.
		/// </summary>
		public void ResetSizeRatio()
		{
			this.SizeRatio = 50.0;
		}

		/// <summary>
		/// Indicates whether the panel tries to keep its relative size when the owner container is resized.
		/// </summary>
		[
		C1Category("Layout"),
		C1Description("C1SplitterPanel.KeepRelativeSize", "Indicates whether the panel tries to keep its relative size when the owner container is resized."),
		DefaultValue(true),
		RefreshProperties(RefreshProperties.Repaint),
		]
		public bool KeepRelativeSize
		{
			get { return _keepRelativeSize; }
			set
			{
				if (_keepRelativeSize != value)
				{
					// While loading, only the flag is stored. Sizes and ratio are left exactly as
					// serialized.
					if (!this.Initializing)
					{
						if (value)
						{
							//### false => true #######################################
							double oldValue = this.SizeRatio;

							// ({H|W}, {Min}Size) preserved, SizeRatio recalculated
							_keepRelativeSize = true;

							// Setting the field to -1 makes the SizeRatio setter see a change even
							// though the ratio is the same, so it runs again and recomputes the
							// pixel size. _keepRelativeSize must already be true at this point,
							// because the setter calls UpdateLayout only in relative mode.
							_sizeRatio = -1;
							this.SizeRatio = oldValue;
						}
						else
						{
							//### true => false #######################################
							if (this.TopBottomDocked)
							{
								// SizeRatio preserved, ({H|W}, {Min}Size) recalculated
								int oldValue = this.HeightInt;

								_keepRelativeSize = false;

								// Setting the field to -1 forces the Height setter past its
								// equality check, so the current pixel height is stored again as a
								// fixed size. _keepRelativeSize must already be false, because the
								// setter calls UpdateLayout only in fixed mode.
								_height = -1;
								this.Height = oldValue;
							}
							else
							{
								// SizeRatio preserved, ({H|W}, {Min}Size) recalculated
								int oldValue = this.WidthInt;

								_keepRelativeSize = false;

								// Same forced re-set as for Height, applied to the width of a
								// left/right docked panel.
								_width = -1;
								this.Width = oldValue;
							}
						}
					}
					else
					{
						_keepRelativeSize = value;
					}
				}
			}
		}

		/// <summary>
		/// Indicates whether the panel can be resized with a splitter.
		/// </summary>
		[
		C1Category("Behavior"),
		C1Description("C1SplitterPanel.Resizable", "Indicates whether the panel can be resized with a splitter."),
		DefaultValue(true),
		]
		public bool Resizable
		{
			get { return _resizable; }
			set
			{
				if (_resizable != value)
				{
					_resizable = value;
					UpdateLayout();
				}
			}
		}

		#region Size settings

		/// <summary>
		/// Specifies the height of the panel.
		/// </summary>
		[
		C1Category("Layout"),
		C1Description("C1SplitterPanel.Height", "Specifies the height of the panel."),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		RefreshProperties(RefreshProperties.Repaint),
		Localizable(true),
		]
		public new int Height
		{
			get
			{
				// The reported height is the outer size: client height plus a border on each side,
				// plus the collapsing area and the header. For example, base 100 with BorderWidth
				// 1 gives 102 before those two areas are added.
				int res = base.Height + (_borderWidth * 2);

				// calculate collapsed / locked state!
				if (_sc != null)
				{
					if (this.TopBottomDocked && this.IsCollapsible())
					{
						res += _sc.CollapsingAreaWidth;
					}
					if (this.HasCaption)
					{
						res += _sc.HeaderHeight;
					}
				}

				return res;
			}
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				// The minimum is enforced only after initialization. During loading a height below
				// MinHeight is kept, whatever order the properties are set in.
				if ((value < _minHeight) && (!this.Initializing))
				{
					value = _minHeight;
				}

				if (_height != value)
				{
					_height = value;

					if (!this.Initializing && this.TopBottomDocked)
					{
						#region Internal size update

						if (!_innerUpdate && _lastFullSize > 0)
						{
							// This conversion is the reverse of the one in the SizeRatio setter.
							// For example, 160 px of 640 gives 25.0. The guard stops SizeRatio
							// from writing the height back here.
							_innerUpdate = true;

							this.SizeRatio = value * 100.0 / _lastFullSize;

							_innerUpdate = false;
						}

						#endregion

						// In fixed mode the new height is what drives the layout, so the container
						// lays out again here. In relative mode the ratio change has already done
						// so.
						if (!_keepRelativeSize)
						{
							UpdateLayout(); // we don't care about inner update below!
						}
					}
				}
			}
		}

		/// <summary>
		/// Determines whether the <see cref="Height"/> property should be persisted to the InitializeComponent method code.
		/// </summary>
		/// <returns>true if the <see cref="Height"/> property should be persisted to the InitializeComponent method code; otherwise, false.</returns>
		[
		EditorBrowsable(EditorBrowsableState.Never)
		]
		protected bool ShouldSerializeHeight()
		{
			// When the panel is docked top/bottom, the height controls its size, so it is always
			// persisted, even at the default of 100.
			return ((_height != 100) || (this.TopBottomDocked));
		}

		/// <summary>
		/// Resets the value of the <see cref="Height"/> property to its default value.
		/// </summary>
		public void ResetHeight()
		{
			this.Height = 100;
		}

		internal int HeightInt
		{
			get
			{
				if (this.TopBottomDocked && _keepRelativeSize && (_lastFullSize > 0))
				{
					#region Complete size calculation

					// In relative mode the live size comes from the host rather than from _height.
					// _height holds only the last fixed value that was set.
					return _panelHost.Height;

					#endregion
				}
				else
				{
					// simple recalc!
					return _height;
				}
			}
		}

		/// <summary>
		/// Specifies the width of the panel.
		/// </summary>
		[
		C1Category("Layout"),
		C1Description("C1SplitterPanel.Width", "Specifies the width of the panel."),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		RefreshProperties(RefreshProperties.Repaint),
		Localizable(true),
		]
		public new int Width
		{
			get
			{
				// The reported width is the outer size. Unlike Height, it never includes the
				// header. The collapsing area is added only for a collapsible panel docked left or
				// right.
				int res = base.Width + (_borderWidth * 2);

				// calculate collapsed / locked state!
				if ((_sc != null) && (this.LeftRightDocked) && (this.IsCollapsible()))
				{
					res += _sc.CollapsingAreaWidth;
				}

				return res;
			}
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				// The minimum is enforced only after initialization, as in Height.
				if ((value < _minWidth) && (!this.Initializing))
				{
					value = _minWidth;
				}

				if (_width != value)
				{
					_width = value;

					if (!this.Initializing && this.LeftRightDocked)
					{
						#region Internal size update

						if (!_innerUpdate && _lastFullSize > 0)
						{
							_innerUpdate = true;

							// For example, a width of 200 with _lastFullSize 800 gives a ratio of
							// 25.0.
							this.SizeRatio = (value * 100.0) / _lastFullSize;

							_innerUpdate = false;
						}

						#endregion

						if (!_keepRelativeSize)
						{
							UpdateLayout(); // we don't care about inner update below!
						}
					}
				}
			}
		}

		/// <summary>
		/// Determines whether the <see cref="Width"/> property should be persisted to the InitializeComponent method code.
		/// </summary>
		/// <returns>true if the <see cref="Width"/> property should be persisted to the InitializeComponent method code; otherwise, false.</returns>
		[
		EditorBrowsable(EditorBrowsableState.Never)
		]
		protected bool ShouldSerializeWidth()
		{
			// When the panel is docked left/right, the width controls its size, so it is always
			// persisted, even at the default of 200.
			return ((_width != 200) || (this.LeftRightDocked));
		}

		/// <summary>
		/// Resets the value of the <see cref="Width"/> property to its default value.
		/// </summary>
		public void ResetWidth()
		{
			this.Width = 200;
		}

		internal int WidthInt
		{
			get
			{
				if (this.LeftRightDocked && _keepRelativeSize && (_lastFullSize > 0))
				{
					#region Complete size calculation

					return _panelHost.Width;

					#endregion
				}
				else
				{
					// simple recalc!
					return _width;
				}
			}
		}

		/// <summary>
		/// Specifies the minimum height of the panel.
		/// </summary>
		[
		C1Category("Layout"),
		C1Description("C1SplitterPanel.MinHeight", "Specifies the minimum height of the panel."),
		DefaultValue(40),
		RefreshProperties(RefreshProperties.Repaint),
		Localizable(true),
		]
		public int MinHeight
		{
			get { return _minHeight; }
			set
			{
				_minHeight = Math.Max(0, value);

				// Takes HeightInt, so in relative mode the live host size is compared against the
				// new minimum.
				if (this.HeightInt < _minHeight)
				{
					// In fixed mode, or when the height is not the sizing direction, the stored
					// height itself is raised. Otherwise the layout pass applies the minimum to
					// the ratio-based size.
					if (!_keepRelativeSize || this.LeftRightDocked)
					{
						// to recalculate SizeRatio!
						this.Height = _minHeight;
					}
					else
					{
						UpdateLayout();
					}
				}
			}
		}

		/// <summary>
		/// Specifies the minimum width of the panel.
		/// </summary>
		[
		C1Category("Layout"),
		C1Description("C1SplitterPanel.MinWidth", "Specifies the minimum width of the panel."),
		DefaultValue(40),
		RefreshProperties(RefreshProperties.Repaint),
		Localizable(true),
		]
		public int MinWidth
		{
			get { return _minWidth; }
			set
			{
				_minWidth = Math.Max(0, value);

				if (this.WidthInt < _minWidth)
				{
					// This mirrors MinHeight with the two docking directions swapped.
					if (!_keepRelativeSize || this.TopBottomDocked)
					{
						// to recalculate SizeRatio!
						this.Width = _minWidth;
					}
					else
					{
						UpdateLayout();
					}
				}
			}
		}

		#endregion

		#endregion

		#region Panel header

		/// <summary>
		/// Specifies or indicates that panel doesn't has a caption.
		/// </summary>
		[
		C1Category("Appearance"),
		C1Description("C1SplitterPanel.Text", "Specifies the panel caption."),
		Browsable(true),
		DefaultValue(""),
		Localizable(true),
		Bindable(true),
		]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				// A null caption is stored as an empty string, so the panel then has no caption.
				if (value == null)
				{
					value = string.Empty;
				}

				if (this.Text != value)
				{
					base.Text = value;

					bool oldHasCaption = _hasCaption;

					// An empty caption means there is no header. Only a change between empty and
					// non-empty changes the header height and needs a layout pass. Other text
					// changes only need the theme reapplied.
					_hasCaption = (value.Length > 0);

					if (oldHasCaption ^ _hasCaption)
					{
						UpdateLayout();
					}
					else
					{
						ReapplyTheme();
					}
				}
			}
		}

		/// <summary>
		/// Indicates whether the Close button should appear in the panel header.
		/// </summary>
		[
		C1Category("Behavior"),
		C1Description("C1SplitterPanel.ShowCloseButton", "Indicates whether the Close button should appear in the panel header."),
		DefaultValue(false),
		]
		public bool ShowCloseButton
		{
			get { return _showCloseButton; }
			set
			{
				if (_showCloseButton != value)
				{
					_showCloseButton = value;
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Tooltip text for the Close button.
		/// </summary>
		[
		C1Category("Behavior"),
		C1Description("C1SplitterPanel.CloseButtonToolTip", "Tooltip text for the Close button."),
		DefaultValue(""),
		Localizable(true),
		]
		public string CloseButtonToolTip
		{
			get { return _closeButtonToolTip; }
			set
			{
				// Null is stored as an empty string, so the tooltip value is never null.
				if (value == null)
				{
					value = string.Empty;
				}
				_closeButtonToolTip = value;
			}
		}

		/// <summary>
		/// Indicates whether the panel can be collapsed.
		/// </summary>
		[
		C1Category("Behavior"),
		C1Description("C1SplitterPanel.Collapsible", "Indicates whether the panel can be collapsed."),
		DefaultValue(false),
		]
		public bool Collapsible
		{
			get { return _collapsible; }
			set
			{
				if (_collapsible != value)
				{
					_collapsible = value;
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Indicates whether the panel is collapsed.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public bool Collapsed
		{
			get { return _collapsed; }
			// Collapsed is changed through visibility. The stored flag is then updated by
			// SetVisibleCore.
			set { base.Visible = !value; }
		}

		/// <summary>
		/// Tooltip text for the expanding handle of the panel in collapsed state.
		/// </summary>
		[
		C1Category("Behavior"),
		C1Description("C1SplitterPanel.CollapsedToolTip", "Tooltip text for the expanding handle of the panel in collapsed state."),
		DefaultValue(""),
		Localizable(true),
		]
		public string CollapsedToolTip
		{
			get { return _collapsedToolTip; }
			set
			{
				// Null is stored as an empty string, so the tooltip value is never null.
				if (value == null)
				{
					value = string.Empty;
				}
				_collapsedToolTip = value;
			}
		}

		/// <summary>
		/// Tooltip text for the collapsing handle of the expanded panel.
		/// </summary>
		[
		C1Category("Behavior"),
		C1Description("C1SplitterPanel.CollapsingToolTip", "Tooltip text for the collapsing handle of the expanded panel."),
		DefaultValue(""),
		Localizable(true),
		]
		public string CollapsingToolTip
		{
			get { return _collapsingToolTip; }
			set
			{
				// Null is stored as an empty string, so the tooltip value is never null.
				if (value == null)
				{
					value = string.Empty;
				}
				_collapsingToolTip = value;
			}
		}

		/// <summary>
		/// Indicates whether the panel should be resized while the user is dragging the splitter.
		/// </summary>
		[
		C1Category("Behavior"),
		C1Description("C1SplitterPanel.ResizeWhileDragging", "Indicates whether the panel should be resized while the user is dragging the splitter."),
		DefaultValue(false),
		Localizable(true),
		]
		public bool ResizeWhileDragging
		{
			get
			{
				return _resizeWhileDragging;
			}
			set
			{
				_resizeWhileDragging = value;
			}
		}

		/// <summary>
		/// Indicates HorzAlignment for the panel header.
		/// </summary>
		[
		C1Category("Appearance"),
		C1Description("C1SplitterPanel.HeaderTextAlign", "Specifies alignment of the panel caption text."),
		DefaultValue(PanelTextAlign.Left),
		Localizable(true),
		]
		public PanelTextAlign HeaderTextAlign
		{
			get { return _headerTextAlign; }
			set
			{
				if (_headerTextAlign != value)
				{
					_headerTextAlign = value;

					if (!this.Initializing)
					{
						ReapplyTheme();
					}
				}
			}
		}

		/// <summary>
		/// Specifies a system HeaderBackColor of the header area.
		/// </summary>
		[
		C1Category("Appearance"),
		C1Description("C1SplitterPanel.HeaderBackColor", "The background color of the panel header."),
		Localizable(true),
		]
		public Color HeaderBackColor
		{
			get { return _headerBackColor; }
			set
			{
				if (_headerBackColor != value)
				{
					_headerBackColor = value;

					if (!this.Initializing)
					{
						// The Initializing check above guarantees that _sc is not null here.
						if (_sc.UpdateNestedContainers)
						{
							SyncStyleProperty(NestedStyleProperty.HeaderBackColor);
						}

						ReapplyTheme();
					}
				}
			}
		}

		internal Color GetHeaderBackColor()
		{
			Color res = _headerBackColor;
			// An empty value means the header uses the container's HeaderBackColor.
			if ((res.IsEmpty) && (_sc != null))
			{
				res = _sc.HeaderBackColor;
			}
			return res;
		}

		/// <summary>
		/// Determines whether the <see cref="HeaderBackColor"/> property should be persisted to the InitializeComponent method code.
		/// </summary>
		/// <returns>true if the <see cref="HeaderBackColor"/> property should be persisted to the InitializeComponent method code; otherwise, false.</returns>
		[
		EditorBrowsable(EditorBrowsableState.Never)
		]
		protected bool ShouldSerializeHeaderBackColor()
		{
			return (!this.HeaderBackColor.IsEmpty);
		}

		/// <summary>
		/// Resets the value of the <see cref="HeaderBackColor"/> property to its default value.
		/// </summary>
		public void ResetHeaderBackColor()
		{
			this.HeaderBackColor = Color.Empty;
		}

		/// <summary>
		/// Specifies a system HeaderForeColor of the header text area.
		/// </summary>
		[
		C1Category("Appearance"),
		C1Description("C1SplitterPanel.HeaderForeColor", "The foreground color of the panel header."),
		Localizable(true),
		]
		public Color HeaderForeColor
		{
			get { return _headerForeColor; }
			set
			{
				if (_headerForeColor != value)
				{
					_headerForeColor = value;

					if (!this.Initializing)
					{
						// The Initializing check above guarantees that _sc is not null here.
						if (_sc.UpdateNestedContainers)
						{
							SyncStyleProperty(NestedStyleProperty.HeaderForeColor);
						}

						ReapplyTheme();
					}
				}
			}
		}

		internal Color GetHeaderForeColor()
		{
			Color res = _headerForeColor;
			// An empty value means the header uses the container's HeaderForeColor.
			if ((res.IsEmpty) && (_sc != null))
			{
				res = _sc.HeaderForeColor;
			}
			return res;
		}

		/// <summary>
		/// Determines whether the <see cref="HeaderForeColor"/> property should be persisted to the InitializeComponent method code.
		/// </summary>
		/// <returns>true if the <see cref="HeaderForeColor"/> property should be persisted to the InitializeComponent method code; otherwise, false.</returns>
		[
		EditorBrowsable(EditorBrowsableState.Never)
		]
		protected bool ShouldSerializeHeaderForeColor()
		{
			return (!this.HeaderForeColor.IsEmpty);
		}

		/// <summary>
		/// Resets the value of the <see cref="HeaderForeColor"/> property to its default value.
		/// </summary>
		public void ResetHeaderForeColor()
		{
			this.HeaderForeColor = Color.Empty;
		}

		#region Line below header


		/// <summary>
		/// Specifies a color of the line below the header.
		/// </summary>
		[
		C1Category("Appearance"),
		C1Description("C1SplitterPanel.HeaderLineColor", "Specifies the color of a horizontal line that appears below the panel header."),
		Localizable(true),
		]
		public Color HeaderLineColor
		{
			get { return _headerLineColor; }
			set
			{
				if (_headerLineColor != value)
				{
					_headerLineColor = value;

					// The line colour matters only when the container draws a line below the
					// header. Otherwise there is nothing to repaint.
					if ((_sc != null) && (_sc.LineBelowHeader))
					{
						ReapplyTheme();
					}
				}
			}
		}

		internal Color GetHeaderLineColor()
		{
			Color res = _headerLineColor;
			// An empty line colour falls back to the container's FixedLineColor, the same fallback
			// BorderColor uses.
			if ((res.IsEmpty) && (_sc != null))
			{
				res = _sc.FixedLineColor;
			}
			return res;
		}

		/// <summary>
		/// Determines whether the <see cref="HeaderLineColor"/> property should be persisted to the InitializeComponent method code.
		/// </summary>
		/// <returns>true if the <see cref="HeaderLineColor"/> property should be persisted to the InitializeComponent method code; otherwise, false.</returns>
		[
		EditorBrowsable(EditorBrowsableState.Never)
		]
		protected bool ShouldSerializeHeaderLineColor()
		{
			return (!this.HeaderLineColor.IsEmpty);
		}

		/// <summary>
		/// Resets the value of the <see cref="HeaderLineColor"/> property to its default value.
		/// </summary>
		public void ResetHeaderLineColor()
		{
			this.HeaderLineColor = Color.Empty;
		}

		#endregion

		#endregion

		#endregion

		#endregion

		#region Advanced properties

		#region All visible!

		/// <summary>
		/// Hidden as we have our own layout managment!
		/// </summary>
		[
		Browsable(false),
		Localizable(false),
		]
		public new Point Location
		{
			get
			{
				return base.Location;
			}
			set
			{
				base.Location = value;
			}
		}

		/// <summary>
		/// Hidden as we have our own layout managment!
		/// </summary>
		[
		Browsable(false),
		Localizable(false),
		]
		public new Size Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				base.Size = value;
			}
		}

		#endregion

		#region Hidden ones

		/// <summary>
		/// Invariant as we have our own flow direction management!
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override RightToLeft RightToLeft
		{
			get
			{
				return base.RightToLeft;
			}
			// The panel's flow direction can't be changed here. Rtl reads the inherited value, and
			// EffectiveDock uses the container's Rtl.
			set
			{
				// do nothing!
			}
		}

		/// <summary>
		/// Hidden as we don't apply it!
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Localizable(false),
		]
		public new Padding Margin
		{
			get
			{
				return base.Margin;
			}
			set
			{
				// do nothing!
			}
		}

		/// <summary>
		/// Hidden as we have our own layout managment!
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public override AnchorStyles Anchor
		{
			get
			{
				return base.Anchor;
			}
			set
			{
				// do nothing!
			}
		}

		/// <summary>
		/// Hidden as we have our own layout managment!
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public override bool AutoSize
		{
			get
			{
				return base.AutoSize;
			}
			set
			{
				// do nothing!
			}
		}

		/// <summary>
		/// Hidden as we have our own layout managment!
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public override System.Drawing.Size MaximumSize
		{
			get
			{
				return base.MaximumSize;
			}
			set
			{
				// do nothing!
			}
		}

		/// <summary>
		/// Hidden as we have our own layout managment!
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public override System.Drawing.Size MinimumSize
		{
			get
			{
				return base.MinimumSize;
			}
			set
			{
				// do nothing!
			}
		}

		/// <summary>
		/// Has no effect.
		/// </summary>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DefaultValue(false),
		]
		public new bool TabStop
		{
			// Always reports false, and the setter ignores input. The constructor already cleared
			// the base TabStop.
			get { return false; }
			set { }
		}

		#endregion

		#endregion

		#region Event handling

		#region Close button handling!

		#region CloseButtonClick event and its handling!

		/// <summary>
		/// Occurs when the Close button is clicked in the panel header.
		/// </summary>
		[C1Category("Action"), C1Description("C1SplitterPanel.CloseButtonClick", "Occurs when the Close button is clicked in the panel header.")]
		public event EventHandler CloseButtonClick;

		/// <summary>
		/// Raises <see cref="CloseButtonClick"/> events.
		/// </summary>
		/// <param name="e">An <see cref="System.EventArgs"/> contains event data.</param>
		protected virtual void OnCloseButtonClick(EventArgs e)
		{
			if (this.CloseButtonClick != null)
			{
				this.CloseButtonClick(this, e);
			}
		}

		/// <summary>
		/// Call OnCloseButtonClick from inner code!
		/// </summary>
		internal void RaiseCloseButtonClick()
		{
			this.OnCloseButtonClick(EventArgs.Empty);
		}

		#endregion

		#endregion

		#region HeaderClick event and its handling!

		/// <summary>
		/// Occurs when the panel header is clicked.
		/// </summary>
		[C1Category("Action"), C1Description("C1SplitterPanel.HeaderClick", "Occurs when the panel header is clicked.")]
		public event EventHandler HeaderClick;

		/// <summary>
		/// Raises <see cref="HeaderClick"/> events.
		/// </summary>
		/// <param name="e">An <see cref="System.EventArgs"/> contains event data.</param>
		protected virtual void OnHeaderClick(EventArgs e)
		{
			if (this.HeaderClick != null)
			{
				this.HeaderClick(this, e);
			}
		}

		/// <summary>
		/// Call OnHeaderClick from inner code!
		/// </summary>
		internal void RaiseHeaderClick()
		{
			this.OnHeaderClick(EventArgs.Empty);
		}

		#endregion

		#region HeaderDoubleClick event and its handling!

		/// <summary>
		/// Occurs when the panel header is double-clicked.
		/// </summary>
		[C1Category("Action"), C1Description("C1SplitterPanel.HeaderDoubleClick", "Occurs when the panel header is double-clicked.")]
		public event EventHandler HeaderDoubleClick;

		/// <summary>
		/// Raises <see cref="HeaderDoubleClick"/> events.
		/// </summary>
		/// <param name="e">An <see cref="System.EventArgs"/> contains event data.</param>
		protected virtual void OnHeaderDoubleClick(EventArgs e)
		{
			if (this.HeaderDoubleClick != null)
			{
				this.HeaderDoubleClick(this, e);
			}
		}

		/// <summary>
		/// Call OnHeaderDoubleClick from inner code!
		/// </summary>
		internal void RaiseHeaderDoubleClick()
		{
			this.OnHeaderDoubleClick(EventArgs.Empty);
		}

		#endregion

		#region DrawHeader event and its handling!

		/// <summary>
		/// Occurs when background of the panel header should be repainted.
		/// </summary>
		[C1Category("Appearance"), C1Description("C1SplitterPanel.DrawHeader", "Occurs when background of the panel header should be repainted.")]
		public event DrawHeaderEventHandler DrawHeader;

		/// <summary>
		/// Raises <see cref="DrawHeader"/> events.
		/// </summary>
		/// <param name="e">An <see cref="DrawHeaderEventArgs"/> contains event data.</param>
		protected virtual void OnDrawHeader(DrawHeaderEventArgs e)
		{
			if (this.DrawHeader != null)
			{
				this.DrawHeader(this, e);
			}
		}

		/// <summary>
		/// Call OnDrawHeader from inner code!
		/// </summary>
		internal void RaiseDrawHeader(DrawHeaderEventArgs e)
		{
			this.OnDrawHeader(e);
		}

		#endregion

		#region DrawSplitter event and its handling!

		/// <summary>
		/// Occurs when the panel splitter should be repainted.
		/// </summary>
		[C1Category("Appearance"), C1Description("C1SplitterPanel.DrawSplitter", "Occurs when the panel splitter should be repainted.")]
		public event DrawSplitterEventHandler DrawSplitter;

		/// <summary>
		/// Raises <see cref="DrawSplitter"/> events.
		/// </summary>
		/// <param name="e">An <see cref="DrawSplitterEventArgs"/> contains event data.</param>
		protected virtual void OnDrawSplitter(DrawSplitterEventArgs e)
		{
			if (this.DrawSplitter != null)
			{
				this.DrawSplitter(this, e);
			}
		}

		/// <summary>
		/// Call OnDrawSplitter from inner code!
		/// </summary>
		internal void RaiseDrawSplitter(DrawSplitterEventArgs e)
		{
			this.OnDrawSplitter(e);
		}

		#endregion

		#region Hidden events!

		/// <summary>
		/// Internal use only!
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler LocationChanged;

		/// <summary>
		/// Internal use only!
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler ParentChanged;

		/// <summary>
		/// Internal use only!
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler RegionChanged;

		#endregion

		#endregion

		#region Internal properties

		#region Container behavior

		/// <summary>
		/// This reads the inherited RightToLeft, because this panel's own setter ignores
		/// assignments.
		/// </summary>
		internal bool Rtl { get { return (this.RightToLeft == RightToLeft.Yes); } }

		/// <summary>
		/// Indicates that panel is left / right docked!
		/// </summary>
		internal bool LeftRightDocked
		{
			get
			{
				return ((_dock == PanelDockStyle.Left) || (_dock == PanelDockStyle.Right));
			}
		}

		/// <summary>
		/// Indicates that panel is top / bottom docked!
		/// </summary>
		internal bool TopBottomDocked
		{
			get
			{
				return ((_dock == PanelDockStyle.Top) || (_dock == PanelDockStyle.Bottom));
			}
		}

		internal PanelDockStyle EffectiveDock
		{
			get
			{
				PanelDockStyle res = _dock;

				// In a right-to-left container, Left and Right are swapped. Top and Bottom are
				// never changed.
				if ((res == PanelDockStyle.Left) || (res == PanelDockStyle.Right))
				{
					if ((_sc != null) && (this._sc.Rtl))
					{
						// flip L/R!
						res = (res == PanelDockStyle.Left) ? PanelDockStyle.Right : PanelDockStyle.Left;
					}
				}

				return res;
			}
		}

		#region Size management

		/// <summary>
		/// The four values below are plain storage, read and written by the container's layout
		/// code.
		/// </summary>
		internal int FreeSpace
		{
			get { return _freeSpace; }
			set { _freeSpace = value; }
		}

		internal int SizeDelta
		{
			get { return _sizeDelta; }
			set { _sizeDelta = value; }
		}

		internal int LastFullSize
		{
			get { return _lastFullSize; }
			set { _lastFullSize = value; }
		}

		internal int InnerSize
		{
			get { return _innerSize; }
			set { _innerSize = value; }
		}

		/// <summary>
		/// A panel counts as collapsible only if Collapsible is set and at least one visible panel
		/// comes after it in the container's collection. The last visible panel therefore never
		/// gets a collapsing area. A panel missing from the collection also gets false.
		/// </summary>
		internal bool IsCollapsible()
		{
			if (_collapsible && (_sc != null))
			{
				// coolest implementation!
				bool visible = false;
				PanelCollection panels = _sc.Panels;
				int index = panels.Count - 1;
				// The walk goes backwards, so the flag records whether any panel after this one is
				// visible by the time this panel is reached.
				while (index >= 0)
				{
					C1SplitterPanel pnl = panels[index];
					if (pnl == this)
					{
						return visible;
					}
					if (pnl.Visible)
					{
						visible = true;
					}
					index--;
				}
			}
			return false;
		}

		#endregion

		#endregion

		#region Header behavior

		internal bool HasCaption
		{
			get { return _hasCaption; }
		}

		internal XPanelHost PanelHost
		{
			get { return _panelHost; }
		}

		#endregion

		#region Operations

		internal void SetOwner(C1SplitContainer sc)
		{
			// Passing null only clears the owner. The panel is added to the container's controls
			// only if it is not already parented there.
			_sc = sc;

			if ((sc != null) && (this.Parent != sc))
			{
				sc.Controls.Add(this);
			}
		}

		/// <summary>
		/// Before an owner is set, or while the container is loading, layout requests are dropped.
		/// </summary>
		private void UpdateLayout()
		{
			if (!this.Initializing)
			{
				_sc.UpdateLayout();
			}
		}

		/// <summary>
		/// Theme requests are dropped under the same condition as layout requests.
		/// </summary>
		private void ReapplyTheme()
		{
			if (!this.Initializing)
			{
				_sc.ReapplyTheme();
			}
		}

		#region Style property synchronization code

		/// <summary>
		/// Only nested containers docked Fill are treated as sharing this panel's styling. Others
		/// are skipped.
		/// </summary>
		internal void SyncStyleProperty(NestedStyleProperty nsp)
		{
			foreach (Control ctrl in this.Controls)
			{
				C1SplitContainer nested = ctrl as C1SplitContainer;

				if ((nested != null) && (nested.Dock == DockStyle.Fill))
				{
					SyncStyleProperty(nsp, nested);
				}
			}
		}

		/// <summary>
		/// Copies one shared style value to a nested container. BackColor, ForeColor, Font and the
		/// inner visual style are reset so they are inherited again. Most other values are copied
		/// from the owning container, and the header colours come from this panel's resolved
		/// values.
		/// </summary>
		private void SyncStyleProperty(NestedStyleProperty nsp, C1SplitContainer nested)
		{
			C1SplitContainer me = _sc;
			bool inDesignMode = nested.InDesignMode;

			PropertyDescriptor pd;
			IComponentChangeService cs = null;

			switch (nsp)
			{
				case NestedStyleProperty.InnerVisualStyle:
					if (inDesignMode)
					{
						cs = (IComponentChangeService)nested.Site.GetService(typeof(IComponentChangeService));
					}

					// cs stays null at run time, and also at design time when the site offers no
					// change service. In both cases the reset is plain and the designer gets no
					// notification.
					if (cs == null) // runtime!
					{
						nested.ResetVisualStyle();
					}
					else // design-time!
					{
						pd = TypeDescriptor.GetProperties(nested)["UseParentVisualStyle"];
						cs.OnComponentChanging(nested, pd);
						nested.ResetVisualStyle();
						cs.OnComponentChanged(nested, pd, null, null);
					}
					break;
				case NestedStyleProperty.BackColor:
					if (inDesignMode)
					{
						cs = (IComponentChangeService)nested.Site.GetService(typeof(IComponentChangeService));
					}

					if (cs == null) // runtime!
					{
						nested.ResetBackColor();
					}
					else // design-time!
					{
						pd = TypeDescriptor.GetProperties(nested)["BackColor"];
						cs.OnComponentChanging(nested, pd);
						nested.ResetBackColor();
						cs.OnComponentChanged(nested, pd, null, null);
					}
					break;
				case NestedStyleProperty.ForeColor:
					if (inDesignMode)
					{
						cs = (IComponentChangeService)nested.Site.GetService(typeof(IComponentChangeService));
					}

					if (cs == null) // runtime!
					{
						nested.ResetForeColor();
					}
					else // design-time!
					{
						pd = TypeDescriptor.GetProperties(nested)["ForeColor"];
						cs.OnComponentChanging(nested, pd);
						nested.ResetForeColor();
						cs.OnComponentChanged(nested, pd, null, null);
					}
					break;
				case NestedStyleProperty.Font:
					if (inDesignMode)
					{
						cs = (IComponentChangeService)nested.Site.GetService(typeof(IComponentChangeService));
					}

					if (cs == null) // runtime!
					{
						nested.ResetFont();
					}
					else // design-time!
					{
						pd = TypeDescriptor.GetProperties(nested)["Font"];
						cs.OnComponentChanging(nested, pd);
						nested.ResetFont();
						cs.OnComponentChanged(nested, pd, null, null);
					}
					break;
				case NestedStyleProperty.BoldHeaderFont:
					if (!inDesignMode)
					{
						nested.BoldHeaderFont = me.BoldHeaderFont;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["BoldHeaderFont"];
						pd.SetValue(nested, me.BoldHeaderFont);
					}
					break;
				case NestedStyleProperty.BorderColor:
					if (!inDesignMode)
					{
						nested.BorderColor = me.BorderColor;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["BorderColor"];
						pd.SetValue(nested, me.BorderColor);
					}
					break;
				case NestedStyleProperty.CloseButtonToolTip:
					if (!inDesignMode)
					{
						nested.CloseButtonToolTip = me.CloseButtonToolTip;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["CloseButtonToolTip"];
						pd.SetValue(nested, me.CloseButtonToolTip);
					}
					break;
				case NestedStyleProperty.CollapsedToolTip:
					if (!inDesignMode)
					{
						nested.CollapsedToolTip = me.CollapsedToolTip;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["CollapsedToolTip"];
						pd.SetValue(nested, me.CollapsedToolTip);
					}
					break;
				case NestedStyleProperty.CollapsingAreaColor:
					if (!inDesignMode)
					{
						nested.CollapsingAreaColor = me.CollapsingAreaColor;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["CollapsingAreaColor"];
						pd.SetValue(nested, me.CollapsingAreaColor);
					}
					break;
				case NestedStyleProperty.CollapsingCueColor:
					if (!inDesignMode)
					{
						nested.CollapsingCueColor = me.CollapsingCueColor;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["CollapsingCueColor"];
						pd.SetValue(nested, me.CollapsingCueColor);
					}
					break;
				case NestedStyleProperty.CollapsingToolTip:
					if (!inDesignMode)
					{
						nested.CollapsingToolTip = me.CollapsingToolTip;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["CollapsingToolTip"];
						pd.SetValue(nested, me.CollapsingToolTip);
					}
					break;
				case NestedStyleProperty.EnlargeCollapsingHandle:
					if (!inDesignMode)
					{
						nested.EnlargeCollapsingHandle = me.EnlargeCollapsingHandle;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["EnlargeCollapsingHandle"];
						pd.SetValue(nested, me.EnlargeCollapsingHandle);
					}
					break;
				case NestedStyleProperty.FixedLineColor:
					if (!inDesignMode)
					{
						nested.FixedLineColor = me.FixedLineColor;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["FixedLineColor"];
						pd.SetValue(nested, me.FixedLineColor);
					}
					break;
				case NestedStyleProperty.FixedLineWidth:
					if (!inDesignMode)
					{
						nested.FixedLineWidth = me.FixedLineWidth;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["FixedLineWidth"];
						pd.SetValue(nested, me.FixedLineWidth);
					}
					break;
				case NestedStyleProperty.HeaderBackColor:					
					if (!inDesignMode)
					{
						nested.HeaderBackColor = this.GetHeaderBackColor();
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["HeaderBackColor"];
						pd.SetValue(nested, this.GetHeaderBackColor());
					}
					break;
				case NestedStyleProperty.HeaderForeColor:					
					if (!inDesignMode)
					{
						nested.HeaderForeColor = this.GetHeaderForeColor();
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["HeaderForeColor"];
						pd.SetValue(nested, this.GetHeaderForeColor());
					}
					break;
				case NestedStyleProperty.HeaderHeight:
					if (!inDesignMode)
					{
						nested.HeaderHeight = me.HeaderHeight;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["HeaderHeight"];
						pd.SetValue(nested, me.HeaderHeight);
					}
					break;
				case NestedStyleProperty.HeaderLineWidth:
					if (!inDesignMode)
					{
						nested.HeaderLineWidth = me.HeaderLineWidth;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["HeaderLineWidth"];
						pd.SetValue(nested, me.HeaderLineWidth);
					}
					break;
				case NestedStyleProperty.HeaderTextOffset:
					if (!inDesignMode)
					{
						nested.HeaderTextOffset = me.HeaderTextOffset;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["HeaderTextOffset"];
						pd.SetValue(nested, me.HeaderTextOffset);
					}
					break;
				case NestedStyleProperty.LineBelowHeader:
					if (!inDesignMode)
					{
						nested.LineBelowHeader = me.LineBelowHeader;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["LineBelowHeader"];
						pd.SetValue(nested, me.LineBelowHeader);
					}
					break;
				case NestedStyleProperty.SplitterColor:
					if (!inDesignMode)
					{
						nested.SplitterColor = me.SplitterColor;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["SplitterColor"];
						pd.SetValue(nested, me.SplitterColor);
					}
					break;
				case NestedStyleProperty.SplitterMovingColor:
					if (!inDesignMode)
					{
						nested.SplitterMovingColor = me.SplitterMovingColor;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["SplitterMovingColor"];
						pd.SetValue(nested, me.SplitterMovingColor);
					}
					break;
				case NestedStyleProperty.SplitterMovingOpacity:
					if (!inDesignMode)
					{
						nested.SplitterMovingOpacity = me.SplitterMovingOpacity;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["SplitterMovingOpacity"];
						pd.SetValue(nested, me.SplitterMovingOpacity);
					}
					break;
				case NestedStyleProperty.SplitterWidth:
					if (!inDesignMode)
					{
						nested.SplitterWidth = me.SplitterWidth;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["SplitterWidth"];
						pd.SetValue(nested, me.SplitterWidth);
					}
					break;
				case NestedStyleProperty.ToolTipGradient:
					if (!inDesignMode)
					{
						nested.ToolTipGradient = me.ToolTipGradient;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["ToolTipGradient"];
						pd.SetValue(nested, me.ToolTipGradient);
					}
					break;
				case NestedStyleProperty.ToolTipBackColor:
					// The tooltip values skip the design-time branch and are always assigned
					// directly.
					nested.ToolTipBackColor = me.ToolTipBackColor;
					break;
				case NestedStyleProperty.ToolTipForeColor:
					nested.ToolTipForeColor = me.ToolTipForeColor;
					break;
				case NestedStyleProperty.ToolTipFont:
					nested.ToolTipFont = me.ToolTipFont;
					break;
				case NestedStyleProperty.ToolTipBorder:
					nested.ToolTipBorder = me.ToolTipBorder;
					break;
				case NestedStyleProperty.ToolTipBorderColor:
					nested.ToolTipBorderColor = me.ToolTipBorderColor; 
					break;
				case NestedStyleProperty.ToolTipShadow:
					nested.ToolTipShadow = me.ToolTipShadow; 
					break;
				case NestedStyleProperty.ToolTipRoundedCorners:
					nested.ToolTipRoundedCorners = me.ToolTipRoundedCorners; 
					break;
				case NestedStyleProperty.ToolTipUseFading:
					nested.ToolTipUseFading = me.ToolTipUseFading; 
					break;
				case NestedStyleProperty.UseSizingCursor:
					if (!inDesignMode)
					{
						nested.UseSizingCursor = me.UseSizingCursor;
					}
					else
					{
						pd = TypeDescriptor.GetProperties(nested)["UseSizingCursor"];
						pd.SetValue(nested, me.UseSizingCursor);
					}
					break;
			}
		}

		/// <summary>
		/// Does nothing when the panel has no owner, because the copied values come from _sc.
		/// </summary>
		internal void UnsyncStyleProperties()
		{
			if (_sc != null)
			{
				foreach (Control ctrl in this.Controls)
				{
					C1SplitContainer nested = ctrl as C1SplitContainer;

					if ((nested != null) && (nested.Dock == DockStyle.Fill))
					{
						UnsyncStyleProperties(nested);
					}
				}
			}
		}

		/// <summary>
		/// This hands a nested container its own copy of the values it has been inheriting. The
		/// container's current colours and font are copied only where the nested container holds no
		/// value of its own. The effect is that turning off UseParentVisualStyle does not change
		/// how it looks.
		/// </summary>
		private void UnsyncStyleProperties(C1SplitContainer nested)
		{
			bool mustUnsync_BackColor = false;
			bool mustUnsync_ForeColor = false;
			bool mustUnsync_Font = false;
			
			// These reflected methods can be null if Control has no such method. In that case the
			// property is left alone.
			if (_shouldSerializeBackColorMethod != null)
			{
				if (!(bool)_shouldSerializeBackColorMethod.Invoke(nested, null))
				{
					mustUnsync_BackColor = true;
				}
			}

			if (_shouldSerializeForeColorMethod != null)
			{
				if (!(bool)_shouldSerializeForeColorMethod.Invoke(nested, null))
				{
					mustUnsync_ForeColor = true;
				}
			}

			if (_shouldSerializeFontMethod != null)
			{
				if (!(bool)_shouldSerializeFontMethod.Invoke(nested, null))
				{
					mustUnsync_Font = true;
				}
			}

			if (!nested.InDesignMode)
			{
				#region Runtime behavior!

				if (mustUnsync_BackColor)
				{
					nested.BackColor = _sc.BackColor;
				}
				if (mustUnsync_ForeColor)
				{
					nested.ForeColor = _sc.ForeColor;
				}
				if (mustUnsync_Font)
				{
					nested.Font = _sc.Font;
				}

				nested.UseParentVisualStyle = false;

				#endregion
			}
			else
			{
				#region Design-time behavior!

				// At design time the values go through property descriptors, so the designer
				// registers and persists them.
				if (mustUnsync_BackColor)
				{
					PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(nested);
					PropertyDescriptor pd = pdc.Find("BackColor", false);
					pd.SetValue(nested, _sc.BackColor);
				}
				if (mustUnsync_ForeColor)
				{
					PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(nested);
					PropertyDescriptor pd = pdc.Find("ForeColor", false);
					pd.SetValue(nested, _sc.ForeColor);
				}
				if (mustUnsync_Font)
				{
					PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(nested);
					PropertyDescriptor pd = pdc.Find("Font", false);
					pd.SetValue(nested, _sc.Font);
				}

				PropertyDescriptorCollection pdc2 = TypeDescriptor.GetProperties(nested);
				PropertyDescriptor pd2 = pdc2.Find("UseParentVisualStyle", false);
				pd2.SetValue(nested, false);

				#endregion
			}
		}

		/// <summary>
		/// Does nothing when the panel has no owner, because every synced value comes from _sc.
		/// </summary>
		internal void SyncAllStyleProperties()
		{
			if (_sc != null)
			{
				foreach (Control ctrl in this.Controls)
				{
					C1SplitContainer nested = ctrl as C1SplitContainer;

					if ((nested != null) && (nested.Dock == DockStyle.Fill))
					{
						SyncAllStyleProperties(nested);
					}
				}
			}
		}

		/// <summary>
		/// Pushes every shared style value from the owning container to a nested container and
		/// marks it as using the parent style. BackColor, ForeColor and Font are reset rather than
		/// copied, so the nested container takes them from its parent.
		/// </summary>
		private void SyncAllStyleProperties(C1SplitContainer nested)
		{
			C1SplitContainer me = _sc;

			if (!nested.InDesignMode)
			{
				nested.ResetBackColor();
				nested.ResetForeColor();
				nested.ResetFont();

				nested.BoldHeaderFont = me.BoldHeaderFont;
				nested.BorderColor = me.BorderColor;
				nested.CloseButtonToolTip = me.CloseButtonToolTip;
				nested.CollapsedToolTip = me.CollapsedToolTip;
				nested.CollapsingAreaColor = me.CollapsingAreaColor;
				nested.CollapsingCueColor = me.CollapsingCueColor;
				nested.CollapsingToolTip = me.CollapsingToolTip;
				nested.EnlargeCollapsingHandle = me.EnlargeCollapsingHandle;
				nested.FixedLineColor = me.FixedLineColor;
				nested.FixedLineWidth = me.FixedLineWidth;
				// The header colours come from this panel's resolved values, which fall back to
				// the container's values. All other values come from the container itself.
				nested.HeaderBackColor = this.GetHeaderBackColor();
				nested.HeaderForeColor = this.GetHeaderForeColor();
				nested.HeaderHeight = me.HeaderHeight;
				nested.HeaderLineWidth = me.HeaderLineWidth;
				nested.HeaderTextOffset = me.HeaderTextOffset;
				nested.LineBelowHeader = me.LineBelowHeader;
				nested.SplitterColor = me.SplitterColor;
				nested.SplitterMovingColor = me.SplitterMovingColor;
				nested.SplitterMovingOpacity = me.SplitterMovingOpacity;
				nested.SplitterWidth = me.SplitterWidth;
				nested.ToolTipGradient = me.ToolTipGradient;
				nested.UseParentVisualStyle = true;
				nested.UseSizingCursor = me.UseSizingCursor;
			}
			else
			{
				PropertyDescriptorCollection pdc;
				PropertyDescriptor pd;

				// In design mode the nested container is expected to have a Site.
				IComponentChangeService cs = (IComponentChangeService)nested.Site.GetService(typeof(IComponentChangeService));

				#region BackColor/ForeColor/Font - must to use ComponentChange* to be serialized!

				// Reset alone would not be recorded by the designer. The changing/changed
				// notifications make the reset values serialize.
				try
				{
					pdc = TypeDescriptor.GetProperties(nested);
					pd = pdc.Find("BackColor", false);
					cs.OnComponentChanging(nested, pd);
					nested.ResetBackColor();
					cs.OnComponentChanged(nested, pd, null, null);

					pdc = TypeDescriptor.GetProperties(nested);
					pd = pdc.Find("ForeColor", false);
					cs.OnComponentChanging(nested, pd);
					nested.ResetForeColor();
					cs.OnComponentChanged(nested, pd, null, null);

					pdc = TypeDescriptor.GetProperties(nested);
					pd = pdc.Find("Font", false);
					cs.OnComponentChanging(nested, pd);
					nested.ResetFont();
					cs.OnComponentChanged(nested, pd, null, null);
				}
				catch {
					nested.ResetBackColor();
					nested.ResetForeColor();
					nested.ResetFont();
				}

				#endregion

				pdc = TypeDescriptor.GetProperties(nested);

				pd = pdc.Find("BoldHeaderFont", false);
				pd.SetValue(nested, me.BoldHeaderFont);
				pd = pdc.Find("BorderColor", false);
				pd.SetValue(nested, me.BorderColor);
				pd = pdc.Find("CloseButtonToolTip", false);
				pd.SetValue(nested, me.CloseButtonToolTip);
				pd = pdc.Find("CollapsedToolTip", false);
				pd.SetValue(nested, me.CollapsedToolTip);
				pd = pdc.Find("CollapsingAreaColor", false);
				pd.SetValue(nested, me.CollapsingAreaColor);
				pd = pdc.Find("CollapsingCueColor", false);
				pd.SetValue(nested, me.CollapsingCueColor);
				pd = pdc.Find("CollapsingToolTip", false);
				pd.SetValue(nested, me.CollapsingToolTip);
				pd = pdc.Find("EnlargeCollapsingHandle", false);
				pd.SetValue(nested, me.EnlargeCollapsingHandle);
				pd = pdc.Find("FixedLineColor", false);
				pd.SetValue(nested, me.FixedLineColor);
				pd = pdc.Find("FixedLineWidth", false);
				pd.SetValue(nested, me.FixedLineWidth);
				pd = pdc.Find("HeaderBackColor", false);
				pd.SetValue(nested, this.GetHeaderBackColor());
				pd = pdc.Find("HeaderForeColor", false);
				pd.SetValue(nested, this.GetHeaderForeColor());
				pd = pdc.Find("HeaderHeight", false);
				pd.SetValue(nested, me.HeaderHeight);
				pd = pdc.Find("HeaderLineWidth", false);
				pd.SetValue(nested, me.HeaderLineWidth);
				pd = pdc.Find("HeaderTextOffset", false);
				pd.SetValue(nested, me.HeaderTextOffset);
				pd = pdc.Find("LineBelowHeader", false);
				pd.SetValue(nested, me.LineBelowHeader);
				pd = pdc.Find("SplitterColor", false);
				pd.SetValue(nested, me.SplitterColor);
				pd = pdc.Find("SplitterMovingColor", false);
				pd.SetValue(nested, me.SplitterMovingColor);
				pd = pdc.Find("SplitterMovingOpacity", false);
				pd.SetValue(nested, me.SplitterMovingOpacity);
				pd = pdc.Find("SplitterWidth", false);
				pd.SetValue(nested, me.SplitterWidth);
				pd = pdc.Find("ToolTipGradient", false);
				pd.SetValue(nested, me.ToolTipGradient);
				pd = pdc.Find("UseParentVisualStyle", false);
				pd.SetValue(nested, true);
				pd = pdc.Find("UseSizingCursor", false);
				pd.SetValue(nested, me.UseSizingCursor);
			}

			// The tooltip values are always assigned directly, in both run-time and design-time
			// mode.
			nested.ToolTipBackColor = me.ToolTipBackColor;
			nested.ToolTipForeColor = me.ToolTipForeColor;
			nested.ToolTipFont = me.ToolTipFont;
			nested.ToolTipBorder = me.ToolTipBorder;
			nested.ToolTipBorderColor = me.ToolTipBorderColor;
			nested.ToolTipShadow = me.ToolTipShadow;
			nested.ToolTipRoundedCorners = me.ToolTipRoundedCorners;
			nested.ToolTipUseFading = me.ToolTipUseFading;
		}

		#endregion

		#endregion

		#endregion
	}
}
