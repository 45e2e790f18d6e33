/*
 * Stores LocalMt4Model records through LiteDbUtils.CreateInstance called without arguments, with
 * upsert by Id, delete by Id and a name substring check. GetLocalModels alone passes its db
 * argument on to LiteDbUtils.CreateInstance. Localmt4Repository is a lazily created singleton, and
 * its writes and name check lock that one instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteDB;
namespace DorviRel.LocalDB.Model.LocalMt4
{
    public class Localmt4Repository
    {
        private static volatile Localmt4Repository _instance;//volatile变量在各个线程中都是同步的
        private static readonly object lockHelper = new object();
        private Localmt4Repository()
        {

        }
        public static Localmt4Repository CreateInstance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                        _instance = new Localmt4Repository();
                }
            }
            return _instance;
        }


        //新增或者修改 
        public void Insert(LocalMt4Model model)
        {
            lock (this)
            {
                if (model != null)
                {
                    // Upsert by Id: a missing record is inserted and an existing one is
                    // overwritten with the model. Null models are skipped.
                    if (LiteDbUtils.CreateInstance().QueryModel<LocalMt4Model>(q => q.Id == model.Id) == null)//记录不存在
                    {
                        LiteDbUtils.CreateInstance().Insert(model);
                    }
                    else//记录存在
                    {
                        LiteDbUtils.CreateInstance().Update(model.Id, model);
                    }
                }               
            }
        }

        public bool IsExistModel(string mt4Name)
        {
            lock (this)
            {
                // Substring match: "Demo" gives true when any stored Mt4Name contains it, such as
                // "Live Demo".
                return LiteDbUtils.CreateInstance().QueryModel<LocalMt4Model>(q => q.Mt4Name.Contains(mt4Name)) != null;
            }
        }

        //根据Id删除指定记录
        public void Delete(string id)
        {
            lock (this)
            {
                LiteDbUtils.CreateInstance().Delete<LocalMt4Model>(q => q.Id == id);
            }
        }

        /// <summary>
        /// 获取所有model
        /// </summary>
        public List<LocalMt4Model> GetLocalModels(String db="")
        {
            // Unlike the other methods, this passes db through to LiteDbUtils.CreateInstance and
            // takes no lock.
            return LiteDbUtils.CreateInstance(db).QueryModels<LocalMt4Model>();
        }
    }

}
