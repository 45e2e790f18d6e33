/*
 * Wraps one LiteDB database behind a process-wide current instance: CreateInstance picks or
 * replaces that instance by file name, and the private constructor builds the connection string
 * and opens the LiteDatabase. Each data method gets a collection named after a class name through
 * GetTable. It then does one insert, count, find, exists, update or delete while holding the same
 * static lock that CreateInstance uses. Inserts let LiteDB exceptions reach the caller. Counts,
 * queries, updates and deletes catch everything and fall back to 0, null, default(T) or false, so
 * those results do not tell a failure apart from an empty match.
 */
using LiteDB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.IO;

namespace DorviRel.LocalDB
{
    /// <summary>
    /// 本地数据库操作类
    /// </summary>
    public class LiteDbUtils
    {
        #region 静态单例操作

        /// <summary>
        /// The open database that every method of this instance works on; set once by the
        /// constructor.
        /// </summary>
        private LiteDatabase db;

        /// <summary>
        /// Name given to the last CreateInstance call, null when the default store was last
        /// requested; compared on each call to decide whether a new store must be opened.
        /// </summary>
        private static string _dbName = "";
        /// <summary>
        /// Current store handed out by CreateInstance; replaced, not reused, whenever the requested
        /// name changes.
        /// </summary>
        private static volatile LiteDbUtils _instance = null;
        /// <summary>
        /// One static lock shared by CreateInstance and every data operation on every instance, so
        /// all reads and writes run one at a time, even on different files.
        /// </summary>
        private static readonly object lockHelper = new object();
        /// <summary>
        /// 创建LiteDbUtils // 默认创建的都是userlocal.db
        /// </summary>
        /// <param name="dbName"></param>
        /// <returns></returns>
        public static LiteDbUtils CreateInstance(string dbName = null)
        {
            // 加锁: the name check, the new instance and the saved name go together, so every
            // caller gets the store it asked for
            lock (lockHelper)
            {
                // 默认的userlocal.db
                if (dbName == null)
                {
                    // 单例没有实例化 || 单例内保存的数据库名称和参数传入的名称不一致就重新创建
                    if (_instance == null ||
                         dbName != _dbName)
                    {
                        // A null name resolves to userlocal.db in the directory
                        // GetDefaultDirectory returns. Trace: the first null call sees _instance
                        // null and opens it; a second null call finds _dbName already null and
                        // reuses it; after a call with "a.db", the next null call sees null !=
                        // "a.db" and opens the default file again.
                        string def = Path.Combine(LocalSavePathManager.GetDefaultDirectory(), "userlocal.db");
                        // Every store opened by CreateInstance uses this same fixed password with
                        // journal off.
                        _instance = new LiteDbUtils(def, "<db-password>", false);
                    }
                }

                else if (_dbName != dbName)
                {
                    // A named request is used as the file path as given, with no directory or
                    // extension added; the same name twice in a row returns the existing instance.
                    _instance = new LiteDbUtils(dbName, "<db-password>", false);
                }

                // Saved after either branch, so the next call compares against this request even
                // when nothing new was opened.
                _dbName = dbName;

                return _instance;
            }
        }

        #endregion

        /// <summary>
        /// Private so stores are only created through CreateInstance, which always passes all three
        /// arguments, so these defaults are not used there.
        /// </summary>
        private LiteDbUtils(string dbName = "Local.db", string Password = "123456", bool journal = false)
        {
            string connectionString = string.Empty;

            // With a password the string also sets journal, a bool formatted as True or False, and
            // a shared connection; with an empty or null password only the file name is given and
            // LiteDB's defaults apply.
            if (!string.IsNullOrEmpty(Password))
            {
                // Shared connection: CreateInstance opens a new LiteDatabase whenever the store
                // changes and keeps no handle to the old one, so a file may be opened again.
                connectionString = string.Format("filename={0}; Password={1}; journal={2}; connection=shared", dbName, Password, journal);
            }
            else
            {
                connectionString = string.Format("filename={0}", dbName);
            }

            db = new LiteDatabase(connectionString);
        }

        /// <summary>
        /// 得到 T 数据集
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tableName">数据库表</param>
        /// <returns></returns>
        private LiteCollection<T> GetTable<T>(string tableName) where T : class, new()
        {
            // Casts the collection LiteDB returns to the concrete LiteCollection<T> the callers
            // hold; every caller here passes a class name as tableName.
            return (LiteCollection<T>)db.GetCollection<T>(tableName);
        }

        /// <summary>
        /// 获得LiteDB数据库实体
        /// </summary>
        /// <returns></returns>
        public LiteDatabase GetLite()
        {
            // Gives direct access to the database; work done through it does not take lockHelper.
            return db;
        }

