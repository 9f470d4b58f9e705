using System;
using System.Text;

using Drawing = System.Drawing;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using C1.Util.Win;
using System.Runtime.InteropServices;

using C1.FenleVel.Scripting;
using System.Windows.Forms.VisualStyles;


namespace C1.FenleVel
{
	/// <summary>
	/// Represents the input(TextBox, CheckBox e.t.c.) element in the rendered document.
	/// </summary>
	public class RenderInputFragment : RenderFragment
	{
		//------------------------------------------
		#region ** fields

		static ImageAlign s_Align = new ImageAlign(
			ImageAlignHorzEnum.Center, ImageAlignVertEnum.Center,
			true, true, true, false, false);

		#endregion

		#region ** ctor

		internal RenderInputFragment() : base()
		{
		}
		internal RenderInputFragment(RenderObject ro) : base(ro)
		{
		}
		#endregion

		#region ** private helpers

		/// <summary>
		/// Hidden owner form for controls that need a parent window before they can render through
		/// WM_PRINT.
		/// </summary>
		private class FormForWmPrint : System.Windows.Forms.Form
		{
			static MethodInfo s_SetStateMethodInfo;
			static object[] s_SetStateParameters;
			static FormForWmPrint()
			{
				s_SetStateParameters = new object[] { 2, true };
				s_SetStateMethodInfo = typeof(System.Windows.Forms.Control).GetMethod("SetState",
					BindingFlags.NonPublic | BindingFlags.Instance,
					null,
					new Type[] { typeof(int), typeof(bool) },
					null);
			}

			public FormForWmPrint(Size clientSize)
			{
				Visible = false;
				ClientSize = clientSize;
				ShowInTaskbar = false;
				StartPosition = System.Windows.Forms.FormStartPosition.Manual;
				BackColor = System.Drawing.Color.White;
			}
			// do not call base.Show() as it will add form to the "Windows" menu in Word and Excel
			public void Show()
			{
				// Places the window at twice the primary screen size, off screen, and shows it
				// without activating, so it never takes focus or appears to the user.
				Win32.SetWindowPos(this.Handle, IntPtr.Zero,
					System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width * 2,
					System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height * 2,
					this.Width, this.Height,
					(uint)(Win32.SetWindowPosFlags.SWP_NOACTIVATE | Win32.SetWindowPosFlags.SWP_SHOWWINDOW));

				//call private Control.SetState(int flag, bool value):
				if (null != s_SetStateMethodInfo)
					s_SetStateMethodInfo.Invoke(this, s_SetStateParameters);
			}
		}//FormForWmPrint

		/// <summary>
		/// Length-prefixed UTF-16 string: the int holds the character count, not the byte count.
		/// "AB" writes 2 and then 4 bytes. Null and empty both write a bare 0, so a reader cannot
		/// tell them apart.
		/// </summary>
		private void WriteString(System.IO.BinaryWriter bw, string s)
		{
			if (s != null && s.Length > 0)
			{
				bw.Write(s.Length);
				bw.Write(System.Text.Encoding.Unicode.GetBytes(s));
			}
			else
				bw.Write(0);
		}
		/// <summary>
		/// Builds the binary record written as a GDI comment so form fields can be exported as
		/// fillable fields. Field order and widths are fixed: the magic number, four bound ints,
		/// then type, flags, forms style, two ARGB colors, font name, size, style bits, alignment,
		/// border flag, group index and five strings.
		/// </summary>
		private byte[] BuildAcrofieldInfo(System.Drawing.Rectangle bounds)
		{

			using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
			{
				using (System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms))
				{
					// The literal is above int.MaxValue, so it resolves to the uint overload and
					// is written as four bytes.
					bw.Write(2290614277);
					bw.Write(bounds.Left);
					bw.Write(bounds.Top);
					bw.Write(bounds.Right);
					bw.Write(bounds.Bottom);

					int fieldType = (int)RenderObject.AcrofieldInfoGetFieldType(this);
					bw.Write(fieldType);

					int flags = (int)RenderObject.AcrofieldInfoGetFlags(this);
					bw.Write(flags);

					int style = (int)Document.FormsStyle;
					bw.Write(style);

					int backColor = Utils.FromWpfColor(RenderObject.Style.GetBackColor(this)).ToArgb();
					bw.Write(backColor);

					int textColor = Utils.FromWpfColor(RenderObject.Style.GetTextColor(this)).ToArgb();
					bw.Write(textColor);

					WriteString(bw, RenderObject.Style.GetFontName(this));

					float fontSize = RenderObject.Style.GetFontSize(this);
					bw.Write(fontSize);

					// Flags are combined, so bold plus underline gives Bold | Underline as one
					// int.
					FontStyle fs = FontStyle.Regular;
					if (RenderObject.Style.GetFontBold(this))
						fs |= FontStyle.Bold;
					if (RenderObject.Style.GetFontItalic(this))
						fs |= FontStyle.Italic;
					if (RenderObject.Style.GetFontUnderline(this))
						fs |= FontStyle.Underline;
					if (RenderObject.Style.GetFontStrikeout(this))
						fs |= FontStyle.Strikeout;
					bw.Write((int)fs);

					int valueAlingment = (int)RenderObject.AcrofieldInfoGetValueAlingment(this);
					bw.Write(valueAlingment);

					bw.Write(RenderObject.AcrofieldInfoGetBorderVisible(this) ? 1 : 0);

					int groupIndex = RenderObject.AcrofieldInfoGetGroupIndex(this);
					bw.Write(groupIndex);

					string val = RenderObject.AcrofieldInfoGetValue(this);
					WriteString(bw, val);

					WriteString(bw, RenderObject.ToolTip);

					string s = RenderObject.AcrofieldInfoGetOtherInfo(this);
					WriteString(bw, s);

					WriteString(bw, RenderObject.Name);

					// Without input actions this writes a zero length, the same as an empty
					// string.
					string encodeInputActions = RenderObject.HasInputActions ? RenderObject.InputActions.EncodeToString() : null;
					WriteString(bw, encodeInputActions);


					return ms.ToArray();
				}
			}
		}
		#endregion

