/*
 * Sends a URL and a user key to /UrlRedirect/Redirect and passes the server's ReturnModel to a
 * callback. Callers get the single shared instance from CreateInstance.
 */
using System;
using DorviRel.Model;
using QuaraTor;
using HttpUtils = QuaraTor.HttpUtils;

namespace DorviRel.API.Url
{
    public class UrlApi
    {
        private static volatile UrlApi _instance = null;
        private static readonly object lockHelper = new object();

        private UrlApi() { }

        public static UrlApi CreateInstance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new UrlApi();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// Neither url nor userKey is checked for null or empty before being added as query
        /// parameters. The reply arrives only through CallBack.
        /// </summary>
        public void Redirect(string url,string userKey, Action<ReturnModel> CallBack)
        {
            SyncRequestParam httpparam = new SyncRequestParam();
            httpparam.SetParam("url", url);
            httpparam.SetParam("userKey", userKey);

            HttpUtils.SyncHttpHelper<ReturnModel>.GetInstance.ASyncHttpGet(@"/UrlRedirect/Redirect", httpparam, CallBack, false);
        }
    }
}
