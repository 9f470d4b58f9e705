/*
 * Turns GDI comment records and selected drawing records, met while replaying an EMF metafile,
 * into PDF hyperlinks, form fields and font choices on a TorveRexDocument.
 * PdfExportProcessGdiComment is called once per record. A hyperlink start comment pushes a
 * PendingHyperlink onto a caller-owned stack. Later shape, text and bitmap records add their
 * transformed bounds to the top entry through CheckHyperlink and AddHyperlinkRect, and the
 * matching end comment pops that entry and emits one link per collected rectangle. Form-field
 * comments become push buttons, check boxes, radio buttons, text boxes or combo boxes. The stack,
 * the push-button action list and the font set are passed by ref so they persist across calls, and
 * each is created on first need.
 */
namespace C1.FenleVel
{
    using C1.TorveRex;
    using C1.Util.Win;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Holds no state of its own; everything that must survive from one record to the next travels
    /// in the ref arguments of PdfExportProcessGdiComment.
    /// </summary>
    internal static class PdfExportUtils
    {
        /// <summary>
        /// Adds a rectangle to the innermost pending hyperlink unless one of that link's rectangles
        /// already contains it. Before adding, the first rectangle of each other pending link that
        /// overlaps the new one is removed and replaced by up to four pieces: full-height left and
        /// right strips, and full-width top and bottom strips. Only non-empty pieces are kept, so
        /// the newest link owns the overlap area. Example: other rect (0,0,100,50) and new rect
        /// (40,10,20,20) leave (0,0,40,50), (0,0,100,10), (60,0,40,50) and (0,30,100,20).
        /// </summary>
        private static void AddHyperlinkRect(RectangleF rect, Stack<PendingHyperlink> pendingLinks)
        {
            // A null or empty stack means no link is open, and the rectangle is dropped.
            if ((pendingLinks != null) && (pendingLinks.Count > 0))
            {
                PendingHyperlink current = pendingLinks.Peek();
                bool contained = false;
                foreach (RectangleF existing in current.Rects)
                {
                    if (existing.Contains(rect))
                    {
                        contained = true;
                        break;
                    }
                }
                if (!contained)
                {
                    // ToArray takes a snapshot of the stack, top first, so every pending link,
                    // outer ones included, is visited; the current link is skipped by reference.
                    foreach (PendingHyperlink other in pendingLinks.ToArray())
                    {
                        if (other != current)
                        {
                            foreach (RectangleF otherRect in other.Rects)
                            {
                                RectangleF overlap = RectangleF.Intersect(otherRect, rect);
                                if (!overlap.IsEmpty)
                                {
                                    // After the pieces are appended the inner loop breaks in both
                                    // branches, so at most one rectangle per other link is split
                                    // on each call.
                                    other.Rects.Remove(otherRect);
                                    RectangleF leftPart = new RectangleF(otherRect.Left, otherRect.Top, overlap.Left - otherRect.Left, otherRect.Height);
                                    // RectangleF.IsEmpty is true for zero or negative width or
                                    // height, so a strip is dropped when the overlap touches that
                                    // edge of the old rectangle.
                                    if (!leftPart.IsEmpty)
                                    {
                                        other.Rects.Add(leftPart);
                                    }
                                    RectangleF topPart = new RectangleF(otherRect.Left, otherRect.Top, otherRect.Width, overlap.Top - otherRect.Top);
                                    if (!topPart.IsEmpty)
                                    {
                                        other.Rects.Add(topPart);
                                    }
                                    RectangleF rightPart = new RectangleF(overlap.Right, otherRect.Top, otherRect.Right - overlap.Right, otherRect.Height);
                                    if (!rightPart.IsEmpty)
                                    {
                                        other.Rects.Add(rightPart);
                                    }
                                    RectangleF bottomPart = new RectangleF(otherRect.Left, overlap.Bottom, otherRect.Width, otherRect.Bottom - overlap.Bottom);
                                    if (bottomPart.IsEmpty)
                                    {
                                        break;
                                    }
                                    other.Rects.Add(bottomPart);
                                    break;
                                }
                            }
                        }
                    }
                    // The new rectangle is added only after the other links have given up the
                    // overlapping area.
                    current.Rects.Add(rect);
                }
            }
        }

