/*
 * Keeps one shared HTTP helper per ResponseEntity type, reached through either the GetInstance
 * property or CreateInstance. Both share _instance, so whichever runs first decides the address
 * the helper is built with. GetInstance always passes null to the base constructor. CreateInstance
 * passes its AppUrl with no environment fallback.
 */
namespace QuaraTor.HttpUtils
{
    public class SyncHttpHelper<ResponseEntity> : QuaraTorFactory<ResponseEntity> where ResponseEntity : class, new()
    {
        /// <summary>
        /// 泛型类的实例
        /// </summary>
        private static SyncHttpHelper<ResponseEntity> _instance = null;

        public static SyncHttpHelper<ResponseEntity> GetInstance 
        {
            get {
                // Checked again inside the lock, so racing callers share one instance.
                if (_instance == null)
                {
                    lock (lockHelper)
                    {
                        if (_instance == null)
                            _instance = new SyncHttpHelper<ResponseEntity>(null);
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Although declared after GetInstance, this static readonly field is initialised before
        /// any static member of the type runs, so the lock in GetInstance never sees null.
        /// </summary>
        static readonly object lockHelper = new object();

        /// <summary>
        /// 创建实例
        /// </summary>
        /// <param name="AppUrl">请求服务地址</param>
        public static SyncHttpHelper<ResponseEntity> CreateInstance(string AppUrl = null)
        {
            // An AppUrl given here is ignored if GetInstance has already created the helper with
            // null.
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                        _instance = new SyncHttpHelper<ResponseEntity>(AppUrl);
                }
            }
            return _instance;
        }

        private SyncHttpHelper(string AppUrl = null) : base(AppUrl) { }
    }
}
