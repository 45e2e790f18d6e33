/*
 * Returns the active Environment and patches its endpoints from a service list. The factory is
 * itself a lazily created, double-checked singleton. Create picks an environment subclass and
 * returns that subclass's CreateInstance result. ReCreate calls Create and writes new addresses
 * onto the object it gets, so later Create callers see the patch only when that result is a shared
 * instance.
 */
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
            // The switch tests the constant EnumEnvironment.Release rather than a variable, so
            // only the Release case is reached. The other cases run only if this expression
            // changes.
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

        /// <summary>
        /// Maps each entry's ServiceId to endpoints: 1 sets MasterApi, 6 sets ApiUrl and FileApi to
        /// the same value, 18 sets WebLoginApi, and 33 sets the update URLs. Other ids are ignored,
        /// and a repeated id overwrites the earlier value. For Host "H", id 1 gives "H/Master/". A
        /// null model or a null ServiceInfos throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReCreate(ServiceModel model)
        {
            Environment env = Create();

            foreach (Service s in model.ServiceInfos)
            {
                switch (s.ServiceId)
                {
                    case 1:
                        env.MasterApi = string.Format("{0}/Master/", s.Host);
                        break;
                    case 6:
                        env.ApiUrl = string.Format("{0}/CalvaLiaServer/", s.Host);
                        env.FileApi = string.Format("{0}/CalvaLiaServer/", s.Host);
                        break;
                    case 18:
                        env.WebLoginApi = string.Format("{0}/CalvaLiaServer/", s.Host);
                        break;
                    case 33:
                        // BaseUpdateUrl must be assigned first, because the two formats that
                        // follow read it back.
                        env.BaseUpdateUrl = s.Host;
                        env.UpdateDataUrl = string.Format("{0}/SoftAdmin/getsoftdata", env.BaseUpdateUrl);
                        env.UpdateResUrl = string.Format("{0}/SoftAdmin/getsoftres", env.BaseUpdateUrl);
                        break;
                }
            }
        }
    }
}