        /// <summary>
        /// Decodes a push button's serialized input actions and attaches each action that has a
        /// handler to the button under the matching state change. Click and MouseUp both map to
        /// Released, and user actions without a mapping are skipped. Empty input or a decoding
        /// exception leaves the button without actions. Each PDF action created is also appended to
        /// the ref list, which is created on first use, so the caller can reach all of them after
        /// the page is done.
        /// </summary>
        private static void AddPushButtonActions(PdfPushButton button, string actions, TorveRexDocument doc, ref List<PdfPushButton.Action> pendingPdfPushButtonActions)
        {
            if (!string.IsNullOrEmpty(actions))
            {
                InputActionCollection collection;
                try
                {
                    // Any exception from decoding is swallowed so that a bad action string does
                    // not stop the export of the field.
                    collection = InputActionCollection.DecodeFromString(actions);
                }
                catch
                {
                    return;
                }
                if ((collection != null) && (collection.Count > 0))
                {
                    foreach (InputAction action in collection)
                    {
                        if (action.ActionHandler != null)
                        {
                            ButtonStateChange stateChange;
                            switch (action.UserAction)
                            {
                                case UserActionEnum.Click:
                                    stateChange = ButtonStateChange.Released;
                                    break;

                                case UserActionEnum.Enter:
                                    stateChange = ButtonStateChange.GotFocus;
                                    break;

                                case UserActionEnum.Leave:
                                    stateChange = ButtonStateChange.LostFocus;
                                    break;

                                case UserActionEnum.MouseDown:
                                    stateChange = ButtonStateChange.Pressed;
                                    break;

                                case UserActionEnum.MouseUp:
                                    stateChange = ButtonStateChange.Released;
                                    break;

                                case UserActionEnum.MouseEnter:
                                    stateChange = ButtonStateChange.MouseEnter;
                                    break;

                                case UserActionEnum.MouseLeave:
                                    stateChange = ButtonStateChange.MouseLeave;
                                    break;

                                default:
                                    // `continue` moves on to the next action, so an unmapped user
                                    // action adds nothing to either list.
                                    continue;
                            }
                            // The handler receives the one-based current page of doc. A null
                            // result adds nothing to either the button or the pending list.
                            PdfPushButton.Action pdfAction = action.ActionHandler.ToPdfAction(doc.CurrentPage + 1, int.MaxValue);
                            if (pdfAction != null)
                            {
                                if (pendingPdfPushButtonActions == null)
                                {
                                    pendingPdfPushButtonActions = new List<PdfPushButton.Action>();
                                }
                                pendingPdfPushButtonActions.Add(pdfAction);
                                button.Actions[stateChange].Add(pdfAction);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns a hyperlink into the URL string passed to doc.AddLink. Page targets become "#page"
        /// plus a one-based number: First gives 1 and Last gives pageCount. Next and Previous step
        /// by the target's PageNo from pageNo and are clamped to 1..pageCount, while Absolute uses
        /// PageNo unchanged. Document-location targets take the page number from c1doc, or the page
        /// index plus one when c1doc is null. Any other target falls back to the trimmed PdfURL.
        /// Example: pageNo 3, pageCount 5 and Next with PageNo 4 gives "#page5".
        /// </summary>
        private static string BuildLinkURL(C1Hyperlink hlink, int pageNo, int pageCount, TorveRexDocument doc, TelviLor c1doc)
        {
            int firstPage = 1;
            int lastPage = pageCount;
            // An out-of-range pageNo, such as 0 or a number past pageCount, is replaced by the
            // document's current page plus one before any relative jump is computed.
            if ((pageNo < firstPage) || (pageNo > lastPage))
            {
                pageNo = doc.CurrentPage + 1;
            }
            if (hlink.LinkTarget is C1LinkTargetPage)
            {
                C1LinkTargetPage linkTarget = (C1LinkTargetPage) hlink.LinkTarget;
                // A jump type not listed here leaves the switch, fails the location check below
                // and ends at PdfURL.
                switch (linkTarget.PageJumpType)
                {
                    case PageJumpTypeEnum.First:
                        return ("#page" + firstPage);

                    case PageJumpTypeEnum.Last:
                        return ("#page" + lastPage);

                    case PageJumpTypeEnum.Next:
                        return ("#page" + Math.Min(pageNo + linkTarget.PageNo, lastPage));

                    case PageJumpTypeEnum.Previous:
                        return ("#page" + Math.Max(pageNo - linkTarget.PageNo, firstPage));

                    case PageJumpTypeEnum.Absolute:
                        return ("#page" + linkTarget.PageNo);
                }
            }
            if (hlink.LinkTarget is C1LinkTargetDocumentLocation)
            {
                C1LinkTargetDocumentLocation linkTarget = (C1LinkTargetDocumentLocation) hlink.LinkTarget;
                if (linkTarget != null)
                {
                    int pageIndex = linkTarget.Location.PageIndex;
                    // With c1doc present, the page's own PageNo is used instead of index plus one,
                    // so the number can differ from the position in the page list.
                    pageNo = (c1doc != null) ? c1doc.Pages[pageIndex].PageNo : (pageIndex + 1);
                    return ("#page" + pageNo);
                }
            }
            return hlink.PdfURL.Trim();
        }

        /// <summary>
        /// Passes drawing bounds to AddHyperlinkRect only while a link is open, so drawing outside
        /// any link region is ignored.
        /// </summary>
        private static void CheckHyperlink(RectangleF rect, Stack<PendingHyperlink> pendingLinks)
        {
            if ((pendingLinks != null) && (pendingLinks.Count > 0))
            {
                AddHyperlinkRect(rect, pendingLinks);
            }
        }

        /// <summary>
        /// Handles one metafile record whose data starts at the current position of br. GDI
        /// comments of the recognized kinds open or close a hyperlink or create a form field.
        /// Shape, text and bitmap records only feed their transformed bounds to the open hyperlink.
        /// Font-creation records choose a matching known font for the converter. Other record types
        /// and other comment kinds are ignored. The ref parameters carry state from record to
        /// record and are created when first needed.
        /// </summary>
        internal static void PdfExportProcessGdiComment(TorveRexDocument doc, PdfMetafileConverter meta, EmfPlusRecordType recordType, int flags, BinaryReader br, bool formFields, float metafileHorizontalResolution, float metafileVerticalResolution, C1MetafileInfo metafileInfo, TelviLor c1doc, bool allowCopyContent, int pageCount, int pageNo, ref Stack<PendingHyperlink> pendingLinks, ref List<PdfPushButton.Action> pendingPdfPushButtonActions, ref TelviLor.UniqueFonts fonts)
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfGdiComment:
                {
                    // The int before the comment kind is read and discarded so that the kind is
                    // read from the right offset.
                    br.ReadInt32();
                    uint commentKind = br.ReadUInt32();
                    switch (commentKind)
                    {
                        // Hyperlink start: the payload is a device rect followed by a
                        // length-prefixed UTF-16 tag.
                        case 0x88880002:
                        {
                            // The first four ints are read as raw values only to test for an
                            // all-zero area. The stream is then rewound so that ReadDeviceRect
                            // reads the same bytes as a rectangle.
                            long position = br.BaseStream.Position;
                            float areaX = br.ReadInt32();
                            float areaY = br.ReadInt32();
                            float areaWidth = br.ReadInt32();
                            float areaHeight = br.ReadInt32();
                            br.BaseStream.Position = position;
                            RectangleF rect = meta.ReadDeviceRect(br);
                            int tagLength = br.ReadInt32();
                            // The length counts UTF-16 characters, hence two bytes each.
                            byte[] bytes = br.ReadBytes(tagLength * 2);
                            string tag = Encoding.Unicode.GetString(bytes);
                            C1Hyperlink hyperlink = null;
                            // A tag that does not parse is not treated as an error; the comment is
                            // simply ignored and nothing is pushed.
                            try
                            {
                                hyperlink = C1Hyperlink.FromMetafileTag(tag);
                            }
                            catch
                            {
                                hyperlink = null;
                            }
                            if (hyperlink != null)
                            {
                                if (pendingLinks == null)
                                {
                                    pendingLinks = new Stack<PendingHyperlink>();
                                }
                                // AreaSpecified is false only when all four raw values are zero,
                                // because the inner test then yields areaHeight != 0, which is
                                // false. A link without an area collects rectangles only from the
                                // drawing records that follow it.
                                PendingHyperlink pending = new PendingHyperlink {
                                    Hyperlink = hyperlink,
                                    AreaSpecified = ((areaX == 0f) && ((areaY == 0f) && ((areaWidth == 0f) && (areaHeight == 0f)))) ? (areaHeight != 0f) : true
                                };
                                // The link is pushed even when it has no area, so nested starts
                                // stack up and the next end comment closes the innermost one.
                                pendingLinks.Push(pending);
                                if (pending.AreaSpecified)
                                {
                                    // Rescales the rect from the metafile's own DPI to the export
                                    // resolution; for example, X 96 with a horizontal resolution
                                    // of 72 and DpiX 96 becomes 72.
                                    rect.X = (rect.X * metafileHorizontalResolution) / metafileInfo.DpiX;
                                    rect.Y = (rect.Y * metafileVerticalResolution) / metafileInfo.DpiY;
                                    rect.Width = (rect.Width * metafileHorizontalResolution) / metafileInfo.DpiX;
                                    rect.Height = (rect.Height * metafileVerticalResolution) / metafileInfo.DpiY;
                                    AddHyperlinkRect(rect, pendingLinks);
                                }
                            }
                            return;
                        }
                        // Hyperlink end: pops the innermost link and emits one link per collected
                        // rectangle. An end comment with no open link is ignored.
                        case 0x88880003:
                        {
                            if ((pendingLinks == null) || (pendingLinks.Count <= 0))
                            {
                                return;
                            }
                            PendingHyperlink pending = pendingLinks.Pop();
                            string url = BuildLinkURL(pending.Hyperlink, pageNo, pageCount, doc, c1doc);
                            // An empty URL drops the link together with all of its rectangles.
                            if ((url != null) && (url.Length > 0))
                            {
                                foreach (RectangleF linkRect in pending.Rects)
                                {
                                    doc.AddLink(url, linkRect);
                                }
                            }
                            return;
                        }
                        // Form field: handled only when formFields is set; otherwise the payload
                        // is not read and nothing is added.
                        case 0x88880005:
                            if (formFields)
                            {
                                RectangleF sourceRect;
                                RectangleF fieldRect = meta.ReadDeviceRect(br);
                                // sourceRect keeps metafile coordinates for drawing labels and for
                                // SkipImageRect, while fieldRect is scaled for the field widget.
                                // Both axes use the horizontal scale.
                                sourceRect = fieldRect;
                                float scale = metafileHorizontalResolution / metafileInfo.DpiX;
                                fieldRect.X *= scale;
                                fieldRect.Y *= scale;
                                fieldRect.Width *= scale;
                                fieldRect.Height *= scale;
                                PdfFieldType fieldType = (PdfFieldType) br.ReadInt32();
                                // The payload has a fixed field order, so values not used here are
                                // still read to keep the later fields aligned.
                                br.ReadInt32();
                                br.ReadInt32();
                                Color.FromArgb(br.ReadInt32());
                                Color color = Color.FromArgb(br.ReadInt32());
                                string fontName = Encoding.Unicode.GetString(br.ReadBytes(br.ReadInt32() * 2));
                                float fontSize = br.ReadSingle();
                                FontStyle style = (FontStyle) br.ReadInt32();
                                br.ReadInt32();
                                int hasBorder = br.ReadInt32();
                                int radioGroup = br.ReadInt32();
                                string value = Encoding.Unicode.GetString(br.ReadBytes(br.ReadInt32() * 2));
                                // When copying content is not allowed, the initial value is
                                // dropped. Text boxes and combo boxes then start empty, and check
                                // boxes and radio buttons start unchecked.
                                if (!allowCopyContent)
                                {
                                    value = string.Empty;
                                }
                                string toolTip = Encoding.Unicode.GetString(br.ReadBytes(br.ReadInt32() * 2));
                                string text = Encoding.Unicode.GetString(br.ReadBytes(br.ReadInt32() * 2));
                                string name = Encoding.Unicode.GetString(br.ReadBytes(br.ReadInt32() * 2));
                                string actions = Encoding.Unicode.GetString(br.ReadBytes(br.ReadInt32() * 2));
                                switch (fieldType)
                                {
                                    case PdfFieldType.PushButton:
                                    {
                                        PdfPushButton button = new PdfPushButton();
                                        AddPushButtonActions(button, actions, doc, ref pendingPdfPushButtonActions);
                                        if (hasBorder != 0)
                                        {
                                            button.BorderWidth = FieldBorderWidth.Thin;
                                            button.BorderStyle = FieldBorderStyle.Solid;
                                            button.BorderColor = SystemColors.ControlDarkDark;
                                        }
                                        // The push button's font keeps the unscaled size from the
                                        // payload, whereas the check box and radio labels below
                                        // divide it by scale.
                                        button.Font = new Font(fontName, fontSize, style);
                                        button.ToolTip = toolTip;
                                        // An empty name leaves Name unset on the field.
                                        if (name != string.Empty)
                                        {
                                            button.Name = name;
                                        }
                                        button.Value = value;
                                        doc.AddField(button, fieldRect);
                                        // Each field kind stores its unscaled source area in
                                        // meta.SkipImageRect before the record is finished.
                                        meta.SkipImageRect = sourceRect;
                                        break;
                                    }
                                    case PdfFieldType.CheckBox:
                                    {
                                        PdfCheckBox checkBox = new PdfCheckBox();
                                        if (hasBorder != 0)
                                        {
                                            checkBox.BorderWidth = FieldBorderWidth.Thin;
                                            checkBox.BorderStyle = FieldBorderStyle.Solid;
                                            checkBox.BorderColor = SystemColors.ControlDarkDark;
                                        }
                                        checkBox.ToolTip = toolTip;
                                        if (name != string.Empty)
                                        {
                                            checkBox.Name = name;
                                        }
                                        // The comparison is case-insensitive on the value, so
                                        // "True" and "TRUE" both check the box.
                                        if (value.ToLower().Equals("true"))
                                        {
                                            checkBox.DefaultValue = true;
                                            checkBox.Value = true;
                                        }
                                        else
                                        {
                                            checkBox.DefaultValue = false;
                                            checkBox.Value = false;
                                        }
                                        // The check box is a square whose side is the font size,
                                        // centred vertically in fieldRect. Example: fieldRect top
                                        // 100, height 20 and font size 12 give a top of 104.
                                        float size = fontSize;
                                        float top = fieldRect.Top + ((fieldRect.Height - size) / 2f);
                                        doc.AddField(checkBox, new RectangleF(fieldRect.Left, top, size, size));
                                        using (SolidBrush brush = new SolidBrush(color))
                                        {
                                            // The label is drawn in metafile units: the box side
                                            // is scaled back by dividing by scale, the text starts
                                            // one unit to the right of the box, and the font size
                                            // is scaled in the same way.
                                            float boxSize = size / scale;
                                            float textX = sourceRect.Left + boxSize + 1f;
                                            float textY = sourceRect.Top + ((sourceRect.Height - boxSize) / 2f);
                                            doc.DrawString(text, new Font(fontName, fontSize / scale, style), brush, new PointF(textX, textY));
                                        }
                                        meta.SkipImageRect = sourceRect;
                                        break;
                                    }
                                    case PdfFieldType.RadioButton:
                                    {
                                        PdfRadioButton radioButton = new PdfRadioButton();
                                        radioButton.ToolTip = toolTip;
                                        // Radio buttons with the same group number share the name
                                        // RadioGroupN. A negative group leaves the name unset, and
                                        // the name read from the payload is never used for radio
                                        // buttons.
                                        if (radioGroup >= 0)
                                        {
                                            radioButton.Name = string.Format("RadioGroup{0}", radioGroup);
                                        }
                                        if (value.ToLower().Equals("true"))
                                        {
                                            radioButton.DefaultValue = true;
                                            radioButton.Value = true;
                                        }
                                        else
                                        {
                                            radioButton.DefaultValue = false;
                                            radioButton.Value = false;
                                        }
                                        // The widget is a square sized and centred in the same way
                                        // as the check box.
                                        float radioSize = fontSize;
                                        float radioTop = fieldRect.Top + ((fieldRect.Height - radioSize) / 2f);
                                        doc.AddField(radioButton, new RectangleF(fieldRect.Left, radioTop, radioSize, radioSize));
                                        using (SolidBrush radioBrush = new SolidBrush(color))
                                        {
                                            float buttonSize = radioSize / scale;
                                            float labelX = sourceRect.Left + buttonSize + 1f;
                                            float labelY = sourceRect.Top + ((sourceRect.Height - buttonSize) / 2f);
                                            doc.DrawString(text, new Font(fontName, fontSize / scale, style), radioBrush, new PointF(labelX, labelY));
                                        }
                                        meta.SkipImageRect = sourceRect;
                                        break;
                                    }
                                    case PdfFieldType.Text:
                                    {
                                        PdfTextBox textBox = new PdfTextBox();
                                        if (hasBorder != 0)
                                        {
                                            // Text and combo fields get a thick border, where
                                            // buttons and check boxes get a thin one.
                                            textBox.BorderWidth = FieldBorderWidth.Thick;
                                            textBox.BorderStyle = FieldBorderStyle.Solid;
                                            textBox.BorderColor = SystemColors.ControlDarkDark;
                                        }
                                        textBox.Font = new Font(fontName, fontSize, style);
                                        textBox.ToolTip = toolTip;
                                        if (name != string.Empty)
                                        {
                                            textBox.Name = name;
                                        }
                                        textBox.DefaultText = value;
                                        textBox.Text = value;
                                        doc.AddField(textBox, fieldRect);
                                        meta.SkipImageRect = sourceRect;
                                        break;
                                    }
                                    case PdfFieldType.Combo:
                                    {
                                        PdfComboBox comboBox = new PdfComboBox();
                                        if (hasBorder != 0)
                                        {
                                            comboBox.BorderWidth = FieldBorderWidth.Thick;
                                            comboBox.BorderStyle = FieldBorderStyle.Solid;
                                            comboBox.BorderColor = SystemColors.ControlDarkDark;
                                        }
                                        comboBox.Font = new Font(fontName, fontSize, style);
                                        comboBox.DefaultValue = string.Empty;
                                        List<string> range = new List<string>();
                                        // Combo items are separated by the character 0x01 in text,
                                        // and empty entries are skipped. Item indexes are
                                        // one-based, and the entry equal to value becomes both the
                                        // default and the current value. Example: text
                                        // "A\x01\x01B" with value "B" gives items A and B and the
                                        // value 2.
                                        foreach (string entry in text.Split(new char[] { '\x0001' }))
                                        {
                                            if (!(entry != string.Empty))
                                            {
                                                continue;
                                            }
                                            int itemIndex = 1 + range.Count;
                                            if (entry.Equals(value))
                                            {
                                                comboBox.DefaultValue = itemIndex;
                                                comboBox.Value = itemIndex;
                                            }
                                            range.Add(entry);
                                        }
                                        // If no items came through but a value did, the value
                                        // becomes the only item and is selected as item 1.
                                        if ((value != string.Empty) && (range.Count == 0))
                                        {
                                            range.Add(value);
                                            comboBox.DefaultValue = 1;
                                            comboBox.Value = 1;
                                        }
                                        comboBox.Items.AddRange(range);
                                        comboBox.ToolTip = toolTip;
                                        if (name != string.Empty)
                                        {
                                            comboBox.Name = name;
                                        }
                                        // Text is set to the raw value even when no item matched
                                        // it.
                                        comboBox.Text = value;
                                        doc.AddField(comboBox, fieldRect);
                                        meta.SkipImageRect = sourceRect;
                                        break;
                                    }
                                }
                            }
                            return;
                    }
                    // Other comment kinds are consumed without any effect.
                    return;
                }
                // For shapes and text, the bounds at the start of the record are transformed and
                // offered to the open hyperlink.
                case EmfPlusRecordType.EmfEllipse:
                case EmfPlusRecordType.EmfRectangle:
                case EmfPlusRecordType.EmfRoundRect:
                case EmfPlusRecordType.EmfExtTextOutA:
                case EmfPlusRecordType.EmfExtTextOutW:
                {
                    RectangleF transformed;
                    RectangleF bounds = meta.ReadDeviceRect(br);
                    transformed = meta.ApplyTransform(bounds);
                    CheckHyperlink(transformed, pendingLinks);
                    return;
                }
                // For bit-block transfers, the leading bounds are skipped, and the destination
                // point and size, after transformation, are used instead.
                case EmfPlusRecordType.EmfBitBlt:
                case EmfPlusRecordType.EmfStretchBlt:
                {
                    meta.ReadDeviceRect(br);
                    PointF destPoint = meta.ReadPoint(br);
                    SizeF destSize = meta.ReadSize(br);
                    RectangleF destRect = meta.ApplyTransform(new RectangleF(destPoint, destSize));
                    CheckHyperlink(destRect, pendingLinks);
                    return;
                }
                // The reads follow the EMR_STRETCHDIBITS layout: bounds, destination point, source
                // point and size, and six ints are passed over to reach the destination size.
                case EmfPlusRecordType.EmfStretchDIBits:
                {
                    meta.ReadDeviceRect(br);
                    PointF destPoint = meta.ReadPoint(br);
                    meta.ReadPoint(br);
                    meta.ReadSize(br);
                    br.ReadInt32();
                    br.ReadInt32();
                    br.ReadInt32();
                    br.ReadInt32();
                    br.ReadInt32();
                    br.ReadInt32();
                    SizeF destSize = meta.ReadSize(br);
                    RectangleF destRect = meta.ApplyTransform(new RectangleF(destPoint, destSize));
                    CheckHyperlink(destRect, pendingLinks);
                    return;
                }
                // Font creation: builds a LOGFONT from the record after skipping its leading int.
                // It then looks in the document's unique font set for a font with the same face,
                // size and style, and hands that font to the converter.
                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                {
                    br.ReadInt32();
                    C1.Util.Win.Win32.LOGFONT lParam = new C1.Util.Win.Win32.LOGFONT {
                        lfHeight = br.ReadInt32(),
                        lfWidth = br.ReadInt32(),
                        lfEscapement = br.ReadInt32(),
                        lfOrientation = br.ReadInt32(),
                        lfWeight = br.ReadInt32(),
                        lfItalic = br.ReadByte(),
                        lfUnderline = br.ReadByte(),
                        lfStrikeOut = br.ReadByte(),
                        lfCharSet = br.ReadByte(),
                        lfOutPrecision = br.ReadByte(),
                        lfClipPrecision = br.ReadByte(),
                        lfQuality = br.ReadByte(),
                        lfPitchAndFamily = br.ReadByte()
                    };
                    // The face name occupies 32 UTF-16 characters. It is cut at the first NUL; if
                    // there is no NUL, or the NUL is at position 0, trailing NULs and spaces are
                    // trimmed instead.
                    byte[] bytes = br.ReadBytes(64);
                    lParam.lfFaceName = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
                    string faceName = lParam.lfFaceName.TrimEnd(new char[] { '\0', ' ' });
                    int index = lParam.lfFaceName.IndexOf('\0');
                    if (index > 0)
                    {
                        faceName = lParam.lfFaceName.Substring(0, index);
                    }
                    float emSize = 0f;
                    // The face named "System" is never matched against the font set.
                    if (faceName != "System")
                    {
                        // The unique font set is fetched from c1doc once and kept in the ref
                        // parameter for later records. Without c1doc, and without a set from an
                        // earlier call, no font is matched.
                        if ((fonts == null) && (c1doc != null))
                        {
                            fonts = c1doc.GetUniqueFonts();
                        }
                        if (fonts != null)
                        {
                            try
                            {
                                // The LOGFONT is resolved through the converter's HdcXform. If the
                                // resolved name equals the face name, the method returns without
                                // setting a known font; otherwise the resolved size, converted to
                                // converter units, is used.
                                using (Font font = Font.FromLogFont(lParam, meta.HdcXform))
                                {
                                    if (font.Name == faceName)
                                    {
                                        return;
                                    }
                                    emSize = meta.ConvertSize(font.Size);
                                }
                            }
                            catch
                            {
                                // If creating the font throws, the absolute LOGFONT height is
                                // converted instead, so the matching still goes ahead.
                                emSize = meta.ConvertSize((float) Math.Abs(lParam.lfHeight));
                            }
                            // A weight of 500 or more counts as bold, so both medium and bold
                            // weights match bold fonts.
                            bool bold = (lParam.lfWeight >= 500) ? true : false;
                            bool italic = (lParam.lfItalic != 0) ? true : false;
                            bool underline = (lParam.lfUnderline != 0) ? true : false;
                            bool isStrikeout = (lParam.lfStrikeOut != 0) ? true : false;
                            Font knownFont = fonts.FindFont(faceName, emSize, bold, italic, underline, isStrikeout);
                            meta.SetKnownFont(knownFont);
                        }
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// One open hyperlink on the stack. It holds the link, whether its start comment gave an
        /// area, and the rectangles collected for it, which later links may split.
        /// </summary>
        internal class PendingHyperlink
        {
            internal bool AreaSpecified;
            internal C1Hyperlink Hyperlink;
            internal List<RectangleF> Rects;

            /// <summary>
            /// Rects starts as an empty list, so AddHyperlinkRect can add to it without a null
            /// check.
            /// </summary>
            internal PendingHyperlink()
            {
                this.Rects = new List<RectangleF>();
            }
        }
    }
}
