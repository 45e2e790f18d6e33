/*
 * Holds the method paths of the cloud API as application-scoped settings. Each property gives the
 * path default in its attribute, and the getter reads the value from the settings store under the
 * property's own name. Callers reach every path through the single synchronized instance in
 * Default. Because the properties have getters only, the paths cannot be changed through this
 * class at run time.
 */
using System.Configuration;

namespace DorviRel.API
{
    /// <summary>
    /// 接口地址设置 (相对于各服务地址的方法路径)
    /// </summary>
    public sealed class APIClient : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that access from several threads goes through one
        /// lock, and the static initializer builds it once.
        /// </summary>
        private static readonly APIClient defaultInstance = (APIClient)Synchronized(new APIClient());

        public static APIClient Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("/Broker/GetAllBroker")]
        public string GetAllBrokerUrl
        {
            // The indexer key must match the property name exactly, because a mismatch fails when
            // the property is read at run time, not at compile time.
            get { return (string)this["GetAllBrokerUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("/QRCode/GetLoginQRCode")]
        public string GetLoginQRCodeUrl
        {
            get { return (string)this["GetLoginQRCodeUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("/QRCode/GetLoginQRCodeStatus")]
        public string GetLoginQRCodeStatusUrl
        {
            get { return (string)this["GetLoginQRCodeStatusUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("/QRCode/GetLoginQRCodeStatus2")]
        public string GetLoginQRCodeStatusUrl2
        {
            // This is a separate setting from GetLoginQRCodeStatusUrl, with its own key ending in
            // 2 and a default path ending in Status2.
            get { return (string)this["GetLoginQRCodeStatusUrl2"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("/UploadFile/FileUpload")]
        public string FileUploadUrl
        {
            get { return (string)this["FileUploadUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("/UploadFile/Cancel")]
        public string FileCancelUrl
        {
            get { return (string)this["FileCancelUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("/UploadFile/Resolve")]
        public string FileResolveUrl
        {
            get { return (string)this["FileResolveUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("/UploadFile/CheckUploadSuccess")]
        public string FileCheckUploadSuccessUrl
        {
            get { return (string)this["FileCheckUploadSuccessUrl"]; }
        }
    }
}
