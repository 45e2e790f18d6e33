using System.Runtime.CompilerServices;
using DorviRel.Common.Extension;

namespace DorviRel.Common.Environment
{
    public class EnvironmentFactory
    {
        private static volatile EnvironmentFactory _instance = null;
        private static readonly object lockHelper = new object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private EnvironmentFactory()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static EnvironmentFactory CreateInstance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new EnvironmentFactory();
                    }
                }
            }
            return _instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Environment Create()
        {
            switch (EnumEnvironment.Release)
            {
                case EnumEnvironment.Debug:
                    return EnvironmentDebug.CreateInstance();
                case EnumEnvironment.Developement:
                    return EnvironmentDevelopment.CreateInstance();
                case EnumEnvironment.PreRelease:
                    return EnvironmentPre.CreateInstance();
                case EnumEnvironment.Release:
                    return EnvironmentRelease.CreateInstance();
                case EnumEnvironment.Test:
                    return EnvironmentTest.CreateInstance();
                default:
                    return EnvironmentRelease.CreateInstance();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReCreate(ServiceModel model)
        {
            Environment evn = Create();

            foreach (Service s in model.ServiceInfos)
            {
                switch (s.ServiceId)
                {
                    case 1:
                        evn.MasterApi = string.Format("{0}/Master/", s.Host);
                        break;
                    case 6:
                        evn.ApiUrl = string.Format("{0}/CalvaLiaServer/", s.Host);
                        evn.FileApi = string.Format("{0}/CalvaLiaServer/", s.Host);
                        break;
                    case 18:
                        evn.WebLoginApi = string.Format("{0}/CalvaLiaServer/", s.Host);
                        break;
                    case 33:
                        evn.BaseUpdateUrl = s.Host;
                        evn.UpdateDataUrl = string.Format("{0}/SoftAdmin/getsoftdata", evn.BaseUpdateUrl);
                        evn.UpdateResUrl = string.Format("{0}/SoftAdmin/getsoftres", evn.BaseUpdateUrl);
                        break;
                }
            }
        }
    }
}
