using System.ComponentModel;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	public partial class RibbonToolBar
	{
		#region MarginTop
		/// <summary>
		/// Gets or sets the top margin for the <see cref="RibbonToolBar" />.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonToolBar.MarginTop")]
		[DefaultValue(5)]
		[Localizable(true)]
		public int MarginTop
		{
			// Values live on the shared toolbar, so every synchronized copy reports the same
			// margins.
			get
			{
				return this.SharedToolBar.MarginTop;
			}
			set
			{
				this.SharedToolBar.MarginTop = value;
			}
		}
		#endregion MarginTop

		#region MarginBottom
		/// <summary>
		/// Gets or sets the bottom margin for the <see cref="RibbonToolBar" />.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonToolBar.MarginBottom")]
		[DefaultValue(3)]
		[Localizable(true)]
		public int MarginBottom
		{
			get
			{
				return this.SharedToolBar.MarginBottom;
			}
			set
			{
				this.SharedToolBar.MarginBottom = value;
			}
		}
		#endregion MarginBottom

		private XRibbonToolBar XRibbonToolBar
		{
			get
			{
				return (XRibbonToolBar)this.XRibbonElement;
			}
		}
		private SharedToolBar SharedToolBar
		{
			get
			{
				return (SharedToolBar)this.SharedItem;
			}
		}
	}
}
