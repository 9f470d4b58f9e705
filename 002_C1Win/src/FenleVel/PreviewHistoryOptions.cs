using System;
using System.ComponentModel;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// Contains settings related to viewing document history.
	/// </summary>
	public class PreviewHistoryOptions
	{
		/// <summary>
		/// Both menu limits default to 10, and the DefaultValue attributes rely on these constants.
		/// </summary>
		internal const int c_DefMaxHistoryMenuSize = 10;
		internal const int c_DefMaxVisitedDocumentsMenuSize = 10;

		private C1PrintPreviewControl _owner;
		private int _maxHistoryMenuSize = c_DefMaxHistoryMenuSize;
		private int _maxVisitedDocumentsMenuSize = c_DefMaxVisitedDocumentsMenuSize;

		/// <summary>
		/// Constructs a new instance of the PreviewHistoryOptions class.
		/// </summary>
		/// <param name="owner">The owner instance of C1PrintPreviewControl.</param>
		public PreviewHistoryOptions(C1PrintPreviewControl owner)
		{
			_owner = owner;			
		}

		/// <summary>
		/// Gets the owner C1PrintPreviewControl instance.
		/// </summary>
		[Browsable(false)]
		public C1PrintPreviewControl Owner
		{
			get { return _owner; }
		}

		/// <summary>
		/// Gets or sets the maximum size of the document history menu items.
		/// </summary>
		[DefaultValue(c_DefMaxHistoryMenuSize)]
		public int MaxHistoryMenuSize
		{
			get { return _maxHistoryMenuSize; }
			set 
			{
				// Assigning the current value returns before validation, so an unchanged value
				// never throws.
				if (_maxHistoryMenuSize == value)
					return;

				// Zero and negative sizes are rejected; the menu must hold at least one item.
				if (value < 1)
					throw new ArgumentException();

				_maxHistoryMenuSize = value; 
			}
		}

		/// <summary>
		/// Gets or sets the maximum size of the visited documents menu item.
		/// </summary>
		[DefaultValue(c_DefMaxVisitedDocumentsMenuSize)]
		public int MaxVisitedDocumentsMenuSize
		{
			get { return _maxVisitedDocumentsMenuSize; }
			set 
			{ 
				// Same rule as MaxHistoryMenuSize: an unchanged value returns early, and values
				// below 1 throw.
				if (_maxVisitedDocumentsMenuSize == value)
					return;
				
				if (value < 1)
					throw new ArgumentException();

				_maxVisitedDocumentsMenuSize = value; 
			}
		}
	}
}
