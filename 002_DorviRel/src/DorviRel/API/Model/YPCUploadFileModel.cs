/*
 * Carries the metadata of one uploaded file: the user, its original name, its full path after
 * upload, its size in bytes, the upload time, its id and its broker. FileApi.FileUpload fills in
 * only name, path, size and broker before posting it.
 */
using System;

namespace DorviRel.API.Model
{
    public class YPCUploadFileModel
    {
        #region Model
        private string _userid;
        private string _filename;
        private string _fullname;
        private long _filesize;
        /// <summary>
        /// A DateTime that is never set stays DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _uploadtime;
        /// <summary>
        /// Stays 0 until assigned, which is the case when FileUpload builds the model.
        /// </summary>
        private long _id;
        private long _brokerid;

        /// <summary>
        /// 用户guid
        /// </summary>
        public string UserId
        {
            set { _userid = value; }
            get { return _userid; }
        }
        /// <summary>
        /// 上传文件时的名称
        /// </summary>
        public string FileName
        {
            set { _filename = value; }
            get { return _filename; }
        }
        /// <summary>
        /// 文件上传FTP后的全路径
        /// </summary>
        public string FullName
        {
            set { _fullname = value; }
            get { return _fullname; }
        }
        /// <summary>
        /// 上传的文件大小Byte
        /// </summary>
        public long FileSize
        {
            set { _filesize = value; }
            get { return _filesize; }
        }
        /// <summary>
        /// 上传时间
        /// </summary>
        public DateTime UploadTime
        {
            set { _uploadtime = value; }
            get { return _uploadtime; }
        }
        /// <summary>
        /// 自增ID
        /// </summary>
        public long id
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// Unlike the other properties, its getter is declared before its setter. The behaviour is
        /// the same.
        /// </summary>
        public long BrokerId
        {
            get { return _brokerid; }
            set { _brokerid = value; }
        }
        #endregion Model
    }
}
