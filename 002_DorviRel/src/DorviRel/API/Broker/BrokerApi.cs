/*
 * Fetches the full list of brokers through one shared, lazily created instance. The request goes
 * through SyncHttpHelper as a GET, and the caller's callback receives the ReturnModel.
 */
using DorviRel.Model;
using QuaraTor.HttpUtils;
using System;

namespace DorviRel.API.Broker
{
    public class BrokerApi
    {
        static volatile BrokerApi _instance = null;

        static readonly object lockHelper = new object();

        private BrokerApi() { }

        /// <summary>
        /// 获取BrokerApi实例
        /// </summary>
        /// <returns></returns>
        public static BrokerApi CreateInstance()
        {
            if (_instance == null)
            {
                // The lock plus the second null check ensure that only one BrokerApi is created
                // when threads race.
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new BrokerApi();
                    }
                }
            }

            return _instance;
        }

        /// <summary>
        /// 获取全部经纪商
        /// </summary>
        /// <param name="CallBack"></param>
        public void GetAllBroker(Action<ReturnModel> CallBack)
        {
            // The null parameter set sends the GET with no query parameters.
            SyncHttpHelper<ReturnModel>.GetInstance.ASyncHttpGet(APIClient.Default.GetAllBrokerUrl, null, CallBack);
        }
    }
}
