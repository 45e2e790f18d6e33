/*
 * Stores remembered login entries, one per FXCode, in the database file whose path comes from
 * LocalSavePathManager's GetFileSavePath. A single shared repository fixes that path when it is
 * first created and ignores later path arguments, while the path manager keeps whichever user
 * folder it was first given. Insert and Delete lock the instance so their query-then-write steps
 * do not interleave.
 */
using System.Collections.Generic;
using System.Linq;

namespace DorviRel.LocalDB.Model.UserLogin
{
    public class UserLoginRepository
    {
        private static volatile UserLoginRepository _instance = null;
        private static readonly object lockHelper = new object();

        private string savePath { get; set; }

        UserLoginRepository(string path)
        {
            this.savePath = LocalSavePathManager.CreateInstance(path).GetFileSavePath();
        }

        public static UserLoginRepository CreateInstance(string path = "")
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                        _instance = new UserLoginRepository(path);
                }
            }

            return _instance;
        }

        /// <summary>
        /// 插入数据，从模型转换为指定字段的BSON
        /// </summary>
        public void Insert(UserLoginModel model)
        {
            // Without this lock, two inserts for the same FXCode could both find nothing and both
            // insert.
            lock (this)
            {
                if (model != null)
                {
                    var data = LiteDbUtils.CreateInstance(this.savePath).QueryModel<UserLoginModel>(p => p.FXCode == model.FXCode);
                    if (data == null)
                    {
                        LiteDbUtils.CreateInstance(this.savePath).Insert<UserLoginModel>(model);
                    }
                    else
                    {
                        // Replaces the entry found by FXCode, passing the stored entry's Id rather
                        // than the incoming model's.
                        LiteDbUtils.CreateInstance(this.savePath).Update<UserLoginModel>(data.Id, model);
                    }
                }
            }
        }

        public void Delete(string account)
        {
            lock (this)
            {
                LiteDbUtils.CreateInstance(this.savePath).Delete<UserLoginModel>(p => p.Account == account);
            }
        }

        public List<UserLoginModel> GetModels()
        {
            return LiteDbUtils.CreateInstance(this.savePath).QueryModels<UserLoginModel>().ToList();
        }
    }
}
