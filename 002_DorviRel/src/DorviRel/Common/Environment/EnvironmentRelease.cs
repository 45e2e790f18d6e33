/*
 * Builds the release environment as a lazily created single instance. The private constructor
 * fills the inherited Environment properties from the Release entries in CodeDefinition and
 * formats the update URLs with BaseUpdateUrl. It ends by writing the shared web links, including
 * SuperviseQueryUrl, into StaticVariable. UploadFolder is not assigned here, so it keeps whatever
 * the base class gives it.
 */
using System;
using System.Runtime.CompilerServices;
using QuaraTor;
using log4net;
using Newtonsoft.Json;

namespace DorviRel.Common.Environment
{
    public class EnvironmentRelease : Environment
    {
        /// <summary>
        /// Each subclass has its own static instance and lock, so the Release, Pre and Test
        /// singletons do not share state except through StaticVariable.
        /// </summary>
        private static volatile EnvironmentRelease _instance = null;
        private static readonly object lockHelper = new object();

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private EnvironmentRelease()
        {
            // ApiUrl and FileApi are both given ReleaseServiceAddress.
            ApiUrl = CodeDefinition.ReleaseServiceAddress;
            //资料库
            this.MasterApi = CodeDefinition.ReleaseMasterAddress;

            //文件服务器地址;
            this.FileApi = CodeDefinition.ReleaseServiceAddress;

            this.QRC_Url = CodeDefinition.ReleaseQRCAddress;
            this.WebLoginApi = CodeDefinition.ReleaseWebLoginCodeAddress;

            // The base constructor runs before this body, so BaseUpdateUrl is already available to
            // fill the template placeholder.
            this.UpdateDataUrl = string.Format(CodeDefinition.ReleaseUpdateDataUrl, this.BaseUpdateUrl);
            this.UpdateResUrl = string.Format(CodeDefinition.ReleaseUpdateResUrl, this.BaseUpdateUrl);


            //设置测试环境的网址地址
            this.SetTestEnvironmentWebAddress();
			
        }


        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static EnvironmentRelease CreateInstance()
        {
            // The null check is repeated inside the lock so that two threads that both saw null
            // still construct only one instance.
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new EnvironmentRelease();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// This overwrites process-wide statics, so the environment created last decides the links
        /// used everywhere.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SetTestEnvironmentWebAddress()
        {
            //所有产品共用
            StaticVariable.OfficialWebForgetPwd = CodeDefinition.ReleaseOfficialWebForget;
            StaticVariable.OfficialWebRegister = CodeDefinition.ReleaseOfficialWebRegister;
            StaticVariable.ApiPrefix = CodeDefinition.ReleaseApiPrefix;
            StaticVariable.OfficialWebsiteAddAccount = CodeDefinition.ReleaseOfficialAddAccount;
            StaticVariable.HistoryLogUrl = CodeDefinition.ReleaseHistoryLogUrl;
            StaticVariable.HelpUrl = CodeDefinition.ReleaseHelpUrl;
            StaticVariable.ViewResult = CodeDefinition.ReleaseViewResult;
            StaticVariable.SuperviseQueryUrl = CodeDefinition.ReleaseSuperviseQueryUrl;
        }

    }
  
}
