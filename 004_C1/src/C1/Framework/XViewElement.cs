namespace C1.Framework
{
	/// <summary>
	/// The element that hosts the root element of an <see cref="XView"/>: the root's parent,
	/// which a control may size to its own size.
	/// </summary>
	internal class XViewElement : Element
	{
		internal XViewElement(XView view)
		{
			SetHost(view);
		}
	}
}
