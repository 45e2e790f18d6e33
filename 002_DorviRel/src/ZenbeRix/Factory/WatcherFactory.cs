/*
 * Lazily created single instance that picks a BaseWatcher subclass from the running Windows
 * version.
 */
using System;

namespace ZenbeRix.Factory
{

    /// <summary>
    /// 监控工厂
    /// </summary>
    public class WatcherFactory
    {
        private static volatile WatcherFactory _instance = null;

        private static readonly object lockHelper = new object();

        private WatcherFactory() { }

        /// <summary>
        /// 初始化管理类
        /// </summary>
        /// <returns></returns>
        public static WatcherFactory CreateInstance()
        {
            // Double-checked locking: the outer test skips the lock once an instance exists, and
            // the inner test stops two threads that both saw null from each creating one. volatile
            // keeps the published reference visible to all threads.
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                        _instance = new WatcherFactory();
                }
            }
            return _instance;
        }

        /// <summary>
        /// 获取监控
        /// </summary>
        /// <returns></returns>
        public BaseWatcher GetWatcher()
        {
            // Builds "major.minor"; for example, version 6.1 gives "6.1" and a Win7Watcher. Each
            // call returns a new watcher.
            var systemVersion = Environment.OSVersion.Version.Major + "." + Environment.OSVersion.Version.Minor;
            switch (systemVersion)
            {
                case "5.1": return new WinXPWatcher();
                case "6.0":
                case "6.1":
                case "6.2": return new Win7Watcher();
                case "6.3": return new Win10Watcher();
                // Any other version, including 10.0, falls back to Win10Watcher.
                default: return new Win10Watcher();
            }
        }

    }
}
