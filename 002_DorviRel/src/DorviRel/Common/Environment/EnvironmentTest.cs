/*
 * Builds the test environment as a lazily created single instance. The private constructor points
 * the inherited file, master, API, QR-code and web-login addresses at the Test entries in
 * CodeDefinition. It formats the update URLs with BaseUpdateUrl and then writes the shared web
 * links into StaticVariable. Only this environment sets BaseMasterUrl.
 */
using System;
using System.Runtime.CompilerServices;
using QuaraTor;
using log4net;
using Newtonsoft.Json;

namespace DorviRel.Common.Environment
{
    public class EnvironmentTest : Environment
    {
        /// <summary>
        /// Volatile publication pairs with the lock in CreateInstance, so readers outside the lock
        /// never get a partly constructed object.
        /// </summary>
        private static volatile EnvironmentTest _instance = null;
        private static readonly object lockHelper = new object();

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private EnvironmentTest()
        {
            //文件服务器地址
            this.FileApi = CodeDefinition.TestFileAddress;

            //资料库
            this.MasterApi = CodeDefinition.TestMasterAddress;

            //Api地址
            ApiUrl = CodeDefinition.TestPayAddress;

            // Neither Pre nor Release assigns BaseMasterUrl, so only in this environment does it
            // differ from the base class value.
            this.BaseMasterUrl = CodeDefinition.TestBaseMasterUrl;
            this.QRC_Url = CodeDefinition.TestQrcCodeImageAddress;

            this.WebLoginApi = CodeDefinition.TestWebLoginCodeAddress;

            // BaseUpdateUrl is read after the base constructor has run, and it fills the
            // placeholder of each Test template.
            this.UpdateDataUrl = string.Format(CodeDefinition.TestUpdateDataUrl, this.BaseUpdateUrl);
            this.UpdateResUrl = string.Format(CodeDefinition.TestUpdateResUrl, this.BaseUpdateUrl);

            //设置测试环境的网址地址
            this.SetTestEnvironmentWebAddress();
        }


        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static EnvironmentTest CreateInstance()
        {
            // The constructor runs at most once. Later calls return the same object without
            // locking.
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new EnvironmentTest();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// Assigning process-wide statics means that creating another environment type afterwards
        /// overwrites these values.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SetTestEnvironmentWebAddress()
        {
            //所有产品共用
            StaticVariable.OfficialWebRegister = CodeDefinition.TestOfficialWebRegister;
            StaticVariable.OfficialWebForgetPwd = CodeDefinition.TestOfficialWebForget;
            StaticVariable.ApiPrefix = CodeDefinition.TestApiPrefix;
            StaticVariable.OfficialWebsiteAddAccount = CodeDefinition.TestOfficialAddAccount;
            StaticVariable.HistoryLogUrl = CodeDefinition.TestHistoryLogUrl;
            StaticVariable.HelpUrl = CodeDefinition.TestHelpUrl;
            StaticVariable.ViewResult = CodeDefinition.TestViewResult;

            StaticVariable.SuperviseQueryUrl = CodeDefinition.TestSuperviseQueryUrl;
        }

    }
  
}
