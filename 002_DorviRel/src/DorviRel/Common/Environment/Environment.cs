/*
 * Holds the endpoint addresses and a type code that the client reads for its server connections,
 * as settable properties on an abstract base. The protected constructor writes shared defaults
 * first. A derived class's private constructor then fills in the rest, and
 * EnvironmentFactory.ReCreate can later overwrite several of them from a service list. Any
 * property that no constructor sets stays null until something assigns it.
 */
using System;
using System.Configuration;
using System.Runtime.CompilerServices;
using DorviRel.Common.Extension;

namespace DorviRel.Common.Environment
{
    public abstract class Environment
    {
        public int EnvirType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string ApiUrl { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string FileApi { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string MasterApi { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string SignalrHub { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string UploadFolder { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string BaseMasterUrl { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string WebLoginApi { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string ServiceApi { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// 升级服务器域名
        /// </summary>
        public string BaseUpdateUrl { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// 升级的数据库url
        /// </summary>
        public string UpdateDataUrl { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// 升级资源url
        /// </summary>
        public string UpdateResUrl { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public string QRC_Url { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Reads a key from the application's appSettings section. The key must exist, because
        /// AppSettings yields null for an absent key and calling ToString on that null throws
        /// NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetAppSetting(string param)
        {
            return ConfigurationManager.AppSettings[param].ToString();
        }

        /// <summary>
        /// Runs before every derived constructor, so a subclass that assigns SignalrHub, ServiceApi
        /// or BaseUpdateUrl again replaces these defaults. BaseUpdateUrl is stored without a
        /// scheme, unlike the other two addresses.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Environment()
        {
            EnvirType = 5;

            SignalrHub = "http://i.fxiaoke.com"; // SignalR服务器地址
            ServiceApi = "http://i.fxiaoke.com";
            BaseUpdateUrl = "api.evalvendor.example";
        }
    }
}
