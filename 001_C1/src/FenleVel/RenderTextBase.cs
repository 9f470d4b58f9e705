using System;
using System.ComponentModel;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;
using C1.FenleVel.Localization;

using System.Xml.Serialization;

namespace C1.FenleVel
{
	/// <summary>
	/// Basic class for render text-type components.
	/// </summary>
	public abstract class RenderTextBase : RenderObject, IRenderTextObject
	{
		/// <summary>
		/// Created lazily, so components without tabs carry no collection and skip serializing it.
		/// </summary>
		private TabPositionCollection _tabPositions;

		///@{ NativeSerialization group
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1001;
		private const int c_pidTabPositions = c_pidFirst + 0;
		///@}

		///@{ constructors
		public RenderTextBase() : this(null) { }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RenderTextBase(TelviLor document) : base(document) { }
		///@}

		///@{ IRenderTextObject members
		/// <summary>
		/// True if currently has some text to render, false if not.
		/// </summary>
		public abstract bool HasText { get; }

		/// <summary>
		/// The total length of text being rendered.
		/// </summary>
		public abstract int TextLength { get; }
		///@}

		///@{ NativeSerialization methods
		internal override void NS_Serialize(C1WriterBase writer)
		{
			base.NS_Serialize(writer);
			// An empty or null collection is not written.
			writer.WriteListPropIfNotEmpty(c_pidTabPositions, this._tabPositions, ListItemsNoReferencedSerializer.Instance, false);
		}

		internal override void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				// Reads into the existing collection when there is one, or creates a
				// TabPositionCollection when there is not.
				case c_pidTabPositions: _tabPositions = reader.ReadObject(_tabPositions, ListItemsNoReferencedSerializer.Instance, typeof(TabPositionCollection)) as TabPositionCollection; break;
				default: base.NS_DeserializeProp(reader); break;
			}
		}
		///@}

		///@{ Properties
		[XmlElement("TabPositions"), C1TypeSerialization(C1TypeSerializationEnum.Content)]
		public TabPositionCollection TabPositions
		{
			get
			{
				// Reading TabPositions always creates the collection; use HasTabPositions to test
				// without allocating.
				if (_tabPositions == null)
					_tabPositions = new TabPositionCollection();

				return _tabPositions;
			}
		}
		///@}

		///@{ Property Persistence
		/// <summary>
		/// Determines whether <see cref="TabPositions"/> property should be serialized.
		/// </summary>
		/// <returns>Returns true if property should be serialized, false if not.</returns>
		[System.Reflection.Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeTabPositions()
		{
			return HasTabPositions;
		}
		///@}

		///@{ RenderObject overridables
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override int GetDefaultFlags()
		{
			// Adds bit 1 to the base default flags.
			return base.GetDefaultFlags() | 1;
		}

		/// <include file='Doc/RenderTextBase.xml' path='Class/Method[@name="GetDefaultSplitVertBehavior"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override SplitBehaviorEnum GetDefaultSplitVertBehavior()
		{
			return SplitBehaviorEnum.SplitIfNeeded;
		}

		/// <remarks>
		/// Returns <see cref="UnitTypeEnum.ParentWidth"/>.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override Unit GetDefaultWidth()
		{
			return new Unit(LengthRef.Predefined.ParentWidth);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void InternalResetLayoutDimensions(RefDim dimensions)
		{
			base.InternalResetLayoutDimensions(dimensions);

			// The resolved tab, indent and direction values depend on the layout dimensions, so
			// they must be recomputed after a reset.
			ResolvedInfo.IsTabPositionsResolved = false;
			ResolvedInfo.IsTextIndentResolved = false;
			ResolvedInfo.IsLinesDirectionResolved = false;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal override int GetApproximateCountOfFragmentsToProcess()
		{
			// Estimates the remaining work from how far the last fragment has advanced through the
			// text.
			return Utils.GetApproximateCountOfFragmentsToProcess(TextLength, ((RenderTextFragmentBase)LastFragment).LastCharIndex, Fragments.Count);
		}

		/// <include file='Doc/RenderTextBase.xml' path='Class/Method[@name="AssignFrom"]/*' />
		public override void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignName, bool assignStyle)
		{
			base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);

			RenderTextBase a = source as RenderTextBase;
			if (a != null)
			{
				// Copies each entry so the two components never share TabPosition instances; a
				// source with no collection clears this one to null.
				if (a._tabPositions != null)
				{
					this.TabPositions.Clear();
					foreach (TabPosition tabPosition in a._tabPositions)
						this.TabPositions.Add( new TabPosition(tabPosition.Position, tabPosition.Alignment, tabPosition.FillChar));
				}
				else
					this._tabPositions = null;
			}
		}
		///@}

		///@{ RenderObject members
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected abstract RenderTextFragmentBase CreateFragment();

		internal override RenderFragment InternalBuildFragment()
		{
			RenderTextFragmentBase fragment = CreateFragment();
			// A zero length marks an empty text fragment; -1 leaves the length to be determined
			// while consuming text.
			fragment.Length = TextLength <= 0 ? 0 : -1; // as TextLength is known for now (at least for some text components): make consumption smarter...
			BuildMainFragmentProcessChildren(fragment);
			return fragment;
		}

		/// <summary>
		/// This is highly temporary solution until text render code is refactored. In the future it should not be required.
		/// (Even now it should probably be moved to a more proper place.)
		/// </summary>
		internal virtual bool IsVerticalText()
		{
			return false;
		}

		internal override FragmentResolvedInfo CreateResolvedInfo()
		{
			return new TextResolvedInfo(this);
		}
		internal new TextResolvedInfo ResolvedInfo { get { return (TextResolvedInfo)base.ResolvedInfo; } }
		///@}

		///@{ IRenderTextObject members
		/// <summary>
		/// Gets the tab positions for a text component.
		/// </summary>
		TabPositionCollection IRenderTextObject.TabPositions
		{
			get
			{
				// Returns null rather than an empty collection, so renderers can skip tab handling
				// without allocating.
				if (!this.HasTabPositions)
					return null;

				return this.TabPositions;
			}
		}
		///@}

		#region RenderObject Properties
		/// <summary>
		/// True if there are any tab positions defined, false if not.
		/// <para>
		/// Read only.
		/// </para>
		/// </summary>
		public bool HasTabPositions 
		{
			get { return _tabPositions != null && _tabPositions.Count > 0; }
		}
		#endregion
	}
}
