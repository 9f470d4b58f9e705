using System.Collections;
using System.Collections.Generic;
using System.Linq;
using C1.ElbeLio.Objects;

namespace C1.Tests
{
	// Walks the content tree of a loaded ElbeLioDocument.
	internal static class RtfContent
	{
		// Every object of the content tree: cells of tables, items of enumerable objects.
		internal static IEnumerable<object> Walk(object o)
		{
			yield return o;
			RtfTable table = o as RtfTable;
			IEnumerable items = table != null
				? table.Rows.Cast<RtfRow>().SelectMany(r => r.Cells.Cast<RtfCell>()).Select(c => c.Content)
				: o as IEnumerable;
			if (items != null)
				foreach (object item in items)
					foreach (object x in Walk(item))
						yield return x;
		}

		internal static string Text(object o)
		{
			return string.Concat(Walk(o).OfType<RtfString>().Select(s => s.Text));
		}
	}
}
