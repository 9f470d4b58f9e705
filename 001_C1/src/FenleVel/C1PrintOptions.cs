using System.ComponentModel;
using C1.FenleVel.Localization;
using System;
using System.Drawing.Imaging;
using System.Drawing;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents options of document rendering appliable on printing.
	/// </summary>
	[ToolboxItem(false)]
	public class C1PrintOptions : INotifyPropertyChanged, IComponent, IDisposable
	{
		///<summary disabled="true"/>		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public const bool def_autoPaperSource			= false;
#pragma warning disable 1591
		///<summary disabled="true"/>		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public const PageScalingEnum def_pageScaling	= PageScalingEnum.ReduceToPaper;
		///<summary disabled="true"/>		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public const bool def_centerPage				= true;
		///<summary disabled="true"/>		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public const bool def_autoRotate				= true;
		///<summary disabled="true"/>		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public const bool def_printAsBitmap				= false;
		///<summary disabled="true"/>		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public const bool def_drawPrintableAreaBounds	= false;
		///<summary disabled="true"/>		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public const bool def_autoPaperSize				= false;
#pragma warning restore 1591

		#region Fields
		private ISite _site;
		private EventHandler _disposed;
		private PropertyChangedEventHandler _propertyChangedEvent;
		private bool _autoPaperSource;
		/// <summary>
		/// Field initialisers repeat the def_ constants, and those same constants feed the
		/// DefaultValue attributes; a changed default must be updated in both places.
		/// </summary>
		private PageScalingEnum _pageScaling = PageScalingEnum.ReduceToPaper;
		private bool _centerPage = true;
		private bool _autoRotate = true;
		private bool _printAsBitmap;
		private bool _drawPrintableAreaBounds;
		private Pen _printableAreaBoundsPen;
		private bool _autoPaperSize;
		#endregion

		#region IComponent
		event EventHandler IComponent.Disposed
		{
			add { _disposed += value; }
			remove { _disposed -= value; }
		}

		ISite IComponent.Site
		{
			get { return _site; }
			set { _site = value; }
		}

		/// <summary>
		/// Dispose only raises Disposed and releases nothing; PrintableAreaBoundsPen stays owned by
		/// whoever assigned it.
		/// </summary>
		void IDisposable.Dispose()
		{
			if (_disposed != null)
				_disposed(this, EventArgs.Empty);
		}
		#endregion

		#region INotifyPropertyChanged
		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add { _propertyChangedEvent += value; }
			remove { _propertyChangedEvent -= value; }
		}

		/// <summary>
		/// Raised after each setter stores its value, even when the new value equals the old one.
		/// </summary>
		private void _onPropertyChanged(string propName)
		{
			if (_propertyChangedEvent != null)
				_propertyChangedEvent(this, new PropertyChangedEventArgs(propName));
		}
		#endregion

		/// <summary>
		/// Gets or sets a value indicating whether the paper source is selected automatically.
		/// </summary>
		[C1Description("C1PrintOptions.AutoPaperSource", "Gets or sets a value indicating whether the paper source is selected automatically.")]
		[DefaultValue(def_autoPaperSource)]
		public bool AutoPaperSource
		{
			get { return _autoPaperSource; }
			set 
			{
				_autoPaperSource = value;	
				_onPropertyChanged("AutoPaperSource");
			}
		}
		/// <summary>
		/// Gets or sets the value indicating the manner in which pages are scaled during printing.
		/// </summary>
		[C1Description("C1PrintOptions.PageScaling", "Gets or sets the value indicating the manner in which pages are scaled during printing.")]
		[DefaultValue(def_pageScaling)]
		public PageScalingEnum PageScaling
		{
			get { return _pageScaling; }
			set 
			{
				_pageScaling = value;	
				_onPropertyChanged("PageScaling");
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether the page should be centered on paper during printing.
		/// </summary>
		[C1Description("C1PrintOptions.CenterPage", "Gets or sets a value indicating whether the page should be centered on paper during printing.")]
		[DefaultValue(def_centerPage)]
		public bool CenterPage
		{
			get { return _centerPage; }
			set 
			{
				_centerPage = value;	
				_onPropertyChanged("CenterPage");
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether pages should be auto-rotated to better fit the paper during printing.
		/// </summary>
		[C1Description("C1PrintOptions.AutoRotate", "Gets or sets a value indicating whether pages should be auto-rotated to better fit the paper during printing.")]
		[DefaultValue(def_autoRotate)]
		public bool AutoRotate
		{
			get { return _autoRotate; }
			set 
			{
				_autoRotate = value;	
				_onPropertyChanged("AutoRotate");
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether page metafiles should be converted
		/// to bitmaps and clipped to printer's hard margins prior to printing.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[C1Description("C1PrintOptions.PrintAsBitmap", "Gets or sets a value indicating whether page metafiles should be converted to bitmaps and clipped to printer's hard margins prior to printing.")]
		[DefaultValue(def_printAsBitmap)]
		public bool PrintAsBitmap
		{
			get { return _printAsBitmap; }
			set 
			{
				_printAsBitmap = value;	
				_onPropertyChanged("PrintAsBitmap");
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether a line is drawn around the printable area of the page.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[C1Description("C1PrintOptions.DrawPrintableAreaBounds", "Gets or sets a value indicating whether a line is drawn around the printable area of the page.")]
		[DefaultValue(def_drawPrintableAreaBounds)]
		public bool DrawPrintableAreaBounds
		{
			get { return _drawPrintableAreaBounds; }
			set 
			{
				_drawPrintableAreaBounds = value;	
				_onPropertyChanged("DrawPrintableAreaBounds");
			}
		}
		/// <summary>
		/// Gets or sets the pen used to draw printable area bounds if DrawPrintableAreaBounds true.
		/// If not specified Pens.Black is used.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[C1Description("C1PrintOptions.PrintableAreaBoundsPen", "Gets or sets the pen used to draw printable area bounds if DrawPrintableAreaBounds true.")]
		[DefaultValue(null)]
		public Pen PrintableAreaBoundsPen
		{
			// Null means Pens.Black is used when the bounds are drawn; the pen is never disposed
			// here.
			get { return _printableAreaBoundsPen; }
			set 
			{
				_printableAreaBoundsPen = value;	
				_onPropertyChanged("PrintableAreaBoundsPen");
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether the paper size is selected automatically.
		/// </summary>
		[C1Description("C1PrintOptions.AutoPaperSize", "Gets or sets a value indicating whether the paper size is selected automatically.")]
		[DefaultValue(def_autoPaperSize)]
		public bool AutoPaperSize
		{
			get { return _autoPaperSize; }
			set 
			{
				_autoPaperSize = value;	
				_onPropertyChanged("AutoPaperSize");
			}
		}

		/// <summary>
		/// Static, so a change applies to every instance in the process, not only to this options
		/// object.
		/// </summary>
		private static EmfType _msPrintDocumentPrintEmfType = EmfType.EmfPlusDual;

		/// <summary>
		/// Gets or sets the metafile type which is used in drawing the page image in PrintDocument.PrintPage handler of PrintDocument.Print method call.
		/// Emf type is usually more then twice more compact in memory, but less compatible because some printers can not print emf.
		/// Too large metafiles sometimes cause prining to fail.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DefaultValue(EmfType.EmfPlusDual)]
		[Browsable(false)]
		public static EmfType MsPrintDocumentPrintEmfType
		{
			set { _msPrintDocumentPrintEmfType = value; }
			get { return _msPrintDocumentPrintEmfType; }
		}
	}
}
