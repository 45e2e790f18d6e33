/*
 * Writes messages and exceptions through log4net, always at Error level. Where the text ends up
 * depends on the log4net configuration.
 */
using System;

namespace DorviRel.Common
{
    public class LogHelper
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void WriteLog(Type t, Exception ex)
        {
            // The logger is named after the type's full name, so appender and level rules in the
            // configuration can target one class.
            log4net.ILog logger = log4net.LogManager.GetLogger(t);
            // The message text here is fixed; only ex varies between calls.
            logger.Error("达成同步器", ex);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void WriteLog(Type t, string msg)
        {
            log4net.ILog logger = log4net.LogManager.GetLogger(t);
            logger.Error(msg);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void WriteLog(string msg)
        {
            log4net.ILog logger = log4net.LogManager.GetLogger("");
            logger.Error(msg);
        }
    }
}
