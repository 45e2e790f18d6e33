/*
 * Wraps server calls for uploading files and one direct download, behind a single lazily created
 * instance. FileUpload announces an upload by posting file metadata with the user key. Cancel,
 * Resolve and IsHasError then refer to that file by id, always sending "fileid" and "key" as query
 * parameters. Every call besides Download passes a ReturnModel to the callback through
 * SyncHttpHelper. Download bypasses those helpers: it fetches bytes straight from a URL with
 * WebClient and reports progress and completion through its own two callbacks.
 */
using DorviRel.API.Model;
using DorviRel.Common;
using DorviRel.Model;
using QuaraTor;
using QuaraTor.HttpUtils;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO;
using Newtonsoft.Json.Linq;

namespace DorviRel.API.File
{
    public class FileApi
    {
        /// <summary>
        /// Volatile, so the unlocked first check in CreateInstance cannot see a half-built
        /// instance.
        /// </summary>
        static volatile FileApi _instance = null;

        static readonly object lockHelper = new object();

        private FileApi() { }

        /// <summary>
        /// 获取FileApi实例
        /// </summary>
        /// <returns></returns>
        public static FileApi CreateInstance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new FileApi();
                    }
                }
            }

            return _instance;
        }

        /// <summary>
        /// 准备上传文件
        /// </summary>
        /// <param name="brokerId"></param>
        /// <param name="FileName"></param>
        /// <param name="FullName"></param>
        /// <param name="FileSize"></param>
        /// <param name="userKey"></param>
        /// <param name="CallBack"></param>
        public void FileUpload(long brokerId, string FileName, string FullName, long FileSize, string userKey, Action<ReturnModel> CallBack)
        {
            // Only these four fields are filled in. UserId, UploadTime and id keep their defaults
            // (null, DateTime.MinValue, 0).
            YPCUploadFileModel model = new YPCUploadFileModel()
            {
                FileName = FileName,
                FullName = FullName,
                FileSize = FileSize,
                BrokerId = brokerId,
            };
            SyncRequestParam paradic = new SyncRequestParam();
            // The user key travels in the query string, while the file metadata goes in the POST
            // body.
            paradic.SetParam("key", userKey);
            SyncHttpHelper<ReturnModel>.GetInstance.ASyncHttpPost<YPCUploadFileModel>(APIClient.Default.FileUploadUrl, paradic, model, CallBack);
        }

        /// <summary>
        /// 取消上传文件
        /// </summary>
        /// <param name="userKey"></param>
        /// <param name="fileid"></param>
        /// <param name="CallBack"></param>
        public void Cancel(string userKey, long fileid, Action<ReturnModel> CallBack)
        {
            SyncRequestParam paradic = new SyncRequestParam();
            paradic.SetParam("key", userKey);
            // The file id here is a long passed straight to SetParam. It is the same id that
            // Resolve and IsHasError send as "fileid".
            paradic.SetParam("fileid", fileid);
            SyncHttpHelper<ReturnModel>.GetInstance.ASyncHttpGet(APIClient.Default.FileCancelUrl, paradic, CallBack);
        }

        /// <summary>
        /// 回执
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userKey"></param>
        /// <param name="CallBack"></param>
        public void Resolve(long id, string userKey, Action<ReturnModel> CallBack)
        {
            SyncRequestParam paradic = new SyncRequestParam();
            // Resolve and IsHasError build identical parameters and differ only in the URL they
            // call.
            paradic.SetParam("fileid", id);
            paradic.SetParam("key", userKey);
            SyncHttpHelper<ReturnModel>.GetInstance.ASyncHttpGet(APIClient.Default.FileResolveUrl, paradic, CallBack);
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="ProgressCallback"></param>
        /// <param name="DownloadCompleted"></param>
        public void Download(string FilePath, Action<long, long> ProgressCallback, Action<DownloadDataCompletedEventArgs> DownloadCompleted)
        {
            // A null or empty path returns at once, so neither callback is ever invoked for it.
            if (!string.IsNullOrEmpty(FilePath))
            {
                // A path that is no absolute address reaches DownloadDataCompleted's Error
                // property like any error during the transfer; only other synchronous failures
                // are swallowed here, with no callback.
                try
                {
                    // A new WebClient is created on every call, so concurrent downloads do not
                    // share progress or completion events.
                    WebClient client = new WebClient();
                    if (ProgressCallback != null)
                    {
                        // TotalBytesToReceive is -1 when the server sends no content length, so
                        // progress callers must not divide by it blindly.
                        client.DownloadProgressChanged += (sender, e) => ProgressCallback(e.BytesReceived, e.TotalBytesToReceive);
                    }
                    if (DownloadCompleted != null)
                    {
                        // Both handlers are attached before DownloadDataAsync starts, so no
                        // progress or completion event can fire before they are in place.
                        client.DownloadDataCompleted += (sender, e) => DownloadCompleted(e);
                    }
                    // Returns right after starting the transfer. The downloaded bytes are only
                    // available from the Result of the event args passed to DownloadCompleted.
                    client.DownloadDataAsync(new Uri(FilePath, UriKind.RelativeOrAbsolute));
                }
                catch {}
            }
        }

        /// <summary>
        /// 检查文件是否上传成功
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userKey"></param>
        /// <param name="CallBack"></param>
        public void IsHasError(long id, string userKey, Action<ReturnModel> CallBack)
        {
            SyncRequestParam paradic = new SyncRequestParam();
            paradic.SetParam("fileid", id);
            paradic.SetParam("key", userKey);
            // The check asks the server about a file id obtained from an earlier upload. The
            // answer arrives only in CallBack.
            SyncHttpHelper<ReturnModel>.GetInstance.ASyncHttpGet(APIClient.Default.FileCheckUploadSuccessUrl, paradic, CallBack);
        }
    }
}
