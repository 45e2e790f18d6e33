using System;
using DorviRel.Model;
using QuaraTor;
using HttpUtils = QuaraTor.HttpUtils;

namespace DorviRel.API.Ocs
{
    public class OCSErrorApi
    {
        private static volatile OCSErrorApi _instance = null;
        private static readonly object lockHelper = new object();
        private OCSErrorApi() { }

        public static OCSErrorApi CreateInstance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new OCSErrorApi();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// A null ex is silently ignored and nothing is sent.
        /// </summary>
        public void PostError(Exception ex, string des = "")
        {
            if (ex != null)
            {
                // Fire-and-forget: the empty callback discards the server's reply, so a failed
                // report is never surfaced.
                HttpUtils.MasterHttpHelper<ReturnModel>.CreateInstance(null).ASyncHttpPost<ErrorLogModel>(@"/WSOCSErrorInfo/PostOCSError", ErrorModel(ex, des), x=>{ }, false);
            }
        }

        /// <summary>
        /// The same report as PostError, but it returns only once the server has answered or the
        /// request has failed, so a report sent just before the process ends still arrives. A
        /// failed report is not surfaced either.
        /// </summary>
        public void SyncPostError(Exception ex)
        {
            try
            {
                HttpUtils.MasterHttpHelper<ReturnModel>.CreateInstance(null).SyncHttpPost(@"/WSOCSErrorInfo/PostOCSError", ErrorModel(ex, ""), null);
            }
            catch (QuaraTorException) { }
        }

        private static ErrorLogModel ErrorModel(Exception ex, string des)
        {
            return new ErrorLogModel()
            {
                ErrDate = DateTime.Now,
                ErrType = 7,      //ErrType枚举中为外部API错误
                ErrMsg = ex.ToString(),
                ErrName = string.IsNullOrEmpty(des) ? ex.Message : string.Format("【{0}】{1}", des, ex.Message)
            };
        }
    }
}
