/*
 * Holds a signed license string and works out its state on demand. Every read of State,
 * LicenseText, Edition and the other fields parses NativeData again. The text must have two
 * semicolon-separated parts whose signature Crypto.VerifySign accepts, and the first part must
 * hold eleven comma-separated fields, each Base64-encoded UTF-8. Parsed data is used only when its
 * product Guid equals that of T. VerifyLicense combines these fields with machine checks and the
 * day counts from GetLeftDays to produce an ActivationState and a short text.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace GrapeCity.Common
{
    internal class LicenseData<T> : ILicenseData<T>
        where T : Product, new()
    {
        /// <summary>
        /// Each read runs a full verification, so reading State and LicenseText separately parses
        /// and checks the signature twice.
        /// </summary>
        public ActivationState State
        {
            get
            {
                ActivationState state;
                string licenseText;
                VerifyLicense(out state, out licenseText);
                return state;
            }
        }

        public string LicenseText
        {
            get
            {
                ActivationState state;
                string licenseText;
                VerifyLicense(out state, out licenseText);
                return licenseText;
            }
        }

        public bool Trial
        {
            get
            {
                return InnerData.Trial;
            }
        }

        public string Edition
        {
            get
            {
                if (InnerData != null)
                    return InnerData.Edition;
                return string.Empty;
            }
        }

        public string Features
        {
            get
            {
                if (InnerData != null)
                    return InnerData.Features;
                return string.Empty;
            }
        }

        public string Domains
        {
            get
            {
                if (InnerData != null)
                    return InnerData.Domains;
                return string.Empty;
            }
        }

        public string SerialKey
        {
            get
            {
                if (InnerData != null)
                    return InnerData.SerialKey;
                return string.Empty;
            }
        }

        public bool ShouldNag { get; set; }

        public string MachineName
        {
            get
            {
                // An unlimited license reports the current machine's name instead of the stored
                // one.
                if (InnerData == null)
                    return string.Empty;
                if (InnerData.Unlimited)
                    return Environment.MachineName;
                return InnerData.MachineName;
            }
        }

        /// <summary>
        /// baseDate feeds the day-count calculations: for runtime it caps the base date, and for
        /// design time it can replace the activation date.
        /// </summary>
        public LicenseData(string native, bool isRuntime, DateTime baseDate)
        {
            NativeData = native;
            IsRuntime = isRuntime;
            BaseDate = baseDate;
        }

        public string NativeData { get; private set; }

        public bool IsRuntime { get; private set; }

        /// <summary>
        /// True only for an activated product license; an active trial does not count as valid
        /// here.
        /// </summary>
        public bool IsValid { get { return this.State == ActivationState.ProductActivated; } }

        public DateTime BaseDate { get; private set; }

        private LicenseDataInner InnerData
        {
            get
            {
                var innerData = Parse(NativeData);
                if (innerData == null)
                    return null;
                if (innerData.ProductCode != this.Product.Guid)
                    return null;
                return innerData;
            }
        }

        public T Product
        {
            get
            {
                // A new T on each read; comparisons between products go through Product.Equals,
                // which compares Guids.
                return new T();
            }
        }

        private static LicenseDataInner Parse(string licenseData)
        {
            if (string.IsNullOrEmpty(licenseData))
                return null;
            // The text must contain exactly one semicolon, separating the data from its signature.
            var parts = licenseData.Split(';');
            if (parts.Length != 2)
                return null;
            if (!Crypto.VerifySign(parts[0], parts[1]))
                return null;
            // Any failure while reading the fields, such as a bad Guid, bool or number, yields
            // null instead of throwing.
            try
            {
                return ParseCore(parts[0]);
            }
            catch 
            {
                return null;
            }
        }

        private static LicenseDataInner ParseCore(string licenseData)
        {
            if (string.IsNullOrEmpty(licenseData))
                return null;
            var parts = licenseData.Split(',');
            // Field order: product Guid, serial key, machine name, unlimited flag, activation day,
            // trial flag, design-time and runtime day counts, edition, features, domains.
            if (parts.Length != 11)
                return null;
            return new LicenseDataInner
            {
                ProductCode = Guid.Parse(ConvertValue(parts[0])),
                SerialKey = ConvertValue(parts[1]),
                MachineName = ConvertValue(parts[2]),
                Unlimited = bool.Parse(ConvertValue(parts[3])),
                ActivationDate = int.Parse(ConvertValue(parts[4]), CultureInfo.InvariantCulture),
                Trial = bool.Parse(ConvertValue(parts[5])),
                DesignTimeLeft = int.Parse(ConvertValue(parts[6]), CultureInfo.InvariantCulture),
                RunTimeLeft = int.Parse(ConvertValue(parts[7]), CultureInfo.InvariantCulture),
                Edition = ConvertValue(parts[8]),
                Features = ConvertValue(parts[9]),
                Domains = ConvertValue(parts[10])
            };
        }

        private static string ConvertValue(string value)
        {
            // Empty fields stay empty; the others are Base64-decoded and read as UTF-8.
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            var retValue = Encoding.UTF8.GetString(Crypto.FromBase64(value));
            return retValue;
        }

        /// <summary>
        /// An offset of zero means no limit and returns int.MaxValue, and a base date more than one
        /// day in the future returns -1. A positive offset is an absolute day number passed to
        /// ConvertDate, while a negative offset is a length in days added to the base date. For
        /// example, a base date ten days ago with an offset of -30 gives 30 - 10 = 20 days left.
        /// </summary>
        private static int GetLeftDays(DateTime baseDate, int offsetDate)
        {
            if (offsetDate == 0)
                return int.MaxValue;
            if (baseDate > DateTime.Today.AddDays(1))
                return -1;
            if (offsetDate > 0)
                return (int)(ConvertDate(offsetDate) - DateTime.Today).TotalDays;
            return (int)(baseDate + TimeSpan.FromDays(-offsetDate) - DateTime.Today).TotalDays;
        }

        /// <summary>
        /// Turns a stored day count into a date by adding it to a fixed starting date.
        /// </summary>
        private static DateTime ConvertDate(int day)
        {
            return new DateTime(2000, 1, 1) + TimeSpan.FromDays(day);
        }

        public int GetLeftDays()
        {
            var innerData = InnerData;
            if (innerData == null)
                return -1;
            // Runtime counts use RunTimeLeft from the runtime base date, and design-time counts
            // use DesignTimeLeft from the design-time base date; with no matching parsed data the
            // result is -1, which VerifyLicense treats as expired.
            return GetLeftDays(IsRuntime ? GetRunTimeBaseDate(innerData) : GetDesignTimeBaseDate(innerData), IsRuntime ? innerData.RunTimeLeft : innerData.DesignTimeLeft);
        }
        /// <summary>
        /// Gets the earlier of the base date and the design-time expiry date.
        /// </summary>
        /// <param name="innerData"></param>
        /// <returns></returns>
        private DateTime GetRunTimeBaseDate(LicenseDataInner innerData)
        {
            var latestExecutionTime = BaseDate;

            //unlimited license
            DateTime bugFixDate = DateTime.MaxValue;
            // For a limited license, the design-time end is DesignTimeLeft read as an absolute day
            // when it is positive, or ActivationDate plus its magnitude when it is negative; zero,
            // or an unlimited license, leaves it at DateTime.MaxValue, so BaseDate is chosen.
            if (!innerData.Unlimited)
            {
                if (innerData.DesignTimeLeft > 0)
                {
                    bugFixDate = ConvertDate(innerData.DesignTimeLeft);
                }
                else if (innerData.DesignTimeLeft < 0)
                {
                    bugFixDate = ConvertDate(innerData.ActivationDate) + TimeSpan.FromDays(-innerData.DesignTimeLeft);
                }
            }
            return bugFixDate > latestExecutionTime ? latestExecutionTime : bugFixDate;
        }
        /// <summary>
        /// Gets the base date for an unlimited license that is later than the activation date and before 2050.
        /// Returns the date indicated by ActivationDate in other situations.
        /// </summary>
        /// <param name="innerData"></param>
        /// <returns></returns>
        private DateTime GetDesignTimeBaseDate(LicenseDataInner innerData)
        {
            var activationDate = ConvertDate(innerData.ActivationDate);

            // Only an unlimited license whose BaseDate is after the activation date and passes the
            // year check uses BaseDate.
            if (innerData.Unlimited && (BaseDate > activationDate && BaseDate.Year < 2050))
                return BaseDate;

            return activationDate;
        }

        /// <summary>
        /// Checks in this order: missing data gives NoLicense; a parse, signature or Guid failure
        /// gives InvalidLicense; a limited design-time license must match the machine; then the day
        /// count decides between activated and expired, for trial or product.
        /// </summary>
        public void VerifyLicense(out ActivationState state, out string licenseText)
        {
            var product = new T();
            if (string.IsNullOrEmpty(NativeData))
            {
                state = ActivationState.NoLicense;
                licenseText = "No License";
                return;
            }

            state = ActivationState.InvalidLicense;
            licenseText = "Invalid License";

            var innerData = InnerData;
            if (innerData == null)
                return;
            if (innerData.ProductCode != product.Guid)
                return;
            if (!IsRuntime && !innerData.Unlimited)
            {
                // A name starting with ** must continue with the four-bit machine hash in hex, so
                // a hash of 10 needs the prefix **A, and a name ending in -build also requires
                // IsLicenseCompiling; any other name must equal the machine name exactly.
                if (innerData.MachineName.StartsWith("**"))
                {
                    if (!innerData.MachineName.StartsWith(string.Format("**{0:X}", GetMachineNameHash())))
                        return;
                    if (innerData.MachineName.EndsWith("-build") && !IsLicenseCompiling())
                        return;
                }
                else if (innerData.MachineName != Environment.MachineName)
                    return;
            }
            var leftDays = this.GetLeftDays();
            // Zero days left still counts as active; only a negative count means expired.
            var isTimeout = leftDays < 0;
            // Licenses with no limit get no day suffix.
            var leftDaysText = leftDays == int.MaxValue ? "" :
                string.Format(CultureInfo.InvariantCulture, " ({0} days left)", leftDays);
            if (innerData.Trial)
            {
                state = isTimeout ? ActivationState.TrialExpired : ActivationState.TrialActivated;
                licenseText = isTimeout ? "Trial License, Expired" : "Trial License, Activated" + leftDaysText;
            }
            else
            {
                state = isTimeout ? ActivationState.ProductExpired : ActivationState.ProductActivated;
                licenseText = isTimeout ? "Product License, Expired" : "Product License, Activated" + leftDaysText;
            }
        }

        /// <summary>
        /// Combines the characters with XOR, each shifted according to its position, then XORs bits
        /// 4-7 into bits 0-3 and keeps those four bits, giving a value from 0 to 15.
        /// </summary>
        private static int GetMachineNameHash()
        {
            var computerName = Environment.MachineName;
            short hash = 0;
            for (var i = 0; i < computerName.Length; i++)
            {
                var ch = (short)computerName[i];
                hash = (short)(hash ^ ((ch << i) | (ch >> (16 - i))));
            }
            hash = (short)((hash >> 4 ^ hash) & 0xf);
            return hash;
        }

        /// <summary>
        /// True when the entry assembly's full name starts with lc and ends with a specific public
        /// key token, both compared case-insensitively.
        /// </summary>
        private static bool IsLicenseCompiling()
        {
            var entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null)
            {
                var fullName = entryAssembly.FullName;
                if (fullName != null && fullName.StartsWith("lc", StringComparison.OrdinalIgnoreCase) &&
                    fullName.EndsWith("PublicKeyToken=b03f5f7f11d50a3a", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Plain holder for the eleven decoded fields; ActivationDate and the day counts stay raw
        /// integers that ConvertDate and GetLeftDays interpret.
        /// </summary>
        private class LicenseDataInner
        {
            public Guid ProductCode;
            public string SerialKey;
            public string MachineName;
            public bool Unlimited;
            public int ActivationDate;
            public bool Trial;
            public int DesignTimeLeft;
            public int RunTimeLeft;
            public string Edition;
            public string Features;
            public string Domains;
        }
    }
}
