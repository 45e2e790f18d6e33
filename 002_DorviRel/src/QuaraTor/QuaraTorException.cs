using System;
using System.Runtime.CompilerServices;

namespace QuaraTor
{
    /// <summary>
    /// FX110同步HTTPES异常
    /// </summary>
    public class QuaraTorException:Exception
    {

        /// <summary>
        /// 初始化一个<see cref="QuaraTorException"/>类的新实例
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public QuaraTorException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// 初始化一个<see cref="QuaraTorException"/>类的新实例
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public QuaraTorException(string message, Exception ex)
            : base(message, ex)
        {
        }
    }
}
