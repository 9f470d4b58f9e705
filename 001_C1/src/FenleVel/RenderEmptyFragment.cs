using System.Collections.Generic;
using System.ComponentModel;
using C1.FenleVel.Localization;

namespace C1.FenleVel
{
    /// <summary>
    /// Represents null rendering part of the documnent.
    /// </summary>
    public class RenderEmptyFragment : RenderFragment
    {
        #region ** constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="RenderEmptyFragment"/> class.
        /// </summary>
        internal RenderEmptyFragment()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderEmptyFragment"/> class.
        /// </summary>
        /// <param name="ro">Parent rendering part.</param>
        internal RenderEmptyFragment(RenderObject ro)
            : base(ro)
        {
        }
        #endregion

        #region ** overrides

        protected override RenderFragment CreateSame()
        {
            return new RenderEmptyFragment(RenderObject);
        }

        protected override DrawingFlagsEnum GetDrawingFlags(bool renderInputControls)
        {
            // Adds the empty-content flag to the base flags so drawing treats this fragment as
            // having no content.
            return base.GetDrawingFlags(renderInputControls) | DrawingFlagsEnum.ContentIsEmpty;
        }

        protected internal override void GetContentAutoWidth(double height, ref double width)
        {
            width = 0;
        }

        protected internal override void GetContentAutoHeight(double width, ref double height)
        {
            height = 0;
        }

        /// <summary>
        /// An empty fragment contributes no automatic size in either direction.
        /// </summary>
        protected internal override void GetContentAutoSize(ref double width, ref double height)
        {
            width = 0;
            height = 0;
        }
        #endregion

        #region ** object model

        /// <summary>
        /// Gets a reference to the <see cref="RenderEmpty"/> object that is associated with the fragment.
        /// </summary>
        public new RenderEmpty RenderObject
        {
            get { return (RenderEmpty)base.RenderObject; }
        }

        #endregion
    }

    /// <summary>
    /// Represents C1Printable rendering part of the document.
    /// </summary>
    /// <remarks>
    /// This class is designed for internal use only and has no useful 
    /// functionality in document generation logic.
    /// 
    /// Any control according to <b>IC1Printable</b> interface may be 
    /// added as child object of a <see cref="RenderC1Printable"/> tag.
    /// </remarks>
    public class RenderC1Printable : RenderArea
    {
        /// <summary>
        /// Flag bits share storage with base flags; 0x0020 marks the highest bit this class uses.
        /// </summary>
        internal const int c_flgIgnoreObjectPageLayout   = 0x0010;
        internal const int c_flgMaxRenderC1Printable     = 0x0020;

        object _object;
        List<DictionaryItem> _dictionaryItems;
        /// <summary>
        /// Starts true, so content is built only after Object is assigned, which clears the flag.
        /// </summary>
        bool _contentGenerated = true;

        #region ** constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderC1Printable"/> class.
        /// </summary>
        public RenderC1Printable()
            : base()
        {
        }

        public RenderC1Printable(object obj)
            : this(null, obj)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderC1Printable"/> class.
        /// </summary>
        /// <param name="document">Rendering document.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderC1Printable(TelviLor document)
            : base(document)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderC1Printable"/> class.
        /// </summary>
        /// <param name="document">Rendering document.</param>
        /// <param name="obj">Object which implements <see cref="IC1Printable"/> interface.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderC1Printable(TelviLor document, object obj)
            : this(document)
        {
            this.Object = obj;
        }
        #endregion

        /// <summary>
        /// Content is built before serialization so the generated children are saved.
        /// </summary>
        protected override bool ShouldSerializeChildren()
        {
            this.UpdateContent();
            return base.ShouldSerializeChildren();
        }

        private void BuildContentImage(System.Drawing.Image image)
        {
            Children.Add(new RenderImage(Document, image));
        }

