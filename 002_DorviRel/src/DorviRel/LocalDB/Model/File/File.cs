/*
 * Records uploaded files (upload time, user key, year and month, last file name, MD5) in a LiteDB
 * store reached through LiteDbUtils, at the zip-files save path that LocalSavePathManager gives.
 * UploadFileRepository is a process-wide singleton, so the path passed to the first CreateInstance
 * call fixes the store. Insert and Delete lock that one instance, so an existence check and the
 * write after it cannot interleave with another caller's write.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using LiteDB;

namespace DorviRel.LocalDB.Model.File
{
    /// <summary>
    ///已上传文件 model
    /// </summary>
    public class UploadedFileModel : BaseModel
    {
        /// <summary>
        /// 上传时间
        /// </summary>
        public string UploadTime
        {
            get; set;
        }
        /// <summary>
        /// 用户key
        /// </summary>
        public string userKey
        {
            get; set;
        }
        /// <summary>
        /// 上传文件月份
        /// </summary>
        public int Month
        {
            get; set;
        }
        /// <summary>
        /// 上传文件年份
        /// </summary>
        public int Year
        {
            get; set;
        }
        /// <summary>
        /// 最后上传文件名称
        /// </summary>
        public string LastFileName
        {
            get; set;
        }
        /// <summary>
        /// 文件MD5值
        /// </summary>
        public string Md5
        {
            get; set;
        }

    }

    public class UploadFileRepository
    {
        private string savePath { get; set; }
        private static volatile UploadFileRepository _instance;//volatile变量在各个线程中都是同步的
        private static readonly object lockHelper = new object();

        private UploadFileRepository(string path)
        {
            savePath = LocalSavePathManager.CreateInstance(path).GetZipFilesSavePath();
        }
        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both saw null from building two instances. Any
        /// path passed on later calls is ignored.
        /// </summary>
        public static UploadFileRepository CreateInstance(string path = "")
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                        _instance = new UploadFileRepository(path);
                }
            }
            return _instance;
        }


        //新增或者修改 
        public void Insert(UploadedFileModel model)
        {
            lock (this)
            {
                if (model != null)
                {
                    // Upsert keyed on Id: if no stored record has this Id, the model is inserted;
                    // otherwise the stored record is replaced by the model. A null model is
                    // ignored without error.
                    if (LiteDbUtils.CreateInstance(savePath).QueryModel<UploadedFileModel>(q => q.Id == model.Id) == null)//记录不存在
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

        //根据Id删除指定文件记录
        public void Delete(string id)
        {
            lock (this)
            {
                LiteDbUtils.CreateInstance(savePath).Delete<UploadedFileModel>(q => q.Id == id);
            }
        }



        public List<UploadedFileModel> GetModels()
        {
            List<UploadedFileModel> models = new List<UploadedFileModel>();
            // ToList materializes the query result into a list that is handed to the caller.
            List<UploadedFileModel> tmp = LiteDbUtils.CreateInstance(savePath).QueryModels<UploadedFileModel>().ToList();
            if (tmp != null) return tmp;
            return models;
        }

    }
}
