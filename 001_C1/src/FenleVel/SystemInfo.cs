using System;
using System.Reflection;
using C1.FenleVel.NativeSerialization;
using System.Xml.Serialization;
using System.Drawing;
using System.Windows.Forms;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents system information saved to/read from C1P file.
	/// </summary>
	public class SystemInfo : IC1NativeSerializable
    {
		#region Private fields

		[XmlAttribute("ScreenCount")]
		private int _screenCount;

		[XmlAttribute("LogicalDpiX")]
		private float _logicalDpiX;

		[XmlAttribute("LogicalDpiY")]
		private float _logicalDpiY;

		[XmlAttribute("PhysicalDpiX")]
		private float _physicalDpiX;

		[XmlAttribute("PhysicalDpiY")]
		private float _physicalDpiY;

		[XmlAttribute("PrimaryScreenBounds")]
		private Rectangle _primaryScreenBounds;

		[XmlAttribute("MeasurementDevice")]
		private MeasurementDeviceEnum _measurementDevice;

		[XmlAttribute("MeasurementPrinterName")]
		private string _measurementPrinterName;

		[XmlAttribute("MeasurementDpi")]
		private float _measurementDpi;

		[XmlAttribute("DocumentFormatVersion")]
		private string _documentFormatVersion;

		[XmlAttribute("AssemblyVersion")]
		private string _assemblyVersion;

		[XmlAttribute("Culture")]
		private string _culture;

		[XmlAttribute("OSVersion")]
		private string _osVersion;

		#endregion Private fields
		
		#region Public Constructor

		/// <summary>
        /// Creates and initializes the new instance of the <see cref="SystemInfo" /> class.
		/// </summary>
		public SystemInfo()
		{
		}

		#endregion Public Constructor
		
		#region Public Methods

		/// <summary>
		/// Initializes the instance. 
		/// </summary>
		public void Initialize()
        {
            // Captures the current machine state once; the values stay fixed until Initialize is
            // called again or the object is deserialized.
            _screenCount = Screen.AllScreens.Length;
			_logicalDpiX = GraphicsUtils.ScreenDpiX; 
			_logicalDpiY = GraphicsUtils.ScreenDpiY;
			_physicalDpiX = GraphicsUtils.RealDpiX; 
			_physicalDpiY = GraphicsUtils.RealDpiY;
			// Only the primary screen's bounds are kept, even when ScreenCount is greater than
			// one.
			_primaryScreenBounds = Screen.PrimaryScreen.Bounds;
			_measurementPrinterName = TelviLor.MeasurementPrinterName;
			_measurementDpi = TelviLor.MeasurementDpi;
			_measurementDevice = TelviLor.MeasurementDevice;
			_documentFormatVersion = TelviLor.DocumentFormatVersion;
			// Stored as text so it can be written with WriteString and read back without parsing.
			_assemblyVersion = TelviLor.FormatVersion.AssemblyVersion.ToString();
			_culture = Application.CurrentCulture.ToString();
			_osVersion = Environment.OSVersion.VersionString;
		}

		#endregion Public Methods

		#region Public Properties

		/// <summary>
		/// Gets the screen count.
		/// </summary>
		public int ScreenCount
		{
			get { return _screenCount; }
		}
		
		/// <summary>
		/// Gets the logical DPI X.
		/// </summary>
		public float LogicalDpiX
		{
			get { return _logicalDpiX; }
		}

		/// <summary>
		/// Gets the logical DPI Y.
		/// </summary>
		public float LogicalDpiY
		{
			get { return _logicalDpiY; }
		}
		
		/// <summary>
		/// Gets the physical DPI X.
		/// </summary>
		public float PhysicalDpiX
		{
			get { return _physicalDpiX; }
		}

		/// <summary>
		/// Gets the physical DPI Y.
		/// </summary>
		public float PhysicalDpiY
		{
			get { return _physicalDpiY; }
		}
		
		/// <summary>
		/// Gets the bounds of the primary screen.
		/// </summary>
		public Rectangle PrimaryScreenBounds
		{
			get { return _primaryScreenBounds; }
		}

		/// <summary>
		/// Gets the measurement device.
		/// </summary>
		public MeasurementDeviceEnum MeasurementDevice
		{
			get { return _measurementDevice; }
		}

		/// <summary>
		/// Gets the measurement printer name.
		/// </summary>
		public string MeasurementPrinterName
		{
			get 
			{ 
				// A null printer name, as it may be when measuring on the screen, is reported as
				// an empty string and never as null.
				if (_measurementPrinterName != null)
				{
					return _measurementPrinterName;
				}
				return String.Empty;
			}
		}

		/// <summary>
		/// Gets the measurement DPI.
		/// </summary>
		public float MeasurementDpi
		{
			get { return _measurementDpi; }
		}

		/// <summary>
		/// Gets measurement device description.
		/// </summary>
		public string MeasurementDeviceDescription
		{
			// Screen measurement gives a fixed label; any other device falls back to the printer
			// name, which may be empty.
			get { return _measurementDevice == MeasurementDeviceEnum.Screen ? "Screen" : MeasurementPrinterName; }
		}

		/// <summary>
		/// Gets the document format version.
		/// </summary>
		public string DocumentFormatVersion
		{
			get { return _documentFormatVersion; }
		}

		/// <summary>
		/// Gets the assembly version.
		/// </summary>
		public string AssemblyVersion
		{
			get { return _assemblyVersion; }
		}

		/// <summary>
		/// Gets the culture.
		/// </summary>
		public string Culture
		{
			get { return _culture; }
		}

		/// <summary>
		/// Gets the OS version.
		/// </summary>
		public string OSVersion
		{
			get { return _osVersion; }
		}

		#endregion Public Properties

		#region Implementation IC1NativeSerializable

		/// <summary>
		/// The write order here is the file format: Deserialize must read the same fields in the
		/// same order and with the same types, or every later field is misread.
		/// </summary>
		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			writer.WriteInt(_screenCount);
			writer.WriteFloat(_logicalDpiX);
			writer.WriteFloat(_logicalDpiY);
			writer.WriteFloat(_physicalDpiX);
			writer.WriteFloat(_physicalDpiY);
			writer.WriteRectangle(_primaryScreenBounds);
			writer.WriteEnum((int)_measurementDevice);
			writer.WriteString(_measurementPrinterName);
			writer.WriteFloat(_measurementDpi);
			writer.WriteString(_documentFormatVersion);
			writer.WriteString(_assemblyVersion);
			writer.WriteString(_culture);
			writer.WriteString(_osVersion);
		}

		/// <summary>
		/// Reads the fields in exactly the order Serialize writes them; reordering or adding a
		/// field on one side only breaks reading existing files.
		/// </summary>
		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			_screenCount = reader.ReadInt();
			_logicalDpiX = reader.ReadFloat();
			_logicalDpiY = reader.ReadFloat();
			_physicalDpiX = reader.ReadFloat();
			_physicalDpiY = reader.ReadFloat();
			_primaryScreenBounds = reader.ReadRectangle();
			_measurementDevice = (MeasurementDeviceEnum)reader.ReadEnum();
			_measurementPrinterName = reader.ReadString();
			_measurementDpi = reader.ReadFloat();
			_documentFormatVersion = reader.ReadString();
			_assemblyVersion = reader.ReadString();
			_culture = reader.ReadString();
			_osVersion = reader.ReadString();
			// Consumes the end marker after the last field so the reader is positioned past this
			// object.
			reader.ReadEnd();
		}

		#endregion Implementation IC1NativeSerializable
	}
}
