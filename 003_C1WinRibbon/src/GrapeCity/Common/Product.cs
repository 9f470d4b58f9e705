/*
 * Describes the products a license may cover. C1Product is the base: it has an empty GUID and
 * name, takes its version from this assembly, and builds ValidProductCodes from the executing
 * assembly's C1ProductInfoAttribute codes, falling back to C1Code. Each subclass overrides only
 * the GUID, display name and code. Each JP class shares its code with the matching class above it
 * but has its own GUID. ProviderInfo uses C1WinformProduct for every license lookup.
 */
using System;
using System.Reflection;
using C1.Util.Licensing;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.Common;
using System.Security.Cryptography.X509Certificates;

namespace GrapeCity.Common
{
    /// <summary>
    /// For internal use only.
    /// </summary>
    internal class C1Product : Product
    {
        /// <summary>
        /// Cached code list; null means it is not computed yet. Assigning through the setter
        /// bypasses the attribute lookup entirely.
        /// </summary>
        internal string _validProductCodes = null;

        public override Guid Guid
        {
            get { return Guid.Empty; }
        }

        public override string Name
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Read from the executing assembly on every access.
        /// </summary>
        public override Version Version
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        public virtual string C1Code
        {
            get { return null; }
        }

        /// <summary>
        /// Example: attributes with codes S8 and SE give "S8,SE,", with a trailing comma. With no
        /// attributes the cache stays null, so C1Code is used, for example "S8" for
        /// C1WinformProduct. If C1Code is also null, the lookup repeats on every read.
        /// </summary>
        internal string ValidProductCodes
        {
            get
            {
                if (_validProductCodes == null)
                {
                    var attributes = C1.Util.Licensing.C1ProductInfoAttribute.GetProductInfoAttributes();
                    foreach (C1.Util.Licensing.C1ProductInfoAttribute info in attributes)
                        _validProductCodes += info.ProductCode + ",";
                    if (_validProductCodes == null)
                        _validProductCodes = C1Code;
                }
                return _validProductCodes;
            }
            set
            {
                _validProductCodes = value;
            }
        }
    }

