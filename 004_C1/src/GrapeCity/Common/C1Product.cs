/*
 * Defines the product identities a license can be bound to. C1Product supplies shared defaults: an
 * empty Guid and name, the executing assembly's version, and no C1Code. Each subclass supplies a
 * fixed Guid, a display name and one or more short codes that C1GCLicenseManager matches against
 * its list of valid codes. The classes with a JP suffix reuse the codes of their counterparts but
 * have their own Guids, and LicenseData compares Guids, not codes, when it decides whether a
 * license belongs to a product.
 */
using System;
using System.Reflection;
namespace GrapeCity.Common
{
	/// <summary>
	/// base class for MD product license infomation.
	/// </summary>
	internal class C1Product : Product
	{
		public override Guid Guid
		{
			get { return Guid.Empty; }
		}

		public override string Name
		{
			get { return string.Empty; }
		}

		public override Version Version
		{
			// Every product here reports the same version, taken from the executing assembly;
			// C1GCLicenseManager compares its Build number with the limit derived from the license
			// edition.
			get { return Assembly.GetExecutingAssembly().GetName().Version; }
		}

		/// <summary>
		/// A comma-separated list of codes; null on the base class, so only subclasses can match a
		/// valid code list.
		/// </summary>
		public virtual string C1Code { get { return null; } }

		internal string _validProductCodes;
		/// <summary>
		/// Built lazily from the ProductCode of each C1ProductInfoAttribute, each followed by a
		/// comma, so codes S6 and S8 give "S6,S8,". With no attributes, the product's own C1Code is
		/// used instead. A null result is rebuilt on the next read, while any other value,
		/// including one assigned through the setter, is kept.
		/// </summary>
		internal string ValidProductCodes
		{
			get
			{
				if(_validProductCodes == null)
				{
					foreach (C1.Util.Licensing.C1ProductInfoAttribute pi in C1.Util.Licensing.C1ProductInfoAttribute.GetProductInfoAttributes())
					{
						// Concatenating onto null treats it as an empty string, so the first code
						// starts the list.
						_validProductCodes += pi.ProductCode + ",";
					}
					if (_validProductCodes == null)
					{
						_validProductCodes = this.C1Code;
					}
				}
				return _validProductCodes;
			}
			// Assigning null clears the cache, so the next read rebuilds the list.
			set { _validProductCodes = value; }
		}
	}

	/// <summary>
	/// One product identity; a license applies to it only when the product code stored in the
	/// license equals this Guid.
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
		public override string C1Code { get { return "S6"; } }
	}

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

		public override string C1Code { get { return "S8"; } }
	}

	internal class C1SEProduct : C1Product
	{
		public override Guid Guid
		{
			get { return new Guid("331cf6cd-b73c-429f-ba79-fa2f85eebd68"); }
		}

		public override string Name
		{
			get { return "VelteNor Studio Enterprise";}
		}
		/// <summary>
		/// Carries two codes, so it matches a valid code list containing either one.
		/// </summary>
		public override string C1Code { get { return "SE,SU"; } }
	}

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

		public override string C1Code { get { return "XI"; } }
	}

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

		public override string C1Code { get { return "XA"; } }
	}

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

		public override string C1Code { get { return "XE"; } }
	}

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

		public override string C1Code { get { return "BZ"; } }
	}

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

		public override string C1Code { get { return "AJ"; } }
	}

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

		public override string C1Code { get { return "AH"; } }
	}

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

		public override string C1Code { get { return "WU"; } }
	}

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

		public override string C1Code { get { return "DS"; } }
	}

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

		public override string C1Code { get { return "WD"; } }
	}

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
		/// <summary>
		/// Same code as C1WPFProduct; only the Guid and name tell the two apart.
		/// </summary>
		public override string C1Code { get { return "S6"; } }
	}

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

		public override string C1Code { get { return "S8"; } }
	}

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
		public override string C1Code { get { return "SE,SU"; } }
	}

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

		public override string C1Code { get { return "XI"; } }
	}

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

		public override string C1Code { get { return "XA"; } }
	}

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

		public override string C1Code { get { return "XE"; } }
	}

	internal class C1BlazorProductJP : C1Product
	{
		public override Guid Guid
		{
			get { return new Guid("24D9C311-5D6C-4BA1-81E7-7F86B9495596"); }
		}

		public override string Name
		{
			get { return "VelteNor Blazor Edition JP"; }
		}

		public override string C1Code { get { return "BZ"; } }
	}

	internal class C1UWPProductJP : C1Product
	{
		public override Guid Guid
		{
			get { return new Guid("EAAD5427-BBD9-4D82-801F-6F37FB4AF9FE"); }
		}

		public override string Name
		{
			get { return "VelteNor UWP Edition JP"; }
		}

		public override string C1Code { get { return "AJ"; } }
	}

	internal class C1AspNetProductJP : C1Product
	{
		public override Guid Guid
		{
			get { return new Guid("B78FAC6C-CC85-4A78-A08F-FF3556EDFA97"); }
		}

		public override string Name
		{
			get { return "VelteNor ASP.NET MVC Edition JP"; }
		}

		public override string C1Code { get { return "AH"; } }
	}
}