        private void BuildContentTree(System.IO.Stream stream, bool binaryFormat)
        {
            // Rewinds first because the provider may return a stream positioned at its end; an
            // empty stream gives no content.
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            if (stream.Length == 0)
            {
                return;
            }
            TelviLor doc = TelviLor.FromStream(stream,
                binaryFormat ? C1DocumentFormatEnum.Native : C1DocumentFormatEnum.Xml);
            stream.Close();
            stream = null;

            if (doc.Body.HasChildren)
            {
                // Children are moved one at a time from the loaded document's body into this
                // object, so each belongs to only one parent.
                while(doc.Body.Children.Count > 0)
                {
                    RenderObject ro = doc.Body.Children[0];
                    doc.Body.Children.RemoveAt(0);
                    Children.Add(ro);
                }
                if (doc.Dictionary.Count > 0)
                {
                    // Dictionary items are kept and merged into the owning document later in
                    // UpdateContent, since Document may not be available yet.
                    _dictionaryItems = new List<DictionaryItem>(doc.Dictionary.Count);
                    foreach (DictionaryItem di in doc.Dictionary)
                    {
                        _dictionaryItems.Add(di);
                    }
                    doc.Dictionary.Clear();
                }
            }
            // By default the flag is set, so the embedded document's page layout is ignored.
            if (IgnoreObjectPageLayout)
            {
                return;
            }

            // A differing page layout is applied by starting a new page with that layout before
            // this object.
            if (Document != null && Document.CurrentPageLayout != null 
                && !Document.CurrentPageLayout.Compare(doc.PageLayout))
            {
                // Set new page layout
                LayoutChangeBefore = new LayoutChangeNewPage(doc.PageLayout);
            }
        }

        private void BuildContent()
        {
            // The owned-object count is taken before rebuilding so the progress maximum changes
            // only by the difference.
            int ownedCountPrev = GetOwnedObjectCount();
            this.ResetInnerRenderObjects();

            System.IO.Stream stream = null;
            bool isBinaryFormat = false;
            // Binary tree is tried first, then XML tree, then an image; only the first that is
            // found is used.
            System.Reflection.MethodInfo method = GetTreeBinary();
            if (method != null)
            {
                stream = (System.IO.Stream)method.Invoke(_object, null);
                isBinaryFormat = true;
            }
            else
            {
                method = GetTree();
                if (method != null)
                {
                    stream = (System.IO.Stream)method.Invoke(_object, null);
                    isBinaryFormat = false;
                }
            }
            if (stream != null)
            {
                BuildContentTree(stream, isBinaryFormat);
            }
            else
            {
                System.Drawing.Image image = null;
                method = GetImage();
                if (method != null)
                {
                    image = (System.Drawing.Image)method.Invoke(_object, null);
                }
                if (image != null)
                {
                    BuildContentImage(image);
                }
            }

            // update ProgressMax value
            if (Document != null)
            {
                // Can decrease the maximum when the rebuilt content owns fewer objects.
                Document.ProgressMax += (GetOwnedObjectCount() - ownedCountPrev);
            }
        }

        private void UpdateContent()
        {
            if (_contentGenerated)
            {
                return;
            }
            BuildContent();
            if (_dictionaryItems != null && Document != null)
            {
                foreach(DictionaryItem di in _dictionaryItems)
                {
                    // Items whose names already exist in the document are skipped; the existing
                    // entry is kept.
                    if (!Document.Dictionary.ContainsItemName(di.Name))
                    {
                        Document.Dictionary.Add(di);
                    }
                }
                // Cleared so the items are merged only once.
                _dictionaryItems = null;
            }
            _contentGenerated = true;
        }

        protected override int GetDefaultFlags()
        {
            return base.GetDefaultFlags() | c_flgIgnoreObjectPageLayout;
        }

        protected override bool GetDefaultClip()
        {
            return false;
        }

        /// <summary>
        /// Looked up by name with reflection on public or non-public instance methods with no
        /// parameters; null when Object is null or has no such method.
        /// </summary>
        protected System.Reflection.MethodInfo GetTreeBinary()
        {
            if (_object == null) return null;
            return _object.GetType().GetMethod("C1PrintableGetTreeBinary",
                System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.Public,
                null,
                Utils.EmptyTypeArray,
                null);
        }

        protected System.Reflection.MethodInfo GetTree()
        {
            if (_object == null) return null;
            return _object.GetType().GetMethod("C1PrintableGetTree",
                System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.Public,
                null, 
                Utils.EmptyTypeArray, 
                null);
        }

