using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using C1.FenleVel;
using C1.FenleVel.Forms;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Scripting;
using C1.FenleVel.Serialization;
using C1.Util.Win;
using C1.Win.BarCode;
using SmartAssembly.Attributes;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents a document that can be previewed, printed or exported to an external format.
	/// </summary>
	public partial class TelviLor : Component, IStyleOwner, ICollectionOwner, IDocumentLocation, IC1FormatVersionProvider, IC1NativeSerializable, IC1SerializableObject, IScriptContext, IC1Document, ISupportInitialize
	{
		#region Native documentserialization support

		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			// SystemInfo
			{
				SystemInfo si = new SystemInfo();
				si.Initialize();
				writer.WriteObjectProp(c_pidSystemInfo, si);
			}
			// CreationDevice, CreationPrinterName
			{
				InitCreationGraphics();
				// The dpi is read from the live creation graphics, so the creation graphics are
				// initialized first. On load this value is kept separately as the deserialized
				// creation dpi, not applied directly.
				writer.WriteFloatProp(c_pidCreationDpi, _creationGraphicsHolder.DpiX);
				// The device and printer name are written without a default, so they always
				// round-trip, even when they equal the values chosen automatically.
				writer.WriteEnumProp(c_pidCreationDevice, (long)_creationDevice);
				writer.WriteStringProp(c_pidCreationPrinterName, _creationPrinterName);
			}
			// DocumentFonts
			writer.WriteListPropIfNotEmpty(c_pidDocumentFonts, _documentFonts, OwnedCollectionBaseItemsNoReferencedSerializer.Instance);
			// EmbeddedFonts
			writer.WriteListPropIfNotEmpty(c_pidEmbeddedFonts, _embeddedFonts, ListItemsNoReferencedSerializer.Instance);
			// Style
			writer.WriteStylePropIfNotEmpty(c_pidStyle, _style);
			// Dictionary
			writer.WriteListPropIfNotEmpty(c_pidDictionary, _dictionary, OwnedCollectionBaseItemsNoReferencedSerializer.Instance);
			// Origin
			writer.WriteEnumProp(c_pidOrigin, (long)_origin, 0L);
			// PageNumberingChange
			writer.WriteObjectPropIfNotNull(c_pidPageNumberingChange, _pageNumberingChange);
			// Body
			writer.WriteObjectPropIfNotNull(c_pidBody, _body);
			// Outlines
			writer.WriteListPropIfNotEmpty(c_pidOutlines, _outlines, OwnedCollectionBaseSerializer.Instance);
			// DocumentInfo
			writer.WriteObjectPropIfNotNull(c_pidDocumentInfo, _documentInfo);
			// PageLayouts
			writer.WriteObjectPropIfNotNull(c_pidPageLayouts, _pageLayouts);
			// Layout rules
			writer.WriteEnumProp(c_pidStacking, (long)_stacking, 0L);
			writer.WriteEnumProp(c_pidDefaultUnit, (long)_defaultUnit, (long)UnitTypeEnum.Inch);
			writer.WriteEnumProp(c_pidResolvedUnit, (long)_resolvedUnit, (long)UnitTypeEnum.Document);
			// Tags
			writer.WriteListPropIfNotEmpty(c_pidTags, _tags, OwnedCollectionBaseItemsNoReferencedSerializer.Instance);
			// Tag parens
			if (ShouldSerializeTagOpenParen())
			{
				writer.WriteStringProp(c_pidTagOpenParen, _tagOpenParen);
			}
			if (ShouldSerializeTagCloseParen())
			{
				writer.WriteStringProp(c_pidTagCloseParent, _tagCloseParent);
			}
			if (ShouldSerializeTagEscapeString())
			{
				writer.WriteStringProp(c_pidEscapeString, _tagEscapeString);
			}
			// EmfType
			writer.WriteEnumProp(c_pidEmfType, (long)_emfType, (long)EmfType.EmfPlusOnly);
			// Flags
			writer.WriteIntProp(c_pidFlags, _flags);
			// Forms Actions, beware - could be not good for performance
			writer.WriteEnumProp(c_pidFormsKeyActionTab, (long)_formsKeyActionTab);
			writer.WriteEnumProp(c_pidFormsKeyActionEnter, (long)_formsKeyActionEnter, (long)FormsKeyActionEnterEnum.None);
			writer.WriteEnumProp(c_pidFormsStyle, (long)_formsStyle);
			// MaxPages
			writer.WriteIntProp(c_pidMaxPages, _maxPages, -1);

			// TagsInputDialogClassName
			if (ShouldSerializeTagsInputDialogClassName())
			{
				writer.WriteTypeProp(c_pidTagsInputDialogClassName, _tagsInputDialogClassName);
			}

			// CreationMode
			writer.WriteEnumProp(c_pidCreationMode, (long)_creationMode);

			// AdditionalObjects
			if (ShouldSerializeAdditionalObjects())
			{
				writer.WriteListPropIfNotEmpty(c_pidAdditionalObjects, _additionalObjects, ListSerializer.Instance);
			}

			writer.WriteObjectPropIfNotNull(c_pidUsageInfo, _usageInfo);
			writer.WriteStringPropIfNotEmpty(c_pidDocumentStartingScript, _documentStartingScript);
			writer.WriteStringPropIfNotEmpty(c_pidDocumentEndedScript, _documentEndedScript);
			writer.WriteStringPropIfNotEmpty(c_pidPageConfigureScript, _pageConfigureScript);
			writer.WriteStringPropIfNotEmpty(c_pidErrorScript, _errorScript);
			// The user data id is fixed at 32, and NS_DeserializeProp must use the same number. It
			// is read back into a fresh object and does not reuse the existing instance.
			writer.WriteObjectPropIfNotNull(c_pidUserData, _userData);
			// Page collection
			writer.WriteListPropIfNotEmpty(c_pidPages, _pages, FastListSerializer.Instance);
			writer.WriteObjectPropIfNotNull(c_pidDataSchema, _dataSchema);

			// Scripting Options
			if (_scriptingOptions.ShouldSerialize())
			{
				writer.WriteObjectProp(c_pidScriptingOptions, _scriptingOptions);
			}

			// Compatibility Options
			if (_compatibilityOptions.ShouldSerialize())
			{
				writer.WriteObjectPropIfNotNull(c_pidCompatibilityOptions, _compatibilityOptions);
			}

			// Font Processing Options
			if (_fontProcessingOptions.ShouldSerialize())
			{
				writer.WriteObjectPropIfNotNull(c_pidFontProcessingOptions, _fontProcessingOptions);
			}

			// Document Fragments
			writer.WriteObjectProp(c_pidDocumentFragments, this, DocumentFragmentsSerializer.Instance);
		}

		internal virtual void NS_Deserialize(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
		{
			// Properties are read in whatever order they appear in the stream. Ids that no case
			// handles are skipped, and anything absent keeps the value set before reading began.
			while (reader.ReadProp())
			{
				NS_DeserializeProp(reader);
			}
			// This runs only after every property has been read, because the creation graphics may
			// depend on the device, the printer name and the stored dpi together.
			InitCreationGraphicsAfterDeserialization();
			CreateScriptEngine();
			// The format version of the stream being read is passed in, so the reflowable flag can
			// be adjusted for files written under older format rules.
			FixReflowableFlag(reader.Serializer.FormatVersion);
		}

		internal virtual void NS_DeserializeProp(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidSystemInfo:
					_systemInfo = (SystemInfo)reader.ReadObject(_systemInfo, null, typeof(SystemInfo));
					break;
				case c_pidCreationDpi:
					_deserializedCreationDpi = reader.ReadFloat();
					break;
				case c_pidCreationDevice:
					_creationDevice = (MeasurementDeviceEnum)reader.ReadEnum();
					break;
				case c_pidCreationPrinterName:
					_creationPrinterName = reader.ReadString();
					break;
				case c_pidFontHandlig:
					// Id 16 stores only the font handling value. The full font processing options
					// object has its own id further down; if both are present, whichever comes
					// later in the stream wins.
					_fontProcessingOptions.FontHandling = (FontHandling)reader.ReadEnum();
					break;
				case c_pidEmbeddedFonts:
					reader.ReadObject(_embeddedFonts, ListItemsNoReferencedSerializer.Instance, null);
					break;
				case c_pidDocumentFonts:
					reader.ReadObject(_documentFonts, OwnedCollectionBaseItemsNoReferencedSerializer.Instance, null);
					break;
				case c_pidOrigin:
					_origin = (DocumentOriginEnum)reader.ReadEnum();
					break;
				case c_pidPageNumberingChange:
					_pageNumberingChange = (PageNumberingChange)reader.ReadObject(_pageNumberingChange, null, typeof(PageNumberingChange));
					break;
				case c_pidBody:
					// These objects are filled in place instead of being replaced, so they must
					// already exist before reading starts.
					reader.ReadObject(_body, null, null);
					break;
				case c_pidOutlines:
					reader.ReadObject(_outlines, OwnedCollectionBaseSerializer.Instance, null);
					break;
				case c_pidDictionary:
					reader.ReadObject(_dictionary, OwnedCollectionBaseItemsNoReferencedSerializer.Instance, null);
					break;
				case c_pidDocumentInfo:
					reader.ReadObject(_documentInfo, null, null);
					break;
				case c_pidPageLayouts:
					reader.ReadObject(_pageLayouts, null, null);
					break;
				case c_pidStacking:
					_stacking = (StackingRulesEnum)reader.ReadEnum();
					break;
				case c_pidDefaultUnit:
					_defaultUnit = (UnitTypeEnum)reader.ReadEnum();
					break;
				case c_pidResolvedUnit:
					_resolvedUnit = (UnitTypeEnum)reader.ReadEnum();
					break;
				case c_pidTags:
					reader.ReadObject(_tags, OwnedCollectionBaseItemsNoReferencedSerializer.Instance, null);
					break;
				case c_pidStyle:
					reader.ReadStyle(_style);
					break;
				case c_pidTagOpenParen:
					_tagOpenParen = reader.ReadString();
					break;
				case c_pidTagCloseParent:
					_tagCloseParent = reader.ReadString();
					break;
				case c_pidEscapeString:
					_tagEscapeString = reader.ReadString();
					break;
				case c_pidEmfType:
					_emfType = (EmfType)reader.ReadEnum();
					break;
				case c_pidFlags:
					_flags = reader.ReadInt();
					break;
				case c_pidFormsKeyActionTab:
					_formsKeyActionTab = (FormsKeyActionTabEnum)reader.ReadEnum();
					break;
				case c_pidFormsKeyActionEnter:
					_formsKeyActionEnter = (FormsKeyActionEnterEnum)reader.ReadEnum();
					break;
				case c_pidFormsStyle:
					_formsStyle = (FormsStyleEnum)reader.ReadEnum();
					break;
				case c_pidMaxPages:
					_maxPages = reader.ReadInt();
					break;
				case c_pidTagsInputDialogClassName:
					_tagsInputDialogClassName = reader.ReadType();
					break;
				case c_pidCreationMode:
					_creationMode = (DocumentCreationMode)reader.ReadEnum();
					break;
				case c_pidAdditionalObjects:
					// The result is assigned back to the field, so the reader can supply a new
					// list when the field is still null.
					_additionalObjects = (ArrayList)reader.ReadObject(_additionalObjects, ListSerializer.Instance, typeof(ArrayList));
					break;
				case c_pidUsageInfo:
					reader.ReadObject(_usageInfo, null, null);
					break;
				case c_pidDocumentStartingScript:
					_documentStartingScript = reader.ReadString();
					break;
				case c_pidDocumentEndedScript:
					_documentEndedScript = reader.ReadString();
					break;
				case c_pidPageConfigureScript:
					_pageConfigureScript = reader.ReadString();
					break;
				case c_pidErrorScript:
					_errorScript = reader.ReadString();
					break;
				case c_pidUserData:
					_userData = reader.ReadObject(null, null, null);
					break;
				case c_pidPages:
					reader.ReadObject(_pages, FastListSerializer.Instance, null);
					break;
				case c_pidDataSchema:
					reader.ReadObject(_dataSchema, null, null);
					break;
				case c_pidScriptingOptions:
					reader.ReadObject(_scriptingOptions, null, null);
					break;
				case c_pidCompatibilityOptions:
					reader.ReadObject(_compatibilityOptions, null, null);
					break;
				case c_pidFontProcessingOptions:
					reader.ReadObject(_fontProcessingOptions, null, null);
					break;
				case c_pidDocumentFragments:
					reader.ReadObject(this, DocumentFragmentsSerializer.Instance, null);
					break;
			}
		}

		[XmlAttribute("Reflowable"), DefaultValue(true)]
		private bool SerializeReflowable
		{
			get { return GetFlag(c_flgReflowable); }
			set { SetFlag(c_flgReflowable, value); }
		}

		/// <summary>
		/// This method is used by Visual Studio Designer to determine whether the <see cref="AutoEmbedFonts"/> property
		/// should be written to the resource file or not.  
		/// Returns true if the property value has been changed and must be stored in the source file;
		/// otherwise, returns false.
		/// </summary>
		/// <returns>True if the property value has been changed and must be stored in the source file,
		/// false otherwise.</returns>
		[Obfuscation(Exclude = true), DoNotObfuscate]
		protected bool ShouldSerializeAutoEmbedFonts()
		{
			return false;
		}

		/// <summary>
		/// This method is used by Visual Studio Designer to determine whether the <see cref="Style"/> property 
		/// should be written to the resource file or not.  
		/// Returns true if the property value has been changed and must be stored in the source file;
		/// otherwise, returns false.
		/// </summary>
		/// <returns>True if the property value has been changed and must be stored in the source file,
		/// false otherwise.</returns>
		[Obfuscation(Exclude = true), DoNotObfuscate]
		protected bool ShouldSerializeStyle()
		{
			// A null style or an unchanged style is not written.
			return (_style != null && _style.ShouldSerialize());
		}
		/// <summary>
		/// This method is used by Visual Studio Designer to determine whether the <see cref="TagOpenParen"/> property
		/// should be written to the resource file or not.  
		/// Returns true if the property value has been changed and must be stored in the source file;
		/// otherwise, returns false.
		/// </summary>
		/// <returns>True if the property value has been changed and must be stored in the source file,
		/// false otherwise.</returns>
		[Obfuscation(Exclude = true), DoNotObfuscate]
		protected bool ShouldSerializeTagOpenParen()
		{
			// These defaults must match those set in SetPropertiesToDefault. Anything equal to
			// them is not written, so it loads back as the default.
			return _tagOpenParen != "[";
		}
		/// <summary>
		/// This method is used by Visual Studio Designer to determine whether the <see cref="TagCloseParen"/> property
		/// should be written to the resource file or not.  
		/// Returns true if the property value has been changed and must be stored in the source file;
		/// otherwise, returns false.
		/// </summary>
		/// <returns>True if the property value has been changed and must be stored in the source file,
		/// false otherwise.</returns>
		[Obfuscation(Exclude = true), DoNotObfuscate]
		protected bool ShouldSerializeTagCloseParen()
		{
			return _tagCloseParent != "]";
		}
		/// <summary>
		/// This method is used by Visual Studio Designer to determine whether the <see cref="TagEscapeString"/> property
		/// should be written to the resource file or not.  
		/// Returns true if the property value has been changed and must be stored in the source file;
		/// otherwise, returns false.
		/// </summary>
		/// <returns>True if the property value has been changed and must be stored in the source file,
		/// false otherwise.</returns>
		[Obfuscation(Exclude = true), DoNotObfuscate]
		protected bool ShouldSerializeTagEscapeString()
		{
			return _tagEscapeString != "\\";
		}
		/// <summary>
		/// This method is used by Visual Studio Designer to determine whether the <see cref="TagsInputDialogClassName"/> property
		/// should be written to the resource file or not.  
		/// Returns true if the property value has been changed and must be stored in the source file;
		/// otherwise, returns false.
		/// </summary>
		/// <returns>True if the property value has been changed and must be stored in the source file,
		/// false otherwise.</returns>
		[Obfuscation(Exclude = true), DoNotObfuscate]
		protected bool ShouldSerializeTagsInputDialogClassName()
		{
			return _tagsInputDialogClassName != null;
		}

		[XmlAttribute("CreationDpi")]
		private float SerializeCreationDpi
		{
			get
			{
				InitCreationGraphics();
				return _creationGraphicsHolder.DpiX;
			}
			set
			{
				_deserializedCreationDpi = value;
			}
		}

		[XmlAttribute("C1dCreationDevice")]
		private MeasurementDeviceEnum SerializeCreationDevice
		{
			get
			{
				InitCreationGraphics();
				return _creationDevice;
			}
			set
			{
				_creationDevice = value;
			}
		}

		[XmlAttribute("C1dCreationPrinterName")]
		private string SerializeCreationPrinterName
		{
			get
			{
				InitCreationGraphics();
				return _creationPrinterName;
			}
			set
			{
				_creationPrinterName = value;
			}
		}

		[Obfuscation(Exclude = true), DoNotObfuscate]
		internal bool ShouldSerializeCreationDevice()
		{
			return _creationPropertiesChanged;
		}

		[Obfuscation(Exclude = true), DoNotObfuscate]
		internal void ResetCreationDevice()
		{
			// Clearing the flag and dropping the holder makes the next initialization copy the
			// global measurement device again.
			_creationPropertiesChanged = false;

			if (_creationGraphicsHolder != null)
			{
				_creationGraphicsHolder.Dispose();
				_creationGraphicsHolder = null;
			}

			InitCreationGraphics();
		}

		[Obfuscation(Exclude = true), DoNotObfuscate]
		internal bool ShouldSerializeCreationPrinterName()
		{
			return _creationPropertiesChanged;
		}

		[Obfuscation(Exclude = true), DoNotObfuscate]
		internal void ResetCreationPrinterName()
		{
			ResetCreationDevice();
		}


		#endregion

		#region Creation graphics

		#region setting creation device

		private void CheckCreationPropertyChange()
		{
			if (BusyState != BusyStateEnum.NotBusy)
				throw new Exception(Strings.TelviLor.Errors.CreationPropertyCanNotBeChanged);
		}

		/// <summary>
		/// This runs lazily and only once per holder. It copies the process-wide measurement device
		/// as the starting point, so the static holder is created first.
		/// </summary>
		private void InitCreationGraphics()
		{
			if (_creationGraphicsHolder != null)
				return;

			EnsureMeasurementDeviceCreated();
			_creationDevice = s_MeasurementDevice;
			_creationPrinterName = s_MeasurementPrinterName;
			_actualCreationDevice = s_MeasurementDevice;
			_actualCreationPrinterName = s_MeasurementPrinterName;

			switch (_creationDevice)
			{
				case MeasurementDeviceEnum.Printer:
				{
					// When the printer name is empty, the best printer is found and its choice
					// becomes both the requested and the actual device. If no printer qualifies,
					// that choice can be Screen.
					if (string.IsNullOrEmpty(_creationPrinterName))
					{
						SelectBestMeasurementDevice(false,
							out _actualCreationDevice, out _actualCreationPrinterName, out _creationGraphicsHolder);
						_creationDevice = _actualCreationDevice;
						_creationPrinterName = _actualCreationPrinterName;
					}
					else
					{
						// If the named printer cannot be opened, this falls back to the screen and
						// records Screen as both the requested and the actual device. Nothing is
						// thrown here, unlike in the property setters.
						IntPtr dc = PrinterUtil.CreatePrinterIC(_actualCreationPrinterName);
						if (dc != IntPtr.Zero)
						{
							_creationGraphicsHolder = GraphicsHolder.FromDC(dc);
						}
						else
						{
							_creationGraphicsHolder = GraphicsHolder.FromScreen();
							_actualCreationDevice = MeasurementDeviceEnum.Screen;
							_creationDevice = MeasurementDeviceEnum.Screen;
							_actualCreationPrinterName = null;
						}
					}
					break;
				}
				case MeasurementDeviceEnum.Screen:
				{
					_creationGraphicsHolder = GraphicsHolder.FromScreen();
					break;
				}
				// Any other enum value leaves the holder null, and the getters that read DpiX or
				// Graphics afterward depend on it having been set.
				default: break;
			}
		}

		private static void SelectBestMeasurementDevice(bool showWarning,
			out MeasurementDeviceEnum measurementDevice, out string measurementPrinterName, out GraphicsHolder measurementGraphicsHolder)
		{
			float depiX;
			IntPtr dc;
			// This searches for the printer with the highest resolution at 300 dpi or above. An
			// empty name means none qualified, and in that case dc is not used.
			PrinterUtil.FindBestPrinter(300, out depiX, out dc, out measurementPrinterName);
			if (String.IsNullOrEmpty(measurementPrinterName))
			{
				// A warning appears only when asked for, and only while the user has not turned it
				// off through the named registry key.
				if (showWarning && !WarningForm.IsWarningDisabled(c_RegKeyDisableNoPrintersWarning))
				{
					WarningForm.ShowWarning(Strings.TelviLor.NoPrintersWarning, c_RegKeyDisableNoPrintersWarning);
				}

				measurementDevice = MeasurementDeviceEnum.Screen;
				measurementGraphicsHolder = GraphicsHolder.FromScreen();
			}
			else
			{
				measurementDevice = MeasurementDeviceEnum.Printer;
				measurementGraphicsHolder = GraphicsHolder.FromDC(dc);
			}
		}

		private static bool CheckPrinterDc(IntPtr dc, string printerName, bool throwException)
		{
			// The device is rejected unless its raster capabilities include bit block transfer,
			// because a measurement device has to support it. A rejected context is deleted here,
			// so the caller must not use or delete it after a false return.
			if ((Win32.GetDeviceCaps(dc, 38 /* RASTERCAPS */) & Win32.RC_BITBLT) == 0)
			{
				Win32.DeleteDC(dc);
				if (throwException)
					throw new Exception(String.Format(Strings.TelviLor.Errors.PrinterCantBeUsedAsMeasurementDevice, printerName));
				return false;
			}
			PointF dpi = PrinterUtil.GetDcDpi(dc);
			// The resolution must be square and at least 300 dpi. For example, a 600 by 600
			// context passes, while 600 by 300 or 200 by 200 is rejected and its context deleted.
			// On success the caller takes ownership of the still-open context.
			if (dpi.X != dpi.Y || dpi.X < 300)
			{
				Win32.DeleteDC(dc);
				if (throwException)
					throw new Exception(String.Format(Strings.TelviLor.Errors.PrinterCantBeUsedAsMeasurementDevice, printerName));
				return false;
			}
			return true;
		}

		internal GraphicsHolder CreationGraphicsHolder
		{
			get { return _creationGraphicsHolder; }
			set { _creationGraphicsHolder = value; }
		}

		#endregion

		#region MeasurementGraphics management

		internal void SetCreationDevice(MeasurementDeviceEnum creationDevice, string creationPrinterName)
		{
			_creationDevice = creationDevice;
			_creationPrinterName = creationPrinterName;

			_creationPropertiesChanged = true;

			InitCreationGraphicsAfterDesignTimeDeserialization();
		}

		internal static GraphicsHolder CloneMeasurementGraphics()
		{
			InitMeasurementDevice();
			// The type lock guards the shared static fields. Each call creates a new holder, so
			// the caller owns it and must dispose it.
			lock (typeof(TelviLor))
			{
				switch (s_MeasurementDevice)
				{
					case MeasurementDeviceEnum.Printer:
						IntPtr dc = PrinterUtil.CreatePrinterIC(s_MeasurementPrinterName);
						// If the configured printer cannot be opened, this falls back to the
						// screen quietly instead of throwing.
						if (dc == IntPtr.Zero)
							return GraphicsHolder.FromScreen();
						else
							return GraphicsHolder.FromDC(dc);
					case MeasurementDeviceEnum.Screen:
						return GraphicsHolder.FromScreen();
					default: throw new NotSupportedException();
				}
			}
		}

		[Obfuscation(Exclude = true), DoNotObfuscate]
		internal static void InitMeasurementDevice()
		{
			lock (typeof(TelviLor))
			{
				// The old holder is disposed, but the field is not cleared first. It is then
				// checked against null to decide whether to warn, so a warning can appear only
				// when there was no holder before.
				if (s_MeasurementGraphicsHolder != null)
					s_MeasurementGraphicsHolder.Dispose();

				switch (s_MeasurementDevice)
				{
					case MeasurementDeviceEnum.Printer:
					{
						if (string.IsNullOrEmpty(s_MeasurementPrinterName))
						{
							SelectBestMeasurementDevice(s_MeasurementGraphicsHolder == null,
								out s_MeasurementDevice, out s_MeasurementPrinterName, out s_MeasurementGraphicsHolder);
						}
						else
						{
							// A printer that is named explicitly has to open and pass the
							// capability check. Otherwise an exception is thrown, and unlike the
							// automatic choice there is no fallback to the screen.
							IntPtr dc = PrinterUtil.CreatePrinterIC(s_MeasurementPrinterName);
							if (dc == IntPtr.Zero)
								throw new Exception(string.Format(Strings.TelviLor.Errors.PrinterIsInvalid, s_MeasurementPrinterName));
							CheckPrinterDc(dc, s_MeasurementPrinterName, true);
							s_MeasurementGraphicsHolder = GraphicsHolder.FromDC(dc);
						}
						break;
					}
					case MeasurementDeviceEnum.Screen:
					{
						s_MeasurementGraphicsHolder = GraphicsHolder.FromScreen();
						break;
					}
					default: throw new NotSupportedException();
				}
			}
		}

		internal static void EnsureMeasurementDeviceCreated()
		{
			lock (typeof(TelviLor))
			{
				// This creates the holder only once. Later changes go through the
				// MeasurementDevice and MeasurementPrinterName setters or
				// SelectBestMeasurementDevice, which rebuild it.
				if (s_MeasurementGraphicsHolder != null)
					return;
				SelectBestMeasurementDevice();
			}
		}

		#endregion

		#region documentserialization properties & methods of Creation graphics

		/// <summary>
		/// Gets or sets the type of device used to provide reference graphics when generating the document.
		/// </summary>
		[XmlIgnore]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[RefreshProperties(RefreshProperties.All)]
		[C1Category("TelviLor")]
		[C1Description("TelviLor.CreationDevice", "Specifies the type of device used to provide reference graphics when generating the document.")]
		public MeasurementDeviceEnum CreationDevice
		{
			get
			{
				InitCreationGraphics();
				return _creationDevice;
			}
			set
			{
				// While the designer is initializing, only the value is stored. The graphics are
				// rebuilt later through InitCreationGraphicsAfterDesignTimeDeserialization, so the
				// printer can be validated once the name is also known.
				if (_designTimeInitializing)
				{
					_creationDevice = value;
					_creationPropertiesChanged = true;
					return;
				}

				if (_creationDevice == value)
					return;
				// A change is refused while the document is busy, because the creation graphics
				// are in use during generation.
				CheckCreationPropertyChange();

				// force actualyze s_MeasurementGraphicsHolder
				EnsureMeasurementDeviceCreated();

				// The new holder is built completely before the old one is disposed. If it throws,
				// the current graphics and device stay as they were.
				GraphicsHolder newGraphicsHolder = null;
				switch (value)
				{
					case MeasurementDeviceEnum.Printer:
					{
						if (string.IsNullOrEmpty(_creationPrinterName))
						{
							SelectBestMeasurementDevice(false,
								out _actualCreationDevice, out _actualCreationPrinterName, out newGraphicsHolder);
						}
						else
						{
							IntPtr dc = PrinterUtil.CreatePrinterIC(_creationPrinterName);
							if (dc == IntPtr.Zero)
								throw new Exception(string.Format(Strings.TelviLor.Errors.PrinterIsInvalid, _creationPrinterName));
							newGraphicsHolder = GraphicsHolder.FromDC(dc);
						}
						break;
					}
					case MeasurementDeviceEnum.Screen:
					{
						newGraphicsHolder = GraphicsHolder.FromScreen();
						_actualCreationDevice = MeasurementDeviceEnum.Screen;
						_actualCreationPrinterName = null;
						break;
					}
					default: throw new NotSupportedException();
				}

				if (_creationGraphicsHolder != null)
					_creationGraphicsHolder.Dispose();
				_creationGraphicsHolder = newGraphicsHolder;
				_creationDevice = value;

				_creationPropertiesChanged = true;
			}
		}

		/// <summary>
		/// Gets or sets the name of the printer used to provide reference graphics when generating the document.
		/// </summary>
		/// <remarks>
		/// Any device contexts obtained from a system display driver are invalid after the system display setting change. 
		/// For more information refer to http://support.microsoft.com/?scid=kb%3Ben-us%3B194340&x=19&y=17.
		/// </remarks>
		[XmlIgnore]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[RefreshProperties(RefreshProperties.All)]
		[C1Category("TelviLor")]
		[C1Description("TelviLor.CreationPrinterName", "Specifies the name of the printer used to provide reference graphics when generating the document.")]
		public string CreationPrinterName
		{
			get
			{
				InitCreationGraphics();
				return _creationPrinterName;
			}
			set
			{
				if (_designTimeInitializing)
				{
					_creationPrinterName = value;
					_creationPropertiesChanged = true;
					return;
				}

				if (_creationPrinterName == value)
					return;
				CheckCreationPropertyChange();

				// force actualyze s_MeasurementGraphicsHolder
				EnsureMeasurementDeviceCreated();

				if (_creationDevice == MeasurementDeviceEnum.Printer)
				{
					GraphicsHolder newGraphicsHolder = null;
					if (string.IsNullOrEmpty(value))
					{
						SelectBestMeasurementDevice(false,
							out _actualCreationDevice, out _actualCreationPrinterName, out newGraphicsHolder);
					}
					else
					{
						IntPtr dc = PrinterUtil.CreatePrinterIC(value);
						if (dc == IntPtr.Zero)
							throw new Exception(string.Format(Strings.TelviLor.Errors.PrinterIsInvalid, value));
						newGraphicsHolder = GraphicsHolder.FromDC(dc);
					}

					if (_creationGraphicsHolder != null)
						_creationGraphicsHolder.Dispose();
					_creationGraphicsHolder = newGraphicsHolder;
				}
				else
				{
					// When the device is not Printer, the name is still checked by opening and
					// closing a context, so an invalid name is rejected now instead of when the
					// device is switched.
					IntPtr dc = PrinterUtil.CreatePrinterIC(value);
					if (dc == IntPtr.Zero)
						throw new Exception(string.Format(Strings.TelviLor.Errors.PrinterIsInvalid, value));
					Win32.DeleteDC(dc);
				}

				_creationPrinterName = value;
				_creationPropertiesChanged = true;
			}
		}

		/// <summary>
		/// Gets the Dpi of the reference graphics when generating the document.
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float CreationDpi
		{
			get
			{
				InitCreationGraphics();
				return _creationGraphicsHolder.DpiX;
			}
		}

		/// <summary>
		/// Gets or sets the Graphics object to use while generating the document instead of the CreationDevice and CreationPrinterName settings.
		/// </summary>
		/// <remarks>
		/// When you obtain a device context from a window or Graphics object, it is possible, 
		/// but not recommended, to use that device context after the window handle has expired. For more information refer to
		/// http://support.microsoft.com/?scid=kb%3Ben-us%3B196990&x=13&y=19.
		/// </remarks>
		[XmlIgnore]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Graphics CreationGraphics
		{
			get
			{
				InitCreationGraphics();
				return _creationGraphicsHolder.Graphics;
			}
			set
			{
				// Passing null is rejected. The supplied Graphics is wrapped rather than copied,
				// so it must stay valid for as long as this document uses it.
				if (value == null)
					throw new ArgumentException();

				if (_creationGraphicsHolder != null)
					_creationGraphicsHolder.Dispose();
				_creationGraphicsHolder = GraphicsHolder.FromGraphics(value);
				
				// A supplied Graphics is reported as Screen with no printer name. The requested
				// CreationDevice and the changed flag are left as they were.
				_actualCreationDevice = MeasurementDeviceEnum.Screen;
				_actualCreationPrinterName = null;
			}
		}

		/// <summary>
		/// Gets the actual mesurement device being used.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MeasurementDeviceEnum ActualCreationDevice
		{
			get
			{
				InitCreationGraphics();
				return _actualCreationDevice;
			}
		}

		/// <summary>
		/// Gets the name of the printer actually being used as the measurement device.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ActualCreationPrinterName
		{
			get
			{
				InitCreationGraphics();
				return _actualCreationPrinterName;
			}
		}

		#endregion

		#region static public methods & properties for measurement graphics
		/// <overloads>
		/// Changes <see cref="MeasurementDevice"/> to <b>Printer</b>. It selects one of the
		/// printers, that has highest dpi resolution (at least 300 dpi) and suports BitBlt (required
		/// to use as a measurement device).
		/// </overloads>
		/// <summary>
		/// Changes <see cref="MeasurementDevice"/> to <b>Printer</b>. It selects one of the
		/// printers, that has highest dpi resolution (at least 300 dpi) and suports BitBlt (required
		/// to use as a measurement device).
		/// </summary>
		/// <remarks>
		/// This method also reinitializes <see cref="MeasurementGraphics"/>, explicitly setting
		/// value to <see cref="MeasurementPrinterName"/>.<br />
		/// Note, that this method is called automatically when loading a C1P file, if its <see cref="CreationDevice" />
		/// property is <b>Printer</b> and its <see cref="CreationPrinterName" /> property is empty. Therefore it may be
		/// necessary to reset <see cref="MeasurementDevice"/> and <see cref="MeasurementPrinterName"/> after
		/// doing this.
		/// </remarks>
		public static void SelectBestMeasurementDevice()
		{
			lock (typeof(TelviLor))
			{
				if (s_MeasurementGraphicsHolder != null)
					s_MeasurementGraphicsHolder.Dispose();
				// Any earlier holder is disposed here, and the no-printer warning can appear only
				// when there was no holder before.
				SelectBestMeasurementDevice(s_MeasurementGraphicsHolder == null,
					out s_MeasurementDevice, out s_MeasurementPrinterName, out s_MeasurementGraphicsHolder);
			}
		}

		/// <summary>
		/// Controls whether the TelviLor.MeasurementDevice and TelviLor.MeasurementPrinterName are set 
		/// automatically to the best printer (default) or it should always be used Screen and '' whenever a TelviLor is 
		/// constructed.
		/// </summary>
		/// <remarks>
		/// If you are using a vertical markup and your page size is exactly the same as the printer page size you 
		/// can get problems by any difference caused by the DPI's used by the different measurement devices. 
		/// Setting the UsePrinterForDefaultPageSettings to false may fix it, but the best practice is 
		/// not rely on the default page settings. 
		/// </remarks>
		public static bool UsePrinterForDefaultPageSettings
		{
			get { return s_UsePrinterForDefaultPageSettings; }
			set { s_UsePrinterForDefaultPageSettings = value; }
		}

		/// <summary>
		/// Gets the current measurement dpi.
		/// </summary>
		public static float MeasurementDpi
		{
			get
			{
				lock (typeof(TelviLor))
				{
					EnsureMeasurementDeviceCreated();
					return s_MeasurementGraphicsHolder.DpiX;
				}
			}
		}

		/// <summary>
		/// Gets the Graphics object to use to measure text and graphics.
		/// </summary>
		/// <remarks>
		/// <para>In order to update properties of the internal <see cref="Graphics"/> object, you have to use
		/// the <see cref="SelectBestMeasurementDevice()"/> method, explicitly select one of the available
		/// printers to be used as a measurement device or reset the properties to their default values.</para>
		/// </remarks>
		public static Graphics MeasurementGraphics
		{
			get
			{
				lock (typeof(TelviLor))
				{
					EnsureMeasurementDeviceCreated();
					return s_MeasurementGraphicsHolder.Graphics;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating the printer that is used to get settings for the Graphics.
		/// </summary>
		public static string MeasurementPrinterName
		{
			get
			{
				lock (typeof(TelviLor))
				{
					EnsureMeasurementDeviceCreated();
					// A null name is reported as an empty string.
					return s_MeasurementPrinterName == null ? string.Empty : s_MeasurementPrinterName;
				}
			}
			set
			{
				lock (typeof(TelviLor))
				{
					// Setting the same name again does nothing. The device is rebuilt only when
					// the current device is Printer, so a name set while on Screen takes effect
					// when the device changes to Printer.
					if (value == s_MeasurementPrinterName)
						return;
					s_MeasurementPrinterName = value;
					if (s_MeasurementDevice == MeasurementDeviceEnum.Printer)
						InitMeasurementDevice();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating what type of device to use for measuring graphics.
		/// </summary>
		public static MeasurementDeviceEnum MeasurementDevice
		{
			get
			{
				lock (typeof(TelviLor))
				{
					EnsureMeasurementDeviceCreated();
					return s_MeasurementDevice;
				}
			}
			set
			{
				lock (typeof(TelviLor))
				{
					if (value == s_MeasurementDevice)
						return;
					// The value is stored before rebuilding. If the printer check throws, the new
					// device stays recorded while the old holder has already been disposed.
					s_MeasurementDevice = value;
					InitMeasurementDevice();
				}
			}
		}

		#endregion

		#endregion
		#region private & internal fields & methods, that are not related to exporting

		private void SetResolvedUnit(UnitTypeEnum value)
		{
			_resolvedUnit = value;
			// Pixel units scale the document precision by the creation dpi. For example, at 600
			// dpi the pixel precision is 600 times the document-unit value. Calling this reads
			// CreationDpi, which initializes the creation graphics.
			if (_resolvedUnit == UnitTypeEnum.Pixel)
				_fc.ComparePrecision = Utils.s_comparePrecisions[(int)UnitTypeEnum.Document] * CreationDpi;
			else
				_fc.ComparePrecision = Utils.s_comparePrecisions[(int)_resolvedUnit];
		}

		private void SetPropertiesToDefault()
		{
			_origin = DocumentOriginEnum.TelviLor;
			_stacking = StackingRulesEnum.BlockTopToBottom;
			_defaultUnit = UnitTypeEnum.Inch;
			SetResolvedUnit(UnitTypeEnum.Document);
			_flags = c_flgReflowable;
			_tagOpenParen = "[";
			_tagCloseParent = "]";
			_tagEscapeString = "\\";
			_emfType = EmfType.EmfPlusOnly;
			_formsKeyActionTab = FormsKeyActionTabEnum.MoveAccrossDocOut;
			_formsKeyActionEnter = FormsKeyActionEnterEnum.None;
			_formsStyle = FormsStyleEnum.Acrobat;
			_creationMode = DocumentCreationMode.Unknown;
			// Zero means no dpi was loaded from a stream.
			_deserializedCreationDpi = 0;
			_scriptingOptions.Reset();
			// A value of -1 means no page limit, and it is the default that the serializer leaves
			// out of the stream.
			_maxPages = -1;
		}

		#endregion
	}
}
