/*
 * Asks the update service for the latest release record of the program registered as "DorviRel"
 * with type "4", either blocking until the ReturnModel is returned or handing it to a callback.
 * Both methods build the same two query parameters and send them through the shared SyncHttpHelper
 * for ReturnModel. Callers obtain the single lazily created instance from CreateInstance.
 */
using System;
using QuaraTor;
using HttpUtils = QuaraTor.HttpUtils;
using Newtonsoft.Json;
using DorviRel.Model;

namespace DorviRel.API
{
    public class ApiCheckVer
    {
        /// <summary>
        /// volatile, so a thread that reads a non-null reference outside the lock sees a fully
        /// constructed object.
        /// </summary>
        private static volatile ApiCheckVer _instance = null;
        private static readonly object lockhelper =  new object();

        private ApiCheckVer() { }

        public static ApiCheckVer CreateInstance()
        {
            if (_instance == null)
            {
                lock (lockhelper)
                {
                    // Tested again under the lock because another thread may have created the
                    // instance between the first test and taking the lock.
                    if(_instance==null)
                    {
                        _instance = new ApiCheckVer();
                    }
                }
            }
            return _instance;
        }

        public ReturnModel GetLastVerion()
        {
            SyncRequestParam httpparam = new SyncRequestParam();
            httpparam.SetParam("SoftName", "DorviRel");
            httpparam.SetParam("SoftType", "4");

            return HttpUtils.SyncHttpHelper<ReturnModel>.GetInstance.SyncHttpGet(@"/SoftUpdateModle/GetSoftModel", httpparam, false);

        }

        public void GetLastVerionWithAsync(Action<ReturnModel> CallBack)
        {
            SyncRequestParam httpparam = new SyncRequestParam();
            httpparam.SetParam("SoftName", "DorviRel");
            httpparam.SetParam("SoftType", "4");

            HttpUtils.SyncHttpHelper<ReturnModel>.GetInstance.ASyncHttpGet(@"/SoftUpdateModle/GetSoftModel", httpparam, CallBack, false);
        }

    }
}
