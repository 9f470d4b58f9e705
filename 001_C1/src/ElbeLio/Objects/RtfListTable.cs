/*
 * Keeps a document's RTF list definitions. RtfListTable is a collection of RtfListTemplate
 * objects, and each template is a collection of RtfListLevel objects. RtfListTable.Read handles
 * both the listtable and the listoverridetable groups: list groups become templates, and each
 * listoverride is matched to the template with the same id and copies its settings onto it. Before
 * writing, GetActual drops empty and duplicate templates, orders the rest and fills in missing
 * NumId and ListId values. Write then emits the listtable group and a listoverridetable group with
 * one override per template.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace C1.ElbeLio.Objects
{
    internal class RtfListTable : RtfCollection
    {
        internal RtfListTable(RtfInnerDocument owner) : base(owner)
        {
            IsHybrid = true;
        }

        public bool IsHybrid
        {
            get;
            set;
        }

        /// <summary>
        /// Reads until the group that was open on entry closes. A closed group element at a depth
        /// below the starting depth returns, and any other group has its depth check passed to
        /// RtfTest. Newlines and text are skipped.
        /// </summary>
        internal override void Read(RtfReader reader)
        {
            int depth = reader.Depth;

            while (reader.Read(true))
            {
                switch (reader.ElementType)
                {
                    case RtfElementType.NameAttribure:
                        RtfNameElement name = (RtfNameElement)reader.Element;
                        switch (reader.Name)
                        {
                            case "list":
                                RtfListTemplate template = new RtfListTemplate(this);
                                template.Read(reader);
                                // Read leaves NumId at -1, so a new template takes its position in
                                // the table: the first list gets 0 and the third gets 2.
                                if (template.NumId < 0) template.NumId = Count;
                                Add(template);
                                break;
                            case "listoverride":
                                // An override applies to the first template whose Id equals its
                                // Id, and an override with no matching template is dropped. The
                                // override's ListOrder becomes the template's ListId.
                                RtfListOverride ov = new RtfListOverride(this);
                                ov.Read(reader);
                                foreach (RtfListTemplate t in this)
                                {
                                    if (t.Id == ov.Id)
                                    {
                                        t.IsOverrideStartAt = ov.IsOverrideStartAt;
                                        t.FormatLevelCount = ov.FormatLevelCount;
                                        t.ListId = ov.ListOrder;
                                        break;
                                    }
                                }
                                break;
                            // The ftnsep group is skipped whole with GroupIgnore.
                            case "ftnsep":
                                RtfContent.GroupIgnore(reader);
                                break;
                            default:
                                RtfInnerDocument.RtfFormat(reader);
                                break;
                        }
                        break;
                    case RtfElementType.NumberAttribure:
                        RtfNumberElement number = (RtfNumberElement)reader.Element;
                        switch (reader.Name)
                        {
                            default:
                                RtfInnerDocument.RtfFormat(reader);
                                break;
                        }
                        break;
                    case RtfElementType.OrdinaryGroup:
                    case RtfElementType.SpecificGroup:
                        RtfGroupElement group = (RtfGroupElement)reader.Element;
                        if (depth > reader.Depth && group.Closed) return;
                        ElbeLioDocument.RtfTest(depth <= reader.Depth);
                        break;
                    case RtfElementType.NewLine:
                        break;
                    case RtfElementType.TextAttribute:
                        break;
                    default:
                        RtfInnerDocument.RtfFormat(reader);
                        break;
                }
            }
        }

        #region Internal

        /// <summary>
        /// Picks the templates to write and gives them unique keys and ids. Templates without
        /// levels are skipped, as is any template whose ToString text matches one already kept.
        /// Each kept template goes into sorted under its ListOrder, moved up to the next free key
        /// on a clash, so two templates with order 3 get keys 3 and 4. The returned list keeps
        /// table order, while sorted holds the same templates in key order.
        /// </summary>
        internal ICollection<RtfListTemplate> GetActual(out SortedDictionary<int, RtfListTemplate> sorted)
        {
            Dictionary<string, int> dictorder = new Dictionary<string, int>();
            List<RtfListTemplate> templates = new List<RtfListTemplate>();
            Dictionary<int, int> dictnumid = new Dictionary<int, int>();
            Dictionary<int, int> dictlistid = new Dictionary<int, int>();
            sorted = new SortedDictionary<int, RtfListTemplate>();

            foreach (RtfListTemplate t in this)
            {
                if (t.List.Count == 0) continue;
                string key = t.ToString();
                if (dictorder.ContainsKey(key)) continue;

                dictorder.Add(key, sorted.Count);

                int order = t.ListOrder;
                while (sorted.ContainsKey(order)) order++;
                sorted.Add(order, t);

                // Ids that are already set are reserved before the second pass. Only the first
                // template with a given id records it, and later templates with the same id keep
                // it unchanged.
                if (t.NumId >= 0 && !dictnumid.ContainsKey(t.NumId))
                {
                    dictnumid.Add(t.NumId, order);
                }

                if (t.ListId > 0 && !dictlistid.ContainsKey(t.ListId))
                {
                    dictlistid.Add(t.ListId, order);
                }

                templates.Add(t);
            }

            // Second pass, in key order. A template without a NumId gets the smallest free value
            // from 0 up, and one with ListId 0 or less gets the smallest free value from 1 up. For
            // example, with NumIds 0 and 1 taken, the next two unnumbered templates get 2 and then
            // 3.
            foreach (KeyValuePair<int, RtfListTemplate> pair in sorted)
            {
                int numid = pair.Value.NumId;

                if (numid < 0)
                {
                    numid = 0;
                    while (dictnumid.ContainsKey(numid)) numid++;
                    dictnumid.Add(numid, pair.Key);
                    pair.Value.NumId = numid;
                }

                int listid = pair.Value.ListId;
                if (listid <= 0)
                {
                    listid = 1;
                    while (dictlistid.ContainsKey(listid)) listid++;
                    dictlistid.Add(listid, pair.Key);
                    pair.Value.ListId = listid;
                }
            }

            return templates;
        }

        /// <summary>
        /// GetActual runs first, so every template written here has a ListId above zero by the time
        /// its listid is written.
        /// </summary>
        internal override void Write(RtfWriter writer)
        {
            int listid = 0;
            SortedDictionary<int, RtfListTemplate> sorted;
            ICollection<RtfListTemplate> values = GetActual(out sorted);

            writer.WriteStartSpecificGroup();
            writer.WriteName("listtable");
            // Template groups are written in table order, and each writes its own levels.
            foreach (RtfListTemplate t in values) t.Write(writer);
            writer.WriteEndGroup();

            writer.WriteStartSpecificGroup();
            writer.WriteName("listoverridetable");
            // One listoverride per template in key order. ls counts from 1 in that order, so the
            // third entry gets ls3, and listoverrideformat appears only when FormatLevelCount is
            // positive.
            foreach (KeyValuePair<int, RtfListTemplate> pair in sorted)
            {
                RtfListTemplate t = pair.Value;
                writer.WriteStartGroup();
                writer.WriteName("listoverride");
                writer.WriteNumber("listid", t.Id);
                writer.WriteNumber("listoverridecount", t.LevelCount);
                if (t.FormatLevelCount > 0) writer.WriteNumber("listoverrideformat", t.FormatLevelCount);
                listid++;
                writer.WriteNumber("ls", listid);
                writer.WriteEndGroup();
            }
            writer.WriteEndGroup();
        }
        #endregion

        #region IRtfXmlFormatable 成员

        internal override void Read(System.Xml.XmlReader reader)
        {
            ;
        }

        internal override void Write(System.Xml.XmlWriter writer)
        {
            ;
        }
        #endregion

        #region IRtfTextFormatable 成员

        internal override void Read(System.IO.TextReader reader)
        {
            ;
        }

        internal override void Write(System.IO.TextWriter writer)
        {
            ;
        }
        #endregion

        #region Override

        /// <summary>
        /// Indexer typed as IRtfList; set casts the value back to RtfObject.
        /// </summary>
        public new IRtfList this[int index]
        {
            get { return (IRtfList)base[index]; }
            set { base[index] = (RtfObject)value; }
        }

        /// <summary>
        /// Creates a copy of the list table.
        /// </summary>
        /// <returns>Always null.</returns>
        public override RtfCollection Clone(RtfObject owner)
        {
            return null;
        }
        internal override bool OnValidate(RtfObject value)
        {
            if (!(value is IRtfList))
                throw new ArgumentException("Collection for only RtfFont objects.");
            return base.OnValidate(value);
        }
        #endregion
    }

    /// <summary>
    /// One list definition, read from or written as a list group; its entries are RtfListLevel
    /// objects.
    /// </summary>
    internal class RtfListTemplate : RtfCollection, IRtfList
    {
        /// <summary>
        /// Raw values behind LevelCount, FormatLevelCount and ListOrder; those properties clamp or
        /// substitute them when read.
        /// </summary>
        private int _levels, _formats, _order;
        internal RtfListTemplate(RtfListTable owner) : base(owner)
        {
            Init();
        }

        #region Private methods

        /// <summary>
        /// -1 marks NumId and ListId as unassigned; RtfListTable.GetActual replaces them before
        /// writing, and Reset restores them.
        /// </summary>
        private void Init()
        {
            NumId = -1;
            ListId = -1;
        }
        #endregion

        #region IRtfList members
        /// <summary>
        /// Id is ListId under the IRtfList name, and it is what listoverride matching and the
        /// listid output use.
        /// </summary>
        public int Id
        {
            get { return ListId; }
        }

        public int TemplateId
        {
            get;
            internal set;
        }

        /// <summary>
        /// Clamped to 0 through 9 when read, so a stored 12 reads as 9 and -2 reads as 0; the
        /// stored value itself is unchanged.
        /// </summary>
        public int LevelCount
        {
            get { return Math.Max(0, Math.Min(_levels, 9)); }
            set { _levels = value; }
        }

        internal int NumId
        {
            get;
            set;
        }

        internal int ListId
        {
            get;
            set;
        }

        internal int FormatLevelCount
        {
            // Clamped the same way as LevelCount; it is copied from a matching listoverride and
            // written as listoverrideformat.
            get { return Math.Max(0, Math.Min(_formats, 9)); }
            set { _formats = value; }
        }

        /// <summary>
        /// A positive stored order wins. Otherwise ListId is used when it is 0 or more, and 0 when
        /// it is unassigned. For example, order 0 with ListId 7 gives 7, and with ListId -1 gives
        /// 0. GetActual sorts templates by this value.
        /// </summary>
        public int ListOrder
        {
            get
            {
                if (_order <= 0)
                {
                    if (ListId >= 0) return ListId;
                    return 0;
                }
                return _order;
            }
            set { _order = value; }
        }

        internal bool IsOverrideStartAt
        {
            get;
            set;
        }

        internal RtfListType ListType
        {
            get;
            set;
        }

        #endregion

        #region IRtfFormatable 成员
        /// <summary>
        /// Uses the same depth rule as RtfListTable.Read and returns when a group closes below the
        /// starting depth. listhybrid sets the level count to 0, listsimple sets it to the given
        /// number, and listname groups are skipped.
        /// </summary>
        internal override void Read(RtfReader reader)
        {
            int depth = reader.Depth;

            while (reader.Read(false))
            {
                switch (reader.ElementType)
                {
                    case RtfElementType.NameAttribure:
                        RtfNameElement name = (RtfNameElement)reader.Element;
                        switch (reader.Name)
                        {
                            case "listlevel":
                                RtfListLevel level = new RtfListLevel(this);
                                level.Read(reader);
                                Add(level);
                                break;
                            case "listhybrid":
                                LevelCount = 0;
                                break;
                            case "listname":
                                RtfContent.GroupIgnore(reader);
                                break;
                            default:
                                RtfInnerDocument.RtfFormat(reader);
                                break;
                        }
                        break;
                    case RtfElementType.NumberAttribure:
                        RtfNumberElement number = (RtfNumberElement)reader.Element;
                        switch (reader.Name)
                        {
                            case "listid":
                                // The listid read here is the Id that listoverride entries are
                                // matched against.
                                ListId = number.Number;
                                break;
                            case "listtemplateid":
                                TemplateId = number.Number;
                                break;
                            case "listsimple":
                                LevelCount = number.Number;
                                break;
                            default:
                                RtfInnerDocument.RtfFormat(reader);
                                break;
                        }
                        break;
                    case RtfElementType.OrdinaryGroup:
                    case RtfElementType.SpecificGroup:
                        RtfGroupElement group = (RtfGroupElement)reader.Element;
                        if (depth > reader.Depth && group.Closed) return;
                        ElbeLioDocument.RtfTest(depth <= reader.Depth);
                        break;
                    case RtfElementType.NewLine:
                        break;
                    case RtfElementType.TextAttribute:
                        break;
                    default:
                        RtfInnerDocument.RtfFormat(reader);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the format attribute of the element to the <see cref="RtfWriter"/>.
        /// </summary>
        /// <param name="writer">An <see cref="RtfWriter"/> that writes to a file.</param>
        internal override void Write(RtfWriter writer)
        {
            writer.WriteStartGroup();
            writer.WriteName("list");

            writer.WriteNumber("listtemplateid", TemplateId);
            // listsimple is written only for a count from 1 to 8, and 0 or 9 is written as
            // listhybrid, so a file with listsimple0 reads back and is written as a hybrid list.
            if (LevelCount > 0 && LevelCount < 9)
                writer.WriteNumber("listsimple", LevelCount);
            else
                writer.WriteName("listhybrid");

            foreach (RtfListLevel level in this) level.Write(writer);

            // listid comes after the levels and is left out when Id is 0.
            if (Id != 0) writer.WriteNumber("listid", Id);
            writer.WriteEndGroup();
        }

        #endregion

        #region IRtfXmlFormatable 成员

        internal override void Read(System.Xml.XmlReader reader)
        {
            ;
        }

        internal override void Write(System.Xml.XmlWriter writer)
        {
            ;
        }
        #endregion

        #region IRtfTextFormatable 成员

        internal override void Read(System.IO.TextReader reader)
        {
            ;
        }

        internal override void Write(System.IO.TextWriter writer)
        {
            ;
        }
        #endregion
    
        #region Override

        public new RtfListLevel this[int index]
        {
            get { return (RtfListLevel)base[index]; }
            set { base[index] = (RtfListLevel)value; }
        }

        /// <summary>
        /// Creates a copy of the list template for the given list table.
        /// </summary>
        /// <returns>A new list template holding copies of the levels.</returns>
        public override RtfCollection Clone(RtfObject owner)
        {
            // Only the levels are cloned into the copy. Ids, template id, counts, order and list
            // type start from their defaults.
            if (!(owner is RtfListTable))
                throw new FormatException("The owner is Word/RTF list table only.");

            RtfListTemplate t = new RtfListTemplate((RtfListTable)owner);

            for (int i = 0; i < Count; i++)
            {
                RtfListLevel level = (RtfListLevel)this[i].Clone();
                t.Add(level);
            }

            return t;
        }
        internal override bool OnValidate(RtfObject value)
        {
            if (!(value is RtfListLevel))
                throw new ArgumentException("Collection for only RtfFont objects.");
            return base.OnValidate(value);
        }
        #endregion

        #region Internal Overrides
        /// <summary>
        /// Resets the base content and sets NumId and ListId back to -1; level counts and order
        /// keep their values.
        /// </summary>
        internal override void Reset()
        {
            base.Reset();
            Init();
        }
        #endregion
    }
}
