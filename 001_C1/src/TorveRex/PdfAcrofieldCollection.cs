/*
 * Collects a document's interactive form fields and turns them into PDF output. Resolve prepares
 * each field by recording its page index, picking a default font when none is set, registering
 * push-button images and giving unnamed fields a name. Write emits every field object, then one
 * Acroform dictionary whose Fields array references them. Radio buttons that share a name are
 * gathered into a group so each member is written knowing its siblings, while other fields are
 * written one by one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.TorveRex
{
    internal class PdfAcrofieldCollection : List<PdfAcrofield>
    {
        /// <summary>
        /// Owning document, used for page lookup, font and image registration and all object
        /// output.
        /// </summary>
        internal TorveRexDocumentBase _doc;
        internal int _zadbObjID;
        //<Acroform ... /Acroform>
        internal int _objID;

        internal PdfAcrofieldCollection(TorveRexDocumentBase doc)
        {
            this._doc = doc;
        }

        // Returns the field with a specified name.
        public PdfAcrofield this[string name]
        {
            // Linear search that returns the first field whose Name equals the given name exactly,
            // or null when none matches.
            get
            {
                foreach (PdfAcrofield af in this)
                {
                    if (af.Name.Equals(name))
                    {
                        return af;
                    }
                }
                return null;
            }
        }

        // Implemented because field equality is required for index searching
        public int IndexOf(PdfFieldBase field)
        {
            // Compares the wrapped _field of each entry with Equals rather than the entry itself.
            // Entries without a field are skipped, and a null argument yields -1.
            if (field != null)
            {
                for (int i = 0; i < Count; ++i)
                {
                    PdfFieldBase f = this[i]._field;
                    if (f != null && f.Equals(field))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        // Implemented because of field merging with same name
        public int IndexOf(string fieldName)
        {
            // Returns the first position whose Name matches, so with duplicate names only the
            // earliest is found. Unnamed entries are skipped, and a null fieldName never matches.
            for (int i = 0; i < Count; ++i)
            {
                string name = this[i].Name;
                if (name != null && name.Equals(fieldName))
                {
                    return i;
                }
            }
            return -1;
        }

        //called by document
        internal void Write()
        {
            // An empty collection writes nothing, not even an Acroform object.
            if (this.Count == 0)
            {
                return;
            }
            // Radio buttons are grouped by name, and the groups are written in the list's sorted
            // key order after all other fields.
            SortedList<string, List<PdfAcrofield>> hashList = new SortedList<string, List<PdfAcrofield>>();
            foreach (PdfAcrofield field in this)
            {
                if (field._field is PdfRadioButton)
                {
                    List<PdfAcrofield> radioButtons;
                    if (hashList.ContainsKey(field.Name))
                    {
                        radioButtons = hashList[field.Name];
                    }
                    else
                    {
                        radioButtons = new List<PdfAcrofield>();
                        hashList.Add(field.Name, radioButtons);
                    }
                    radioButtons.Add(field);
                }
                else
                {
                    // Non-radio fields are written at once, in collection order, with no group.
                    field.Write(this._doc, null);
                }
            }
            foreach (string name in hashList.Keys)
            {
                List<PdfAcrofield> group = hashList[name];
                PdfRadioButton[] radioButtons = new PdfRadioButton[group.Count];
                // Every button gets its _af back-link before any member of the group is written.
                for (int i = 0; i < group.Count; ++i)
                {
                    radioButtons[i] = group[i]._field as PdfRadioButton;
                    radioButtons[i]._af = group[i];
                }
                for (int i = 0; i < group.Count; ++i)
                {
                    // Three buttons named "Size" each receive the same three-element array, while
                    // a button alone under its name receives null.
                    group[i].Write(_doc, radioButtons.Length > 1 ? radioButtons : null);
                }
            }

            // The Acroform dictionary is begun only after every field object has been written.
            this._objID = this._doc.BeginObj("Acroform");
            this._doc.BeginDict();
            bool sigExist = false;
            List<int> parents = new List<int>();
            StringBuilder fieldDefines = new StringBuilder();
            foreach (PdfAcrofield af in this)
            {
                int defID = af._objID;
                // A _parentID of -1 means the field is referenced directly. Otherwise the parent
                // is referenced in its place, once: two fields with parent 7 add a single
                // reference to 7.
                if (af._parentID != -1)
                {
                    if (parents.Contains(af._parentID))
                    {
                        continue;
                    }
                    else
                    {
                        parents.Add(af._parentID);
                        defID = af._parentID;
                    }
                }
                if (fieldDefines.Length > 0)
                {
                    fieldDefines.Append(" ");
                }
                fieldDefines.AppendFormat(this._doc.FmtReference(defID));
            }
            // References are space-separated inside one PDF array.
            this._doc.AddDictEntry("Fields", "[" + fieldDefines.ToString() + "]");
            if (sigExist)
            {
                this._doc.AddDictEntry("SigFlags", "3");
            }
            this._doc.EndDict();
            this._doc.EndObj();
        }

        //called by document
        internal void Resolve()
        {
            // Counts every field visited, named or not, so an unnamed third field becomes
            // "Field3".
            int fieldCount = 0;
            foreach (PdfFont f in this._doc._fonts)
            {
                f._closed = true;
            }
            foreach (PdfAcrofield af in this)
            {
                //retrieve index of page where textfield is added
                if (this._doc.Pages.Contains(af._page))
                {
                    af._pageIndex = this._doc.Pages.IndexOf(af._page);
                }
                else
                {
                    af._pageIndex = -1;
                }
                //add font to font list
                Font font = null;
                if (af._field is PdfTextFieldBase)
                {
                    font = af._field.Font;
                    if (font == null)
                    {
                        // A text field without a font is given Helvetica 12, which is stored back
                        // on the field.
                        font = af._field.Font = new Font("Helvetica", 12);
                    }
                }
                else if (af._field is PdfPushButton)
                {
                    font = af._field.Font;
                    if (font == null)
                    {
                        // A push button without a font gets bold Helvetica 12.
                        font = af._field.Font = new Font("Helvetica", 12, FontStyle.Bold);
                    }
                    Image img = ((PdfPushButton)af._field).Image;
                    if (img != null)
                    {
                        //fill pushbutton's image
                        PdfPushButton pb = (PdfPushButton)af._field;
                        // The image is added to the document only once, and later passes reuse the
                        // stored PdfImage and index.
                        if (pb._img == null)
                        {
                            PdfImage pimg = new PdfImage(img);
                            int k = this._doc.AddImage(pimg);
                            pb._imageIndex = k;
                            pb._img = pimg;
                        }
                    }
                }
                if (font != null)
                {
                    // Gathers every character the field may display: its text, an asterisk for
                    // text boxes, and all combo or list items. This string is handed to
                    // SetOneFont.
                    StringBuilder fs = new StringBuilder(af._field.Text);
                    if (af._field is PdfTextBox)
                    {
                        fs.Append('*');
                    }
                    if (af._field is PdfComboListBase)
                    {
                        foreach (string s in (af._field as PdfComboListBase).Items)
                        {
                            fs.Append(s);
                        }
                    }
                    string allstr = fs.ToString();
                    this._doc.SetOneFont(font, allstr);
                    // The field keeps whichever font SetOneFont left as the document's current
                    // font.
                    af._font = this._doc._fonts[this._doc._currentFont];
                    if (af._font._fss != null && !string.IsNullOrEmpty(allstr))
                    {
                        // When the chosen font has _fss set and there is text, the text is passed
                        // through GetBytes and the font is flagged _dbcs.
                        af._font.GetBytes(allstr, this._doc.EmbedTrueTypeFonts, false);
                        af._font._dbcs = true;
                    }
                    af._font._used = true;
                }
                //fix field name for unnamed field
                if (af.Name == string.Empty)
                {
                    af._field._fieldName = string.Format("Field{0}", 1 + fieldCount);
                }
                ++fieldCount;
            }
        }
    }
}
