/*
 * Pairs a culture with counts of modified and translated strings, and keeps such entries in a list
 * that can be searched by culture; each entry prints as the culture's display name.
 */
using System.Collections.Generic;
using System.Globalization;

namespace C1.Win.Localization.Design
{
    class AdvCultureInfo
    {
        public CultureInfo CultureInfo;
        public int ModifiedStringCount;
        public int TranslatedStringCount;
        public AdvCultureInfo(CultureInfo cultureInfo, int modifiedStringCount, int translatedStringCount)
        {
            CultureInfo = cultureInfo;
            ModifiedStringCount = modifiedStringCount;
            TranslatedStringCount = translatedStringCount;
        }
        public override string ToString()
        {
            return CultureInfo.DisplayName;
        }
    }
    class AdvCultureInfoList : List<AdvCultureInfo>
    {
        public AdvCultureInfo FindByCultureInfo(CultureInfo cultureInfo)
        {
            int index = IndexByCultureInfo(cultureInfo);
            if (index != -1)
                return this[index];
            return null;
        }
        public int IndexByCultureInfo(CultureInfo cultureInfo)
        {
            for (int i = 0; i < Count; i++)
            {
                // CultureInfo does not overload ==, so this compares references: only the same
                // instance matches, not an equal culture created separately. With no match the
                // index is -1 and FindByCultureInfo returns null.
                if (this[i].CultureInfo == cultureInfo)
                    return i;
            }
            return -1;
        }
    }
}
