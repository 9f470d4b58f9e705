namespace C1.BarCode
{
	/// <summary>
	/// RSS-Expanded定義用のクラス
	/// </summary>
	internal struct RssExpandedOptions
	{
		public const char FUNC1 = (char)0x2000;
		public const char CDC = (char)0x2001;
		public const char LINKAGE = (char)0x2004;
		public const char PLANE = (char)0x2005;

		#region Public Static

		/// <summary>
		/// チェックキャラクタ算出
		/// </summary>
		public static char GetCheckDigit(string val)
		{
			// Leading zeros are stripped; they add nothing to the sum, and the weight of the first
			// significant digit still follows its original position.
			int len = val.Length;
			val = val.TrimStart('0');
			bool flg = ((len - val.Length) % 2 == 0);
			int ans = 0;
			foreach (char ch in val)
			{
				// Weights alternate 3,1 from the left; for "12", 1*3 + 2*1 = 5 and the check digit
				// is '5'.
				ans += ((flg) ? 3 : 1) * (ch - 0x30);
				flg = !flg;
			}
			var num = ans % 10;
			if (num != 0) num = 10 - num;
			return (char)(num + 0x30);
		}
		#endregion Public Static
	}
}
