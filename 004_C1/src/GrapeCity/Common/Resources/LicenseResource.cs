/*
 * Supplies every text and icon the license dialog shows, by reading named resources through a
 * lazily created ResourceManager and formatting them with values such as the product name, a line
 * separator and the days left. GetDialogKind maps an activation state to an error, warning or info
 * dialog. The header and body methods choose a resource key by design-time versus runtime and by
 * state. The body method also reports through an out parameter which web link goes with it, and
 * GetDialogWebLinkText turns that target into link text. GetDialogDetailInfo assembles a
 * multi-line block of assembly and license facts. The manager and the culture are static and
 * shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
namespace GrapeCity.Common.Resources
{
	internal static class LicenseResource
	{
		/// <summary>
		/// Null until Culture is set; ResourceManager.GetString with a null culture uses the
		/// current UI culture.
		/// </summary>
		private static CultureInfo resourceCulture;

		#region other

		/// <summary>
		/// Created on first read of ResourceManager. Any replacement must be assigned before that
		/// first read.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceMan;
		/// <summary>
		/// Each constant's value equals its name and is used as a resource key.
		/// </summary>
		private const string DialogText = "DialogText";
		private const string OKButtonText = "OKButtonText";
		private const string AboutButtonText = "AboutButtonText";
		private const string DesignNotExistHeader = "DesignNotExistHeader";
		private const string DesignNotExistBody = "DesignNotExistBody";
		private const string DesignInvalidHeader = "DesignInvalidHeader";
		private const string DesignInvalidBody = "DesignInvalidBody";
		private const string DesignTrialNotExpiredHeader = "DesignTrialNotExpiredHeader";
		private const string DesignTrialNotExpiredBodyFAQ = "DesignTrialNotExpiredBodyFAQ";
		private const string DesignTrialNotExpiredBodyActivation = "DesignTrialNotExpiredBodyActivation";
		private const string DesignTrialNotExpiredBodyShop = "DesignTrialNotExpiredBodyShop";
		private const string DesignTrialExpiredHeader = "DesignTrialExpiredHeader";
		private const string DesignTrialExpiredBody = "DesignTrialExpiredBody";
		private const string DesignProductExpiredHeader = "DesignProductExpiredHeader";
		private const string DesignProductExpiredBody = "DesignProductExpiredBody";
		private const string DesignProductActivatedHeader = "DesignProductActivatedHeader";
		private const string DesignProductActivatedBody = "DesignProductActivatedBody";
		private const string DesignLinkRunActivateTool = "DesignLinkRunActivateTool";
		private const string DesignLinkFAQ = "DesignLinkFAQ";
		private const string DesignLinkActivation = "DesignLinkActivation";
		private const string DesignLinkShop = "DesignLinkShop";
		private const string RunNotExistHeader = "RunNotExistHeader";
		private const string RunNotExistBody = "RunNotExistBody";
		private const string RunInvalidHeader = "RunInvalidHeader";
		private const string RunInvalidBody = "RunInvalidBody";
		private const string RunTrialNotExpiredHeader = "RunTrialNotExpiredHeader";
		private const string RunTrialNotExpiredBody = "RunTrialNotExpiredBody";
		private const string RunTrialExpiredHeader = "RunTrialExpiredHeader";
		private const string RunTrialExpiredBody = "RunTrialExpiredBody";
		private const string RunProductExpiredHeader = "RunProductExpiredHeader";
		private const string RunProductExpiredBody = "RunProductExpiredBody";
		private const string RunProductActivatedHeader = "RunProductActivatedHeader";
		private const string RunProductActivatedBody = "RunProductActivatedBody";
		private const string RunBodyDetailHeader = "RunBodyDetailHeader";
		private const string RunBodyDetailAssembly = "RunBodyDetailAssembly";
		private const string RunBodyDetailAssemblyVersion = "RunBodyDetailAssemblyVersion";
		private const string RunBodyDetailBuildDate = "RunBodyDetailBuildDate";
		private const string RunBodyDetailBuildMachine = "RunBodyDetailBuildMachine";
		private const string RunBodyDetailProductKey = "RunBodyDetailProductKey";
		private const string ErrorCodeMessage = "ErrorCodeMessage";

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((global::GrapeCity.Common.Resources.LicenseResource.resourceMan == null))
				{
					// Built from the type, so resources are resolved under this class's full name
					// in its own assembly.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(GrapeCity.Common.Resources.LicenseResource));
					global::GrapeCity.Common.Resources.LicenseResource.resourceMan = temp;
				}
				return global::GrapeCity.Common.Resources.LicenseResource.resourceMan;
			}
			set
			{
				// Once a manager exists, whether assigned or created by the getter, later
				// assignments are silently ignored.
				if (LicenseResource.resourceMan == null)
				{
					LicenseResource.resourceMan = value;
				}
			}
		}

		/// <summary>
		///   重写当前线程的 CurrentUICulture 属性。
		/// </summary>
		internal static CultureInfo Culture
		{
			get { return resourceCulture; }
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		///   查找类似 System.IO.MemoryStream 的 System.Byte[] 类型的本地化资源。
		/// </summary>
		internal static MemoryStream ErrorIcon
		{
			// Yields null if no "error" resource exists; a resource of another type would make the
			// cast throw.
			get { return (MemoryStream)ResourceManager.GetObject("error", LicenseResource.resourceCulture); }
		}

		internal static MemoryStream InfoIcon
		{
			get { return (MemoryStream)ResourceManager.GetObject("info", LicenseResource.resourceCulture); }
		}

		internal static MemoryStream WarningIcon
		{
			get { return (MemoryStream)ResourceManager.GetObject("warning", LicenseResource.resourceCulture); }
		}

		internal static MemoryStream GrapeCityIcon
		{
			get { return (MemoryStream)ResourceManager.GetObject("GrapeCity", LicenseResource.resourceCulture); }
		}
		#endregion
		#region variable

		private const string Exception_NoLicense = "Exception_NoLicense";
		private const string Exception_LicenseNotExist = "Exception_LicenseNotExist";
		private const string Exception_LicenseInvalid = "Exception_LicenseInvalid";
		private const string Exception_LicenseExpired = "Exception_LicenseExpired";
		#endregion
		#region string members

		private static string GetString(string name)
		{
			return LicenseResource.ResourceManager.GetString(name, LicenseResource.Culture);
		}

		/// <summary>
		/// The template comes from Culture, but the arguments are formatted with CurrentCulture, so
		/// for example a number of days follows the thread's culture. A missing resource gives a
		/// null template, which string.Format rejects by throwing.
		/// </summary>
		private static string GetString(string name, params object[] args)
		{
			string value = LicenseResource.ResourceManager.GetString(name, LicenseResource.Culture);
			return string.Format(CultureInfo.CurrentCulture, value, args);
		}
		#endregion
		#region public members

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static LicenseDialogKind GetDialogKind(ActivationState state)
		{
			// The default label shares the Error branch, so any state not listed gets the error
			// kind.
			switch (state)
			{
				case ActivationState.NoLicense:
				case ActivationState.InvalidLicense:
				default:
					{
						return LicenseDialogKind.Error;
					}

				case ActivationState.ProductExpired:
				case ActivationState.TrialExpired:
					{
						return LicenseDialogKind.Warning;
					}

				case ActivationState.ProductActivated:
				case ActivationState.TrialActivated:
					{
						return LicenseDialogKind.Info;
					}
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static string GetDialogTitle()
		{
			return GetString(LicenseResource.DialogText);
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static string GetDialogOKButtonText()
		{
			return GetString(LicenseResource.OKButtonText);
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static string GetDialogAboutButtonText()
		{
			// Uses '&' as the prefix, which is inserted into the AboutButtonText template as
			// argument {0}.
			return GetDialogAboutButtonText('&');
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static string GetDialogAboutButtonText(char accessKeyPrefix)
		{
			return GetString(LicenseResource.AboutButtonText, accessKeyPrefix);
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static string GetDialogDetailHeaderText()
		{
			return GetString(LicenseResource.RunBodyDetailHeader);
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static string GetDialogHeaderText(Product product, bool isRuntime, ActivationState licenseState, int leftDays)
		{
			// Uses Environment.NewLine; the other overload lets callers supply a different
			// separator.
			return GetDialogHeaderText(product, isRuntime, licenseState, leftDays, Environment.NewLine);
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static string GetDialogHeaderText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, string newLine)
		{

			// Design-time and runtime use separate templates whose argument order differs. For
			// example, DesignTrialNotExpiredHeader gets {0}=product name, {1}=newLine,
			// {2}=leftDays, while RunTrialNotExpiredHeader gets {0}=newLine, {1}=leftDays with no
			// product name.
			if (isRuntime == false)
			{
				switch (licenseState)
				{
					case ActivationState.NoLicense:
						{
							return GetString(LicenseResource.DesignNotExistHeader, product.Name, newLine);
						}

					case ActivationState.ProductExpired:
						{
							return GetString(LicenseResource.DesignProductExpiredHeader, product.Name);
						}

					case ActivationState.ProductActivated:
						{
							return GetString(LicenseResource.DesignProductActivatedHeader, product.Name);
						}

					case ActivationState.TrialExpired:
						{
							return GetString(LicenseResource.DesignTrialExpiredHeader, product.Name, newLine);
						}

					case ActivationState.TrialActivated:
						{
							return GetString(LicenseResource.DesignTrialNotExpiredHeader, product.Name, newLine, leftDays);
						}

					case ActivationState.InvalidLicense:
					// Unknown states fall through to the invalid-license header.
					default:
						{
							return GetString(LicenseResource.DesignInvalidHeader, product.Name, newLine);
						}
				}
			}
			else
			{
				switch (licenseState)
				{
					case ActivationState.NoLicense:
						{
							return GetString(LicenseResource.RunNotExistHeader, product.Name, newLine);
						}

					case ActivationState.ProductExpired:
						{
							return GetString(LicenseResource.RunProductExpiredHeader, product.Name);
						}

					case ActivationState.ProductActivated:
						{
							return GetString(LicenseResource.RunProductActivatedHeader, product.Name);
						}

					case ActivationState.TrialExpired:
						{
							return GetString(LicenseResource.RunTrialExpiredHeader, newLine);
						}

					case ActivationState.TrialActivated:
						{
							return GetString(LicenseResource.RunTrialNotExpiredHeader, newLine, leftDays);
						}

					case ActivationState.InvalidLicense:
					default:
						{
							return GetString(LicenseResource.RunInvalidHeader, product.Name, newLine);
						}
				}
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static string GetDialogBodyText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, out LicenseDialogWebLinkTarget target)
		{
			return GetDialogBodyText(product, isRuntime, licenseState, leftDays, Environment.NewLine, out target);
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static string GetDialogBodyText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, string newLine, out LicenseDialogWebLinkTarget target)
		{
			// Starts as None and only some design-time branches change it. The runtime branch
			// never sets it, so runtime bodies always come with None.
			target = LicenseDialogWebLinkTarget.None;
			if (!isRuntime)
			{
				switch (licenseState)
				{
					case ActivationState.NoLicense:
						{
							return GetString(LicenseResource.DesignNotExistBody);
						}

					case ActivationState.ProductExpired:
						{
							target = LicenseDialogWebLinkTarget.GotoWebActivation;
							return GetString(LicenseResource.DesignProductExpiredBody);
						}

					case ActivationState.ProductActivated:
						{
							return GetString(LicenseResource.DesignProductActivatedBody, product.Name);
						}

					case ActivationState.TrialExpired:
						{
							target = LicenseDialogWebLinkTarget.GotoWebShop;
							// The same separator fills three placeholders, {0} through {2}, in the
							// expired-trial template.
							return GetString(LicenseResource.DesignTrialExpiredBody, newLine, newLine, newLine);
						}

					case ActivationState.TrialActivated:
						{
							// Four or more days left gives a FAQ or activation hint. Three days or
							// fewer, including zero or negative values, points to the shop
							// instead.
							if (leftDays > 3)
							{
								DateTime now = DateTime.Now;
								// The generator is seeded with the current second, and Next(0, 2)
								// returns 0 or 1. Calls within the same second therefore pick the
								// same text, while calls in different seconds may alternate.
								int rndValue = new Random(now.Second).Next(0, 2);
								switch (rndValue)
								{
									case 0:
										{
											target = LicenseDialogWebLinkTarget.GotoWebFAQ;
											return GetString(LicenseResource.DesignTrialNotExpiredBodyFAQ);
										}

									case 1:
									default:
										{
											target = LicenseDialogWebLinkTarget.GotoWebActivation;
											return GetString(LicenseResource.DesignTrialNotExpiredBodyActivation);
										}
								}
							}
							else
							{
								target = LicenseDialogWebLinkTarget.GotoWebShop;
								return GetString(LicenseResource.DesignTrialNotExpiredBodyShop);
							}
						}

					case ActivationState.InvalidLicense:
					default:
						{
							return GetString(LicenseResource.DesignInvalidBody);
						}
				}
			}
			else
			{
				switch (licenseState)
				{
					case ActivationState.NoLicense:
						{
							return GetString(LicenseResource.RunNotExistBody, product.Name);
						}

					case ActivationState.ProductExpired:
						{
							return GetString(LicenseResource.RunProductExpiredBody);
						}

					case ActivationState.ProductActivated:
						{
							return GetString(LicenseResource.RunProductActivatedBody, product.Name);
						}

					case ActivationState.TrialExpired:
						{
							return GetString(LicenseResource.RunTrialExpiredBody, product.Name);
						}

					case ActivationState.TrialActivated:
						{
							return GetString(LicenseResource.RunTrialNotExpiredBody, product.Name);
						}

					case ActivationState.InvalidLicense:
					default:
						{
							return GetString(LicenseResource.RunInvalidBody, product.Name);
						}
				}
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static string GetDialogActivateLinkText()
		{
			return GetString(LicenseResource.DesignLinkRunActivateTool);
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static string GetDialogWebLinkText(LicenseDialogWebLinkTarget target)
		{
			// There is no text for None, so it and any other unlisted value throw. Check the
			// target returned by GetDialogBodyText before calling.
			switch (target)
			{
				case LicenseDialogWebLinkTarget.GotoWebFAQ:
					{
						return GetString(LicenseResource.DesignLinkFAQ);
					}

				case LicenseDialogWebLinkTarget.GotoWebActivation:
					{
						return GetString(LicenseResource.DesignLinkActivation);
					}

				case LicenseDialogWebLinkTarget.GotoWebShop:
					{
						return GetString(LicenseResource.DesignLinkShop);
					}

				default:
					{
						throw new InvalidOperationException();
					}
			}
		}

		public static string GetDialogDetailInfo(Product product, bool isRuntime, ActivationState licenseState, DateTime? buildDate, string machineName, string serialKey)
		{
			return GetDialogDetailInfo(product, isRuntime, licenseState, buildDate, machineName, serialKey, Environment.NewLine);
		}

		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static string GetDialogDetailInfo(Product product, bool isRuntime, ActivationState licenseState, DateTime? buildDate, string machineName, string serialKey, string newLine)
		{

			// Each appended line ends with newLine. For example, an activated product yields the
			// name, version, build machine, optional build date and product key lines, in that
			// order.
			StringBuilder bodyDetail = new StringBuilder();
			// The assembly is taken from the runtime type of product, so a product subclass in
			// another assembly reports that assembly.
			bodyDetail.Append(LicenseResource.GetString(LicenseResource.RunBodyDetailAssembly, LicenseResource.GetAssemblyName(product.GetType().Assembly)));
			bodyDetail.Append(newLine);
			bodyDetail.Append(LicenseResource.GetString(LicenseResource.RunBodyDetailAssemblyVersion, LicenseResource.GetAssemblyFileVersion(product.GetType().Assembly)));
			bodyDetail.Append(newLine);
			// For NoLicense and InvalidLicense the block stops after the name and version lines.
			if (licenseState != ActivationState.NoLicense)
			{
				if (licenseState != ActivationState.InvalidLicense)
				{
					bodyDetail.Append(LicenseResource.GetString(LicenseResource.RunBodyDetailBuildMachine, machineName));
					bodyDetail.Append(newLine);
					if (buildDate.HasValue)
					{
						DateTime? x = buildDate;
						DateTime y = DateTime.MinValue;
						// The nullable is compared with a lifted operator; DateTime.MinValue is
						// treated as no date, so the date line is skipped.
						if (x != y)
						{
							// The date is formatted with the invariant culture as, for example,
							// "2020-03-15", regardless of the dialog culture.
							bodyDetail.Append(LicenseResource.GetString(LicenseResource.RunBodyDetailBuildDate, new object[]
							{
								buildDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
							}));
							bodyDetail.Append(newLine);
						}
					}
					// ProductExpired gets the machine and date lines but no product key line,
					// since it is not one of these three cases.
					switch (licenseState)
					{
						case ActivationState.TrialActivated:
						case ActivationState.TrialExpired:
						case ActivationState.ProductActivated:
							{
								bodyDetail.Append(LicenseResource.GetString(LicenseResource.RunBodyDetailProductKey, LicenseResource.FormatSerialKey(serialKey)));
								bodyDetail.Append(newLine);
								break;
							}
					}
				}
			}
			return bodyDetail.ToString();
		}

		#endregion

		#region internal types
		internal static string GetAssemblyFileVersion(Assembly assembly)
		{
			if (assembly != null)
			{
				// Only the first attribute found is used, with inherit set to true.
				object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
				if (attributes.Length > 0)
				{
					AssemblyFileVersionAttribute fileVersion = attributes[0] as AssemblyFileVersionAttribute;
					if (fileVersion != null)
					{
						return fileVersion.Version;
					}
				}
				// Used when no file version attribute exists. A SecurityException from GetName
				// leads to an empty string.
				try
				{
					return assembly.GetName().Version.ToString();
				}
				catch (System.Security.SecurityException)
				{
				}
			}
			return string.Empty;
		}

		internal static string GetAssemblyName(Assembly assembly)
		{
			return assembly.FullName.Split(',')[0];
		}

		/// <summary>
		/// Splits the key into groups of four joined by dashes, so "ABCDEFGHIJ" becomes
		/// "ABCD-EFGH-IJ". Null or empty input gives an empty string.
		/// </summary>
		internal static string FormatSerialKey(string productKey)
		{
			if (string.IsNullOrEmpty(productKey))
			{
				return string.Empty;
			}
			List<string> keyParts = new List<string>();
			for (int i = 0; (i < productKey.Length); i = (i + 4))
			{
				// Math.Min shortens the last group when the length is not a multiple of four,
				// which keeps Substring in range.
				keyParts.Add(productKey.Substring(i, Math.Min(4, (productKey.Length - i))));
			}
			return string.Join("-", keyParts);
		}

		#endregion

		#region Error Code
		public static string GetErrorCodeMessage(int errorCode)
		{
			// The first number is fixed at 1 and padded to two digits; the code is padded to at
			// least three. So errorCode 7 gives "01-007" and 1234 gives "01-1234".
			return GetString(ErrorCodeMessage, string.Format(CultureInfo.InvariantCulture, "{0:D2}-{1:D3}", 1, errorCode));
		}
		#endregion
	}
}
