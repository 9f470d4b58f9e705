using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace C1.ZenraFen
{
	// This class is for accessing the System-End value of the era information.
	// It is also accessible from JapaseseCalendar by hacking, but it is inconvenient.
	// It is possible initializing each element is not depend on the value of the input environment, for automatic identification and simplification of structure.
	internal class EraInfo : ICloneable
	{
		/// <summary>
		/// EndTime is expected to be the last tick before the next era starts, so that IsValid can
		/// compare inclusively at both ends.
		/// </summary>
		public EraInfo(int era, DateTime startTime, DateTime endTime, string eraName, string abbreviatedEraName, string englishEraName, string symbolEraName)
		{
			Era = era;
			StartTime = startTime;
			EndTime = endTime;
			EraName = eraName;
			AbbreviatedEraName = abbreviatedEraName;
			EnglishEraName = englishEraName;
			SymbolEraName = symbolEraName;
		}

		static EraInfo()
		{
			// The eras have to stay in order and without gaps: each EndTime is the next StartTime
			// minus one tick, for example Heisei ends at 2019-05-01 minus one tick. Reiwa gets an
			// end date so that its range stays bounded.
			GlobalInfo = new []
			{
				new EraInfo(1, new DateTime(1868, 9, 8), new DateTime(1912, 7, 30).AddTicks(-1), "明治", "明", "Meiji", "M"),
				new EraInfo(2, new DateTime(1912, 7, 30), new DateTime(1926, 12, 25).AddTicks(-1), "大正", "大", "Taisho", "T"),
				new EraInfo(3, new DateTime(1926, 12, 25), new DateTime(1989, 1, 8).AddTicks(-1), "昭和", "昭", "Showa", "S"),
				new EraInfo(4, new DateTime(1989, 1, 8), new DateTime(2019, 5, 1).AddTicks(-1), "平成", "平", "Heisei", "H"),
				new EraInfo(5, new DateTime(2019, 5, 1), new DateTime(2088, 1, 1).AddTicks(-1), "令和", "令", "Reiwa", "R"),
			};

			// Calendar is null only on the first run of this constructor, so the system eras are
			// read once, after GlobalInfo exists.
			if (Calendar == null)
			{
				ReadSystemEras();
			}
		}

		/// <summary>
		/// Gets the era number.
		/// </summary>
		public int Era { get; private set; }

		/// <summary>
		/// Gets the start datetime for era.
		/// </summary>
		public DateTime StartTime { get; private set; }

		/// <summary>
		/// Gets the end datetime for era. end time means tick-unit accuracy.
		/// </summary>
		public DateTime EndTime { get; private set; }

		/// <summary>
		/// Gets the japanese era name sush as "明治" or "昭和"
		/// </summary>
		public string EraName { get; private set; }

		/// <summary>
		/// Gets the japanese abbreviated era name. For example "明" or "昭" correspond to
		/// <see cref="EraName"/> "明治" and "昭和" respectibely.
		/// </summary>
		public string AbbreviatedEraName { get; private set; }

		/// <summary>
		/// Gets the english era name. For example "Meiji" or "Showa".
		/// </summary>
		public string EnglishEraName { get; private set; }

		/// <summary>
		/// Gets the english abbreviated era name. For example "M" or "T" correspond to
		/// <see cref="AbbreviatedEraName"/> "明" and "大" respectively.
		/// </summary>
		public string SymbolEraName { get; private set; }

		/// <summary>
		/// Set only by ReadSystemEras; holds the JapaneseCalendar used to read the era names.
		/// </summary>
		public static JapaneseCalendar Calendar { get; private set; }

		/// <summary>
		/// Matches the StartTime of era 1; dates before this fall outside every era.
		/// </summary>
		public static readonly DateTime MinJpDate = new DateTime(1868, 9, 8);

		/// <summary>
		/// Both ends are inclusive; this works because EndTime is one tick before the next era
		/// starts.
		/// </summary>
		public bool IsValid(DateTime dateTime)
		{
			return dateTime >= StartTime && dateTime <= EndTime;
		}

		/// <summary>
		/// MemberwiseClone is shallow, but every member is a value type or an immutable string, so
		/// the copy stays independent.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}

		public override string ToString()
		{
			return EraName;
		}

		private static void ReadSystemEras()
		{
			// Calendar is set before the culture, so the era names below come from the Japanese
			// calendar and not the Gregorian one.
			Calendar = new JapaneseCalendar();

			CultureInfo jpCI = new CultureInfo("ja-JP");
			jpCI.DateTimeFormat.Calendar = Calendar;
			DateTimeFormatInfo jpFormatInfo = jpCI.DateTimeFormat;

			// Eras are sorted ascending so that index i lines up with the name arrays, which are
			// built in the same order.
			var eraNumbers = Calendar.Eras.OrderBy(x => x).ToArray();
			string[] symbolEraNames = jpFormatInfo.GetAbbreviatedEnglishEraNames(eraNumbers.Length);
			string[] abbreviatedEraNames = eraNumbers.Select(x => jpFormatInfo.GetAbbreviatedEraName(x)).ToArray();
			string[] eraNames = eraNumbers.Select(x => jpFormatInfo.GetEraName(x)).ToArray();

			for (var i = 0; i < eraNumbers.Length; i++)
			{
				var era = eraNumbers[i];
				// First throws if the system reports an era number that GlobalInfo lacks.
				EraInfo info = GlobalInfo.First(x => x.Era == era);
				// Only placeholder names are replaced with system values; names filled in by hand
				// stay as they are.
				if (info.EraName == "??")
				{
					info.EraName = eraNames[i];
				}
				if (info.SymbolEraName == "?")
				{
					info.SymbolEraName = symbolEraNames[i];
				}
				if (info.AbbreviatedEraName == "?")
				{
					info.AbbreviatedEraName = abbreviatedEraNames[i];
				}
			}
		}

		public static readonly EraInfo[] GlobalInfo;
	}

	internal static class DateTimeFormatInfoExtension
	{
		internal static string[] GetAbbreviatedEnglishEraNames(this DateTimeFormatInfo fi, int count)
		{
			// Reads a non-public property by reflection; if the runtime does not expose it, the
			// fixed symbols below are used instead.
			PropertyInfo abbreviatedEnglishEraNamesProperty = fi.GetType().GetProperty("AbbreviatedEnglishEraNames", BindingFlags.NonPublic | BindingFlags.Instance);
			if (abbreviatedEnglishEraNamesProperty != null)
			{
				return (string[])abbreviatedEnglishEraNamesProperty.GetValue(fi, null);
			}

			// Fallback: the first five eras get the same symbols as in GlobalInfo, and any further
			// eras get "?".
			var result = Enumerable.Repeat("?", count).ToArray();
			if (count > 0) result[0] = "M";
			if (count > 1) result[1] = "T";
			if (count > 2) result[2] = "S";
			if (count > 3) result[3] = "H";
			if (count > 4) result[4] = "R";
			return result;
		}
	}
}
