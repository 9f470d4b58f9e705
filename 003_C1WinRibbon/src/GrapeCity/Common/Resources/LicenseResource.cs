/*
 * Supplies the text and icons for a license dialog, reading each one from a ResourceManager
 * created on first use, under an optional culture. Callers pass a product, a runtime or
 * design-time flag, an ActivationState and the days left. The methods choose a resource key for
 * that combination and format it with the product name, a newline string and the day count.
 * GetDialogBodyText also reports, through an out value, which web link to offer, and
 * GetDialogWebLinkText turns that value into link text. GetDialogDetailInfo assembles the lines
 * for the assembly name, file version, build machine, build date and a hyphen-grouped product key,
 * depending on the state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using C1.Util.Licensing;
namespace GrapeCity.Common.Resources {
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Resources;
  //----------------------------------------------------------------------------
  //■UI向けリソースをリソース ファイルから取得するクラス
  /// <summary>
  /// ライセンスダイアログ用リソース
  /// </summary>
  internal static class LicenseResource {
    //■Data Member
    private static CultureInfo resourceCulture;
    /// <summary>
    /// The getter creates this on first read unless the setter supplied one earlier; once it is
    /// non-null it is never replaced.
    /// </summary>
    private static ResourceManager resourceMan;
    //■Experession Key Name
    private const string DialogText = @"DialogText";
    /// <summary>
    /// Each key below is looked up verbatim in the resource file, so its string value must match a
    /// resource entry name exactly; the identifier itself can be renamed freely.
    /// </summary>
    private const string OKButtonText = @"OKButtonText";
    private const string AboutButtonText = @"AboutButtonText";
    private const string DesignNotExistHeader = @"DesignNotExistHeader";
    private const string DesignNotExistBody = @"DesignNotExistBody";
    private const string DesignInvalidHeader = @"DesignInvalidHeader";
    private const string DesignInvalidBody = @"DesignInvalidBody";
    private const string DesignTrialNotExpiredHeader = @"DesignTrialNotExpiredHeader";
    private const string DesignTrialNotExpiredBodyFAQ = @"DesignTrialNotExpiredBodyFAQ";
    private const string DesignTrialNotExpiredBodyActivation = @"DesignTrialNotExpiredBodyActivation";
    private const string DesignTrialNotExpiredBodyShop = @"DesignTrialNotExpiredBodyShop";
    private const string DesignTrialExpiredHeader = @"DesignTrialExpiredHeader";
    private const string DesignTrialExpiredBody = @"DesignTrialExpiredBody";
    private const string DesignProductExpiredHeader = @"DesignProductExpiredHeader";
    private const string DesignProductExpiredBody = @"DesignProductExpiredBody";
    private const string DesignProductActivatedHeader = @"DesignProductActivatedHeader";
    private const string DesignProductActivatedBody = @"DesignProductActivatedBody";
    private const string DesignLinkRunActivateTool = @"DesignLinkRunActivateTool";
    private const string DesignLinkFAQ = @"DesignLinkFAQ";
    private const string DesignLinkActivation = @"DesignLinkActivation";
    private const string DesignLinkShop = @"DesignLinkShop";
    private const string RunNotExistHeader = @"RunNotExistHeader";
    private const string RunNotExistBody = @"RunNotExistBody";
    private const string RunInvalidHeader = @"RunInvalidHeader";
    private const string RunInvalidBody = @"RunInvalidBody";
    private const string RunTrialNotExpiredHeader = @"RunTrialNotExpiredHeader";
    private const string RunTrialNotExpiredBody = @"RunTrialNotExpiredBody";
    private const string RunTrialExpiredHeader = @"RunTrialExpiredHeader";
    private const string RunTrialExpiredBody = @"RunTrialExpiredBody";
    private const string RunProductExpiredHeader = @"RunProductExpiredHeader";
    private const string RunProductExpiredBody = @"RunProductExpiredBody";
    private const string RunProductActivatedHeader = @"RunProductActivatedHeader";
    private const string RunProductActivatedBody = @"RunProductActivatedBody";
    private const string RunBodyDetailHeader = @"RunBodyDetailHeader";
    private const string RunBodyDetailAssembly = @"RunBodyDetailAssembly";
    private const string RunBodyDetailAssemblyVersion = @"RunBodyDetailAssemblyVersion";
    private const string RunBodyDetailBuildDate = @"RunBodyDetailBuildDate";
    private const string RunBodyDetailBuildMachine = @"RunBodyDetailBuildMachine";
    private const string RunBodyDetailProductKey = @"RunBodyDetailProductKey";
    private const string ErrorCodeMessage = @"ErrorCodeMessage";
    private const string Exception_NoLicense = @"Exception_NoLicense";
    private const string Exception_LicenseNotExist = @"Exception_LicenseNotExist";
    private const string Exception_LicenseInvalid = @"Exception_LicenseInvalid";
    private const string Exception_LicenseExpired = @"Exception_LicenseExpired";
    //■Property
    /// <summary>
    /// リソースマネージャを取得・設定します。
    /// </summary>
    internal static ResourceManager ResourceManager {
      get {
        // The Type constructor takes its base name and assembly from LicenseResource, so the
        // embedded resources must be named after this class's full name.
        if (object.Equals(resourceMan, null)) {
          ResourceManager temp = new ResourceManager(typeof(LicenseResource));
          resourceMan = temp;
        }
        return resourceMan;
      }
      set {
        // The assignment takes effect only while no manager exists yet; after the getter has
        // created the default one, later assignments are ignored without notice.
        if (resourceMan == null) {
          resourceMan = value;
        }
      }
    }
    /// <summary>
    /// 参照する文字列に用いるカルチャーを取得・設定します。
    /// </summary>
    internal static CultureInfo Culture {
      // Null by default; ResourceManager treats a null culture as the current UI culture.
      get {
        return resourceCulture;
      }
      set {
        resourceCulture = value;
      }
    }
    /// <summary>
    /// error アイコンを返します。
    /// </summary>
    internal static MemoryStream ErrorIcon {
      get {
        // A missing entry gives null. An entry stored as anything other than a MemoryStream makes
        // the cast throw InvalidCastException. The same holds for the three icon properties below.
        return (MemoryStream)ResourceManager.GetObject("error", resourceCulture);
      }
    }
    /// <summary>
    /// info アイコンを返します。
    /// </summary>
    internal static MemoryStream InfoIcon {
      get {
        return (MemoryStream)ResourceManager.GetObject("info", resourceCulture);
      }
    }
    /// <summary>
    /// warning アイコンを返します。
    /// </summary>
    internal static MemoryStream WarningIcon {
      get {
        return (MemoryStream)ResourceManager.GetObject("warning", resourceCulture);
      }
    }
    /// <summary>
    /// GrapeCity アイコンを返します。
    /// </summary>
    internal static MemoryStream GrapeCityIcon {
      get {
        return (MemoryStream)ResourceManager.GetObject("GrapeCity", resourceCulture);
      }
    }
    /// <summary>
    /// シンプルな文字列を取得する
    /// </summary>
    private static string GetString(string name) {
      // This overload skips string.Format, so braces in the text stay literal; the result is null
      // if the resource set lacks the key.
      return ResourceManager.GetString(name, Culture);
    }
    /// <summary>
    /// フォーマット済み文字列を取得する
    /// </summary>
    private static string GetString(string name, params object[] args) {
      // The resource text is a composite format string whose placeholders {0}, {1} and so on take
      // args in order; a null template makes string.Format throw ArgumentNullException.
      string temp = ResourceManager.GetString(name, Culture);
      // Formatting uses the current culture, not the Culture property, so a number such as
      // leftDays follows the thread's culture.
      return string.Format(CultureInfo.CurrentCulture, temp, args);
    }
    /// <summary>
    /// ダイアログ種別を取得する
    /// </summary>
    public static LicenseDialogKind GetDialogKind(ActivationState state) {
      // Maps a state to the dialog's severity. The default label sits with NoLicense and
      // InvalidLicense, so any undefined state value also gives Error; TrialExpired, for example,
      // gives Warning.
      switch (state) {
        case ActivationState.NoLicense:
        case ActivationState.InvalidLicense:
        default:
          return LicenseDialogKind.Error;
        case ActivationState.TrialExpired:
        case ActivationState.ProductExpired:
          return LicenseDialogKind.Warning;
        case ActivationState.TrialActivated:
        case ActivationState.ProductActivated:
          return LicenseDialogKind.Info;
      }
    }
    /// <summary>
    /// ダイアログ「タイトル」取得
    /// </summary>
    public static string GetDialogTitle() {
      // Plain lookups such as this one return the resource text unformatted.
      return GetString(DialogText);
    }
    /// <summary>
    /// ダイアログ「OK」ボタン取得
    /// </summary>
    public static string GetDialogOKButtonText() {
      return GetString(OKButtonText);
    }
    /// <summary>
    /// ダイアログ「バージョン情報」ボタン取得
    /// </summary>
    public static string GetDialogAboutButtonText() {
      // Passes '&', the Windows Forms mnemonic marker, as the access-key prefix.
      return GetDialogAboutButtonText('&');
    }
    /// <summary>
    /// ダイアログ「バージョン情報」ボタン取得
    /// </summary>
    public static string GetDialogAboutButtonText(char accessKeyPrefix) {
      // The prefix fills argument 0 of the resource text, so a caller that uses a different
      // mnemonic marker can supply it here.
      return GetString(AboutButtonText, accessKeyPrefix);
    }
    /// <summary>
    /// 詳細ヘッダ取得
    /// </summary>
    public static string GetDialogDetailHeaderText() {
      return GetString(RunBodyDetailHeader);
    }
    /// <summary>
    /// ダイアログ全体のヘッダ取得
    /// </summary>
    public static string GetDialogHeaderText(Product product, bool isRuntime, ActivationState licenseState, int leftDays) {
      // Uses Environment.NewLine as the line break.
      return GetDialogHeaderText(product, isRuntime, licenseState, leftDays, Environment.NewLine);
    }
    /// <summary>
    /// ダイアログ全体のヘッダ取得
    /// </summary>
    public static string GetDialogHeaderText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, string newLine) {
      // Every design-time case returns, so control reaches the runtime switch only when isRuntime
      // is true.
      if (!isRuntime) {
        // デザイン向け
        switch (licenseState) {
          case ActivationState.NoLicense:
            return GetString(DesignNotExistHeader, product.Name, newLine);
          // Because default shares this branch, InvalidLicense and any undefined state value both
          // use the invalid-license header.
          default://ActivationState.InvalidLicense
            return GetString(DesignInvalidHeader, product.Name, newLine);
          case ActivationState.TrialExpired:
            return GetString(DesignTrialExpiredHeader, product.Name, newLine);
          case ActivationState.TrialActivated:
            // Arguments fill placeholders 0, 1 and 2 in order as product name, newLine and
            // leftDays; with leftDays 10, the number 10 lands in placeholder 2.
            return GetString(DesignTrialNotExpiredHeader, product.Name, newLine, leftDays);
          case ActivationState.ProductExpired:
            // The expired and activated product headers take only the product name; no newLine
            // argument is passed.
            return GetString(DesignProductExpiredHeader, product.Name);
          case ActivationState.ProductActivated:
            return GetString(DesignProductActivatedHeader, product.Name);
        }
      }
      // ランタイム向け
      switch (licenseState) {
        case ActivationState.NoLicense:
          return GetString(RunNotExistHeader, product.Name, newLine);
        default://ActivationState.InvalidLicense
          return GetString(RunInvalidHeader, product.Name, newLine);
        case ActivationState.TrialExpired:
          // The runtime trial headers omit the product name, so newLine is argument 0 and, for
          // TrialActivated, leftDays is argument 1.
          return GetString(RunTrialExpiredHeader, newLine);
        case ActivationState.TrialActivated:
          return GetString(RunTrialNotExpiredHeader, newLine, leftDays);
        case ActivationState.ProductExpired:
          return GetString(RunProductExpiredHeader, product.Name);
        case ActivationState.ProductActivated:
          return GetString(RunProductActivatedHeader, product.Name);
      }
    }
    /// <summary>
    /// ダイアログ全体のボディ取得
    /// </summary>
    public static string GetDialogBodyText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, out LicenseDialogWebLinkTarget target) {
      // Uses Environment.NewLine as the line break.
      return GetDialogBodyText(product, isRuntime, licenseState, leftDays, Environment.NewLine, out target);
    }
    /// <summary>
    /// ダイアログ全体のボディ取得
    /// </summary>
    public static string GetDialogBodyText(Product product, bool isRuntime, ActivationState licenseState, int leftDays, string newLine, out LicenseDialogWebLinkTarget target) {
      // Set first so that every branch that names no link reports None, including every runtime
      // branch.
      target = LicenseDialogWebLinkTarget.None;
      if (!isRuntime) {
        // デザイン向け
        switch (licenseState) {
          case ActivationState.NoLicense:
            return GetString(DesignNotExistBody);
          default://ActivationState.InvalidLicense
            return GetString(DesignInvalidBody);
          case ActivationState.TrialExpired:
            target = LicenseDialogWebLinkTarget.GotoWebShop;
            // The same newline fills placeholders 0, 1 and 2.
            return GetString(DesignTrialExpiredBody, newLine, newLine, newLine);
          case ActivationState.TrialActivated:
            // With more than 3 days left, the FAQ or activation text is chosen at random; with 3
            // or fewer days, including zero or negative values, the shop text is shown. So
            // leftDays 4 gives a random choice and leftDays 3 gives the shop.
            if (3 < leftDays) {
              DateTime now = DateTime.Now;
              // The seed is the current second, from 0 to 59, and Next(0, 2) returns only 0 or 1,
              // so calls made within the same second make the same choice.
              switch (new Random(now.Second).Next(0, 2)) {
                case 0:
                  target = LicenseDialogWebLinkTarget.GotoWebFAQ;
                  return GetString(DesignTrialNotExpiredBodyFAQ);
                case 1:
                default:
                  target = LicenseDialogWebLinkTarget.GotoWebActivation;
                  return GetString(DesignTrialNotExpiredBodyActivation);
              }
            }
            else {
              target = LicenseDialogWebLinkTarget.GotoWebShop;
              return GetString(DesignTrialNotExpiredBodyShop);
            }
          case ActivationState.ProductExpired:
            // An expired product offers the activation link.
            target = LicenseDialogWebLinkTarget.GotoWebActivation;
            return GetString(DesignProductExpiredBody);
          case ActivationState.ProductActivated:
            return GetString(DesignProductActivatedBody, product.Name);
        }
      }
      // ランタイム向け
      switch (licenseState) {
        // Runtime bodies never assign target, so it stays None.
        case ActivationState.NoLicense:
          return GetString(RunNotExistBody, product.Name);
        default://ActivationState.InvalidLicense
          return GetString(RunInvalidBody, product.Name);
        case ActivationState.TrialExpired:
          return GetString(RunTrialExpiredBody, product.Name);
        case ActivationState.TrialActivated:
          return GetString(RunTrialNotExpiredBody, product.Name);
        case ActivationState.ProductExpired:
          // Calls the overload without arguments, so braces in this text are not treated as
          // placeholders.
          return GetString(RunProductExpiredBody);
        case ActivationState.ProductActivated:
          return GetString(RunProductActivatedBody, product.Name);
      }
    }
    /// <summary>
    /// ダイアログ「ライセンス認証ツールを起動する」取得
    /// </summary>
    public static string GetDialogActivateLinkText() {
      return GetString(DesignLinkRunActivateTool);
    }
    /// <summary>
    /// ダイアログ「WEB上の文言」取得
    /// </summary>
    public static string GetDialogWebLinkText(LicenseDialogWebLinkTarget target) {
      // Only the three web targets have text. None, or any other value, throws
      // InvalidOperationException, so a caller must check the target from GetDialogBodyText for
      // None before calling.
      switch (target) {
        case LicenseDialogWebLinkTarget.GotoWebFAQ:
          return GetString(DesignLinkFAQ);
        case LicenseDialogWebLinkTarget.GotoWebActivation:
          return GetString(DesignLinkActivation);
        case LicenseDialogWebLinkTarget.GotoWebShop:
          return GetString(DesignLinkShop);
        default:
          throw new InvalidOperationException();
      }
    }
    /// <summary>
    /// ダイアログの詳細情報取得
    /// </summary>
    public static string GetDialogDetailInfo(Product product, bool isRuntime, ActivationState licenseState, DateTime? buildDate, string machineName, string serialKey) {
      // Uses Environment.NewLine as the line break.
      return GetDialogDetailInfo(product, isRuntime, licenseState, buildDate, machineName, serialKey, Environment.NewLine);
    }
    /// <summary>
    /// ダイアログの詳細情報取得
    /// </summary>
    public static string GetDialogDetailInfo(Product product, bool isRuntime, ActivationState licenseState, DateTime? buildDate, string machineName, string serialKey, string newLine) {
      //常に表示するもの
      var sb = new StringBuilder();
      // The name and file version come from the assembly that defines the product object's runtime
      // type, so a subclass defined elsewhere reports its own assembly.
      sb.Append(GetString(RunBodyDetailAssembly, GetAssemblyName(product.GetType().Assembly)));
      sb.Append(newLine);
      sb.Append(GetString(RunBodyDetailAssemblyVersion, GetAssemblyFileVersion(product.GetType().Assembly)));
      sb.Append(newLine);
      // For a missing or invalid license, the output stops after the two assembly lines.
      if ((licenseState != ActivationState.NoLicense) && (licenseState != ActivationState.InvalidLicense)) {
        sb.Append(GetString(RunBodyDetailBuildMachine, machineName));
        sb.Append(newLine);
        // The build date line is skipped when the date is null or DateTime.MinValue; otherwise it
        // is written as yyyy-MM-dd in the invariant culture.
        if ((buildDate != null) && (buildDate != DateTime.MinValue)) {
          sb.Append(GetString(RunBodyDetailBuildDate, buildDate.Value.ToString("yyyy-MM-dd",CultureInfo.InvariantCulture)));
          sb.Append(newLine);
        }
        // The product key line appears for an active trial, an expired trial and an activated
        // product, but not for ProductExpired.
        if ((licenseState == ActivationState.TrialActivated)
         || (licenseState == ActivationState.TrialExpired)
         || (licenseState == ActivationState.ProductActivated)) {
          sb.Append(GetString(RunBodyDetailProductKey, FormatSerialKey(serialKey)));
          sb.Append(newLine);
        }
      }
      // Every line, including the last one, ends with newLine.
      return sb.ToString();
    }
    /// <summary>
    /// 与えられた Assembly の AssemblyFileVersionAttribute より、ファイルバージョンを文字列で返します。
    /// </summary>
    /// <param name="assembly">Assembly。nullの場合は string.Empty を返します。
    /// </param>
    internal static string GetAssemblyFileVersion(Assembly assembly) {
      // Prefers the first AssemblyFileVersionAttribute found, with inherited attributes included,
      // and otherwise falls back to the assembly version from GetName.
      if (!Equals(assembly, null)) {
        object[] attrs = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
        if (0 < attrs.Length) {
          var attr = attrs[0] as AssemblyFileVersionAttribute;
          if (attr != null) {
            return attr.Version;
          }
        }
        // A SecurityException is swallowed and falls through to string.Empty, the same result as a
        // null assembly.
        try {
          // AssemblyFileVersionAttribute がない場合、ビルド バージョンで代用

          return assembly.GetName().Version.ToString();
        } catch (System.Security.SecurityException) {
          // Version を読み込む権限がない場合
        }
      }
      return string.Empty;
    }
    /// <summary>
    /// アセンブリ名を取得する
    /// </summary>
    internal static string GetAssemblyName(Assembly assembly) {
      //文字列化されたアセンブリオブジェクトの情報を
      //カンマで文字列分割して、アセンブリ名のみを取得する
      return assembly.FullName.Split(',')[0];
    }
    /// <summary>
    /// Splits the key into groups of four from the left, with the last group taking any remainder,
    /// and joins them with hyphens: "ABCDEFGHIJ" becomes "ABCD-EFGH-IJ". Null or empty input gives
    /// string.Empty.
    /// </summary>
    internal static string FormatSerialKey(string productKey) {
      if (string.IsNullOrEmpty(productKey)) {
        return string.Empty;
      }
      var sb = new List<string>();
      for (int i = 0; i < productKey.Length; i += 4) {
        // Math.Min keeps Substring in range when the final group is shorter than four.
        sb.Add(productKey.Substring(i, Math.Min(4, productKey.Length - i)));
      }
      return string.Join("-", sb);
    }
    /// <summary>
    /// エラーコードを取得する
    /// </summary>
    public static string GetErrorCodeMessage(int errorCode) {
      // Joins the literal 01 with the code padded to three digits. An errorCode of 7 gives
      // "01-007"; 1234 gives "01-1234", because D3 pads but never truncates. The result fills
      // argument 0 of the resource message.
      return GetString(ErrorCodeMessage, string.Format(CultureInfo.InvariantCulture, "{0:D2}-{1:D3}", 01, errorCode));
    }
  }
}
