/*
 * Checks what licensing gives a host with no licence. The runtime lookup still returns data, but
 * that data is neither product- nor trial-activated. The design-time check returns null. The
 * refusal dialog takes its title and an icon from the licence resources.
 */
using System.ComponentModel;
using C1.Util.Licensing;
using GrapeCity.Common;
using GrapeCity.Common.Resources;
using Xunit;

namespace C1.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void NoRuntimeLicenseIsRefused()
        {
            // ValidProductCodes is static state on the manager. It is filled from the product
            // before the lookup so that the check runs against the product's own codes.
            C1GCLicenseManager.ValidProductCodes = new C1WinformProduct().ValidProductCodes;
            ILicenseData<C1Product> data = C1GCLicenseManager.GetRuntimeLicense(new C1WinformProduct());
            Assert.NotNull(data);
            Assert.NotEqual(ActivationState.ProductActivated, data.State);
            Assert.NotEqual(ActivationState.TrialActivated, data.State);
        }

        [Fact]
        public void TestHostMeetsTheDesignTimeBranch()
        {
            // The test host has no design-time licence: the check gives none, and nothing is activated.
            Assert.Null(ProviderInfo.Validate(typeof(LicensingTests), null));
        }

        [Fact]
        public void RefusedLicenceDialogIsBuiltFromItsResources()
        {
            var product = new C1WinformProduct();
            var data = new LicenseData<C1Product>(null, true, System.DateTime.MinValue);
            using (var dialog = new LicenseDialog<C1Product>(product, data, null))
            {
                Assert.Equal(LicenseResource.GetDialogTitle(), dialog.Text);
                Assert.NotNull(dialog.Icon);
            }
        }
    }
}
