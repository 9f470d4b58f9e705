namespace C1.TorveRex
{
	/// <summary>
	/// Error texts are looked up by the calling property's method, with the English text as the
	/// fallback.
	/// </summary>
	public static class Strings
	{
		public static class Errors
		{
			/// <summary>
			/// Gets a localized string similar to Pdf document is closed: call Clear() to start a new one before adding any content..
			/// </summary>
			public static string ClosedDocument
			{
				// GetCurrentMethod returns this getter, so renaming the property changes the
				// lookup key for the localized text.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Pdf document is closed: call Clear() to start a new one before adding any content."); }
			}

			/// <summary>
			/// Gets a localized string similar to Cannot find file to include as attachment..
			/// </summary>
			public static string CannotFindAttachment
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Cannot find file to include as attachment."); }
			}

			/// <summary>
			/// Gets a localized string similar to Object is not a PdfPage..
			/// </summary>
			public static string ObjectNotAPage
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Object is not a PdfPage."); }
			}

			/// <summary>
			/// Gets a localized string similar to AcroField name must be unique..
			/// </summary>
			public static string DuplicateAcroFieldName
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "AcroField name must be unique."); }
			}

			/// <summary>
			/// Gets a localized string similar to This field supports only 0, 90, 180 and 270 degrees rotation..
			/// </summary>
			public static string UnsupportedRotationAngle
			{
				// The wording must stay in line with the rotation check that raises it.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "This field supports only 0, 90, 180 and 270 degrees rotation."); }
			}
		}
	}
}
