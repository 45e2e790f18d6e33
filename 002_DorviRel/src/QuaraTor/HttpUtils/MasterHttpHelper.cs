/*
 * Keeps one shared HTTP helper per ResponseEntity type. When no address is given, its base address
 * defaults to the MasterApi value of the current environment.
 */
using System;

namespace QuaraTor.HttpUtils
{
    public class MasterHttpHelper<ResponseEntity> : QuaraTorFactory<ResponseEntity> where ResponseEntity : class, new()
    {
        /// <summary>
        /// Static in a generic class, so each ResponseEntity type gets its own instance and its own
        /// lock.
        /// </summary>
        private static MasterHttpHelper<ResponseEntity> _instance = null;

        static readonly object lockHelper = new object();

        /// <summary>
        /// 创建实例
        /// </summary>
        /// <param name="AppUrl">请求服务地址</param>
        public static MasterHttpHelper<ResponseEntity> CreateInstance(string AppUrl = null)
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    // AppUrl matters only while no instance exists. Once _instance is set, an
                    // AppUrl passed later is ignored and the first address stays.
                    if (string.IsNullOrEmpty(AppUrl))
                    {
                        AppUrl = DorviRel.Common.Environment.EnvironmentFactory.CreateInstance().Create().MasterApi;
                    }
                    // Checked again inside the lock, so racing callers share one instance.
                    if (_instance == null)
                        _instance = new MasterHttpHelper<ResponseEntity>(AppUrl);
                }
            }
            return _instance;
        }

        private MasterHttpHelper(string AppUrl = null):base(AppUrl) { }
    }
}