		// object model
		#region ** object model

		/// <summary>
		/// Gets back <see cref="RenderObject"/> casted to <see cref="RenderInputBase"/>.
		/// </summary>
		public RenderInputBase RenderObject
		{
			get
			{
				return (RenderInputBase)base.RenderObject;
			}
		}
		#endregion

		// overrides
		#region ** overrides

		/// <summary>
		/// Clones the fragment. The new fragment will have the same <see cref="RenderObject"/>.
		/// </summary>
		/// <returns>New fragment instance.</returns>
		protected override RenderFragment CreateSame()
		{
			return new RenderInputFragment(RenderObject);
		}

		/// <summary>
		/// Called each time to recalculate the fragment width.
		/// Implements the semantic for width="auto" - see <see cref="RenderFragment.GetContentAutoWidth(double, ref double)"/>
		/// In this class just calls the <see cref="GetContentAutoSize"/>.
		/// </summary>
		/// <param name="height">Maximum available height for content(the height of the <see cref="PageArea"/>).</param>
		/// <param name="width">Contains(as InOut) a value, that should be filled by the desirable width from the method.
		/// In which is returned raw the coutnt width will be used.</param>
		protected internal override void GetContentAutoWidth(double height, ref double width)
		{
			GetContentAutoSize(ref width, ref height);
		}
		/// <summary>
		/// Called each time to recalculate the fragment height.
		/// Implements the semantic for height="auto" - see <see cref="RenderFragment.GetContentAutoHeight(double, ref double)"/>
		/// In this class just calls the <see cref="GetContentAutoSize"/>.
		/// </summary>
		/// <param name="width">Maximum available height for content(the width of the <see cref="PageArea"/>).</param>
		/// <param name="height">Contains(as InOut) a value, that should be filled by the desirable height from the method.
		/// In which is returned raw the coutnt height will be used.</param>
		protected internal override void GetContentAutoHeight(double width, ref double height)
		{
			GetContentAutoSize(ref width, ref height);
		}

		/// <summary>
		/// Called each time to recalculate the fragment width and height.
		/// Implements the semantic for width="auto" / height="auto" - see <see cref="RenderFragment.GetContentAutoSize"/>.
		/// </summary>
		/// <param name="width">
		/// Represents the width of the area in document coordinates, is used to return/set the content width.
		/// Should be filled with content rendering diamensions.
		/// </param>
		/// <param name="height">
		/// Represents the width of the area in document coordinates, is used to return/set the content height.
		/// Should be filled with content rendering diamensions.
		/// </param>
		protected internal override void GetContentAutoSize(ref double width, ref double height)
		{
			// The render object reports pixels at screen DPI, which are converted to document
			// units at the document's creation DPI.
			int w = 0, h = 0;
			RenderObject.GetAutoSize(this, ref w, ref h);
			width = Utils.ConvertUnits(w, UnitTypeEnum.Pixel, Document.ResolvedUnit, GraphicsUtils.ScreenDpiX, Document.CreationDpi);
			height = Utils.ConvertUnits(h, UnitTypeEnum.Pixel, Document.ResolvedUnit, GraphicsUtils.ScreenDpiY, Document.CreationDpi);
		}


