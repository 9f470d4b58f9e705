/*
 * Finds a usable license among the product types this assembly knows about by reading static
 * properties of GcLicenseManager<T> through reflection. On its first call,
 * GetLicenseManagerMemberInfo builds a cached list of C1Product subclasses whose C1Code shares a
 * code with ValidProductCodes. For every later call it looks up the named public static member on
 * GcLicenseManager<T> closed over each listed type. GetValidLicenseData and
 * GetRuntimeLicense(product) read those properties in list order and judge each result with
 * IsValidLicense. ValidProductCodes must be set before the first lookup, because the type list is
 * filtered by it once and this class never rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace GrapeCity.Common
{
	internal static class C1GCLicenseManager
	{
		internal static string ValidProductCodes { get; set; }

		#region IsValidLicense
		/// <summary>
		/// Accepts only activated product or trial licenses with a non-empty edition and a matching
		/// product code. Trial editions pass at once. An edition starting with v is read as a
		/// number from characters 1-4 and a revision from character 6, and the product's build
		/// number must not exceed (number+1)*10+revision; for example, "v1234x5" gives a limit of
		/// 1235*10+5 = 12355, so build 12355 passes and 12356 fails. Any other edition, or a failed
		/// parse, leaves the result false.
		/// </summary>
		private static bool IsValidLicense(ILicenseData<C1Product> licenseData)
		{
			var result = false;
			if (licenseData.State == ActivationState.ProductActivated
				|| licenseData.State == ActivationState.TrialActivated)
			{
				if (!string.IsNullOrEmpty(licenseData.Edition))
				{
					//verify C1 ProductCode
					if (!ValidProductCodes.ToUpperInvariant().Split(",;".ToCharArray()).Any(p => licenseData.Product.C1Code.Split(',').Contains(p)))
						return false;

					var edition = licenseData.Edition;
					if (licenseData.Trial ||
						edition.IndexOf("Trial", StringComparison.OrdinalIgnoreCase) > -1)
					{
						result = true;
					}
					else if (edition.StartsWith("v", StringComparison.OrdinalIgnoreCase))
					{
						int year = 0, revision = 0;
						if (int.TryParse(edition.Substring(1, 4), out year) &&
							int.TryParse(edition.Substring(6, 1), out revision))
						{
							result = licenseData.Product.Version.Build <= (year + 1) * 10 + revision;
						}
					}
				}
			}
			return result;
		}
		#endregion

		internal static void doGCBreak(string breakPhrase = null) { }

		/// <summary>
		/// Known product types that are appended after every other C1Product subclass found in the
		/// assembly, so they come last in the search order.
		/// </summary>
		private static System.Type[] studioProducts =
		{
			typeof(C1WPFProduct),
			typeof(C1WinformProduct),
			typeof(C1XamarinProduct),
			typeof(C1IOSProduct),
			typeof(C1AndroidProduct),
			typeof(C1UWPProduct),
			typeof(C1BlazorProduct),
			typeof(C1AspNetProduct),
			typeof(C1WinUIProduct),
			typeof(C1DataServicesProduct),
			typeof(C1WinFormsDataServices),
			typeof(C1WPFProductJP),
			typeof(C1WinformProductJP),
			typeof(C1XamarinProductJP),
			typeof(C1IOSProductJP),
			typeof(C1AndroidProductJP),
			typeof(C1UWPProductJP),
			typeof(C1BlazorProductJP),
			typeof(C1AspNetProductJP),
			typeof(C1SEProductJP),
			typeof(C1SEProduct),
		};

		private static List<Type> prodTypes = null;
		private static MemberInfo[] GetLicenseManagerMemberInfo(String memberName)
		{
			if (prodTypes == null)
			{
				prodTypes = new List<Type>(
					Assembly.GetExecutingAssembly().GetTypes().Where(
					p => p.IsSubclassOf(typeof(C1Product)) && !studioProducts.Contains(p)));

				prodTypes.AddRange(studioProducts);
				string[] productCodes = ValidProductCodes.Split(",;".ToCharArray());

				// Each candidate is created through its parameterless constructor only to read its
				// C1Code; types sharing no code with ValidProductCodes are dropped.
				prodTypes = prodTypes.Where(p =>
				productCodes.Any(pc =>
				(p.GetConstructor(new Type[0]).Invoke(null) as C1Product).C1Code.Split(',').Contains(pc))).ToList();
			}

			var gcLicenseMgrType = typeof(GcLicenseManager<>);
			var members = new MemberInfo[prodTypes.Count];
			for (var i = 0; i < prodTypes.Count; i++)
			{
				var productLicenseMgr = gcLicenseMgrType.MakeGenericType(prodTypes[i]);
				var member = productLicenseMgr.GetMember(memberName, BindingFlags.Public | BindingFlags.Static);
				// Takes the first public static member with this name; callers cast it to
				// PropertyInfo.
				members[i] = member[0];
			}
			return members;
		}

		private static ILicenseData<C1Product> GetValidLicenseData(string licensePropertyName)
		{
			var members = GetLicenseManagerMemberInfo(licensePropertyName);
			foreach (PropertyInfo licenseMgrPI in members)
			{
				var licenseData = licenseMgrPI.GetValue(null, null) as ILicenseData<C1Product>;
				// Besides valid licenses, an expired design-time trial is also returned rather
				// than skipped.
				if (IsValidLicense(licenseData) || (licenseData != null && !licenseData.IsRuntime && licenseData.State == ActivationState.TrialExpired))
				{
					return licenseData;
				}
			}
			return null;
		}
		internal static ILicenseData<C1Product> GetDesigntimeLicense()
		{
			return GetValidLicenseData("DesignTimeLicense");
		}

		internal static ILicenseData<C1Product> GetRuntimeLicense()
		{
			return GetValidLicenseData("RunTimeLicense");
		}

		/// <summary>
		/// Returns, in list order, the last valid license seen, stopping at the first activated
		/// product license; if none is valid, it falls back to the first license whose product
		/// equals the given one, or null.
		/// </summary>
		internal static ILicenseData<C1Product> GetRuntimeLicense(C1Product product)
		{
			var members = GetLicenseManagerMemberInfo("RunTimeLicense");
			ILicenseData<C1Product> retval = null;
			foreach (PropertyInfo licenseMgrPI in members)
			{
				var licenseData = licenseMgrPI.GetValue(null, null) as ILicenseData<C1Product>;
				if (retval == null && licenseData.Product.Equals(product))
				{
					retval = licenseData;
				}
				if (IsValidLicense(licenseData))
				{
					retval = licenseData;
					if (licenseData.State == ActivationState.ProductActivated) break;
				}
			}
			return retval;
		}
	}
}
