/*
 * Requests an OSS token for a user key from /UserInfo/GetOssToken and passes the server's
 * ReturnModel to the caller's callback. Callers get the shared instance from CreateInstance.
 */
using System;
using DorviRel.Model;
using QuaraTor;
using HttpUtils = QuaraTor.HttpUtils;

namespace DorviRel.API.Oss
{
    public class OssApi
    {
        private static volatile OssApi _instance = null;
        private static readonly object lockHelper = new object();
        private OssApi() { }

        public static OssApi CreateInstance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new OssApi();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// The method returns void, so the token reaches the caller only through CallBack, and work
        /// that needs it must start there.
        /// </summary>
        public void OssInit(string userKey, Action<ReturnModel> CallBack)
        {
            SyncRequestParam httpparam = new SyncRequestParam();
            httpparam.SetParam("userKey", userKey);

            HttpUtils.SyncHttpHelper<ReturnModel>.GetInstance.ASyncHttpGet(@"/UserInfo/GetOssToken", httpparam, CallBack, false);
        }

    }
}
