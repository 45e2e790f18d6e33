/*
 * Supplies the Debug variant of Environment as a lazily created singleton. Its constructor sets
 * the file, master and API endpoints and, as a side effect, writes website addresses into static
 * fields of StaticVariable. EnvironmentDevelopment writes the same static fields, so whichever of
 * the two is constructed last decides their values.
 */
using System.Runtime.CompilerServices;
using DorviRel.Common.Extension;

namespace DorviRel.Common.Environment
{
    public class EnvironmentDebug : Environment
    {
        /// <summary>
        /// Marked volatile so that a thread which sees the field as non-null also sees the finished
        /// object. CreateInstance reads it outside the lock.
        /// </summary>
        private static volatile EnvironmentDebug _instance = null;
        private static readonly object lockHelper = new object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private EnvironmentDebug()
        {
            FileApi = "http://ed1.evalvendor.example:8080/CalvaLiaStorage";
            MasterApi = "http://ed1.evalvendor.example:8080/Master";
            ApiUrl = "http://ed1.evalvendor.example:8080/Cloud";
            SetTestEnvironmentWebAddress();
        }

        /// <summary>
        /// Uses double-checked locking. The outer test skips the lock once the instance exists, and
        /// the inner test stops two racing first callers from both running the constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static EnvironmentDebug CreateInstance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new EnvironmentDebug();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// BaseMasterUrl and WebLoginApi are not set on this path, so they stay null here unless
        /// ReCreate assigns WebLoginApi.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetTestEnvironmentWebAddress()
        {
            StaticVariable.OfficialWebRegister = "http://testing.evalvendor.example:8080/register";
            StaticVariable.OfficialWebForgetPwd = "http://testing.evalvendor.example:8080/forgetpwd";
            StaticVariable.ApiPrefix = "http://ed1.evalvendor.example:8080";
            StaticVariable.OfficialWebsiteAddAccount = "http://testing.evalvendor.example:8080/register";
            StaticVariable.HistoryLogUrl = "http://demo.evalvendor.example/debuglog";
            StaticVariable.HelpUrl = "http://demo.evalvendor.example";
            StaticVariable.ViewResult = "http://demo.evalvendor.example/result";
        }
    }
}