		/// <summary>
		/// Overridden method is used for filling <see cref="DrawParams.DrawingFlags"/> accordingly to the current document/render state.
		/// </summary>
		/// <param name="renderInputControls"><see cref="Document.RenderInputControls"/> property value.</param>
		/// <returns>see DrawParams.DrawingFlags</returns>
		protected override DrawingFlagsEnum GetDrawingFlags(bool renderInputControls)
		{
			// The hyperlink flag is always set. Content counts as empty only when input controls
			// are not rendered.
			DrawingFlagsEnum flags = DrawingFlagsEnum.BeginHyperlink;
			if (!renderInputControls)
				flags |= DrawingFlagsEnum.ContentIsEmpty;
			return flags;
		}

		/// <summary>
		/// Overriden method actually draw the fragment.
		/// </summary>
		/// <param name="graphics">Draw surface.</param>
		/// <param name="drawParams">draw parameters - Content outer/inner rectangle e.t.c.</param>
		protected override void InternalDraw(System.Drawing.Graphics graphics, DrawParams drawParams)
		{
			// When input controls are not rendered, GetDrawingFlags has already marked the content
			// empty and nothing is drawn here.
			if (!drawParams.RenderInputControls)
				return;

			// Converts the target pixel size to screen pixels, because the control renders at
			// screen DPI. For example, 200 px on a 600 DPI printer at 96 screen DPI gives 32.
			Size sz = new Size(Utils.Round(drawParams.DrawInnerPx.Width * GraphicsUtils.ScreenDpiX / graphics.DpiX), Utils.Round(drawParams.DrawInnerPx.Height * GraphicsUtils.ScreenDpiY / graphics.DpiY));

			// The comment is written to the HDC before the control image is drawn. The HDC must be
			// released in finally, otherwise later Graphics calls on this surface fail.
			if (drawParams.WriteMetafileComments)
			{
				byte[] comment = BuildAcrofieldInfo(drawParams.DrawInnerPx);

				IntPtr hdc = graphics.GetHdc();
				try
				{
					C1.Util.Win.Win32.GdiComment(hdc, (uint)comment.Length, comment);
				}
				finally
				{
					graphics.ReleaseHdc();
				}
			}

			// A fresh control is created for each draw and disposed once its image has been
			// captured.
			using (Control control = RenderObject.CreateControl(this))
			{
				//apply desired width and height:
				IScalableControl scalableControl = control as IScalableControl;
				// Scalable controls take a scale factor of 1 because the size is already in screen
				// pixels.
				if (scalableControl != null)
					scalableControl.SetBounds(0, 0, sz.Width, sz.Height, 1);
				else
					control.SetBounds(0, 0, sz.Width, sz.Height);
				control.Font = (System.Drawing.Font)RenderObject.Style.GetFont(this);

				Image img;
				if (RenderObject.IsControlNeededParentForWmPrint())
				{
					using (FormForWmPrint owner = new FormForWmPrint(sz))
					{
						owner.Show(); //we need to show out owner temporarily to avoid PaintBackground behavior kind
									  //of BufferedGraphics. see RenderInputBase.PrintImpl("WM_PRINTCLIENT"). Though, we
									  //have moved it out from the screen visible area, that will work better if no child has that
									  //style. Otherwise when we will redirect hdc we have no WM_PRINTCLIENT message sent by Dispatcher.
						control.Parent = owner;
						using (img = GraphicsUtils.GetWindowImage(control, IntPtr.Zero, false, true, true))
							ImageUtils.Draw(img, s_Align, graphics, drawParams.ContentClip, drawParams.DrawInnerPx, false, RenderObject.Clip, false);
						// Detaches the control before the owner is disposed, so the owner's
						// disposal does not dispose it.
						control.Parent = null;
					}
				}
				else
				{
					using (img = GraphicsUtils.GetWindowImage(control, IntPtr.Zero, false, true, true))
						ImageUtils.Draw(img, s_Align, graphics, drawParams.ContentClip, drawParams.DrawInnerPx, false, RenderObject.Clip, false);
				}
			}
		}
		#endregion ** overrides
	}
}
