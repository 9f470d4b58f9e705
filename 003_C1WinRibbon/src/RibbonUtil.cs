/*
 * Static helpers for ribbon element trees. They walk element lists to collect accessibility and
 * key-tip targets, test hot, clickable and dirty state along parent chains, and resolve fonts.
 * They also strip items out of the Quick Access Toolbar (QAT) before a tab, group or item goes
 * away, find items by name, and turn mnemonics or QAT positions into key tips. Most methods
 * recurse, either through an element's Children or through an item's Items, RightPaneItems and
 * ExtraItems collections. The class also holds process-wide static state: a lock object, a shared
 * empty element list, a form reference, an MDI flag, and the version and public keys used by
 * CheckKnownSignatures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	internal static class RibbonUtil
	{
		internal static object RibbonLock = new object();
		/// <summary>
		/// A single element list with a null owner, shared by every caller that reads it.
		/// </summary>
		internal static C1.Framework.ElementList EmptyElementList = new C1.Framework.ElementList(null);

		internal static C1RibbonForm FormCreatingHandle;
		internal static bool PostMdiActivate;

		/// <summary>
		/// Public key blobs, compared byte for byte against a caller's key in CheckSignature and
		/// never parsed.
		/// </summary>
		static readonly byte[] _c1DocumentSignature = Convert.FromBase64String(
			"ACQAAASAAACUAAAABgIAAAAkAABSU0ExAAQAAAEAAQAZBAEO4X2DkDa7N1a8ea4AT/hms5J2" +
			"zMwJq73NOOMuG6F34SZRt907w69oV/wp334dNEJFb0mH+2+3FmQYJgBA94MbwWLcu0zu5UI2" +
			"4Dka1+UQFJ5an3R1QJjKL9uKKL3wvsO2MUcNMx3h2gWvilXBZVc0F270qVHVKK6ZnRa/nA==");
		static readonly byte[] _c1WinReportsSignature = Convert.FromBase64String(
			"ACQAAASAAACUAAAABgIAAAAkAABSU0ExAAQAAAEAAQCj9mVPeOfYyTLyZq8Ubouywm33eqEb" +
			"WAQu1MjEqKnAHC5zknSREVI8XM+H7HWK261vKC+l9fIIK/nQW2q2ShH67nKxitzbkQRfAz/W" +
			"cs2dgtTRZyv+HGbDcZUdv/aL5ZKuUEBc/+erOuNk4nRC8hQ5HsZJ5Q/6cUBlM5DgaxtY0Q==");

		/// <summary>
		/// The version of this assembly. CheckKnownSignatures rejects any caller whose version
		/// differs from it.
		/// </summary>
		private static Version _version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

		internal static void LockRequested(int i)
		{ }
		internal static void LockEntered(int i)
		{ }
		internal static void LockReleased(int i)
		{ }

		/// <summary>
		/// Returns true only when all three hold: the caller has exactly this assembly's version,
		/// it carries an attribute whose type's simple name is C1ProductInfoAttribute (matched by
		/// name, so the namespace is not checked), and its public key equals one of the two stored
		/// keys.
		/// </summary>
		internal static bool CheckKnownSignatures(Assembly callingAsm)
		{
			AssemblyName nm = callingAsm.GetName(false);
			if (!nm.Version.Equals(_version))
				return false;

			bool hasInfoAttribute = false;
			foreach (object att in callingAsm.GetCustomAttributes(true))
			{
				if (att.GetType().Name == "C1ProductInfoAttribute")
				{
					hasInfoAttribute = true;
					break;
				}
			}

			if (hasInfoAttribute)
			{
				byte[] arr = nm.GetPublicKey();
				if (CheckSignature(arr, _c1DocumentSignature) || CheckSignature(arr, _c1WinReportsSignature))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Lengths must match first. Each iteration then reads bytes i through i+7, so the shared
		/// length is expected to be a multiple of eight.
		/// </summary>
		private static bool CheckSignature(byte[] arr, byte[] src)
		{
			if (arr.Length != src.Length)
				return false;
			for (int i = 0; i < arr.Length; i += 8)
			{
				if (arr[i] != src[i] || arr[i+1] != src[i+1] ||
					arr[i+2] != src[i+2] || arr[i+3] != src[i+3] ||
					arr[i+4] != src[i+4] || arr[i+5] != src[i+5] ||
					arr[i+6] != src[i+6] || arr[i+7] != src[i+7])
					return false;
			}
			return true;
		}

		/// <summary>
		/// Builds a diagnostic label from Name, falling back to TextLabel, followed by the runtime
		/// type name in brackets. For example, an item named Save of type X gives "Save [X]", an
		/// item with neither name nor text gives "[X]", and a null item gives an empty string.
		/// </summary>
		internal static string GetItemLabel(IRibbonItem item)
		{
			string result = string.Empty;
			if (item != null)
			{
				string name = item.Name;
				if (string.IsNullOrEmpty(name))
					name = item.TextLabel;

				if (string.IsNullOrEmpty(name))
					result = string.Format("[{0}]", item.GetType().Name);
				else
					result = string.Format("{0} [{1}]", name, item.GetType().Name);
			}
			return result;
		}

		/// <summary>
		/// Flattens elements for accessibility. Toolbars and toggle groups are not added
		/// themselves; their children are enumerated recursively instead. Separators are skipped,
		/// and other ribbon elements are added when visible or auto-hidden. Non-ribbon XRibbonGroup
		/// elements are added only when visible.
		/// </summary>
		internal static void EnumAccItems(ArrayList list, C1.Framework.ElementList elementList)
		{
			if (elementList != null)
			{
				foreach (C1.Framework.Element element in elementList)
				{
					XRibbonElement ribbonElement = element as XRibbonElement;
					if (ribbonElement != null)
					{
						// process hierarchy ( GroupLauncher is child of a Group,
						// the Group is child of the RibbonToolBar )
						if (ribbonElement is XRibbonToolBar ||
							ribbonElement is XRibbonToggleGroup)
						{
							RibbonUtil.EnumAccItems(list, ribbonElement.Children);
						}
						else if (!(ribbonElement is XRibbonSeparator) &&
							(ribbonElement.Visible || ribbonElement.AutoHidden))
						{
							list.Add(ribbonElement);
						}
					}
					else if (element is XRibbonGroup && element.Visible)
					{
						list.Add(element);
					}
				}
			}
		}

		/// <summary>
		/// Collects visible key-tip owners and descends into toolbars and toggle groups. When the
		/// list's owner sits inside a ScrollablePanel, each element is measured against the panel's
		/// content bounds so that tips for elements scrolled mostly out of view are left out.
		/// </summary>
		internal static void EnumKeyTipElements(List<IKeyTipOwner> list, C1.Framework.ElementList elementList)
		{
			if (elementList != null)
			{
				C1.Framework.ScrollablePanel scrollablePanel = null;
				Rectangle viewportBounds = Rectangle.Empty;
				if (elementList.Owner != null)
				{
					scrollablePanel = elementList.Owner.GetParentOfType(typeof(C1.Framework.ScrollablePanel)) as C1.Framework.ScrollablePanel;
					if (scrollablePanel != null)
					{
						viewportBounds = scrollablePanel.ContentBounds;
					}
				}

				foreach (C1.Framework.Element element in elementList)
				{
					IKeyTipOwner keyTipElement = element as IKeyTipOwner;
					if (keyTipElement != null && element.Visible)
					{
						if (scrollablePanel != null)
						{
							Rectangle bounds = element.GetBounds(scrollablePanel);
							// hide keytip if over the moving edge of other panel:
							if (bounds.Top + 12 > viewportBounds.Bottom ||
								bounds.Bottom - 12 < viewportBounds.Top)
								continue;
						}
						list.Add(keyTipElement);
					}
					else if (element is XRibbonToolBar || element is XRibbonToggleGroup)
					{
						RibbonUtil.EnumKeyTipElements(list, element.Children);
					}
				}
			}
		}

		/// <summary>
		/// True only when all of these hold: the host is an undisposed XView, the element is
		/// visible and enabled, the mouse is in the view's window, the containing form (if any) is
		/// visible, and the cursor in client coordinates lies inside the element's bounds shrunk by
		/// its RTL-aware margins.
		/// </summary>
		internal static bool IsElementHot(C1.Framework.Element e)
		{
			bool result = false;
			C1.Framework.XView view = e.HostControl as C1.Framework.XView;
			if (view != null)
			{
				if (!view.IsDisposed && e.IsVisible && e.IsEnabled && Util.IsMouseInWindow(view.Handle))
				{
					Form form = view.FindForm();
					if (form == null || form.Visible)
					{
						Point pos = Cursor.Position;
						pos = view.PointToClient(pos);
						Rectangle bounds = view.GetBounds(e);
						bounds = e.RenderStyle.MarginsRtl.Deflate(bounds);
						result = bounds.Contains(pos);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Marks the element, all its descendants and, for drop-downs, the drop-down pane as dirty.
		/// Ancestors are marked upward only until the first one that is already dirty.
		/// </summary>
		internal static void SetElementDirty(C1.Framework.Element element)
		{
			for (C1.Framework.Element parent = element.Parent; parent != null && !parent.IsDirty; parent = parent.Parent)
				parent.SetFlags(C1.Framework.Element.ElementFlags.Dirty, true);

			element.SetFlags(C1.Framework.Element.ElementFlags.Dirty, true);
			if (element.HasChildren)
			{
				foreach (object o in element.Children)
					SetElementDirty((C1.Framework.Element)o);
			}
			if (element is XRibbonDropDownBase)
				SetElementDirty(((XRibbonDropDownBase)element).DropDownPane);
		}

		/// <summary>
		/// Climbs from the parent to the nearest enabled ancestor. Returns null if there is none,
		/// or if a disabled ancestor flagged NoHotTracking is reached first.
		/// </summary>
		internal static C1.Framework.Element FindEnabledParent(C1.Framework.Element e)
		{
			C1.Framework.Element result = e.Parent;
			while (result != null && !result.IsEnabled)
			{
				if (result.GetFlags(C1.Framework.Element.ElementFlags.NoHotTracking))
					return null;

				result = result.Parent;
			}
			return result;
		}

		/// <summary>
		/// Searches upward for an ancestor that is both enabled and hot. Any ancestor that fails
		/// this and carries NoHotTracking ends the search with false.
		/// </summary>
		internal static bool HasHotParent(C1.Framework.Element e)
		{
			C1.Framework.Element parent = e.Parent;
			while (parent != null && (!parent.IsEnabled || !parent.IsHot))
			{
				if (parent.GetFlags(C1.Framework.Element.ElementFlags.NoHotTracking))
					return false;

				parent = parent.Parent;
			}
			return (parent != null);
		}

		/// <summary>
		/// Requires the element to be enabled and visible and to have a host control. The host and
		/// every control above it must also be enabled and visible; with no host the result is
		/// false.
		/// </summary>
		internal static bool CanClick(XRibbonElement e)
		{
			bool result = false;
			if (e.IsEnabled && e.IsVisible)
			{
				Control control = e.HostControl;
				if (control != null)
				{
					result = true;
					while (control != null)
					{
						if (!control.Enabled || !control.Visible)
						{
							result = false;
							break;
						}
						control = control.Parent;
					}
				}
			}
			return result;
		}

        /// <summary>
        /// Starts at the item's owner, not the item itself, and walks the Owner chain. Returns the
        /// first non-null font found on a C1Ribbon or C1StatusBar, otherwise the system message box
        /// font.
        /// </summary>
        internal static Font GetFont(IRibbonItem item)
        {
            while (item != null)
            {
                item = item.Owner;
                C1Ribbon rb = item as C1Ribbon;
                if (rb != null && rb.Font != null)
                    return rb.Font;

                C1StatusBar sb = item as C1StatusBar;
                if (sb != null && sb.Font != null)
                    return sb.Font;

            }
            return SystemFonts.MessageBoxFont;
        }

		/// <summary>
		/// Tries Regular, then Italic, then Bold. Returns null when the family supports none of
		/// them, so callers must handle null.
		/// </summary>
		internal static Font CreateRegularFont(FontFamily family, float emSize)
		{
			if (family.IsStyleAvailable(FontStyle.Regular))
			{
				return new Font(family, emSize, FontStyle.Regular);
			}
			if (family.IsStyleAvailable(FontStyle.Italic))
			{
				return new Font(family, emSize, FontStyle.Italic);
			}
			if (family.IsStyleAvailable(FontStyle.Bold))
			{
				return new Font(family, emSize, FontStyle.Bold);
			}
			return null;
		}

		internal static void RemoveFromQat(RibbonQat qat, RibbonContextualTabGroup tabGroup)
		{
			foreach (RibbonTab tab in tabGroup.Tabs)
				RemoveFromQat(qat, tab);
		}
		// Tab will be removed soon:
		internal static void RemoveFromQat(RibbonQat qat, RibbonTab tab)
		{
			// Removal for each group is delegated to the group collection's RemoveGroupFromQat.
			RibbonGroupCollection groups = tab.Groups;
			foreach (RibbonGroup group in groups)
			{
				groups.RemoveGroupFromQat(group);
			}
		}

		// Group will be removed soon:
		internal static void RemoveFromQat(RibbonQat qat, RibbonGroup group)
		{
			// First clears the group's own items from the QAT through their collection. Then it
			// removes the group itself from both the QAT's Items and its MenuItems.
			RibbonItemCollection items = group.Items;
			foreach (RibbonItem item in items)
			{
				items.RemoveItemFromQat(item);
			}

			RibbonQatItemCollection itemCollection = qat.Items;
			int index = itemCollection.IndexOf(group);
			if (index >= 0)
			{
				RibbonItem item = itemCollection[index];
				// The QAT entry is detached before it is taken out of the collection and disposed
				// only after removal. The same order is used for every QAT entry removed in this
				// class.
				item.Detach();

				itemCollection.RemoveAt(index);
				item.Dispose();
			}

			itemCollection = qat.MenuItems;
			index = itemCollection.IndexOf(group);
			if (index >= 0)
			{
				RibbonItem item = itemCollection[index];
				item.Detach();

				itemCollection.RemoveAt(index);
				item.Dispose();
			}
		}

		internal static void RemoveFromQat(RibbonQat qat, RibbonItem item)
		{
			RibbonItemCollectionBase innerCollection;
			// Clears children from all three nested lists, each of which may be null, before
			// removing the item itself from the QAT's Items and MenuItems.
			innerCollection = item.GetItems(ItemListType.Items);
			if (innerCollection != null)
			{
				foreach (RibbonItem child in innerCollection)
				{
					innerCollection.RemoveItemFromQat(child);
				}
			}

			innerCollection = item.GetItems(ItemListType.RightPaneItems);
			if (innerCollection != null)
			{
				foreach (RibbonItem child in innerCollection)
				{
					innerCollection.RemoveItemFromQat(child);
				}
			}

			innerCollection = item.GetItems(ItemListType.ExtraItems);
			if (innerCollection != null)
			{
				foreach (RibbonItem child in innerCollection)
				{
					innerCollection.RemoveItemFromQat(child);
				}
			}

			RibbonQatItemCollection itemCollection = qat.Items;
			int index = itemCollection.IndexOf(item);
			if (index >= 0)
			{
				RibbonItem ribbonItem = itemCollection[index];
				ribbonItem.Detach();

				itemCollection.RemoveAt(index);
				ribbonItem.Dispose();
			}

			itemCollection = qat.MenuItems;
			index = itemCollection.IndexOf(item);
			if (index >= 0)
			{
				RibbonItem ribbonItem = itemCollection[index];
				ribbonItem.Detach();

				itemCollection.RemoveAt(index);
				ribbonItem.Dispose();
			}
		}

		/// <summary>
		/// At each level, every item in this collection is checked by Name before any child's
		/// Items, RightPaneItems and ExtraItems are searched, in that order. The first match is
		/// stored in result and true is returned; result is left unchanged when nothing matches.
		/// The name must be non-null, and the comparison is case-sensitive.
		/// </summary>
		internal static bool SearchItemByName(string name, RibbonItemCollectionBase coll, ref Component result)
		{
			ArrayList innerList = coll.GetInnerList();
			//first, search by this collection of ours
			for (int i = 0; i < innerList.Count; i++)
			{
				if (name.Equals(((RibbonItem)innerList[i]).Name))
				{
					result = (Component)innerList[i];
					return true;
				}
			}
			//second, search by child collection
			for (int i = 0; i < innerList.Count; i++)
			{
				IRibbonItem item = (IRibbonItem)innerList[i];
				coll = item.GetItems(ItemListType.Items);
				if (coll != null && SearchItemByName(name, coll, ref result)) return true;
				coll = item.GetItems(ItemListType.RightPaneItems);
				if (coll != null && SearchItemByName(name, coll, ref result)) return true;
				coll = item.GetItems(ItemListType.ExtraItems);
				if (coll != null && SearchItemByName(name, coll, ref result)) return true;
			}
			return false;
		}



		// Extract each character that follows an unescaped '&' in the text
		// and concatenate them to the key tip:
		internal static string GetKeyTipFromMnemonic(string text)
		{
			string keyTip = string.Empty;
			if (text != null)
			{
				for (int i = 0, size = text.Length; i < size; ++i)
				{
					// IndexOf returns -1 when no '&' remains, which makes i zero. An i equal to
					// size means a trailing '&' with nothing after it. Either case ends the scan.
					i = text.IndexOf('&', i) + 1;
					if (i <= 0 || i >= size)
						break; // no mnemonics
					// The loop's ++i then steps past the second '&' of a "&&" pair, so that
					// character is not taken as a prefix. For example, "Save && E&xit" yields "X",
					// and "&File" yields "F".
					if (text[i] == '&')
						continue; // escaped ampersand

					// got mnemonic char:
					keyTip += text.Substring(i, 1).ToUpper(CultureInfo.CurrentCulture);
				}
			}
			return keyTip;
		}

		/// <summary>
		/// The position is 1 plus the count of visible key-tip-owning QAT entries that come before
		/// this item. The owner must be a RibbonQat, or the cast throws.
		/// </summary>
		internal static string GetQatItemKeyTip(IRibbonItem ribbonItem)
		{
			int index = 1;
			RibbonQatItemCollection citems = ((RibbonQat)ribbonItem.Owner).Items;
			for (int i = 0; i < citems.Count; ++i)
			{
				RibbonItem item = citems[i];
				if (item == ribbonItem)
					break;
				XRibbonElement ribbonElement = item.XRibbonElement;

				if (ribbonElement is IKeyTipOwner && ribbonElement.Visible)
				{
					++index;
				}
			}

			string keyTip;
			// Positions 1–9 give "1".."9". Positions 10–18 give "09" down to "01" (computed as 19
			// − index): 12 gives "07". Positions 19–44 give "0A".."0Z": 20 gives character 65+1,
			// so "0B". Any later position gets an empty key tip.
			if (index <= 9)
				keyTip = index.ToString();
			else if (index <= 18)
				keyTip = (19 - index).ToString("00");
			else if (index <= 44)
				keyTip = "0" + ((char)(65 + index - 19)).ToString();
			else
				keyTip = string.Empty; //it's absolutely impossible to show keytips in the QAT region

			return keyTip;
		}

		internal static bool CanProcessMnemonic(object obj)
		{
			// Objects that are not controls, including null, return false.
			Control c = obj as Control;
			return c != null && CanProcessMnemonic(c); 
		}

		internal static bool CanProcessMnemonic(Control control)
		{
			// A control qualifies only if it and every ancestor are enabled and visible. The
			// recursion ends at a control with no parent.
			if (!control.Enabled || !control.Visible)
				return false;
			return control.Parent == null || CanProcessMnemonic(control.Parent);
		}

		/// <summary>
		/// Lazily yields, depth first, the IMnemonicElement that GetParentOfType returns for each
		/// visible, enabled content element. Only elements whose hotkey prefix is not None and
		/// whose string value matches the character per Control.IsMnemonic count. A hidden or
		/// disabled element prunes its whole subtree, and one IMnemonicElement may be yielded more
		/// than once.
		/// </summary>
		internal static IEnumerable<C1.Framework.IMnemonicElement> FindMnemonic(C1.Framework.Element element, char mnemonicChar)
		{
			if (element.IsVisible && element.IsEnabled)
			{
				C1.Framework.ContentElement elm = element as C1.Framework.ContentElement;
				if (elm != null && elm.RenderStyle.HotkeyPrefix != System.Drawing.Text.HotkeyPrefix.None)
				{
					string text = elm.GetValue() as string;
					if (text != null && Control.IsMnemonic(mnemonicChar, text))
					{
						C1.Framework.IMnemonicElement imne = elm.GetParentOfType(typeof(C1.Framework.IMnemonicElement)) as C1.Framework.IMnemonicElement;
						if (imne != null)
							yield return imne;
					}
				}

				if (element.HasChildren)
				{
					foreach (C1.Framework.Element childElement in element.Children)
					{
						foreach (C1.Framework.IMnemonicElement imne in FindMnemonic(childElement, mnemonicChar))
							yield return imne;
					}
				}
			}
		}

	}
}
