/*
 * Writes PDF form fields, link annotations and named-destination targets as numbered PDF objects
 * through the document writer. A PdfAcrofield writes its merged field and widget dictionary, then
 * its appearance streams as form XObjects, then any push button action chains. References to those
 * later objects are computed as fixed offsets from the field's own ID, so the write order and
 * GetObjectCount must agree with those offsets. In a radio group, the first member writes a parent
 * field, and later members read its ID through group[0]._af, so the first member must be written
 * before the rest.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace C1.TorveRex
{
	/// <summary>
	/// A form field placed on a page: the field dictionary merged with its widget annotation,
	/// then its appearance streams, then (push buttons) its actions. A radio group's first member
	/// also writes the group's parent field before its own objects. GetObjectCount gives the
	/// number of objects written, which push button GotoPage actions count on.
	/// </summary>
	internal class PdfAcrofield
	{
		internal PdfFieldBase _field;
		internal PdfFont _font;
		/// <summary>
		/// ID of the widget object, set in Write; the appearance streams take the IDs right after
		/// it.
		/// </summary>
		internal int _objID;
		internal PdfPage _page;
		internal int _pageIndex;
		/// <summary>
		/// -1 means the field has no parent; only radio group members get one, from WriteGroup.
		/// </summary>
		internal int _parentID;
		// rectangle in PDF coordinates (bottom-left origin)
		internal RectangleF _rc;

		internal PdfAcrofield(PdfFieldBase field, PdfPage page, RectangleF rc)
		{
			_field = field;
			_page = page;
			_rc = rc;
			_pageIndex = -1;
			_parentID = -1;
		}

		public string Name
		{
			get { return _field.Name; }
		}

		/// <summary>
		/// True only for a radio button whose name another radio button in doc._acrofields shares
		/// and which comes first in that list; a lone radio button is no leader and writes no
		/// parent.
		/// </summary>
		bool IsGroupLeader(TorveRexDocumentBase doc)
		{
			if (!(_field is PdfRadioButton))
				return false;
			int count = 0;
			PdfAcrofield first = null;
			foreach (PdfAcrofield af in doc._acrofields)
				if (af._field is PdfRadioButton && af.Name == Name)
				{
					if (first == null)
						first = af;
					count++;
				}
			return count > 1 && first == this;
		}

		/// <summary>
		/// Checks and radios write a widget and on and off appearances, three objects, plus one for
		/// a group parent; for three radios named alike the first counts 4, the others 3. Other
		/// fields count a widget and one appearance, plus each action's own count.
		/// </summary>
		internal int GetObjectCount(TorveRexDocumentBase doc)
		{
			if (_field is PdfRadioCheckBase)
				return 3 + (IsGroupLeader(doc) ? 1 : 0);
			int count = 2;
			PdfPushButton button = _field as PdfPushButton;
			if (button != null)
				foreach (List<PdfPushButton.Action> actions in button.Actions)
					foreach (PdfPushButton.Action action in actions)
						count += action.GetObjectCount(doc);
			return count;
		}

		internal void Write(TorveRexDocumentBase doc, PdfRadioButton[] group)
		{
			string onState = "/Yes";
			if (group != null)
			{
				// The on state name is the 1-based position in the group, so the third member uses
				// /Opt3; a field outside a group uses /Yes.
				onState = "/Opt" + (Array.IndexOf(group, _field) + 1);
				// The leader writes the parent before its own widget, so the parent's Kids
				// references line up; the others copy the leader's _parentID.
				if (group[0] == _field)
					WriteGroup(doc, group);
				else
					_parentID = group[0]._af._parentID;
			}
			// The AP and action references below assume the objects written after this one get the
			// next IDs in turn.
			_objID = doc.BeginObj("Acrofield");
			doc.BeginDict();
			doc.AddDictEntry("Type", "/Annot");
			doc.AddDictEntry("Subtype", "/Widget");
			// Because _rc uses a bottom-left origin, RectangleF.Top is the lower edge, so this
			// gives the lower-left and then the upper-right corner.
			doc.AddDictEntry("Rect", string.Format("[{0} {1} {2} {3}]", doc.FmtDouble(_rc.Left), doc.FmtDouble(_rc.Top), doc.FmtDouble(_rc.Right), doc.FmtDouble(_rc.Bottom)));
			// Annotation flag 2 hides the widget; flag 4 makes it print.
			doc.AddDictEntry("F", _field.Visibility == FieldVisibility.Hidden ? 2 : 4);
			// A group member leaves its name to the parent, so T and TU go only on a field without
			// one.
			if (_parentID != -1)
				doc.AddDictEntry("Parent", doc.FmtReference(_parentID));
			else
			{
				doc.AddDictEntry("T", _field.Name, true);
				if (_field.ToolTip.Length > 0)
					doc.AddDictEntry("TU", _field.ToolTip, true);
			}
			WriteMK(doc);
			if (_field.BorderWidth != FieldBorderWidth.None)
				doc.AddDictEntry("BS", string.Format("<< /W {0} /S /S >>", (int)_field.BorderWidth));
			PdfRadioCheckBase check = _field as PdfRadioCheckBase;
			if (check != null)
			{
				string state = check.Checked ? onState : "/Off";
				// For group members FT, Ff and V live on the parent written by WriteGroup.
				if (group == null)
				{
					doc.AddDictEntry("FT", "/Btn");
					// 0xC000 sets the NoToggleToOff and Radio flag bits.
					doc.AddDictEntry("Ff", (int)_field._options | (_field is PdfRadioButton ? 0xC000 : 0));
					doc.AddDictEntry("V", state);
					doc.AddDictEntry("DV", "/Off");
				}
				doc.AddDictEntry("AS", state);
				doc.AddDictEntry("DA", string.Format("/ZaDb 0 Tf {0}", doc.GetColorText(ForeColor, true).Trim()), true);
				// The on appearance is at _objID+1 and the off appearance at _objID+2, matching
				// the write order further down.
				doc.AddDictEntry("AP", string.Format("<< /N << {0} {1} /Off {2} >> >>", onState, doc.FmtReference(_objID + 1), doc.FmtReference(_objID + 2)));
			}
			else
			{
				// The index in doc._fonts gives the /F resource name that WriteAppearance
				// declares.
				int fontIndex = doc._fonts.IndexOf(_font);
				float size = _field.Font != null ? _field.Font.SizeInPoints : 12;
				doc.AddDictEntry("DA", string.Format("/F{0} {1} Tf {2}", fontIndex, doc.FmtDouble(size), doc.GetColorText(ForeColor, true).Trim()), true);
				doc.AddDictEntry("Ff", (int)_field._options);
				doc.AddDictEntry("AP", string.Format("<< /N {0} >>", doc.FmtReference(_objID + 1)));
				if (_field is PdfPushButton)
					doc.AddDictEntry("FT", "/Btn");
				else
				{
					doc.AddDictEntry("FT", _field is PdfComboListBase ? "/Ch" : "/Tx");
					doc.AddDictEntry("V", _field.Text, true);
					doc.AddDictEntry("DV", _field.DefaultText, true);
				}
				PdfTextBox textBox = _field as PdfTextBox;
				if (textBox != null)
				{
					// Q is 0 for left, 1 for centred and 2 for right aligned text.
					doc.AddDictEntry("Q", textBox.Alignment == StringAlignment.Center ? 1 : textBox.Alignment == StringAlignment.Far ? 2 : 0);
					if (textBox.MaxLength > 0)
						doc.AddDictEntry("MaxLen", textBox.MaxLength);
				}
				PdfComboListBase list = _field as PdfComboListBase;
				if (list != null)
				{
					StringBuilder sb = new StringBuilder("[");
					foreach (string item in list.Items)
						sb.Append(doc.FmtText(item ?? string.Empty)).Append(' ');
					doc.AddDictEntry("Opt", sb.ToString().TrimEnd() + "]");
				}
				// Only the /A and /AA references are added here; the action objects are written
				// after the appearance stream.
				WriteActionEntries(doc);
			}
			doc.EndDict();
			doc.EndObj();

			// On comes before off because the AP entry expects them in that order.
			if (check != null)
			{
				WriteCheckAppearance(doc, true);
				WriteCheckAppearance(doc, false);
			}
			else
			{
				WriteAppearance(doc);
				WriteActions(doc);
			}
		}

		Color ForeColor
		{
			// A fully transparent fore colour falls back to black.
			get { return _field.ForeColor.A == 0 ? Color.Black : _field.ForeColor; }
		}

		/// <summary>
		/// Member i's widget is expected at _parentID + 1 + 3 * i, because each member writes three
		/// objects straight after the parent; a parent at 10 gives kids 11, 14 and 17. V takes the
		/// first checked member's /Opt name, or /Off.
		/// </summary>
		void WriteGroup(TorveRexDocumentBase doc, PdfRadioButton[] group)
		{
			// the parent comes first, the members' widgets follow, three objects each
			_parentID = doc.BeginObj("Radio group (acrofield)");
			string value = "/Off";
			StringBuilder kids = new StringBuilder("[");
			for (int i = 0; i < group.Length; i++)
			{
				kids.Append(doc.FmtReference(_parentID + 1 + 3 * i)).Append(' ');
				if (group[i].Checked && value == "/Off")
					value = "/Opt" + (i + 1);
			}
			doc.BeginDict();
			doc.AddDictEntry("FT", "/Btn");
			doc.AddDictEntry("T", Name, true);
			doc.AddDictEntry("Ff", (int)_field._options | 0xC000);
			doc.AddDictEntry("V", value);
			doc.AddDictEntry("Kids", kids.ToString().TrimEnd() + "]");
			doc.EndDict();
			doc.EndObj();
		}

		/// <summary>
		/// The appearance characteristics: background, border colour, rotation, and a caption,
		/// which for push buttons is the field text.
		/// </summary>
		void WriteMK(TorveRexDocumentBase doc)
		{
			StringBuilder mk = new StringBuilder("<<");
			if (_field.BackColor.A != 0)
				mk.AppendFormat(" /BG [{0}]", doc.FmtColor(_field.BackColor));
			if (_field.BorderWidth != FieldBorderWidth.None && _field.BorderColor.A != 0)
				mk.AppendFormat(" /BC [{0}]", doc.FmtColor(_field.BorderColor));
			if (_field.Rotation != 0)
				mk.AppendFormat(" /R {0}", (int)_field.Rotation);
			if (_field is PdfRadioCheckBase)
				mk.AppendFormat(" /CA {0}", doc.FmtText(((PdfRadioCheckBase)_field).CheckmarkType == CheckmarkType.Circle ? "l" : "4"));
			if (_field is PdfPushButton && _field.Text.Length > 0)
				mk.AppendFormat(" /CA {0}", doc.FmtText(_field.Text));
			doc.AddDictEntry("MK", mk.Append(" >>").ToString());
		}

		/// <summary>
		/// Background and border of an appearance stream of size w x h.
		/// </summary>
		void WriteFrame(TorveRexDocumentBase doc, StringBuilder sb, float w, float h)
		{
			// The border is drawn inset by half its width so the whole line stays inside the box:
			// w 100, h 20, width 2 strokes a 98 x 18 rectangle at 1,1.
			if (_field.BackColor.A != 0)
				sb.AppendFormat("{0}0 0 {1} {2} re f\r\n", doc.GetColorText(_field.BackColor, true), doc.FmtDouble(w), doc.FmtDouble(h));
			int bw = (int)_field.BorderWidth;
			if (bw > 0 && _field.BorderColor.A != 0)
				sb.AppendFormat("{0}{1} w {2} {2} {3} {4} re S\r\n", doc.GetColorText(_field.BorderColor, false), bw,
					doc.FmtDouble(bw / 2f), doc.FmtDouble(w - bw), doc.FmtDouble(h - bw));
		}

		void WriteFormObj(TorveRexDocumentBase doc, StringBuilder sb, string resources)
		{
			// Code page 28591 maps each char to one byte; BBox starts at 0,0, so the stream draws
			// in box coordinates.
			doc.WriteStreamObj("Appearance (acrofield)", Encoding.GetEncoding(28591).GetBytes(sb.ToString()),
				"Type", "/XObject", "Subtype", "/Form",
				"BBox", string.Format("[0 0 {0} {1}]", doc.FmtDouble(_rc.Width), doc.FmtDouble(_rc.Height)),
				"Resources", resources);
		}

		void WriteCheckAppearance(TorveRexDocumentBase doc, bool on)
		{
			float w = _rc.Width, h = _rc.Height;
			StringBuilder sb = new StringBuilder();
			WriteFrame(doc, sb, w, h);
			if (on)
			{
				string mark = ((PdfRadioCheckBase)_field).CheckmarkType == CheckmarkType.Circle ? "6C" : "34";
				// The mark is 80% of the shorter side and roughly centred: a 20 x 20 box gives
				// size 16, placed at 4, 4.4.
				float size = Math.Min(w, h) * 0.8f;
				sb.AppendFormat("q BT /ZaDb {0} Tf {1}{2} {3} Td <{4}> Tj ET Q\r\n", doc.FmtDouble(size), doc.GetColorText(ForeColor, true),
					doc.FmtDouble((w - size * 0.75f) / 2), doc.FmtDouble((h - size * 0.7f) / 2), mark);
			}
			// All check appearances share one ZapfDingbats font object, held in
			// doc._acrofields._zadbObjID.
			WriteFormObj(doc, sb, string.Format("<< /Font << /ZaDb {0} >> >>", doc.FmtReference(doc._acrofields._zadbObjID)));
		}

		/// <summary>
		/// The normal appearance of text, choice and push button fields: frame, image and the
		/// text (asterisks for passwords) centred vertically.
		/// </summary>
		void WriteAppearance(TorveRexDocumentBase doc)
		{
			float w = _rc.Width, h = _rc.Height;
			StringBuilder sb = new StringBuilder();
			WriteFrame(doc, sb, w, h);
			StringBuilder resources = new StringBuilder("<< ");
			PdfPushButton button = _field as PdfPushButton;
			if (button != null && button._img != null)
			{
				// The cm matrix scales the image to fill the whole box.
				sb.AppendFormat("q {0} 0 0 {1} 0 0 cm /I{2} Do Q\r\n", doc.FmtDouble(w), doc.FmtDouble(h), button._imageIndex);
				resources.AppendFormat("/XObject << /I{0} {1} >> ", button._imageIndex, doc.FmtReference(button._img._objID));
			}
			string text = _field.Text;
			PdfTextBox textBox = _field as PdfTextBox;
			if (textBox != null && textBox.IsPassword)
				text = new string('*', text.Length);
			if (_font != null)
			{
				int index = doc._fonts.IndexOf(_font);
				resources.AppendFormat("/Font << /F{0} {1} >> ", index, doc.FmtReference(_font._objID));
				if (text.Length > 0)
				{
					float size = _field.Font.SizeInPoints;
					// Glyph widths are in thousandths of the font size: 500 units at 12 points
					// gives 6 points.
					float width = _font.MeasureWidth(text) * size / 1000f;
					// Left aligned text starts 2 points past the border; right aligned text keeps
					// the same gap from the right edge.
					float x = 2 + (int)_field.BorderWidth;
					StringAlignment align = textBox != null ? textBox.Alignment : button != null ? StringAlignment.Center : StringAlignment.Near;
					if (align == StringAlignment.Center)
						x = (w - width) / 2;
					else if (align == StringAlignment.Far)
						x = w - width - x;
					// Centres the line vertically: h 20, size 10, Ascent 800 and Descent -200 give
					// y = (20 - 8 - 2) / 2 = 5.
					float y = (h - size * _font.Ascent / 1000f + size * _font.Descent / 1000f) / 2;
					// /Tx BMC marks the text as the field's variable content.
					sb.AppendFormat("/Tx BMC q BT /F{0} {1} Tf {2}{3} {4} Td {5} Tj ET Q EMC\r\n", index, doc.FmtDouble(size), doc.GetColorText(ForeColor, true),
						doc.FmtDouble(x), doc.FmtDouble(y), TorveRexDocumentBase.FmtHex(_font.GetBytes(text, doc.EmbedTrueTypeFonts, false)));
				}
			}
			WriteFormObj(doc, sb, resources.Append(">>").ToString());
		}

		/// <summary>
		/// /A for the first Released action, /AA for the other events; each list is a chain of
		/// actions linked by /Next, written after the appearance stream in enumeration order.
		/// </summary>
		void WriteActionEntries(TorveRexDocumentBase doc)
		{
			PdfPushButton button = _field as PdfPushButton;
			if (button == null)
				return;
			// The first action follows the single appearance stream at _objID+1, and each event's
			// chain starts after every object of the chains before it. These IDs assume
			// WriteActions writes the lists in this same event order.
			int id = _objID + 2;
			StringBuilder aa = new StringBuilder();
			foreach (ButtonStateChange change in new[] { ButtonStateChange.Released, ButtonStateChange.Pressed, ButtonStateChange.GotFocus,
				ButtonStateChange.LostFocus, ButtonStateChange.MouseEnter, ButtonStateChange.MouseLeave })
			{
				List<PdfPushButton.Action> actions = button.Actions[change];
				if (actions.Count == 0)
					continue;
				switch (change)
				{
					// Released is the main action /A; the other events use the /AA keys D, Fo, Bl,
					// E and X.
					case ButtonStateChange.Released: doc.AddDictEntry("A", doc.FmtReference(id)); break;
					case ButtonStateChange.Pressed: aa.AppendFormat(" /D {0}", doc.FmtReference(id)); break;
					case ButtonStateChange.GotFocus: aa.AppendFormat(" /Fo {0}", doc.FmtReference(id)); break;
					case ButtonStateChange.LostFocus: aa.AppendFormat(" /Bl {0}", doc.FmtReference(id)); break;
					case ButtonStateChange.MouseEnter: aa.AppendFormat(" /E {0}", doc.FmtReference(id)); break;
					case ButtonStateChange.MouseLeave: aa.AppendFormat(" /X {0}", doc.FmtReference(id)); break;
				}
				foreach (PdfPushButton.Action action in actions)
					id += action.GetObjectCount(doc);
			}
			if (aa.Length > 0)
				doc.AddDictEntry("AA", "<<" + aa + " >>");
		}

		void WriteActions(TorveRexDocumentBase doc)
		{
			PdfPushButton button = _field as PdfPushButton;
			if (button == null)
				return;
			foreach (List<PdfPushButton.Action> actions in button.Actions)
				for (int i = 0; i < actions.Count; i++)
					actions[i].Write(doc, button, i < actions.Count - 1);
		}
	}

	/// <summary>
	/// A named destination: the place on a page that links to "#name" go to.
	/// </summary>
	internal class PdfTarget : PdfAnnotation
	{
		internal string _name;

		internal PdfTarget(string name, PdfPage page, RectangleF rc)
			: base(page, rc)
		{
			_name = name;
		}

		internal override void Prepare(TorveRexDocumentBase doc)
		{
		}
	}

	/// <summary>
	/// A link annotation: "#name" goes to the named target, other texts are URIs.
	/// </summary>
	internal class PdfLink : PdfAnnotation
	{
		internal string _url;

		internal PdfLink(string url, PdfPage page, RectangleF rc)
			: base(page, rc)
		{
			_url = url;
		}

		internal override void Prepare(TorveRexDocumentBase doc)
		{
		}

		internal void Write(TorveRexDocumentBase doc)
		{
			_objID = doc.BeginObj("Link annotation");
			doc.BeginDict();
			doc.AddDictEntry("Type", "/Annot");
			doc.AddDictEntry("Subtype", "/Link");
			doc.AddDictEntry("Rect", string.Format("[{0} {1} {2} {3}]", doc.FmtDouble(_rc.Left), doc.FmtDouble(_rc.Top), doc.FmtDouble(_rc.Right), doc.FmtDouble(_rc.Bottom)));
			// A zero border width draws no box around the link.
			doc.AddDictEntry("Border", "[0 0 0]");
			// A leading '#' names a destination, which is written without the '#'; anything else
			// becomes a URI action.
			if (_url.StartsWith("#"))
				doc.AddDictEntry("Dest", TorveRexDocumentBase.FmtName(_url.Substring(1)));
			else
				doc.AddDictEntry("A", string.Format("<< /S /URI /URI {0} >>", doc.FmtText(_url)));
			doc.EndDict();
			doc.EndObj();
		}
	}
}
