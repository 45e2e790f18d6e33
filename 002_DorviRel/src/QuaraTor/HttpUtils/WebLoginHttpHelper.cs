/*
 * Keeps one shared HTTP helper per ResponseEntity type. When no address is given, its base address
 * defaults to the WebLoginApi value of the current environment.
 */
using System;

namespace QuaraTor.HttpUtils
{
    public class WebLoginHttpHelper<ResponseEntity> : QuaraTorFactory<ResponseEntity> where ResponseEntity : class, new()
    {
        /// <summary>
        /// 泛型类的实例
        /// </summary>
        private static WebLoginHttpHelper<ResponseEntity> _instance = null;

        static readonly object lockHelper = new object();

        /// <summary>
        /// 创建实例
        /// </summary>
        /// <param name="AppUrl">请求服务地址</param>
        public static WebLoginHttpHelper<ResponseEntity> CreateInstance(string AppUrl = null)
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    // A null or empty AppUrl is replaced by the environment's WebLoginApi address.
                    // This runs under the lock and only while no instance exists, so later calls
                    // get the first helper regardless of their AppUrl.
                    if (string.IsNullOrEmpty(AppUrl))
                    {
                        AppUrl = DorviRel.Common.Environment.EnvironmentFactory.CreateInstance().Create().WebLoginApi;
                    }
                    // Checked again inside the lock, so concurrent first calls share one helper.
                    if (_instance == null)
                        _instance = new WebLoginHttpHelper<ResponseEntity>(AppUrl);
                }
            }
            return _instance;
        }

        private WebLoginHttpHelper(string AppUrl = null):base(AppUrl) { }
    }
}
