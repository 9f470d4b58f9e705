/*
 * Groups helpers shared by the split container: screen scaling, design-time naming and
 * serialization checks, image slicing and recoloring, hot-tracking, and a check on calling
 * assemblies. The static constructor runs once before any member is used. It reads the display's
 * DPI into ScaleFactor and DpiMode and stores this assembly's version, and ScConst's maxima and
 * ScTheme's image names depend on those values. CheckKnownSignatures accepts a caller only when
 * three things hold: its version equals the stored one, it carries a C1ProductInfoAttribute, and
 * its public key equals one of the two stored arrays.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using C1.Util.Win;
using C1.Framework;

namespace C1.Win.SplitContainer
{
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal static partial class ScUtil
	{
		/// <summary>
		/// Set in the static constructor. CheckKnownSignatures refuses any caller whose assembly
		/// version differs.
		/// </summary>
		static System.Version _version;
		
		#region Known strong names

		// The arrays below store the product public keys in the base64 form. 
		readonly static byte[] _c1DocumentSignature = Convert.FromBase64String(
			"ACQAAASAAACUAAAABgIAAAAkAABSU0ExAAQAAAEAAQAZBAEO4X2DkDa7N1a8ea4AT/hms5J" +
			"2zMwJq73NOOMuG6F34SZRt907w69oV/wp334dNEJFb0mH+2+3FmQYJgBA94MbwWLcu0zu5U" +
			"I24Dka1+UQFJ5an3R1QJjKL9uKKL3wvsO2MUcNMx3h2gWvilXBZVc0F270qVHVKK6ZnRa/n" +
			"A==");

		/// <summary>
		/// CheckSignature compares this with the caller's public key. A caller passes if its key
		/// matches this array or the one above.
		/// </summary>
		readonly static byte[] _c1WinReportsSignature = Convert.FromBase64String(
			"ACQAAASAAACUAAAABgIAAAAkAABSU0ExAAQAAAEAAQCj9mVPeOfYyTLyZq8Ubouywm33eqE" +
			"bWAQu1MjEqKnAHC5zknSREVI8XM+H7HWK261vKC+l9fIIK/nQW2q2ShH67nKxitzbkQRfAz" +
			"/Wcs2dgtTRZyv+HGbDcZUdv/aL5ZKuUEBc/+erOuNk4nRC8hQ5HsZJ5Q/6cUBlM5DgaxtY0" +
			"Q==");
		#endregion

		#region Initialization

		internal readonly static float ScaleFactor;
		internal readonly static DpiMode DpiMode;
		static ScUtil()
        {
            // An information context for the display is enough to query device capabilities. It is
            // released right after the two reads.
            IntPtr dc = Win32.CreateIC("DISPLAY", IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            int dpix = Win32.GetDeviceCaps(dc, 88);
            int dpiy = Win32.GetDeviceCaps(dc, 90);
            Win32.DeleteDC(dc);
            _version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            // calculate scale factor
            var ratio = (dpix + dpiy) / 192f;
            // The ratio is the average of both axes over 96. For example, 96 DPI gives 1.0 and
            // Default, and 120 gives 1.25 and Dpi120. 110 gives 1.146, which also falls in Dpi120,
            // because each bucket starts halfway below its nominal DPI.
            if (ratio < 1.125f)
                DpiMode = DpiMode.Default;
            else if (ratio < 1.375f)
                DpiMode = DpiMode.Dpi120; 
            else if (ratio < 1.75f)
                DpiMode = DpiMode.Dpi144;
            else if (ratio < 2.25f)
                DpiMode = DpiMode.Dpi192;
            else if (ratio < 2.75f)
                DpiMode = DpiMode.Dpi240;
            else
                DpiMode = DpiMode.HighDpi;
            // ScaleFactor keeps the exact ratio, so at 110 DPI sizes scale by 1.146 while images
            // come from the Dpi120 set.
            ScaleFactor = ratio;
		}

		#endregion

		#region Scaling

		internal static int Scale(int n)
		{
			return Scale(n, ScaleFactor);
		}

		/// <summary>
		/// Adds or subtracts 0.499 and truncates toward zero, so exact halves round toward zero.
		/// For example, 7 at k=1.5 gives 10.5+0.499=10.999, which becomes 10, and -7 gives -10. 11
		/// at k=1.25 gives 14.249, which becomes 14.
		/// </summary>
		internal static int Scale(int n, float k)
		{
			if (n >= 0)
			{
				n = (int)((k * n) + 0.499f);
			}
			else
			{
				n = (int)((k * n) - 0.499f);
			}
			return n;
		}

		#endregion
		
		#region Serialization

		/// <summary>
		/// Returns true as soon as one property not marked Hidden for designer serialization
		/// reports a value to serialize. An object with no such property returns false.
		/// </summary>
		internal static bool ShouldSerializeObject(object obj)
		{
			foreach (System.ComponentModel.PropertyDescriptor pd in System.ComponentModel.TypeDescriptor.GetProperties(obj))
			{
				if (pd.SerializationVisibility == System.ComponentModel.DesignerSerializationVisibility.Hidden)
					continue;

				if (pd.ShouldSerializeValue(obj))
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		/// <summary>
		/// The element is hot only when all of these hold: the host exists and is not disposed, the
		/// element is visible and enabled, the mouse is over the host window, the form is absent or
		/// visible, and the cursor lies inside the element bounds shrunk by its RTL-aware margins.
		/// </summary>
		internal static bool IsElementHot(Element e)
		{
			bool ret = false;
			var hc = e.HostControl;
			if (hc != null && !hc.IsDisposed)
			{
				if (e.IsVisible && e.IsEnabled)
				{
					if (IsMouseInWindow(hc.Handle))
					{
						Form frm = hc.FindForm();
						if (frm == null || frm.Visible)
						{
							Point pt = Cursor.Position;
							pt = hc.PointToClient(pt);
							Rectangle r = hc.GetBounds(e);
							r = e.RenderStyle.MarginsRtl.Deflate(r);
							ret = r.Contains(pt);
						}
					}
				}
			}
			return ret;
		}

        /// <summary>
        /// Create unique name for new component in the container
        /// </summary>
        internal static string CreateUniqueName(System.ComponentModel.IContainer container, string proposedName)
        {
            if (string.IsNullOrEmpty(proposedName))
                return null;

            StringBuilder sb = new StringBuilder(proposedName.Length);
            // strip all incorrect chars
            for (int i = 0; i < proposedName.Length; ++i)
            {
                char ch = proposedName[i];
                // Whitespace is dropped. The first kept char must be a letter or underscore, later
                // ones letters, digits or underscores, and any other char ends the name. So "my
                // panel 1" gives "mypanel1", "Panel-2" gives "Panel", and "1abc" gives null.
                if (sb.Length > 0)
                {
                    if (char.IsLetterOrDigit(ch) || ch == '_')
                        sb.Append(ch);
                    else if (char.IsWhiteSpace(ch))
                        continue;
                    else
                        break;
                }
                else
                {
                    if (char.IsLetter(ch) || ch == '_')
                        sb.Append(ch);
                    else if (char.IsWhiteSpace(ch))
                        continue;
                    else
                        break;
                }
            }
            if (sb.Length == 0)
                return null;

            // now, create unique name
            proposedName = sb.ToString();
            string uniqueName = proposedName;
            // Each conflict bumps the suffix and rescans the whole container, comparing site names
            // without case. With "splitter" and "Splitter1" present, "splitter" yields
            // "splitter2".
            int index = 0;
            bool found;
            do
            {
                found = false;
                foreach (object obj in container.Components)
                {
                    if (string.Compare(((System.ComponentModel.IComponent)obj).Site.Name, uniqueName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // conflict, recalc name and start search again
                        index++;
                        uniqueName = proposedName + index.ToString();
                        found = true;
                        break;
                    }
                }
            } while (found);

            return uniqueName;
        }

        /// <summary>
        /// Splits the image top to bottom into count equal tiles and returns tile index as a new
        /// 32bpp premultiplied bitmap. With height 48 and count 3, each tile is 16 high and index 2
        /// copies rows 32 to 47. A null image, or an index at or past count, returns null.
        /// </summary>
        internal static Image ExtractImageV(Image batchImage, int index, int count)
        {
            if (batchImage == null || index >= count)
                return null;

            Bitmap img = null;

            int cutHeight = batchImage.Height / count;
            int cutWidth = batchImage.Width;

            img = new Bitmap(cutWidth, cutHeight, PixelFormat.Format32bppPArgb);
            Graphics g = Graphics.FromImage(img);

            Rectangle dstRect = new Rectangle(0, 0, cutWidth, cutHeight);
            g.DrawImage(batchImage, dstRect, 0, index * cutHeight, cutWidth, cutHeight, GraphicsUnit.Pixel);
            g.Dispose();

            return img;
        }

        /// <summary>
        /// Works like ExtractImageV, but the tiles run left to right, so index picks a column of
        /// width Width / count.
        /// </summary>
        internal static Image ExtractImageH(Image batchImage, int index, int count)
        {
            if (batchImage == null || index >= count)
                return null;

            Bitmap img = null;

            int cutHeight = batchImage.Height;
            int cutWidth = batchImage.Width / count;

            img = new Bitmap(cutWidth, cutHeight, PixelFormat.Format32bppPArgb);
            Graphics g = Graphics.FromImage(img);

            Rectangle dstRect = new Rectangle(0, 0, cutWidth, cutHeight);
            g.DrawImage(batchImage, dstRect, index * cutWidth, 0, cutWidth, cutHeight, GraphicsUnit.Pixel);
            g.Dispose();

            return img;
        }

        /// <summary>
        /// Works on a new bitmap made from the source. Every pixel whose ARGB equals pure red
        /// becomes colorRed, and every pure blue pixel becomes colorBlue. All other pixels stay as
        /// they are, including near-red ones with a different alpha.
        /// </summary>
        internal static Image Replace2Colors(Image sourceImage, Color colorRed, Color colorBlue)
        {
            int oldRed = Color.Red.ToArgb();
            int newRed = colorRed.ToArgb();

            int oldBlue = Color.Blue.ToArgb();
            int newBlue = colorBlue.ToArgb();

            Bitmap b = new Bitmap(sourceImage);
            int width = b.Width;
            int height = b.Height;

            BitmapData data = b.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, b.PixelFormat);
            IntPtr ptr = data.Scan0;

            // Declare an array to hold the bytes of the bitmap.
            int bytes = width * height;
            int[] rgbValues = new int[bytes];

            // Copy the ARGB values into the array.
            Marshal.Copy(ptr, rgbValues, 0, bytes);

            for (int index = 0; index < bytes; index++)
            {
                int argBint32 = rgbValues[index];
                if (argBint32 == oldRed)
                    rgbValues[index] = newRed;
                else if (argBint32 == oldBlue)
                    rgbValues[index] = newBlue;
            }

            Marshal.Copy(rgbValues, 0, ptr, bytes);

            b.UnlockBits(data);
            return b;
        }

		/// <summary>
		/// Verifies whether the caller's assembly signature is the same as one of the
		/// digitally signed products.
		/// </summary>
		/// <param name="callingAsm">Caller's assembly</param>
		/// <returns>true if assemblies are the same, otherwise false</returns>
		internal static bool CheckKnownSignatures(System.Reflection.Assembly callingAsm)
		{
			var name = callingAsm.GetName(false);
			if (!name.Version.Equals(_version)) 
				return false;
			bool docDetected = false;
			// The attribute is matched by type name only, so any attribute class with that name
			// counts.
			foreach (object attr in callingAsm.GetCustomAttributes(true))
			{
				if (attr.GetType().Name == "C1ProductInfoAttribute")
				{
					docDetected = true;
					break;
				}
			}
			if (docDetected)
			{
				// We are allowing only documents API to pass, since it is necessary 
				// for the correct rendering of embedded controls.
				var publicKey = name.GetPublicKey();
				if (CheckSignature(publicKey, _c1DocumentSignature) ||
					CheckSignature(publicKey, _c1WinReportsSignature))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The lengths must match first. Then the bytes are compared eight per iteration, failing
		/// at the first difference.
		/// </summary>
		private static bool CheckSignature(byte[] arr, byte[] src)
		{
			if (arr.Length != src.Length)
				return false;
			for (int i = 0; i < arr.Length; i += 8)
			{
				if (arr[i] != src[i] || arr[i + 1] != src[i + 1] || arr[i + 2] != src[i + 2] ||
					arr[i + 3] != src[i + 3] || arr[i + 4] != src[i + 4] || arr[i + 5] != src[i + 5] ||
					arr[i + 6] != src[i + 6] || arr[i + 7] != src[i + 7])
				{
					return false;
				}
			}
			return true;
		}
	}
}