        protected System.Reflection.MethodInfo GetImage()
        {
            if (_object == null) return null;
            return _object.GetType().GetMethod("C1PrintableGetImage",
                System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.Public,
                null,
                Utils.EmptyTypeArray,
                null);
        }

        internal override RenderFragment InternalBuildFragment()
        {
            this.UpdateContent();
            RenderFragment rf = new RenderC1PrintableFragment(this);
            // Content is updated first so the fragment is built from the current children.
            base.BuildMainFragmentProcessChildren(rf);
            return rf;
        }

        public override void AssignFrom(RenderObject source, bool assignDataBinding,
            bool assignChildren, bool assignAnchors, bool assignHyperlink, 
            bool assignName, bool assignStyle)
        {
            RenderC1Printable rc1p = source as RenderC1Printable;
            if (rc1p != null)
            {
                this.Object = rc1p._object;
            }
            base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);
        }

        #region ** object model
        /// <summary>
        /// Calls to generate <see cref="RenderObject.InnerRenderObjects"/> collection.
        /// </summary>
        /// <remarks>
        /// If <see cref="Object"/> is <b>IC1Printable</b> then inner renrering part
        /// contains object is called by <b>C1PrintableGetTree</b> or <b>C1PrintableGetTreeBinary</b> methods.
        /// </remarks>
        public void GenerateInnerRenderObjects()
        {
            this.UpdateContent();
        }

        /// <summary>
        /// Removes inner redering objects if necessary.
        /// </summary>
        public void ResetInnerRenderObjects()
        {
            if (HasChildren)
            {
                // Removed from the end so the remaining indices stay valid.
                for (int i = Children.Count - 1; i >= 0; --i)
                {
                    Children.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Object can contain IC1Printable.
        /// </summary>
        public object Object
        {
            get { return _object; }
            set
            {
                // Assigning the same instance does nothing; a new one marks the content for
                // rebuilding.
                if (_object != value)
                {
                    _contentGenerated = false;
                    _object = value;
                    if (_object == null)
                    {
                        return;
                    }
                    // Object must expose at least one provider method, otherwise assignment
                    // throws, after the field has already been updated.
                    if (GetTree() == null && GetImage() == null && GetTreeBinary() == null)
                    {
                        throw new System.Exception(Strings.RenderC1Printable.Errors.NoIC1Printable);
                    }
                }
            }
        }

        /// <summary>
        /// When true then report page size is allways equal to the <b>TelviLor.PageLayout</b> size.
        /// </summary>
        /// <remarks>
        /// <b>TelviLor</b> can build an inner rendering objects tree.
        /// This tree can define own page size that differs from the main document page size.
        /// So this inner document causes to change the main document <b>PageLayout</b>.
        /// Thereupon the main document is generated again (without building rendering objects of the inner document).
        /// The inner document is built again in re-generating as all other rendering objects.
        /// When <b>IgnoreObjectPageLayout</b> is true this process will not happened.
        /// </remarks>
        public bool IgnoreObjectPageLayout
        {
            get { return GetFlag(c_flgIgnoreObjectPageLayout); }
            set { SetFlag(c_flgIgnoreObjectPageLayout, value); }
        }

        #endregion

    }

    /// <summary>
    /// Represents IC1Printable rendering part of the document.
    /// </summary>
    public class RenderC1PrintableFragment : RenderAreaFragment
    {
        #region ** constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="RenderC1PrintableFragment"/> class.
        /// </summary>
        internal RenderC1PrintableFragment()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderC1PrintableFragment"/> class.
        /// </summary>
        /// <param name="ro">Parent rendering part.</param>
        internal RenderC1PrintableFragment(RenderObject ro)
            : base(ro)
        {
        }
        #endregion

        #region ** properties
        /// <summary>
        /// Gets a reference to the <see cref="RenderC1Printable"/> object that is associated with the fragment.
        /// </summary>
        public new RenderC1Printable RenderObject
        {
            get { return (RenderC1Printable)base.RenderObject; }
        }
        #endregion
    }
}
