using System;

namespace C1.Framework
{
	/// <summary>An element that acts on its mnemonic (the letter after '&amp;' in its text).</summary>
	public interface IMnemonicElement
	{
		/// <summary>Acts on the mnemonic; returns true when it was handled.</summary>
		bool HandleMnemonic();
	}

	/// <summary>An element with a tooltip text, shown by the host when the mouse rests on it.</summary>
	public interface IToolTipElement
	{
		string ToolTipText { get; }
	}

	/// <summary>An owner of a text element that cuts its text with an ellipsis when it does not fit.</summary>
	public interface IEllipsisAware
	{
		bool AutoEllipsis { get; }
		/// <summary>Receives the full text while it is cut (an empty string when it fits).</summary>
		void SetEllipsisToolTip(string text);
	}

	/// <summary>
	/// Base of the style sheets of the components (one style per part of the component).
	/// </summary>
	public abstract class Theme
	{
		/// <summary>Name of the component the theme is for.</summary>
		protected virtual string ComponentType
		{
			get { return GetType().Name; }
		}
	}
}
