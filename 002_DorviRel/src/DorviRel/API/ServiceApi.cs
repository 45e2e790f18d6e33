/*
 * Looks up service addresses for one environment from
 * /ServiceWareInfo/GetInNetOrOutNetSerViceAddress. The result is either returned after a blocking
 * call or delivered to a callback. Both methods send the same six query parameters, and only
 * Environment varies with the argument. Both go through ServiceHttpHelper, whose base address is
 * fixed when that helper is first created.
 */
using System;
using QuaraTor;
using HttpUtils = QuaraTor.HttpUtils;
using DorviRel.Model;

namespace DorviRel.API
{
    public class ServiceApi
    {
        private static volatile ServiceApi _instance = null;
        private static readonly object lockHelper = new object();

        private ServiceApi() { }

        public static ServiceApi CreateInstance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new ServiceApi();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// envir is sent as given, with no check that it is 0 or 1.
        /// </summary>
        public ReturnModel GetServiceVersion(int envir)
        {
            SyncRequestParam httpparam = new SyncRequestParam();
            httpparam.SetParam("ServiceType",1);
            httpparam.SetParam("Environment", envir);        //1为内网环境 0为外网环境
            httpparam.SetParam("key", 0);
            httpparam.SetParam("appcode", "YOUR_APP_CODE");
            httpparam.SetParam("TopClassCode", 3);
            httpparam.SetParam("in", 0);
          
            // Passing null lets the helper take its base address from the environment's ServiceApi
            // setting on first creation. Later calls reuse that same helper.
            return HttpUtils.ServiceHttpHelper<ReturnModel>.CreateInstance(null).SyncHttpGet(@"/ServiceWareInfo/GetInNetOrOutNetSerViceAddress", httpparam, false);
            
        }

        public void GetServiceVersionAsyn(int envir, Action<ReturnModel> rm)
        {
            // This parameter list must stay in step with GetServiceVersion; changing only one list
            // makes the blocking and callback calls query differently.
            SyncRequestParam httpparam = new SyncRequestParam();
            httpparam.SetParam("ServiceType", 1);
            httpparam.SetParam("Environment", envir);        //1为内网环境 0为外网环境
            httpparam.SetParam("key", 0);
            httpparam.SetParam("appcode", "YOUR_APP_CODE");
            httpparam.SetParam("TopClassCode", 3);
            httpparam.SetParam("in", 0);

            HttpUtils.ServiceHttpHelper<ReturnModel>.CreateInstance(null).ASyncHttpGet(@"/ServiceWareInfo/GetInNetOrOutNetSerViceAddress", httpparam, rm, false);

        }
    }
}
