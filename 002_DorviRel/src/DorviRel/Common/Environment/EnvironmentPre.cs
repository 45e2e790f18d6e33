/*
 * Builds the pre-release environment as a lazily created single instance. The private constructor
 * copies the Pre addresses from CodeDefinition into the inherited Environment properties and fills
 * in the two update URL templates with BaseUpdateUrl. It then writes the shared web links into the
 * process-wide StaticVariable fields.
 */
using System;
using System.Runtime.CompilerServices;
using QuaraTor;
using log4net;
using Newtonsoft.Json;

namespace DorviRel.Common.Environment
{
    public class EnvironmentPre:Environment
    {
        /// <summary>
        /// Volatile, so a thread that skips the lock in CreateInstance never sees a reference to a
        /// half-built instance.
        /// </summary>
        private static volatile EnvironmentPre _instance = null;
        private static readonly object lockHelper = new object();

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private EnvironmentPre()
        {
            ApiUrl = CodeDefinition.PrePayAddress;

            //资料库
            this.MasterApi = CodeDefinition.PreMasterAddress;

            //文件服务器地址
            this.FileApi = CodeDefinition.PrePayAddress;
            this.QRC_Url = CodeDefinition.PreQRCAddress;
            this.WebLoginApi = CodeDefinition.PreWebLoginCodeAddress;
            this.UploadFolder = CodeDefinition.PreUploadFolder;
            // BaseUpdateUrl comes from the base class, whose constructor has already run before
            // this body, and it fills the placeholder in each template.
            this.UpdateDataUrl = string.Format(CodeDefinition.PreUpdateDataUrl, this.BaseUpdateUrl);
            this.UpdateResUrl = string.Format(CodeDefinition.PreUpdateResUrl, this.BaseUpdateUrl);
            //设置测试环境的网址地址
            this.SetTestEnvironmentWebAddress();
        }


        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static EnvironmentPre CreateInstance()
        {
            // Double-checked locking: the outer test skips the lock once the instance exists, and
            // the inner test stops two racing threads from each building one.
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new EnvironmentPre();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// These are process-wide statics, so whichever environment is created last sets these
        /// links. Unlike Release and Test, this method never sets SuperviseQueryUrl, so that field
        /// keeps its earlier value.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SetTestEnvironmentWebAddress()
        {
            //所有产品共用
            StaticVariable.OfficialWebRegister = CodeDefinition.PreOfficialWebRegister;
            StaticVariable.OfficialWebForgetPwd = CodeDefinition.PreOfficialWebForget;
            StaticVariable.ApiPrefix = CodeDefinition.PreApiPrefix;
            StaticVariable.OfficialWebsiteAddAccount = CodeDefinition.PreOfficialAddAccount;
            StaticVariable.HistoryLogUrl = CodeDefinition.PreHistoryLogUrl;
            StaticVariable.HelpUrl = CodeDefinition.PreHelpUrl;
            StaticVariable.ViewResult = CodeDefinition.PreViewResult;
        }

    }
  
}
