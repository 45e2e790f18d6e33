/*
 * Reads and writes one base service address record, always stored under Id "1" through the
 * LiteDbUtils instance created without a path. The lazily created shared repository holds no state
 * of its own, and each call queries the store afresh.
 */
namespace DorviRel.LocalDB.Model.ServiceVer
{
    public class ServiceVerRepository
    {
        private static volatile ServiceVerRepository _instance = null;
        private static readonly object lockHelper = new object();

        ServiceVerRepository()
        {

        }

        public static ServiceVerRepository CreateInstance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                        _instance = new ServiceVerRepository();
                }
            }

            return _instance;
        }

        /// <summary>
        /// 获取基础服务地址
        /// </summary>
        /// <returns></returns>
        public string GetBaseVerAddr()
        {
            var serverVer = LiteDbUtils.CreateInstance().QueryModel<ServiceVer>(p => p.Id == "1");
            // Null when the query found no record.
            return serverVer?.BaseServiceAddr;
        }

        /// <summary>
        /// Upsert: rewrites the record when it is found, otherwise inserts a new one with Id "1",
        /// so later calls find and update that record.
        /// </summary>
        public void UpdateBaseAddr(string serviceAddr)
        {
            var model = LiteDbUtils.CreateInstance().QueryModel<ServiceVer>(p => p.Id == "1");
            if (model != null)
            {
                model.BaseServiceAddr = serviceAddr;
                LiteDbUtils.CreateInstance().Update<ServiceVer>(model.Id, model);
            }
            else
            {
                model = new ServiceVer() { Id = "1", BaseServiceAddr = serviceAddr };
                 LiteDbUtils.CreateInstance().Insert<ServiceVer>(model);
            }
        }
    }
}