    /// <summary>
    /// WPF edition with code S6, the same code as C1WPFProductJP.
    /// </summary>
    internal class C1WPFProduct : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("c02c28b7-1c24-4109-8eb3-f99c3905f3f1"); }
        }


        public override string Name
        {
            get { return "VelteNor WPF Edition"; }
        }
        public override string C1Code
        {
            get { return "S6"; }
        }
    }

    /// <summary>
    /// The product ProviderInfo passes to the runtime license lookup and the dialog; its fallback
    /// code is S8.
    /// </summary>
    internal class C1WinformProduct : C1Product
    {

        public override Guid Guid
        {
            get { return new Guid("da3d5d14-691f-4908-aa3c-fd3239734232"); }
        }

        public override string Name
        {
            get { return "VelteNor WinForms Edition"; }
        }
        public override string C1Code
        {
            get { return "S8"; }
        }
    }

    /// <summary>
    /// Its code string holds two codes, SE and SU, in the same comma-separated form that
    /// ValidProductCodes builds.
    /// </summary>
    internal class C1SEProduct : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("331cf6cd-b73c-429f-ba79-fa2f85eebd68"); }
        }

        public override string Name
        {
            get { return "VelteNor Studio Enterprise"; }
        }
        public override string C1Code
        {
            get { return "SE,SU"; }
        }
    }

    /// <summary>
    /// Code XI, also used by C1IOSProductJP.
    /// </summary>
    internal class C1IOSProduct : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("c2e333e5-6dae-4aaf-8903-fa1dc779d32a"); }
        }

        public override string Name
        {
            get { return "VelteNor Xamarin.iOS Edition"; }
        }
        public override string C1Code
        {
            get { return "XI"; }
        }
    }

    /// <summary>
    /// Code XA, also used by C1AndroidProductJP.
    /// </summary>
    internal class C1AndroidProduct : C1Product
    {

        public override Guid Guid
        {
            get { return new Guid("18dbecd7-edc0-49d0-95d9-bdb9e5e4827f"); }
        }

        public override string Name
        {
            get { return "VelteNor Xamarin.Android Edition"; }
        }
        public override string C1Code
        {
            get { return "XA"; }
        }
    }

    /// <summary>
    /// Code XE, also used by C1XamarinProductJP.
    /// </summary>
    internal class C1XamarinProduct : C1Product
    {

        public override Guid Guid
        {
            get { return new Guid("de2b5824-e24d-4e7f-86d1-a87c1729993c"); }
        }

        public override string Name
        {
            get { return "VelteNor Studio for Xamarin"; }
        }
        public override string C1Code
        {
            get { return "XE"; }
        }
    }

    /// <summary>
    /// Code BZ; no other class here uses it.
    /// </summary>
    internal class C1BlazorProduct : C1Product
    {

        public override Guid Guid
        {
            get { return new Guid("6631ee67-fec7-45b0-a771-4ec75cd748e3"); }
        }

        public override string Name
        {
            get { return "VelteNor Blazor Edition"; }
        }
        public override string C1Code
        {
            get { return "BZ"; }
        }
    }
    /// <summary>
    /// Code AJ; no other class here uses it.
    /// </summary>
    internal class C1UWPProduct : C1Product
    {

        public override Guid Guid
        {
            get { return new Guid("9afa522c-ea0b-47fe-ae14-7d9225612767"); }
        }
        public override string Name
        {
            get { return "VelteNor UWP Edition"; }
        }
        public override string C1Code
        {
            get { return "AJ"; }
        }
    }

    /// <summary>
    /// Code AH; no other class here uses it.
    /// </summary>
    internal class C1AspNetProduct : C1Product
    {

        public override Guid Guid
        {
            get { return new Guid("839e1737-f256-46ea-b391-50da451c13a4"); }
        }
        public override string Name
        {
            get { return "VelteNor ASP.NET MVC Edition"; }
        }

        public override string C1Code
        {
            get { return "AH"; }
        }
    }

    /// <summary>
    /// Code WU; no other class here uses it.
    /// </summary>
    internal class C1WinUIProduct : C1Product
    {

        public override Guid Guid
        {
            get { return new Guid("2a3824b1-d97d-4084-9803-135f20af54e6"); }
        }
        public override string Name
        {
            get { return "VelteNor WinUI Edition"; }
        }

        public override string C1Code
        {
            get { return "WU"; }
        }
    }

    /// <summary>
    /// Code DS, distinct from the WD code of C1WinFormsDataServices.
    /// </summary>
    internal class C1DataServicesProduct : C1Product
    {

        public override Guid Guid
        {
            get { return new Guid("c5bb0312-acb6-46b4-9748-9c15cad46228"); }
        }
        public override string Name
        {
            get { return "VelteNor Data Services Edition"; }
        }

        public override string C1Code
        {
            get { return "DS"; }
        }
    }

    /// <summary>
    /// Code WD; no other class here uses it.
    /// </summary>
    internal class C1WinFormsDataServices : C1Product
    {

        public override Guid Guid
        {
            get { return new Guid("44f06ce6-f604-4c52-9e69-a00cf1af27fb"); }
        }
        public override string Name
        {
            get { return "VelteNor WinForms Data Services Edition"; }
        }

        public override string C1Code
        {
            get { return "WD"; }
        }
    }

    /// <summary>
    /// Same S6 code as C1WPFProduct, told apart only by its GUID and name.
    /// </summary>
    internal class C1WPFProductJP : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("4327EAF8-AA02-40A6-B9F6-3D007C039055"); }
        }


        public override string Name
        {
            get { return "VelteNor WPF Edition JP"; }
        }
        public override string C1Code
        {
            get { return "S6"; }
        }
    }

    /// <summary>
    /// Same S8 code as C1WinformProduct, told apart only by its GUID and name.
    /// </summary>
    internal class C1WinformProductJP : C1Product
    {

        public override Guid Guid
        {
            get { return new Guid("1E2DD705-CD7C-42CE-8098-C4717DF794B1"); }
        }

        public override string Name
        {
            get { return "VelteNor WinForms Edition JP"; }
        }
        public override string C1Code
        {
            get { return "S8"; }
        }
    }

    /// <summary>
    /// Same "SE,SU" pair as C1SEProduct.
    /// </summary>
    internal class C1SEProductJP : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("154B86E3-6B5B-4B2E-ACDC-91D24D249879"); }
        }

        public override string Name
        {
            get { return "VelteNor Studio Enterprise JP"; }
        }
        public override string C1Code
        {
            get { return "SE,SU"; }
        }
    }

    /// <summary>
    /// Same XI code as C1IOSProduct.
    /// </summary>
    internal class C1IOSProductJP : C1Product
    {
        public override Guid Guid
        {
            get { return new Guid("C617BC79-C041-4111-B472-AD2C5A5AD5F2"); }
        }

        public override string Name
        {
            get { return "VelteNor Xamarin.iOS Edition JP"; }
        }
        public override string C1Code
        {
            get { return "XI"; }
        }
    }

    /// <summary>
    /// Same XA code as C1AndroidProduct.
    /// </summary>
    internal class C1AndroidProductJP : C1Product
    {

        public override Guid Guid
        {
            get { return new Guid("326784EA-3999-4598-9A3A-BD36CA1142FE"); }
        }

        public override string Name
        {
            get { return "VelteNor Xamarin.Android Edition JP"; }
        }
        public override string C1Code
        {
            get { return "XA"; }
        }
    }

    /// <summary>
    /// Same XE code as C1XamarinProduct.
    /// </summary>
    internal class C1XamarinProductJP : C1Product
    {

        public override Guid Guid
        {
            get { return new Guid("EB58417C-27BB-4F62-ACFA-4D36582D2D0C"); }
        }

        public override string Name
        {
            get { return "VelteNor Studio for Xamarin JP"; }
        }
        public override string C1Code
        {
            get { return "XE"; }
        }
    }
}
