using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using C1.FenleVel.Serialization;
using C1.FenleVel.Localization;
using C1.FenleVel.Scripting;
using C1.FenleVel.Forms;
using C1.FenleVel.NativeSerialization;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents a document that can be previewed, printed or exported to an external format.
	/// </summary>
	public partial class TelviLor : Component, IStyleOwner, ICollectionOwner, IDocumentLocation, IC1FormatVersionProvider, IC1NativeSerializable, IC1SerializableObject, IScriptContext, IC1Document, ISupportInitialize
	{
		#region public test methods

		/// <summary>
		/// Calculates a new value with the creationDpi in mind for the given value.
		/// </summary>
		/// <param name="value">The value whose units are to be converted.</param>
		/// <param name="destType">The units to convert the value to.</param>
		/// <param name="destDpiX">The horizontal dpi of the destination, in pixels-per-inch.</param>
		/// <param name="destDpiY">The vertical dpi of the destination, in pixels-per-inch.</param>
		/// <returns>The value after translating from <see cref="TelviLor.ResolvedUnit"/> to <paramref name="destType"/>.</returns>
		public RectangleD FromRU(RectangleD value, UnitTypeEnum destType, float destDpiX, float destDpiY) => new RectangleD(
			FromRU(value.X, destType, destDpiX),
			FromRU(value.Y, destType, destDpiY),
			FromRU(value.Width, destType, destDpiX),
			FromRU(value.Height, destType, destDpiY));

		/// <summary>
		/// Scales region using <see cref="ResolvedUnit"/> units.
		/// </summary>
		/// <param name="region">The <see cref="Region"/> whose units are to be converted.</param>
		/// <param name="destType">The units to convert the value to.</param>
		/// <param name="destDpiX">The horizontal dpi of the destination, in pixels-per-inch.</param>
		/// <param name="destDpiY">The vertical dpi of the destination, in pixels-per-inch.</param>
		public void FromRU(Region region, UnitTypeEnum destType, float destDpiX, float destDpiY)
		{
			// This is the scale factor for one resolved unit, worked out separately for each axis
			// because the X and Y dpi can differ. Only scaling is applied, with no translation, so
			// the region keeps its origin at zero. With the resolved unit in inches and a dpi of
			// 300 on one axis, that axis is multiplied by 300.
			var dx = (float)Utils.ConvertUnits(1, _resolvedUnit, destType, CreationDpi, destDpiX);
			var dy = (float)Utils.ConvertUnits(1, _resolvedUnit, destType, CreationDpi, destDpiY);
			// Region.Transform changes the caller's region in place, and the method returns
			// nothing. The matrix is disposed as soon as the transform has been applied.
			using (Matrix mx = new Matrix(dx, 0, 0, dy, 0, 0))
				region.Transform(mx);
		}

		/// <summary>
		/// Calculates a new value with the creationDpi in mind for the given value.
		/// </summary>
		/// <param name="value">The value whose units are to be converted.</param>
		/// <param name="destType">The units to convert the value to.</param>
		/// <param name="destDpiX">The horizontal dpi of the destination, in pixels-per-inch.</param>
		/// <param name="destDpiY">The vertical dpi of the destination, in pixels-per-inch.</param>
		/// <returns>The value after translating from <see cref="TelviLor.ResolvedUnit"/> to <paramref name="destType"/>.</returns>
		public OffsetsD FromRU(OffsetsD value, UnitTypeEnum destType, float destDpiX, float destDpiY) => new OffsetsD(
			FromRU(value.Left, destType, destDpiX),
			FromRU(value.Top, destType, destDpiY),
			FromRU(value.Right, destType, destDpiX),
			FromRU(value.Bottom, destType, destDpiY));

		/// <summary>
		/// Calculates a new value with the creationDpi in mind for the given value.
		/// </summary>
		/// <param name="value">The value whose units are to be converted.</param>
		/// <param name="destType">The units to convert the value to.</param>
		/// <returns>The value after translating from <see cref="TelviLor.ResolvedUnit"/> to <paramref name="destType"/>.</returns>
		public double FromRU(double value, UnitTypeEnum destType) => FromRU(value, destType, CreationDpi);

		/// <summary>
		/// Calculates a new RectangleD with the creationDpi in mind for the given RectangleD.
		/// </summary>
		/// <param name="value">The value whose units are to be converted.</param>
		/// <param name="destType">The units to convert the value to.</param>
		/// <returns>The value after translating from <see cref="TelviLor.ResolvedUnit"/> to <paramref name="destType"/>.</returns>
		public RectangleD FromRU(RectangleD value, UnitTypeEnum destType) => FromRU(value, destType, CreationDpi, CreationDpi);

		/// <summary>
		/// Calculates a new OffsetsD with the creationDpi in mind for the given OffsetsD.
		/// </summary>
		/// <param name="value">The value whose units are to be converted.</param>
		/// <param name="destType">The units to convert the value to.</param>
		/// <returns>The value after translating from <see cref="TelviLor.ResolvedUnit"/> to <paramref name="destType"/>.</returns>
		public OffsetsD FromRU(OffsetsD value, UnitTypeEnum destType) => FromRU(value, destType, CreationDpi, CreationDpi);

		/// <summary>
		/// Calculates a new PointD using <see cref="ResolvedUnit"/> units.
		/// </summary>
		/// <param name="value">The <see cref="PointD"/> whose units are to be converted.</param>
		/// <param name="destType">The units to convert the value to.</param>
		/// <param name="destDpiX">The horizontal dpi of the destination, in pixels-per-inch.</param>
		/// <param name="destDpiY">The vertical dpi of the destination, in pixels-per-inch.</param>
		/// <returns>The value after translating from <see cref="TelviLor.ResolvedUnit"/> to <paramref name="destType"/>.</returns>
		public PointD FromRU(PointD value, UnitTypeEnum destType, float destDpiX, float destDpiY) => new PointD(
			FromRU(value.X, destType, destDpiX),
			FromRU(value.Y, destType, destDpiY));

		/// <summary>
		/// Calculates the value of specified double expressed in <see cref="TelviLor.ResolvedUnit"/> units in pixels.
		/// </summary>
		/// <param name="value">The value whose units are to be converted.</param>
		/// <param name="destDpi">The dpi of the destination, in pixels-per-inch.</param>
		/// <param name="truncate">The truncation flag. Specifiy <see langword="true"/> if intermediate result is to be truncated.</param>
		/// <returns>The value after translating from <see cref="TelviLor.ResolvedUnit"/> in pixels.</returns>
		/// <remarks>This function could lead to artificial increase of margins when printing a document converted from RTF.
		/// You need to specify <see langword="true"/> to <paramref name="truncate"/> to avoid this.</remarks>
		public int FromRU(double value, float destDpi, bool truncate)
		{
			// Truncation drops the fraction rather than rounding it. At 96 dpi, an offset of 2.7
			// pixels becomes 2 instead of 3. The remarks on this method tie the truncating mode to
			// avoiding enlarged margins on RTF content.
			if (truncate)
				return (int)Utils.ConvertUnits(value, _resolvedUnit, UnitTypeEnum.Pixel, CreationDpi, destDpi);
			// The value goes from ResolvedUnit at CreationDpi to pixels at destDpi, then
			// Utils.Round turns it into a whole pixel. With ResolvedUnit in inches and destDpi 96,
			// a value of 1.5 becomes 144.
			return Utils.Round(Utils.ConvertUnits(value, _resolvedUnit, UnitTypeEnum.Pixel, CreationDpi, destDpi));
		}

		/// <summary>
		/// Calculates a new Rectangle with the creationDpi in mind.
		/// </summary>
		/// <param name="value">The value whose units are to be converted.</param>
		/// <param name="destDpiX">The horizontal dpi of the destination, in pixels-per-inch.</param>
		/// <param name="destDpiY">The vertical dpi of the destination, in pixels-per-inch.</param>
		/// <param name="truncate">The truncation flag. Specifiy <see langword="true"/> if intermediate result is to be truncated.</param>
		/// <returns>The value after translating from <see cref="TelviLor.ResolvedUnit"/> to in pixels.</returns>
		/// <remarks>This function could lead to artificial increase of margins when printing a document converted from RTF.
		/// You need to specify <see langword="true"/> to <paramref name="truncate"/> to avoid this.</remarks>
		public System.Drawing.Rectangle FromRU(RectangleD value, float destDpiX, float destDpiY, bool truncate)
		{
			int left = FromRU(value.Left, destDpiX, truncate);
			int top = FromRU(value.Top, destDpiY, truncate);
			int right = FromRU(value.Right, destDpiX, truncate);
			int bottom = FromRU(value.Bottom, destDpiY, truncate);

			// Width and height are converted from the source size, not taken as right minus left,
			// so a shape keeps its measured size even when both of its edges round the same way.
			int width = FromRU(value.Width, destDpiX, truncate);
			int height = FromRU(value.Height, destDpiY, truncate);

			// corrections to avoid disappearance of zero-width/height rects after rounding
			if (left == right && !FC.EQ(value.Left, value.Right)) right++;
			// A non-empty span whose two edges round to the same pixel is widened to one pixel, so
			// a hairline or thin rule still shows. With edges at 0.2 and 0.4 pixels, both give 0
			// and bottom becomes 1. Spans that really are empty, by FC.EQ, stay at zero size.
			if (top == bottom && !FC.EQ(value.Top, value.Bottom)) bottom++;

			// rounding errors could lead to small difference in width and right (greater than (1 inch)/screenDpi)
			height = Math.Max(height, bottom - top);
			// The independently converted width can come out one pixel short of right minus left,
			// because each edge is rounded on its own. Taking the larger value keeps the rectangle
			// reaching its rounded right and bottom edges. For example, left 0.6 and right 2.4
			// round to 1 and 2, while a width of 1.8 rounds to 2.
			width = Math.Max(width, right - left);

			// The rectangle is built from the left and top edges plus the corrected sizes. The
			// right and bottom values are used only for the corrections above.
			return new System.Drawing.Rectangle(left, top, width, height);
		}

		/// <summary>
		/// Calculates a new OffsetsI with the creationDpi in mind.
		/// </summary>
		/// <param name="value">The value whose units are to be converted.</param>
		/// <param name="destDpiX">The horizontal dpi of the destination, in pixels-per-inch.</param>
		/// <param name="destDpiY">The vertical dpi of the destination, in pixels-per-inch.</param>
		/// <param name="truncate">The truncation flag. Specifiy <see langword="true"/> if intermediate result is to be truncated.</param>
		/// <returns>The value after translating from <see cref="TelviLor.ResolvedUnit"/> to in pixels.</returns>
		/// <remarks>This function could lead to artificial increase of margins when printing a document converted from RTF.
		/// You need to specify <see langword="true"/> to <paramref name="truncate"/> to avoid this.</remarks>
		public OffsetsI FromRU(OffsetsD value, float destDpiX, float destDpiY, bool truncate) => new OffsetsI(
			FromRU(value.Left, destDpiX, truncate),
			FromRU(value.Top, destDpiY, truncate),
			FromRU(value.Right, destDpiX, truncate),
			FromRU(value.Bottom, destDpiY, truncate));

		/// <summary>
		/// Calculates the value of specified double, expressed in the specified unit, in the current resolved unit.
		/// </summary>
		/// <param name="value">The value whose units are to be converted.</param>
		/// <param name="srcType">The unit of the value.</param>
		/// <param name="srcDpi">The dpi of the source, in pixels per inch.</param>
		/// <returns>The value after translating from to <paramref name="srcType"/> <see cref="TelviLor.ResolvedUnit"/>.</returns>
		public double ToRU(double value, UnitTypeEnum srcType, float srcDpi) => Utils.ConvertUnits(value, srcType, _resolvedUnit, srcDpi, CreationDpi);

		/// <summary>
		/// Calculates a new RectangleD with the creationDpi in mind for the given RectangleD.
		/// </summary>
		/// <param name="value">The value whose units are to be converted.</param>
		/// <param name="srcType">The units of the value.</param>
		/// <param name="srcDpiX">The horizontal dpi of the source, in pixels-per-inch.</param>
		/// <param name="srcDpiY">The vertical dpi of the source, in pixels-per-inch.</param>
		/// <returns>The value after translating from <paramref name="srcType"/> to <see cref="TelviLor.ResolvedUnit"/>.</returns>
		public RectangleD ToRU(RectangleD value, UnitTypeEnum srcType, float srcDpiX, float srcDpiY) => new RectangleD(
			ToRU(value.X, srcType, srcDpiX),
			ToRU(value.Y, srcType, srcDpiY),
			ToRU(value.Width, srcType, srcDpiX),
			ToRU(value.Height, srcType, srcDpiY));

		/// <summary>
		/// Calculates the value of specified double, expressed in the specified unit, in the current resolved unit.
		/// </summary>
		/// <param name="value">The value whose units are to be converted.</param>
		/// <param name="srcType">The unit of the value.</param>
		/// <returns>The value after translating from to <paramref name="srcType"/> <see cref="TelviLor.ResolvedUnit"/>.</returns>
		public double ToRU(double value, UnitTypeEnum srcType) => ToRU(value, srcType, CreationDpi);

		/// <summary>
		/// Calculates a new RectangleD with the creationDpi in mind for the given RectangleD.
		/// </summary>
		/// <param name="value">The value whose units are to be converted.</param>
		/// <param name="srcType">The unit of the value.</param>
		/// <returns>The value after translating from to <paramref name="srcType"/> <see cref="TelviLor.ResolvedUnit"/>.</returns>
		public RectangleD ToRU(RectangleD value, UnitTypeEnum srcType) => ToRU(value, srcType, CreationDpi, CreationDpi);

		#endregion

		#region units converting

		// source may be Unit.Abs, Unit.Points
		// destUnitType must not be empty or defaultUnit type (use ResolvedUnit to avoid errors)
		internal double ConvertUnit(double value, UnitTypeEnum unitType, UnitTypeEnum destUnitType, float destDpi)
		{
			// Default means the value is in the document's default unit. It is resolved here
			// before the conversion, which cannot handle a Default source unit.
			if (unitType == UnitTypeEnum.Default) unitType = _defaultUnit;
			return Utils.ConvertUnits(value, unitType, destUnitType, CreationDpi, destDpi);
		}
		internal double ConvertUnit(LengthAbs lengthAbs, UnitTypeEnum destUnitType)
		{
			// Absolute lengths are converted here with a destination dpi of 0, so pixels cannot be
			// a target. The caller must supply a dpi, through the three-argument overload,
			// whenever pixels are wanted.
			if (destUnitType == UnitTypeEnum.Pixel) throw new Exception(Strings.Unit.Errors.CantConvertFromPixels);
			// A length whose unit is not given is read in the document's default unit.
			UnitTypeEnum srcitType = (lengthAbs.Units == UnitTypeEnum.Default) ? _defaultUnit : lengthAbs.Units;
			return Utils.ConvertUnits(lengthAbs.Value, srcitType, destUnitType, CreationDpi, 0);
		}
		/// <summary>
		/// Converts source unit of measue to specified 
		/// </summary>
		/// <param name="source">Unit to convert. Source must be of LengthAbs type</param>
		/// <param name="destUnitType">UnitType part of dest unit. Must not be Pixel.</param>
		/// <returns>Converted value in destination units</returns>
		public double ConvertUnit(Unit source, UnitTypeEnum destUnitType)
		{
			// Only absolute lengths can be converted. A reference or expression unit has no fixed
			// size until layout, so the cast yields null and the method throws.
			var source2 = source.AsUnit as LengthAbs;
			if (source2 == null) throw new Exception(Strings.Unit.Errors.UnitIsNotAbs);
			return ConvertUnit(source2, destUnitType);
		}
		/// <summary>
		/// Converts source unit of measue to specified 
		/// </summary>
		/// <param name="source">Unit to convert. Source must be of LengthAbs type.</param>
		/// <param name="destUnitType">UnitType part of dest unit.</param>
		/// <param name="destDpi">The dpi of the destination, in pixels-per-inch.</param>
		/// <returns>Converted value in destination units</returns>
		public double ConvertUnit(Unit source, UnitTypeEnum destUnitType, float destDpi)
		{
			// This follows the same absolute-length rule as the overload above. Because a
			// destination dpi is passed here, pixels are an allowed target.
			var source2 = source.AsUnit as LengthAbs;
			if (source2 == null) throw new Exception(Strings.Unit.Errors.UnitIsNotAbs);
			UnitTypeEnum srcitType = (source2.Units == UnitTypeEnum.Default) ? _defaultUnit : source2.Units;
			return Utils.ConvertUnits(source2.Value, srcitType, destUnitType, CreationDpi, destDpi);
		}
		#endregion

		#region logic

		#region Tags API
		/// <summary>
		/// Determines whether there are any tags with <see cref="Tag.ShowInDialog"/> = True and <see cref="Tag.GetInputParams"/> returns not null.
		/// </summary>
		public bool HasEditableTags()
		{
			// A null or empty tag collection means nothing can be edited, even when a custom
			// dialog class is set.
			if (_tags == null || _tags.Count <= 0)
				return false;

			// A custom dialog class counts as editable without checking the tags, because it
			// decides for itself what to show.
			if (TagsInputDialogClass != null)
				return true;

			// Without a custom dialog, only a tag that is both marked for the dialog and has input
			// parameters makes the dialog worth showing.
			foreach (Tag t in _tags)
				if (t.ShowInDialog && t.GetInputParams() != null)
					return true;
			return false;
		}
		/// <summary>
		/// Shows dialog to specify parms to Tags. Actually it's same as <see cref="TagsInputFormBase.DoEditTags"/>.
		/// </summary>
		public bool EditTags() => HasEditableTags() && TagsInputFormBase.DoEditTags(this);
		#endregion

		/// <summary>
		/// The method calls <see cref="Generate()"/>, If no <see cref="GenerateDocument"/> event handler is assigned with the document. 
		/// Otherwise <see cref="GenerateDocument"/> is invoked.<br />
		/// </summary>
		/// <returns>True if all pages reflowed correctly. False if some pages can not be generated.</returns>
		public bool Reflow()
		{
			// When a GenerateDocument handler is attached, it takes full charge of generation and
			// the result is always true. Any warnings it raises are not reported through this
			// return value.
			if (_generateDocument == null) return Generate();
			else OnGenerateDocument();
			return true;
		}
		/// <summary>
		/// Generates the document content.
		/// This method will clear the previous generated content before adding another pages.<br />
		/// </summary>
		/// <returns>True if all pages generated correctly. False if some pages can not be generated.</returns>
		/// <seealso cref="GenerateDocument"/>
		public bool Generate()
		{
			return Generate(RefreshModeEnum.RefreshCalculatedValues);
		}
		/// <summary>
		/// Generates the document content.
		/// This method will clear the previous generated content before adding another pages.<br />
		/// </summary>
		/// <param name="refreshMode">Mode of update of all calculated values and data bindings.</param>
		///<returns>True if all pages generated correctly. False if some pages can not be generated.</returns>
		///<seealso cref="Generate()"/>
		///<seealso cref="GenerateDocument"/>
		///<seealso cref="RefreshModeEnum"/>
		public bool Generate(RefreshModeEnum refreshMode)
		{
			// Generation rebuilds all content from the body, so a document that cannot be reflowed
			// is rejected before any state changes.
			if (!Reflowable)
				throw new Exception(Strings.TelviLor.Errors.CantReflow);

			// This call must come before any state change, so that a second Generate started
			// during generation throws without disturbing the run already in progress.
			CheckNotGenerating();
			OnDocumentStarting();
			SetBusyState(BusyStateEnum.Generating);
			InitProgress(ProgressStageEnum.GenerateDocument, 0);
			// The cancel flag left over from an earlier run is reset. Without this, the new
			// generation would stop at once.
			_cancel = false;
			_creationMode = DocumentCreationMode.Generate;
			Reflowable = true;

			try
			{
				// The flags choose what is discarded. Data bindings are cleared only under
				// RefreshDataBinding, and calculated values only under RefreshCalculatedValues.
				// Generate() with no arguments passes RefreshCalculatedValues only, so data
				// bindings are kept.
				ClearGeneratedInfo((refreshMode & RefreshModeEnum.RefreshDataBinding) != 0, (refreshMode & RefreshModeEnum.RefreshCalculatedValues) != 0);
				UpdateDates();
				InitializeScriptEngine();
				this.ExecuteDocumentStartingScript();
				AddNagOverlay();

				// If the user cancels the tag dialog, generation ends here with no pages added.
				// The finally block still restores the Ready state.
				if (ShowTagsInputDialog && HasEditableTags())
					if (!EditTags())
						return _warnings.Count <= 0;

				// When a custom dialog class is set, HasEditableTags reports true without checking
				// the tags themselves. Tags that ask to be shown but have no input parameters are
				// therefore reported as warnings at this point.
				if (TagsInputDialogClass != null)
					// add warning about tags with ShowInDialog that cannot be edited
					foreach (Tag t in _tags)
						if (t.ShowInDialog && t.GetInputParams() == null)
							AddWarning(GenerateErrorEnum.Tags, this, string.Format(Strings.TelviLor.Errors.TagCannotBeEdited, t.Name));

				// A page limit of zero ends generation before any page is added. The result still
				// reflects the warnings gathered so far.
				if (MaxPages >= 0 && MaxPages == 0)
					return _warnings.Count <= 0;

				// The printer paper size is applied before the first page is added, so that page
				// is created with the correct size.
				UpdatePrinterPaperSize();

				// The progress total is reset to the number of nested objects in the body, or to
				// zero for an empty body. This replaces the zero total set at the start.
				InitProgress(ProgressStageEnum.GenerateDocument, _body.HasChildren ? _body.Children.GetNestedObjectCount() : 0);

				// resolve document style properties (font for example)
				Style.ResolveStyleProperties(this, Style, Style);

				// The first page must exist before the page-numbering change is applied, because
				// that change writes its number onto this page.
				C1Page currentPage = AddPage(0, 0);

				// start number
				if (_pageNumberingChange != null)
				{
					// The starting number comes from the configured numbering change. PageCount is
					// set to the same value for now, and UpdatePageCount later sets the real
					// total.
					_curPageNo = _pageNumberingChange.GetPageNo(_curPageNo);
					currentPage.PageNo = _curPageNo;
					currentPage.PageCount = _curPageNo;
				}

				_body.Generate(currentPage);
				// The last page added is announced only after the body has finished. It may still
				// receive content until that point.
				if (_lastAddedPage != null)
					OnPageAdded(_lastAddedPage);

				ProcessLastPageLayout();
				UpdatePageCount();
				CustomMethod();
				BuildEmbeddedFonts();

				// Success means no warnings were raised. Any warning gives false, even though
				// pages were produced.
				return _warnings.Count <= 0;
			}
			finally
			{
				FinalizeScriptEngine();
				ClearTemporaryInfo();
				ExecuteDocumentEndedScript();
				SetBusyState(BusyStateEnum.Ready);
				OnDocumentEnded();
			}
		}

		#region new methods (page/column/line, render)

		/// <summary>
		/// Inserts new page and sets specified layout to the page.
		/// </summary>
		/// <param name="pageLayout">Layout of the new page. Sets <see langword="null"/> to use current layout.</param>
		/// <param name="direction">Direction of the new page.</param>
		public void NewPage(PageLayout pageLayout, PageDirectionEnum direction)
		{
			CheckGenerating();
			CheckAllowNonReflowableDocs();
			
			if(pageLayout != null) _userPageLayout.AssignFrom(pageLayout, false, false);
			
			C1Page page;
			Body.NewPage(direction, null, out page);
		}

		/// <summary>
		/// Inserts new page and sets specified layout to the page.
		/// </summary>
		/// <param name="pageLayout">Layout of the new page. Sets <see langword="null"/> to use current layout.</param>
		public void NewPage(PageLayout pageLayout)
		{
			NewPage(pageLayout, PageDirectionEnum.Default);
		}
		/// <summary>
		/// Inserts new page using the current layout.
		/// </summary>
		public void NewPage()
		{
			NewPage(null, PageDirectionEnum.Default);
		}
		/// <summary>
		/// Inserts new column or new page if there is no more columns for page layout.
		/// </summary>
		public void NewColumn()
		{
			CheckGenerating();
			CheckAllowNonReflowableDocs();

			PageColumn column;
			Body.NewColumn(null, out column);
		}
		/// <summary>
		/// Inserts line break.
		/// Can be used only when <see cref="Stacking"/> = <see cref="StackingRulesEnum.InlineLeftToRight"/>.
		/// </summary>
		public void NewLine()
		{
			CheckGenerating();
			CheckAllowNonReflowableDocs();
			if (Stacking != StackingRulesEnum.InlineLeftToRight) throw new Exception(string.Format(Strings.DocumentBody.Errors.NewInlineLineCanBeUsedOnlyInInlineFlow, Stacking));
			Body.NewLine();
		}

		/// <summary>
		/// Starts generation via StartDoc/RenderBlock/EndDoc method.
		/// Clears old generated content and creates first page with aspecified properties (e.g. paper size) for following RenderBlock calls.
		/// </summary>
		public bool StartDoc()
		{
			// StartDoc cannot be nested inside Generate or another StartDoc. The generating state
			// it sets remains until EndDoc.
			CheckNotGenerating();
			OnDocumentStarting();
			SetBusyState(BusyStateEnum.Generating);
			_creationMode = DocumentCreationMode.StartEndDoc;
			InitProgress(ProgressStageEnum.GenerateDocument, 0);
			Reflowable = true;

			// Both data bindings and calculated values are always cleared here, unlike in
			// Generate, where the refresh mode decides.
			ClearGeneratedInfo(true, true);
			// Temporary state left over from an earlier incremental build is discarded before the
			// new one begins.
			ClearTemporaryInfo();
			UpdateDates();

			InitializeScriptEngine();
			this.ExecuteDocumentStartingScript();

			// As in Generate, the paper size is applied before the first page is created. Unlike
			// Generate, no tag dialog is shown and no page limit is checked on this path.
			UpdatePrinterPaperSize();
			AddNagOverlay();

			// resolve document style properties (font for example)
			Style.ResolveStyleProperties(this, Style, Style);

			C1Page currentPage = AddPage(0, 0);

			// start number
			if (_pageNumberingChange != null)
			{
				_curPageNo = _pageNumberingChange.GetPageNo(_curPageNo);
				currentPage.PageNo = _curPageNo;
				currentPage.PageCount = _curPageNo;
			}

			// Content is not laid out here. The body waits for the RenderBlock and RenderDirect
			// calls that follow, up to EndDoc.
			_body.StartDoc(currentPage);
			return true;
		}

		/// <summary>
		/// Finishes generation via StartDoc/RenderBlock/EndDoc method and perform final calculations.
		/// </summary>
		public bool EndDoc()
		{
			// EndDoc is valid only while generation is running, so calling it without a StartDoc
			// throws.
			CheckGenerating();

			// The body is closed first, so the pending inline paragraph and graphics are flushed
			// before the last page is announced.
			_body.EndDoc();

			if (_lastAddedPage != null)
				OnPageAdded(_lastAddedPage);

			ProcessLastPageLayout();
			UpdatePageCount();
			BuildEmbeddedFonts();

			// The end script runs before the script engine is finalized, while the script context
			// is still available.
			ExecuteDocumentEndedScript();
			FinalizeScriptEngine();
			ClearTemporaryInfo();
			// The progress is reported as complete before the Ready state is restored, which
			// Generate does not do.
			OnLongOperation(1.0, false);
			SetBusyState(BusyStateEnum.Ready);
			OnDocumentEnded();
			
			// As in Generate, success means that no warnings were collected.
			return _warnings.Count <= 0;
		}


		/// <summary>
		/// Determines is it possible to render block object at this point.
		/// </summary>
		public bool CanRenderBlock()
		{
			return IsGenerating && IsStartEndDocMode;
		}

		/// <summary>
		/// Determines is it possible to render direct objects at this point.
		/// </summary>
		public bool CanRenderDirect()
		{
			return IsGenerating && IsStartEndDocMode;
		}

		/// <summary>
		/// Determines whether inline object is currently started.
		/// </summary>
		public bool IsInlineStarted()
		{
			return IsGenerating && _body.CurrentInlineInfo != null;
		}

		/// <summary>
		/// Adds a block render object
		/// </summary>
		public bool RenderBlock(RenderObject ro)
		{
			// Any open inline paragraph and any open block or direct graphics are closed first. A
			// block object therefore always begins below whatever was being built, and never
			// inside it.
			CheckCanRenderBlock();
			RenderInlineEnd();
			RenderBlockGraphicsEnd();
			RenderDirectGraphicsEnd();
			return _body.RenderBlock(ro);
		}

		/// <summary>
		/// Adds a direct (absolute positioned) render object
		/// </summary>
		public bool RenderDirect(Unit x, Unit y, RenderObject ro)
		{
			CheckCanRenderDirect();
			RenderInlineEnd();
			RenderBlockGraphicsEnd();
			RenderDirectGraphicsEnd();
			// The position is written onto the object itself, replacing any X and Y it already
			// had.
			ro.X = x;
			ro.Y = y;
			return _body.RenderDirect(ro);
		}

		/// <summary>
		/// Adds a direct (absolute positioned) render object
		/// </summary>
		public bool RenderDirect(Unit x, Unit y, RenderObject ro, object width, object height)
		{
			// Null means auto size. Any other value is parsed by Unit.FromObject, so a string, a
			// number or a Unit can be given.
			if (width == null)
				ro.Width = Unit.Auto;
			else
				ro.Width = Unit.FromObject(width);

			if (height == null)
				ro.Height = Unit.Auto;
			else
				ro.Height = Unit.FromObject(height);

			return RenderDirect(x, y, ro);
		}

		/// <summary>
		/// Adds named anchor for current position.
		/// </summary>
		/// <param name="name">Name of the anchor. This value must be unique</param>
		/// <param name="description">Descriptive string.</param>
		/// <param name="userData">Any user data to be assigned to the Anchor at this position.</param>
		public void AddAnchor(string name, string description, object userData)
		{
			// Anchors mark the current position in incremental building, so they are allowed only
			// in the StartDoc and EndDoc mode.
			CheckStartEndDocMode();
			_body.AddAnchor(name, description, userData);
		}

		/// <summary>
		/// Adds named anchor for current position.
		/// </summary>
		/// <param name="name">Name of the anchor. This value must be unique</param>
		/// <param name="description">Descriptive string.</param>
		public void AddAnchor(string name, string description)
		{
			AddAnchor(name, description, null);
		}

		/// <summary>
		/// Adds named anchor for current position.
		/// </summary>
		/// <param name="name">Name of the anchor. This value must be unique</param>
		public void AddAnchor(string name)
		{
			AddAnchor(name, null, null);
		}
		#endregion

		#region render shortcuts

		/// <summary>
		/// Adds a block render object that represents render text for specified rich text.
		/// </summary>
		public bool RenderBlockRichText(string rtf, object width, object height, Style style)
		{
			RenderRichText ro = new RenderRichText(this);

			// Rich text may split across pages vertically.
			ro.SplitVertBehavior = SplitBehaviorEnum.SplitIfNeeded;

			// A null width fills the parent's width, and a null height sizes to the content.
			if (width == null)
				ro.Width = new Unit(LengthRef.Predefined.ParentWidth);
			else
				ro.Width = Unit.FromObject(width);

			if (height == null)
				ro.Height = Unit.Auto;
			else
				ro.Height = Unit.FromObject(height);

			if (style != null)
				ro.Style.AssignNonInheritedFrom(style);

			// The RTF is assigned last, after size and style are in place on the object.
			ro.Rtf = rtf;
			return _body.RenderBlock(ro);
		}

		/// <summary>
		/// Adds a block object that represents render text for specified rich text.
		/// </summary>
		public bool RenderBlockRichText(string rtf, object width)
		{
			return RenderBlockRichText(rtf, width, null, null);
		}
		/// <summary>
		/// Adds a block object that represents render text for specified rich text.
		/// </summary>
		public bool RenderBlockRichText(string rtf)
		{
			return RenderBlockRichText(rtf, null, null, null);
		}


		/// <summary>
		/// Adds a block render object that represents render image for specified image.
		/// </summary>
		public bool RenderBlockImage(Image image, object width, object height, Style style)
		{
			RenderImage ro = new RenderImage(this);

			// The same sizing rules as for rich text apply. The image is not marked as splittable,
			// so its split behaviour is whatever RenderImage uses by default.
			if (width == null)
				ro.Width = new Unit(LengthRef.Predefined.ParentWidth);
			else
				ro.Width = Unit.FromObject(width);

			if (height == null)
				ro.Height = Unit.Auto;
			else
				ro.Height = Unit.FromObject(height);

			if (style != null) ro.Style.AssignNonInheritedFrom(style);
			ro.Image = image;
			return _body.RenderBlock(ro);
		}

		/// <summary>
		/// Adds a block render object that represents render image for specified image.
		/// </summary>
		public bool RenderBlockImage(Image image, object width, object height, ImageAlign imageAlign)
		{
			RenderImage ro = new RenderImage(this);

			if (width == null)
				ro.Width = new Unit(LengthRef.Predefined.ParentWidth);
			else
				ro.Width = Unit.FromObject(width);

			if (height == null)
				ro.Height = Unit.Auto;
			else
				ro.Height = Unit.FromObject(height);

			// Here only the alignment is set on the object's own style, and nothing else is
			// copied.
			ro.Style.ImageAlign = imageAlign;
			ro.Image = image;
			return _body.RenderBlock(ro);
		}

		/// <summary>
		/// Adds a block render object that represents render image for specified image.
		/// </summary>
		public bool RenderBlockImage(Image image)
		{
			return RenderBlockImage(image, null, null, (Style)null);
		}

		RenderText BuildRenderText(string text, object width, object height)
		{
			RenderText ro = new RenderText(this);

			// The text object is built but not added. Each caller adjusts the style and then
			// renders it.
			ro.SplitVertBehavior = SplitBehaviorEnum.SplitIfNeeded;

			if (width == null)
				ro.Width = new Unit(LengthRef.Predefined.ParentWidth);
			else
				ro.Width = Unit.FromObject(width);

			if (height == null)
				ro.Height = Unit.Auto;
			else
				ro.Height = Unit.FromObject(height);

			ro.Text = text;
			return ro;
		}
		/// <summary>
		/// Adds a block render object that represents render text for specified text.
		/// </summary>
		public bool RenderBlockText(string text)
		{
			return _body.RenderBlock(BuildRenderText(text, null, null));
		}
		/// <summary>
		/// Adds a block render object that represents render text for specified text.
		/// </summary>
		public bool RenderBlockText(string text, Style style)
		{
			var ro = BuildRenderText(text, null, null);
			if (style != null) ro.Style.AssignNonInheritedFrom(style);
			return _body.RenderBlock(ro);
		}
		/// <summary>
		/// Adds a block render object that represents render text for specified text.
		/// </summary>
		public bool RenderBlockText(string text, Font font, Color textColor, AlignHorzEnum horzAlign)
		{
			var ro = BuildRenderText(text, null, null);
			// A null font leaves the inherited font in place, while colour and alignment are
			// always written.
			if (font != null) ro.Style.Font = font;
			ro.Style.TextColor = textColor;
			ro.Style.TextAlignHorz = horzAlign;
			return _body.RenderBlock(ro);
		}
		/// <summary>
		/// Adds a block render object that represents render text for specified text.
		/// </summary>
		public bool RenderBlockText(string text, Font font)
		{
			var ro = BuildRenderText(text, null, null);
			if (font != null) ro.Style.Font = font;
			return _body.RenderBlock(ro);
		}

		/// <summary>
		/// Adds a block render object that represents render text for specified text.
		/// </summary>
		public bool RenderBlockText(string text, Font font, Color textColor)
		{
			var ro = BuildRenderText(text, null, null);
			if (font != null) ro.Style.Font = font;
			ro.Style.TextColor = textColor;
			return _body.RenderBlock(ro);
		}

		/// <summary>
		/// Adds a block render object that represents render text for specified text.
		/// </summary>
		public bool RenderBlockText(string text, Font font, AlignHorzEnum horzAlign)
		{
			var ro = BuildRenderText(text, null, null);
			if (font != null) ro.Style.Font = font;
			ro.Style.TextAlignHorz = horzAlign;
			return _body.RenderBlock(ro);
		}
		/// <summary>
		/// Adds a block render object that represents render text for specified text.
		/// </summary>
		public bool RenderBlockText(string text, AlignHorzEnum horzAlign)
		{
			var ro = BuildRenderText(text, null, null);
			ro.Style.TextAlignHorz = horzAlign;
			return _body.RenderBlock(ro);
		}
		/// <summary>
		/// Adds a block render object that represents render text for specified text.
		/// </summary>
		public bool RenderBlockText(string text, Color textColor)
		{
			var ro = BuildRenderText(text, null, null);
			ro.Style.TextColor = textColor;
			return _body.RenderBlock(ro);
		}

		/// <summary>
		/// Adds a block render object that represents render text for specified text.
		/// </summary>
		public bool RenderBlockText(string text, object width, object height, Style style)
		{
			var ro = BuildRenderText(text, width, height);
			if (style != null) ro.Style.AssignNonInheritedFrom(style);
			return _body.RenderBlock(ro);
		}

		private bool RenderInlineBegin(object width, object height, Style style, bool force)
		{
			// An inline paragraph is allowed only in the StartDoc and EndDoc mode.
			CheckCanRenderBlock();
			// With force set, an open paragraph is closed and a fresh one is started, so the new
			// width, height and style apply. Without force, the open paragraph is reused.
			if (force) RenderInlineEnd();

			// Reusing an open paragraph means that the width, height and style passed in are
			// ignored.
			if (IsInlineStarted()) return true;

			RenderParagraph ro = new RenderParagraph(this);

			ro.SplitVertBehavior = SplitBehaviorEnum.SplitIfNeeded;

			if (width == null)
				ro.Width = new Unit(LengthRef.Predefined.ParentWidth);
			else
				ro.Width = Unit.FromObject(width);

			if (height == null)
				ro.Height = Unit.Auto;
			else
				ro.Height = Unit.FromObject(height);

			if (style != null)
				ro.Style.AssignNonInheritedFrom(style);

			return _body.RenderInlineBegin(ro);
		}

		/// <summary>
		/// Starts inline paragraph.
		/// The rectangle specified by parameters width, height, and style stays open until RenderInlineEnd method is called.
		/// 
		/// Existed paragraph is closed, if new one is started.
		/// </summary>
		public bool RenderInlineBegin(Style style, object width, object height)
		{
			return RenderInlineBegin(width, height, style, true);
		}

		/// <summary>
		/// Ends the current paragraph.
		/// 
		/// It is allowed to call this method even if paragraph is not started yet.
		/// In this case nothing is performed.
		/// </summary>
		public void RenderInlineEnd()
		{
			// Ending is a no-op when no paragraph is open, so block rendering can call it
			// unconditionally.
			if (_body.CurrentInlineInfo == null)
				return;

			_body.RenderInlineEnd();
		}

		/// <summary>
		/// Adds a block render object that represents inline paragraph object (e.g.text or image).
		/// </summary>
		public bool RenderInline(ParagraphObject po, object width, object height, Style style)
		{
			// Objects are appended to the open paragraph when there is one. The width and height
			// apply only when a new paragraph has to be opened, and style applies to the object,
			// not the paragraph.
			RenderInlineBegin(width, height, null, false);
			if (style != null) po.Style.AssignNonInheritedFrom(style);
			return _body.RenderInline(po);
		}

		/// <summary>
		/// Adds a block render object that represents inline paragraph object (e.g.text).
		/// </summary>
		public bool RenderInlineText(string text, Style style)
		{
			RenderInlineBegin(null, null, null, false);
			ParagraphText po = new ParagraphText(text);
			if (style != null) po.Style.AssignNonInheritedFrom(style);
			return _body.RenderInline(po);
		}

		/// <summary>
		/// Adds a block render object that represents inline paragraph object (e.g.text).
		/// </summary>
		public bool RenderInlineText(string text, Font font, Color textColor)
		{
			RenderInlineBegin(null, null, null, false);
			ParagraphText po = new ParagraphText(text);
			if (font != null) po.Style.Font = font;
			po.Style.TextColor = textColor;
			return _body.RenderInline(po);
		}
		/// <summary>
		/// Adds a block render object that represents inline paragraph object (e.g.text).
		/// </summary>
		public bool RenderInlineText(string text, Font font)
		{
			RenderInlineBegin(null, null, null, false);
			ParagraphText po = new ParagraphText(text);
			if (font != null) po.Style.Font = font;
			return _body.RenderInline(po);
		}
		/// <summary>
		/// Adds a block render object that represents inline paragraph object (e.g.text).
		/// </summary>
		public bool RenderInlineText(string text, Color textColor)
		{
			RenderInlineBegin(null, null, null, false);
			ParagraphText po = new ParagraphText(text);
			po.Style.TextColor = textColor;
			return _body.RenderInline(po);
		}

		/// <summary>
		/// Adds a block render object that represents inline paragraph object (e.g.text).
		/// </summary>
		public bool RenderInlineText(string text, FontStyle fontStyle)
		{
			RenderInlineBegin(null, null, null, false);
			ParagraphText po = new ParagraphText(text);
			// The font is derived from the current paragraph's resolved font, so only the style
			// flags change and the family and size are kept. This depends on the begin call above
			// having ensured that a paragraph is open.
			po.Style.Font = new Font(_body.CurrentInlineParagraph.Style.GetFont(null), fontStyle);
			return _body.RenderInline(po);
		}

		/// <summary>
		/// Adds a block render object that represents inline paragraph object (e.g.text).
		/// </summary>
		public bool RenderInlineText(string text)
		{
			RenderInlineBegin(null, null, null, false);
			ParagraphText po = new ParagraphText(text);
			return _body.RenderInline(po);
		}

		/// <summary>
		/// Adds a block render object that represents inline paragraph object (e.g.image).
		/// </summary>
		public bool RenderInlineImage(Image image)
		{
			RenderInlineBegin(null, null, null, false);
			return _body.RenderInline(new ParagraphImage(image));
		}

		/// <summary>
		/// Adds a block render object that represents inline paragraph object (e.g.image).
		/// </summary>
		public bool RenderInlineImage(Image image, Style style)
		{
			RenderInlineBegin(null, null, null, false);
			ParagraphImage po = new ParagraphImage(image);
			if (style != null) po.Style.AssignNonInheritedFrom(style);
			return _body.RenderInline(po);
		}

		/// <summary>
		/// Stars a block graphics.
		/// </summary>
		public bool RenderBlockGraphicsBegin()
		{
			CheckCanRenderBlock();
			// Only one block graphics may be open at a time, so a second begin throws instead of
			// nesting.
			if (CurrentBlockRenderGraphics != null) throw new Exception(Strings.TelviLor.Errors.RenderBlockGraphicsBegin);
			return _body.RenderBlockGraphicsBegin();
		}

		/// <summary>
		/// Ends a block graphics.
		/// </summary>
		public bool RenderBlockGraphicsEnd()
		{
			return _body.RenderBlockGraphicsEnd();
		}

		/// <summary>
		/// Another way to render arc (by providing arc width and height in the parameters itself).
		/// </summary>
		public bool RenderBlockArc(Unit width, Unit height, float startAngle, float sweepAngle, Style style)
		{
			RenderArc ro = new RenderArc(this);

			// The arc size is set on the shape itself, not on the render object, so the block
			// takes the size it needs to hold the shape.
			ro.Arc.Width = width;
			ro.Arc.Height = height;
			ro.Arc.StartAngle = startAngle;
			ro.Arc.SweepAngle = sweepAngle;

			// The style is copied onto the object as it stands. Setting the line or fill
			// separately, as in the overloads below, sets only those two properties.
			ro.Style.AssignNonInheritedFrom(style);

			return RenderBlock(ro);
		}

		/// <summary>
		/// Another way to render arc (by providing arc width and height in the parameters itself).
		/// </summary>
		public bool RenderBlockArc(Unit width, Unit height, float startAngle, float sweepAngle, LineDef line, Color fillColor)
		{
			RenderArc ro = new RenderArc(this);

			ro.Arc.Width = width;
			ro.Arc.Height = height;
			ro.Arc.StartAngle = startAngle;
			ro.Arc.SweepAngle = sweepAngle;

			ro.Style.ShapeLine = line;
			ro.Style.ShapeFillColor = fillColor;

			return RenderBlock(ro);
		}

		/// <summary>
		/// Another way to render arc (by providing arc width and height in the parameters itself).
		/// </summary>
		public bool RenderBlockArc(Unit width, Unit height, float startAngle, float sweepAngle, LineDef line, Brush fillBrush)
		{
			RenderArc ro = new RenderArc(this);

			ro.Arc.Width = width;
			ro.Arc.Height = height;
			ro.Arc.StartAngle = startAngle;
			ro.Arc.SweepAngle = sweepAngle;

			ro.Style.ShapeLine = line;
			ro.Style.ShapeFillBrush = fillBrush;

			return RenderBlock(ro);
		}

		/// <summary>
		/// Another way to render arc (by providing arc width and height in the parameters itself).
		/// </summary>
		public bool RenderBlockArc(Unit width, Unit height, float startAngle, float sweepAngle, LineDef line)
		{
			// The fill defaults to transparent, so only the outline is drawn.
			return RenderBlockArc(width, height, startAngle, sweepAngle, line, Utils.TransparentColor);
		}

		/// <summary>
		/// Another way to render arc (by providing all members of RenderArc class in the parameters itself).
		/// </summary>
		public bool RenderBlockArc(Unit width, Unit height, float startAngle, float sweepAngle, Color lineColor, Unit lineThickness, Color fillColor)
		{
			// A LineDef is built from the thickness and colour. Note that the argument order is
			// thickness, then colour.
			return RenderBlockArc(width, height, startAngle, sweepAngle, new LineDef(lineThickness, lineColor), fillColor);
		}

		/// <summary>
		/// Another way to render arc (by providing all members of RenderArc class in the parameters itself).
		/// </summary>
		public bool RenderBlockArc(Unit width, Unit height, float startAngle, float sweepAngle, Color lineColor, Unit lineThickness)
		{
			return RenderBlockArc(width, height, startAngle, sweepAngle, lineColor, lineThickness, Utils.TransparentColor);
		}

		/// <summary>
		/// Another way to render ellipse (by providing ellipse width and height in the parameters itself).
		/// </summary>
		public bool RenderBlockEllipse(Unit width, Unit height, Style style)
		{
			RenderEllipse ro = new RenderEllipse(this);

			ro.Ellipse.Width = width;
			ro.Ellipse.Height = height;

			ro.Style.AssignNonInheritedFrom(style);

			return RenderBlock(ro);
		}

		/// <summary>
		/// Another way to render ellipse (by providing ellipse width and height in the parameters itself).
		/// </summary>
		public bool RenderBlockEllipse(Unit width, Unit height, LineDef line, Color fillColor)
		{
			RenderEllipse ro = new RenderEllipse(this);

			ro.Ellipse.Width = width;
			ro.Ellipse.Height = height;

			ro.Style.ShapeLine = line;
			ro.Style.ShapeFillColor = fillColor;

			return RenderBlock(ro);
		}

		/// <summary>
		/// Another way to render ellipse (by providing ellipse width and height in the parameters itself).
		/// </summary>
		public bool RenderBlockEllipse(Unit width, Unit height, LineDef line, Brush fillBrush)
		{
			RenderEllipse ro = new RenderEllipse(this);

			ro.Ellipse.Width = width;
			ro.Ellipse.Height = height;

			ro.Style.ShapeLine = line;
			ro.Style.ShapeFillBrush = fillBrush;

			return RenderBlock(ro);
		}

		/// <summary>
		/// Another way to render ellipse (by providing ellipse width and height in the parameters itself).
		/// </summary>
		public bool RenderBlockEllipse(Unit width, Unit height, LineDef line)
		{
			return RenderBlockEllipse(width, height, line, Utils.TransparentColor);
		}

		/// <summary>
		/// Another way to render ellipse (by providing ellipse width, height and color in the parameters itself).
		/// </summary>
		public bool RenderBlockEllipse(Unit width, Unit height, Color lineColor, Unit lineThickness, Color fillColor)
		{
			return RenderBlockEllipse(width, height, new LineDef(lineThickness, lineColor), fillColor);
		}

		/// <summary>
		/// Another way to render ellipse (by providing ellipse width and color and in the parameters itself).
		/// </summary>
		public bool RenderBlockEllipse(Unit width, Unit height, Color lineColor, Unit lineThickness)
		{
			return RenderBlockEllipse(width, height, lineColor, lineThickness, Utils.TransparentColor);
		}

		/// <summary>
		/// Another way to render pie (by providing pie width and height in the parameters itself).
		/// </summary>
		public bool RenderBlockPie(Unit width, Unit height, float startAngle, float sweepAngle, Style style)
		{
			RenderPie ro = new RenderPie(this);

			ro.Pie.Width = width;
			ro.Pie.Height = height;
			ro.Pie.StartAngle = startAngle;
			ro.Pie.SweepAngle = sweepAngle;

			ro.Style.AssignNonInheritedFrom(style);

			return RenderBlock(ro);
		}

		/// <summary>
		/// Another way to render pie (by providing pie width and height in the parameters itself).
		/// </summary>
		public bool RenderBlockPie(Unit width, Unit height, float startAngle, float sweepAngle, LineDef line, Color fillColor)
		{
			RenderPie ro = new RenderPie(this);

			ro.Pie.Width = width;
			ro.Pie.Height = height;
			ro.Pie.StartAngle = startAngle;
			ro.Pie.SweepAngle = sweepAngle;

			ro.Style.ShapeLine = line;
			ro.Style.ShapeFillColor = fillColor;

			return RenderBlock(ro);
		}

		/// <summary>
		/// Another way to render pie (by providing pie width and height in the parameters itself).
		/// </summary>
		public bool RenderBlockPie(Unit width, Unit height, float startAngle, float sweepAngle, LineDef line, Brush fillBrush)
		{
			RenderPie ro = new RenderPie(this);

			ro.Pie.Width = width;
			ro.Pie.Height = height;
			ro.Pie.StartAngle = startAngle;
			ro.Pie.SweepAngle = sweepAngle;

			ro.Style.ShapeLine = line;
			ro.Style.ShapeFillBrush = fillBrush;

			return RenderBlock(ro);
		}

		/// <summary>
		/// Another way to render pie (by providing pie width and height in the parameters itself).
		/// </summary>
		public bool RenderBlockPie(Unit width, Unit height, float startAngle, float sweepAngle, LineDef line)
		{
			return RenderBlockPie(width, height, startAngle, sweepAngle, line, Color.Transparent);
		}

		/// <summary>
		/// Another way to render pie (by providing pie width and height in the parameters itself).
		/// </summary>
		public bool RenderBlockPie(Unit width, Unit height, float startAngle, float sweepAngle, Color lineColor, Unit lineThickness, Color fillColor)
		{
			return RenderBlockPie(width, height, startAngle, sweepAngle, new LineDef(lineThickness, lineColor), fillColor);
		}

		/// <summary>
		/// Another way to render pie (by providing all members of RenderPie class in the parameters itself).
		/// </summary>
		public bool RenderBlockPie(Unit width, Unit height, float startAngle, float sweepAngle, Color lineColor, Unit lineThickness)
		{
			return RenderBlockPie(width, height, startAngle, sweepAngle, lineColor, lineThickness, Utils.TransparentColor);
		}

		/// <summary>
		/// Another way to render rectangle (by providing rectangle width and height in the parameters itself).
		/// </summary>
		public bool RenderBlockRectangle(Unit width, Unit height, Style style)
		{
			RenderRectangle ro = new RenderRectangle(this);

			ro.Rectangle.Width = width;
			ro.Rectangle.Height = height;

			ro.Style.AssignNonInheritedFrom(style);

			return RenderBlock(ro);
		}

		/// <summary>
		/// Another way to render rectangle (by providing rectangle width and height in the parameters itself).
		/// </summary>
		public bool RenderBlockRectangle(Unit width, Unit height, LineDef line, Color fillColor)
		{
			RenderRectangle ro = new RenderRectangle(this);

			ro.Rectangle.Width = width;
			ro.Rectangle.Height = height;

			ro.Style.ShapeLine = line;
			ro.Style.ShapeFillColor = fillColor;

			return RenderBlock(ro);
		}

		/// <summary>
		/// Another way to render rectangle (by providing rectangle width and height in the parameters itself).
		/// </summary>
		public bool RenderBlockRectangle(Unit width, Unit height, LineDef line, Brush fillBrush)
		{
			RenderRectangle ro = new RenderRectangle(this);

			ro.Rectangle.Width = width;
			ro.Rectangle.Height = height;

			ro.Style.ShapeLine = line;
			ro.Style.ShapeFillBrush = fillBrush;

			return RenderBlock(ro);
		}

		/// <summary>
		/// Another way to render rectangle (by providing rectangle width and height in the parameters itself).
		/// </summary>
		public bool RenderBlockRectangle(Unit width, Unit height, LineDef line)
		{
			return RenderBlockRectangle(width, height, line, Color.Transparent);
		}

		/// <summary>
		/// Another way to render rectangle (by providing rectangle width, height and color in the parameters itself).
		/// </summary>
		public bool RenderBlockRectangle(Unit width, Unit height, Color lineColor, Unit lineThickness, Color fillColor)
		{
			return RenderBlockRectangle(width, height, new LineDef(lineThickness, lineColor), fillColor);
		}

		/// <summary>
		/// Another way to render rectangle (by providing rectangle width, height and color in the parameters itself).
		/// </summary>
		public bool RenderBlockRectangle(Unit width, Unit height, Color lineColor, Unit lineThickness)
		{
			return RenderBlockRectangle(width, height, lineColor, lineThickness, Utils.TransparentColor);
		}

		/// <summary>
		/// Adds a block render object that represents stright horizontal line.
		/// </summary>
		/// <param name="width">Width to use in call RenderBlockLine function with 
		/// information about height and color represented in single line.</param>
		/// <param name="line">The width in this line structure is used as height of the block object rendered.</param>
		public bool RenderBlockHorzLine(Unit width, LineDef line)
		{
			RenderLine ro = new RenderLine(this);
			ro.Width = width;
			// The line's thickness becomes the block's height, and the line runs along the
			// vertical centre from the left edge to the block's own width.
			ro.Height = line.Width;
			ro.Line.X1 = Unit.Empty;
			ro.Line.Y1 = new Unit(LengthExp.Predefined.VertCenter);
			ro.Line.X2 = new Unit(LengthRef.Predefined.SelfWidth);
			ro.Line.Y2 = new Unit(LengthExp.Predefined.VertCenter);
			ro.Style.ShapeLine = line;
			return RenderBlock(ro);
		}

		/// <summary>
		/// Adds a block render object that represents stright vertical line.
		/// </summary>
		/// <param name="height">Height to use in call RenderBlockLine function with 
		/// information about width and color represented in single line.</param>
		/// <param name="line">The width in this line structure is used as width of the block object rendered.</param>
		public bool RenderBlockVertLine(Unit height, LineDef line)
		{
			RenderLine ro = new RenderLine(this);
			ro.Height = height;
			// The line's thickness becomes the block's width, and the line runs along the
			// horizontal centre from the top to the block's own height.
			ro.Width = line.Width;
			ro.Line.X1 = new Unit(LengthExp.Predefined.HorzCenter);
			ro.Line.Y1 = Unit.Empty;
			ro.Line.X2 = new Unit(LengthExp.Predefined.HorzCenter);
			ro.Line.Y2 = new Unit(LengthRef.Predefined.SelfHeight);
			ro.Style.ShapeLine = line;
			return RenderBlock(ro);
		}
		#endregion

		#endregion
	}
}
