/*
 * Keeps one shared HTTP helper per ResponseEntity type. When no address is given, its base address
 * defaults to the ServiceApi value of the current environment.
 */
using System;

namespace QuaraTor.HttpUtils
{
    public class ServiceHttpHelper<ResponseEntity> : QuaraTorFactory<ResponseEntity> where ResponseEntity : class, new()
    {
        /// <summary>
        /// 泛型类的实例
        /// </summary>
        private static ServiceHttpHelper<ResponseEntity> _instance = null;

        static readonly object lockHelper = new object();

        /// <summary>
        /// 创建实例
        /// </summary>
        /// <param name="AppUrl">请求服务地址</param>
        public static ServiceHttpHelper<ResponseEntity> CreateInstance(string AppUrl = null)
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    // A null or empty AppUrl is replaced by the environment's ServiceApi address.
                    // This lookup runs under the lock and only while no instance exists; later
                    // calls return the first helper whatever AppUrl they pass.
                    if(string.IsNullOrEmpty(AppUrl))
                    {
                        AppUrl = DorviRel.Common.Environment.EnvironmentFactory.CreateInstance().Create().ServiceApi;
                    }
                    // Checked again inside the lock, so concurrent first calls share one helper.
                    if (_instance == null)
                        _instance = new ServiceHttpHelper<ResponseEntity>(AppUrl);
                }
            }
            return _instance;
        }

        private ServiceHttpHelper(string AppUrl = null):base(AppUrl) { }
    }
}