        #region 增 删 查 改

        /// <summary>
        /// 向数据库中添加一条数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="model"></param>
        public void Insert<T>(T model) where T : class, new()
        {
            // collection name uses the class type name
            LiteCollection<T> table = GetTable<T>(model.GetType().Name);

            // Unlike the queries, a failed insert reaches the caller: it must learn that the model was not saved.
            lock (lockHelper)
            {
                // The collection is named from model's runtime type, so a derived instance passed
                // as T lands in a collection named after the derived class. A null model throws
                // NullReferenceException at GetType before the lock is taken.
                if (table != null)
                {
                    table.Insert(model);
                }
            }
        }

        /// <summary>
        /// 向数据库中批量添加数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="models"></param>
        public void BatchInsert<T>(IEnumerable<T> models) where T : class, new()
        {
            // A throwaway T exists only to get the class name; new T() always has exactly type T,
            // so the collection is named after T even if the items are derived instances.
            T model = new T();
            // collection name uses the class type name
            LiteCollection<T> table = GetTable<T>(model.GetType().Name);

            // Unlike the queries, a failed insert reaches the caller: it must learn that the models were not all saved.
            lock (lockHelper)
            {
                if (table != null)
                {
                    // Inserts the whole sequence in one call; the count LiteDB returns is
                    // discarded.
                    table.Insert(models);
                }
            }
        }

