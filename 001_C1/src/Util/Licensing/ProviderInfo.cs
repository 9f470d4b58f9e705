/*
 * Decides whether a licensed component may run and shows the license and about dialogs. Allowed
 * callers get an always-valid license. A design-tools server or test host gets the design-time
 * license. Otherwise the run-time license is checked: if it is not activated, a dialog appears at
 * most once per process, and LicenseException is thrown unless the license is product- or
 * trial-activated. The last result is cached for the about box.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;
using System.Resources;
using C1.Util.Win;
using GrapeCity.Common;
using GrapeCity.Common.Resources;
using SmartAssembly.Attributes;


namespace C1.Util.Licensing
{
	[DoNotObfuscateType]
	internal class ProviderInfo
	{
		private static bool _nagged;
		private static ILicenseData<C1Product> _gcLicenseInfo = null;
		private static C1Product _product = new C1WinformProduct();

		#region " Public methods "
		public ProviderInfo()
		{
		}

		public ILicenseData<C1Product> GetLicense(Type type, object instance, bool allowExceptions)
		{
			return Validate(type, instance);
		}

		internal static ILicenseData<C1Product> Validate(Type type, object instance)
		{
			return Validate(type, instance, true);
		}

		internal static ILicenseData<C1Product> Validate(Type type, object instance, bool showNagDialog)
        {
            if (C1AllowedCallerAttribute.IsAllowedAssembly())
            {
                return new LicenseData<C1Product>(null, true, DateTime.MinValue);
            }

            var asm = Assembly.GetEntryAssembly().FullName;
            // Checks both the start of the full name and the exact trailing key token.
            bool isAssembly(string assemblyName, string start, string end)
            {
                return assemblyName.StartsWith(start) && assemblyName.EndsWith("PublicKeyToken=" + end);
            }

            if ( isAssembly(asm, "DesignToolsServer", "31bf3856ad364e35")
                 || isAssembly(asm, "testhost", "b03f5f7f11d50a3a")
                 )
            {
                // Design-time results skip the nag and the state check below, whatever
                // VerifyLicense reports.
                C1GCLicenseManager.ValidProductCodes = _product.ValidProductCodes;

                var li = C1GCLicenseManager.GetDesigntimeLicense();
				ActivationState activationState = ActivationState.NoLicense;
				string reason = "";
				if (li != null)
				{
					li.VerifyLicense(out activationState, out reason);
				}
				_gcLicenseInfo = li;
				return li;
			}
			// run-time
			var licInfo = CheckRunTimeLicense();

			// If not activated, nag.
			if (licInfo.State != ActivationState.ProductActivated && !_nagged)
			{
				// _nagged is shared across all callers. The first unactivated result either shows
				// the dialog or, when showing is off or the session is not interactive, is marked
				// ShouldNag. Later calls do neither.
				if (showNagDialog && Environment.UserInteractive)
				{
					_nagged = true;
					ShowLicenseDialogCore(licInfo.Product, licInfo.State, licInfo);
				}
				if (!_nagged)
				{
					licInfo.ShouldNag = true;
					_nagged = true;
				}
			}

			_gcLicenseInfo = licInfo;
			
			// A trial license passes after the nag; any other non-activated state throws with the
			// license text.
			if (licInfo.State != ActivationState.ProductActivated &&
				licInfo.State != ActivationState.TrialActivated)
			{
				throw new LicenseException(type, instance, licInfo.LicenseText);
			}

			return licInfo;
		}

        [Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		internal static string GetAboutBoxLicenseData(Type type, object instance)
		{
			// Reuses the cached license, and runs a full validation, which may show the dialog or
			// throw, only when nothing is cached. The output has the form "name;state;days left".
			var gclic = _gcLicenseInfo != null ? _gcLicenseInfo : Validate(type, instance);

			return gclic.Product.Name + ";" + gclic.State.ToString() + ";" + gclic.GetLeftDays().ToString();
		}

        [Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
        internal static void ShowAboutBox(object instance)
		{
			Type type = GetC1Type(instance);
			// Nothing is shown when the instance's type chain holds no class from an assembly
			// marked with C1ProductInfoAttribute.
			if (type != null)
				ShowAboutBox(type, _gcLicenseInfo);
		}
		#endregion

		#region " Private methods "
		private static void ShowAboutBox(Type type, ILicenseData<C1Product> licInfo)
		{
			ShowLicenseDialogCore(_product, licInfo.State, licInfo);
		}

		internal static void ShowAboutBox(Type type, ILicenseData<C1Product> licInfo, bool designTime)
		{
			ShowLicenseDialogCore(_product, licInfo.State, licInfo);
		}

		internal static Type GetC1Type(object instance)
		{
			// Climbs from the instance's type through its base types, stopping before object, and
			// returns the first type whose assembly is marked.
			Type type = instance.GetType();
			while (type != null && type != typeof(object))
			{
				if (IsC1Assembly(type.Assembly))
                    return type;
				type = type.BaseType;
			}
			return null;
		}

		private static bool IsC1Assembly(Assembly asm)
		{
			object[] attrs = asm.GetCustomAttributes(false);
			for (int i = 0; i < attrs.Length; i++)
			{
                // Matches by type name, so an attribute with that name from any assembly counts.
                if (attrs[i].GetType().Name == "C1ProductInfoAttribute")
					return true;
			}
			return false;
		}

        private static ILicenseData<C1Product> CheckRunTimeLicense()
        {
            C1GCLicenseManager.ValidProductCodes = _product.ValidProductCodes;
            ILicenseData<C1Product> liData = C1GCLicenseManager.GetRuntimeLicense(_product);
			ActivationState activationState = ActivationState.NoLicense;
			string reason = "";
			if (liData != null)
			{
				liData.VerifyLicense(out activationState, out reason);
			}

			return liData;
        }

	protected static void ShowLicenseDialogCore(C1Product product, ActivationState state, ILicenseData<C1Product> licenseData)
		{
			// Under the ja-JP UI culture, the license resources are switched to the Japanese set
			// before the dialog is built.
			if (CultureInfo.CurrentUICulture.Name == "ja-JP")
			{
				LicenseResource.ResourceManager = new ResourceManager("GrapeCity.Common.Resources.ja.LicenseResource", Assembly.GetExecutingAssembly());
			}

			if (licenseData != null)
				product = licenseData.Product;
			var dlg = new LicenseDialog<C1Product>(product, licenseData, null);
			dlg.ShowDialog();
		}

		#endregion
	}
}
