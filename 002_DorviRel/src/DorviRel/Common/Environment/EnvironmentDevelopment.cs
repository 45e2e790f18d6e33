/*
 * Supplies the Development variant of Environment as a lazily created singleton, using the same
 * double-checked locking as EnvironmentDebug. Its constructor points ApiUrl at a private-range IP
 * address, while FileApi and MasterApi use the same hosts as the debug variant. It also sets
 * BaseMasterUrl, which the debug variant leaves null, and then overwrites the StaticVariable
 * website addresses with its own ApiPrefix.
 */
using System.Runtime.CompilerServices;
using DorviRel.Common.Extension;

namespace DorviRel.Common.Environment
{
    public class EnvironmentDevelopment : Environment
    {
        private static volatile EnvironmentDevelopment _instance = null;
        private static readonly object lockHelper = new object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private EnvironmentDevelopment()
        {
            ApiUrl = "http://192.168.7.29/Cloud";
            FileApi = "http://ed1.evalvendor.example:8080/CalvaLiaStorage";
            MasterApi = "http://ed1.evalvendor.example:8080/Master";
            BaseMasterUrl = "http://developing.evalvendor.example:8080";

            // Called last, so the static StaticVariable addresses change only after the instance
            // fields are set. Because the singleton constructor runs once, they are written only
            // once by this class.
            SetTestEnvironmentWebAddress();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static EnvironmentDevelopment CreateInstance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new EnvironmentDevelopment();
                    }
                }
            }
            return _instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetTestEnvironmentWebAddress()
        {
            StaticVariable.OfficialWebRegister = "http://testing.evalvendor.example:8080/register";
            StaticVariable.OfficialWebForgetPwd = "http://testing.evalvendor.example:8080/forgetpwd";
            StaticVariable.ApiPrefix = "http://developing.evalvendor.example:8080";
            StaticVariable.OfficialWebsiteAddAccount = "http://testing.evalvendor.example:8080/register";
            StaticVariable.HistoryLogUrl = "http://demo.evalvendor.example/debuglog";
            StaticVariable.HelpUrl = "http://demo.evalvendor.example";
            StaticVariable.ViewResult = "http://demo.evalvendor.example/result";
        }
    }
}