        /// <summary>
        /// 得到传入类型的数据表的所有数量
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public int Count<T>() where T : class, new()
        {
            // Returns the number of documents in T's collection, or 0 when anything throws, so 0
            // alone does not prove the collection is empty.
            T model = new T();
            LiteCollection<T> table = GetTable<T>(model.GetType().Name);
            try
            {
                lock (lockHelper)
                {
                    if (table != null)
                    {
                        return table.Count();
                    }
                }
            }
            catch
            {

            }

            // Reached only when table is null or the count threw.
            return 0;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="express"></param>
        /// <returns></returns>
        public int Count<T>(Expression<Func<T, bool>> express) where T : class, new()
        {
            T model = new T();
            LiteCollection<T> table = GetTable<T>(model.GetType().Name);
            try
            {
                lock (lockHelper)
                {
                    if (table != null)
                    {
                        // Counts only documents matching the predicate; any exception raised while
                        // LiteDB evaluates it ends as 0 below.
                        return table.Count(express);
                    }
                }
            }
            catch
            {

            }

            return 0;
        }

        /// <summary>
        /// 从数据库中查询出所有数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> QueryModels<T>() where T : class, new()
        {
            T model = new T();
            LiteCollection<T> table = GetTable<T>(model.GetType().Name);
            try
            {
                lock (lockHelper)
                {
                    if (table != null)
                    {
                        // ToList runs inside the lock, so all documents are read while it is held;
                        // no documents gives an empty list, unlike the null returned on error.
                        return table.FindAll().ToList();
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Returns the first match after skipping skip matches, or null when none match or an
        /// exception is caught. Example: skip 2 with the default limit 1 fetches at most the third
        /// match.
        /// </summary>
        public T QueryModel<T>(Expression<Func<T, bool>> express,
            int skip = 0, int limit = 1) where T : class, new()
        {
            T model = new T();
            LiteCollection<T> table = GetTable<T>(model.GetType().Name);
            try
            {
                lock (lockHelper)
                {
                    if (table != null)
                    {
                        return table.Find(express, skip, limit).FirstOrDefault();
                    }
                }
            }
            catch
            {

            }

            return default(T);
        }

        /// <summary>
        /// Returns up to limit matches after skipping skip; the int.MaxValue default leaves the
        /// count unbounded. Example: skip 20, limit 10 gives matches 21 to 30, an empty list past
        /// the end, and null only on error.
        /// </summary>
        public List<T> QueryModels<T>(Expression<Func<T, bool>> express,
            int skip = 0, int limit = int.MaxValue) where T : class, new()
        {
            T model = new T();
            LiteCollection<T> table = GetTable<T>(model.GetType().Name);
            try
            {
                lock (lockHelper)
                {
                    if (table != null)
                    {
                        return table.Find(express, skip, limit).ToList();
                    }
                }
            }
            catch
            {

            }

            return null;

        }

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="query"></param>
        /// <returns></returns>
        public bool IsExists<T>(Query query) where T : class, new()
        {
            T model = new T();
            LiteCollection<T> table = GetTable<T>(model.GetType().Name);
            try
            {
                lock (lockHelper)
                {
                    if (table != null)
                    {
                        // Takes a LiteDB Query built by the caller rather than a lambda; false
                        // means either no match or a caught exception.
                        return (table.Exists(query));
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="express"></param>
        /// <returns></returns>
        public bool IsExists<T>(Expression<Func<T, bool>> express) where T : class, new()
        {
            T model = new T();
            LiteCollection<T> table = GetTable<T>(model.GetType().Name);
            try
            {
                lock (lockHelper)
                {
                    if (table != null)
                    {
                        // Same as the Query overload but with a lambda predicate; errors also read
                        // as false.
                        return (table.Exists(express));
                    }
                }
            }
            catch
            {

            }

            return false;
        }

        /// <summary>
        /// 根据_id来更新
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="model"></param>
        public bool Update<T>(Func<T, int> funcId, T model) where T : class, new()
        {
            // Collection named from model's runtime type, as in Insert, so inserting and updating
            // the same derived instance reach the same collection.
            LiteCollection<T> table = GetTable<T>(model.GetType().Name);
            try
            {
                lock (lockHelper)
                {
                    if (table != null)
                    {
                        // funcId runs inside the try and the lock, so a selector that throws also
                        // makes the method return false.
                        int id = funcId(model);

                        // The selected key is the _id LiteDB looks up; false when no document has
                        // it, since Update replaces an existing document and does not insert one.
                        return table.Update(id, model);

                    }
                }
            }
            catch
            {

            }

            return false;
        }

        /// <summary>
        /// 根据_id来更新
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="model"></param>
        public bool Update<T>(Func<T, Guid> funcId, T model) where T : class, new()
        {
            LiteCollection<T> table = GetTable<T>(model.GetType().Name);
            try
            {
                lock (lockHelper)
                {
                    if (table != null)
                    {
                        // Same flow as the int selector version, with the key read as a Guid.
                        Guid id = funcId(model);

                        return table.Update(id, model);

                    }
                }
            }
            catch
            {

            }

            return false;
        }

        /// <summary>
        /// 根据_id来更新
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Update<T>(int id, T model) where T : class, new()
        {
            LiteCollection<T> table = GetTable<T>(model.GetType().Name);
            try
            {
                lock (lockHelper)
                {
                    if (table != null)
                    {
                        // The _id is given directly instead of being read from model by a
                        // selector; false on no match or on a caught exception.
                        return table.Update(id, model);

                    }
                }
            }
            catch
            {

            }

            return false;
        }

        /// <summary>
        /// 根据_id来更新
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Update<T>(Guid id, T model) where T : class, new()
        {
            LiteCollection<T> table = GetTable<T>(model.GetType().Name);
            try
            {
                lock (lockHelper)
                {
                    if (table != null)
                    {
                        // Guid counterpart of the int id overload.
                        return table.Update(id, model);

                    }
                }
            }
            catch
            {

            }

            return false;
        }

        /// <summary>
        /// 根据_id来更新
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Update<T>(string id, T model) where T : class, new()
        {
            LiteCollection<T> table = GetTable<T>(model.GetType().Name);
            try
            {
                lock (lockHelper)
                {
                    if (table != null)
                    {
                        // String counterpart of the int id overload.
                        return table.Update(id, model);

                    }
                }
            }
            catch
            {

            }

            return false;
        }

        /// <summary>
        /// 根据_id来更新
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="funcId"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Update<T>(Func<T, string> funcId, T model) where T : class, new()
        {
            LiteCollection<T> table = GetTable<T>(model.GetType().Name);
            try
            {
                lock (lockHelper)
                {
                    if (table != null)
                    {
                        // String selector variant; like the others, any exception from the
                        // selector or the update becomes false.
                        string id = funcId(model);

                        return table.Update(id, model);

                    }
                }
            }
            catch
            {

            }

            return false;
        }

        /// <summary>
        /// 清空指定表数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public bool DropTable<T>() where T : class, new()
        {
            T model = new T();
            LiteCollection<T> table = GetTable<T>(model.GetType().Name);
            try
            {
                lock (lockHelper)
                {
                    if (table != null)
                    {
                        // DeleteAll returns how many documents it removed, never negative, so any
                        // call that completes returns true, even on an empty collection; only the
                        // documents go, the collection itself stays.
                        return table.DeleteAll() >= 0;
                    }
                }

            }
            catch
            {

            }

            return false;
        }

        /// <summary>
        /// 删除某些表数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="express"></param>
        /// <returns></returns>
        public int Delete<T>(Expression<Func<T, bool>> express) where T : class, new()
        {
            T model = new T();
            LiteCollection<T> table = GetTable<T>(model.GetType().Name);
            try
            {
                lock (lockHelper)
                {
                    if (table != null)
                    {
                        // Returns how many documents matched and were removed.
                        return table.DeleteMany(express);
                    }
                }

            }
            catch
            {

            }

            // 0 covers a null table and a caught exception as well as no matches.
            return 0;
        }
        #endregion
    }
}
