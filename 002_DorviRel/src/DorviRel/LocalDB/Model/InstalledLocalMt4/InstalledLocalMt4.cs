/*
 * Keeps a list of installed MT4 entries in the LiteDB store under the zip-files save path from
 * LocalSavePathManager. Each entry has a name, a log directory and an Id, which the summary
 * describes as its file path. InstalledMT4Repository is a singleton built on the first
 * CreateInstance call. Insert, Delete and IsExistModel lock that instance, so a name check cannot
 * run between the lookup and the write of an Insert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteDB;
namespace DorviRel.LocalDB.Model.InstalledLocalMt4
{
    /// <summary>
    /// 已安装Mt4数据model
    /// </summary>
    public class InstalledMt4Model
    {
        /// <summary>
        /// mt4名称
        /// </summary>
        public string MT4Name
        {
            get;set;
        }
        /// <summary>
        /// 日志目录
        /// </summary>
        public string LogDirectory
        {
            get; set;
        }
        /// <summary>
        /// Id 也是其文件路径
        /// </summary>
        public string Id
        {
            get; set;
        }
    }
    public class InstalledMT4Repository
    {
        private string savePath { get; set; }
        private static volatile InstalledMT4Repository _instance;//volatile变量在各个线程中都是同步的
        private static readonly object lockHelper = new object();

        private InstalledMT4Repository(string path)
        {
            savePath = LocalSavePathManager.CreateInstance(path).GetZipFilesSavePath();
        }
        public static InstalledMT4Repository CreateInstance(string path = "")
        {
            // The path only matters on the first call; once _instance is set, any later path is
            // ignored and the same store is used.
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                        _instance = new InstalledMT4Repository(path);
                }
            }
            return _instance;
        }


        //新增或者修改 
        public void Insert(InstalledMt4Model model)
        {
            lock (this)
            {
                if (model != null)
                {
                    //Mt4名称可以被修改，所以查找使用key
                    if (LiteDbUtils.CreateInstance(savePath).QueryModel<InstalledMt4Model>(q => q.Id == model.Id) == null)//记录不存在
                    {
                        LiteDbUtils.CreateInstance(savePath).Insert(model);
                    }
                    else//记录存在
                    {
                        LiteDbUtils.CreateInstance(savePath).Update(model.Id, model);
                    }
                }
            }
        }

        //根据Id删除指定记录
        public void Delete(string id)
        {
            lock (this)
            {
                LiteDbUtils.CreateInstance(savePath).Delete<InstalledMt4Model>(q => q.Id == id);
            }
        }

        public bool IsExistModel(string mt4Name)
        {
            // For example, mt4Name "Demo" also matches an entry named "MT4 Demo 2", so true does
            // not mean an entry with exactly that name exists.
            lock (this)
            {
                // Queries the same store as Insert; matching is by substring.
                return LiteDbUtils.CreateInstance(savePath).QueryModel<InstalledMt4Model>(q => q.MT4Name.Contains(mt4Name)) != null;
            }
        }

        public List<InstalledMt4Model> GetModels()
        {
            return LiteDbUtils.CreateInstance(savePath).QueryModels<InstalledMt4Model>().ToList();
        }

    }
}
