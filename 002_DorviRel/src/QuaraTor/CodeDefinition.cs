/*
 * Exposes the service and page addresses for three sets of environments, prefixed Pre, Release and
 * Test. Each property reads the appSettings entry of the same name from the application
 * configuration on every access, and nothing is cached here. A missing entry yields null, not an
 * error. The three sets do not hold the same names, so code that picks a property by environment
 * has to check that the name exists under each prefix it uses.
 */
using System.Configuration;

namespace QuaraTor
{
    /// <summary>
    /// 各环境的服务地址，取自程序配置 appSettings 中的同名项
    /// </summary>
    public static class CodeDefinition
    {
        /// <summary>
        /// Eleven names appear under all three prefixes: ApiPrefix, HelpUrl, HistoryLogUrl,
        /// MasterAddress, the three Official names, UpdateDataUrl, UpdateResUrl, ViewResult and
        /// WebLoginCodeAddress. The Pre group adds PayAddress, QRCAddress and UploadFolder, for
        /// fourteen names in all.
        /// </summary>
        public static string PreApiPrefix { get { return ConfigurationManager.AppSettings["PreApiPrefix"]; } }
        public static string PreHelpUrl { get { return ConfigurationManager.AppSettings["PreHelpUrl"]; } }
        public static string PreHistoryLogUrl { get { return ConfigurationManager.AppSettings["PreHistoryLogUrl"]; } }
        public static string PreMasterAddress { get { return ConfigurationManager.AppSettings["PreMasterAddress"]; } }
        public static string PreOfficialAddAccount { get { return ConfigurationManager.AppSettings["PreOfficialAddAccount"]; } }
        public static string PreOfficialWebForget { get { return ConfigurationManager.AppSettings["PreOfficialWebForget"]; } }
        public static string PreOfficialWebRegister { get { return ConfigurationManager.AppSettings["PreOfficialWebRegister"]; } }
        public static string PrePayAddress { get { return ConfigurationManager.AppSettings["PrePayAddress"]; } }
        public static string PreQRCAddress { get { return ConfigurationManager.AppSettings["PreQRCAddress"]; } }
        public static string PreUpdateDataUrl { get { return ConfigurationManager.AppSettings["PreUpdateDataUrl"]; } }
        public static string PreUpdateResUrl { get { return ConfigurationManager.AppSettings["PreUpdateResUrl"]; } }
        /// <summary>
        /// UploadFolder exists under the Pre prefix only, so no Release or Test value can stand in
        /// for it.
        /// </summary>
        public static string PreUploadFolder { get { return ConfigurationManager.AppSettings["PreUploadFolder"]; } }
        public static string PreViewResult { get { return ConfigurationManager.AppSettings["PreViewResult"]; } }
        public static string PreWebLoginCodeAddress { get { return ConfigurationManager.AppSettings["PreWebLoginCodeAddress"]; } }
        /// <summary>
        /// The Release group has fourteen names. It adds QRCAddress, shared with Pre,
        /// SuperviseQueryUrl, shared with Test, and ServiceAddress, which no other prefix has. It
        /// has no PayAddress and no UploadFolder.
        /// </summary>
        public static string ReleaseApiPrefix { get { return ConfigurationManager.AppSettings["ReleaseApiPrefix"]; } }
        public static string ReleaseHelpUrl { get { return ConfigurationManager.AppSettings["ReleaseHelpUrl"]; } }
        public static string ReleaseHistoryLogUrl { get { return ConfigurationManager.AppSettings["ReleaseHistoryLogUrl"]; } }
        public static string ReleaseMasterAddress { get { return ConfigurationManager.AppSettings["ReleaseMasterAddress"]; } }
        public static string ReleaseOfficialAddAccount { get { return ConfigurationManager.AppSettings["ReleaseOfficialAddAccount"]; } }
        public static string ReleaseOfficialWebForget { get { return ConfigurationManager.AppSettings["ReleaseOfficialWebForget"]; } }
        public static string ReleaseOfficialWebRegister { get { return ConfigurationManager.AppSettings["ReleaseOfficialWebRegister"]; } }
        public static string ReleaseQRCAddress { get { return ConfigurationManager.AppSettings["ReleaseQRCAddress"]; } }
        public static string ReleaseServiceAddress { get { return ConfigurationManager.AppSettings["ReleaseServiceAddress"]; } }
        public static string ReleaseSuperviseQueryUrl { get { return ConfigurationManager.AppSettings["ReleaseSuperviseQueryUrl"]; } }
        public static string ReleaseUpdateDataUrl { get { return ConfigurationManager.AppSettings["ReleaseUpdateDataUrl"]; } }
        public static string ReleaseUpdateResUrl { get { return ConfigurationManager.AppSettings["ReleaseUpdateResUrl"]; } }
        public static string ReleaseViewResult { get { return ConfigurationManager.AppSettings["ReleaseViewResult"]; } }
        public static string ReleaseWebLoginCodeAddress { get { return ConfigurationManager.AppSettings["ReleaseWebLoginCodeAddress"]; } }
        /// <summary>
        /// The Test group has sixteen names. It adds PayAddress and SuperviseQueryUrl, plus
        /// BaseMasterUrl, FileAddress and QrcCodeImageAddress, which appear under no other prefix.
        /// It has no QRCAddress, so code that picks a QR code address by environment must use a
        /// different name here.
        /// </summary>
        public static string TestApiPrefix { get { return ConfigurationManager.AppSettings["TestApiPrefix"]; } }
        public static string TestBaseMasterUrl { get { return ConfigurationManager.AppSettings["TestBaseMasterUrl"]; } }
        public static string TestFileAddress { get { return ConfigurationManager.AppSettings["TestFileAddress"]; } }
        public static string TestHelpUrl { get { return ConfigurationManager.AppSettings["TestHelpUrl"]; } }
        public static string TestHistoryLogUrl { get { return ConfigurationManager.AppSettings["TestHistoryLogUrl"]; } }
        public static string TestMasterAddress { get { return ConfigurationManager.AppSettings["TestMasterAddress"]; } }
        public static string TestOfficialAddAccount { get { return ConfigurationManager.AppSettings["TestOfficialAddAccount"]; } }
        public static string TestOfficialWebForget { get { return ConfigurationManager.AppSettings["TestOfficialWebForget"]; } }
        public static string TestOfficialWebRegister { get { return ConfigurationManager.AppSettings["TestOfficialWebRegister"]; } }
        public static string TestPayAddress { get { return ConfigurationManager.AppSettings["TestPayAddress"]; } }
        /// <summary>
        /// The key string repeats the property name letter for letter, so the configuration entry
        /// must use this exact spelling.
        /// </summary>
        public static string TestQrcCodeImageAddress { get { return ConfigurationManager.AppSettings["TestQrcCodeImageAddress"]; } }
        public static string TestSuperviseQueryUrl { get { return ConfigurationManager.AppSettings["TestSuperviseQueryUrl"]; } }
        public static string TestUpdateDataUrl { get { return ConfigurationManager.AppSettings["TestUpdateDataUrl"]; } }
        public static string TestUpdateResUrl { get { return ConfigurationManager.AppSettings["TestUpdateResUrl"]; } }
        public static string TestViewResult { get { return ConfigurationManager.AppSettings["TestViewResult"]; } }
        public static string TestWebLoginCodeAddress { get { return ConfigurationManager.AppSettings["TestWebLoginCodeAddress"]; } }
    }
}
