/*
 * Provides one lazily created shared helper. Its methods run delegates on the WPF application's
 * dispatcher thread, either waiting for them or not, and look up a local IPv4 address. Both
 * dispatcher methods skip the call when Application.Current is null, so in that case func is
 * dropped silently.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace DorviRel.Common
{
    /// <summary>
    /// 全局工具类
    /// </summary>
    public class GlobalUtils
    {
        /// <summary>
        /// Holds the single instance. It is volatile so that a thread which sees it non-null after
        /// the unlocked check also sees a fully constructed object.
        /// </summary>
        private static volatile GlobalUtils _instance = null;
        private static readonly object lockHelper = new object();

        private delegate void DelegateFunc();
        private delegate void DelegateFuncWithParm(Action<Object> action);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private GlobalUtils()
        {

        }

        /// <summary>
        /// 创建GlobalUtils实例
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static GlobalUtils CreateInstance()
        {
            // This is double-checked locking. The outer test skips the lock on every call after
            // the first. The inner test stops two threads that both passed the outer test from
            // each creating an instance.
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new GlobalUtils();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// 从任何线程调用主线程的委托
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CallMainThread(Action func, DispatcherPriority dispatcher = DispatcherPriority.Normal)
        {
            // Invoke is synchronous: the calling thread waits until func has run on the dispatcher
            // thread at the given priority. The Action is rewrapped as the same-shaped
            // DelegateFunc because this Invoke overload takes a general Delegate.
            if (Application.Current != null)
                Application.Current.Dispatcher.Invoke(dispatcher, new DelegateFunc(func));
        }

        /// <summary>
        /// 从任何线程异步调用主线程的委托
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CallMainAsynThread(Action func, DispatcherPriority dispatcher = DispatcherPriority.DataBind)
        {
            // BeginInvoke queues func and returns at once. DataBind ranks below Normal, so by
            // default these calls run after pending Normal-priority work.
            if (Application.Current != null)
                Application.Current.Dispatcher.BeginInvoke(dispatcher, new DelegateFunc(func));
        }

        /// <summary>
        /// 查询本地IP4地址
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string QueryAddressIP()
        {
            string AddressIP = string.Empty;
            // Dns.GetHostEntry throws a SocketException if the host name cannot be resolved, and
            // nothing here catches it.
            foreach (System.Net.IPAddress _IPAddress in System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).AddressList)
            {
                // InterNetwork is the AddressFamily of IPv4. The loop keeps overwriting,
                // so with several IPv4 adapters the last one listed wins, and with none the result
                // is an empty string.
                if (_IPAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    AddressIP = _IPAddress.ToString();
                }
            }
            return AddressIP;
        }
    }
}
