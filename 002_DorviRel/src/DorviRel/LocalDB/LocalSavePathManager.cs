/*
 * Builds the local folders and database file paths for one user, creating any missing folder on
 * demand. A single shared instance keeps the user folder it was given when first created. Every
 * instance getter follows the same chain: the user folder, then a data or zip-log subfolder formed
 * from it, then a file path that joins that subfolder with a name constant from LocalDBManager.
 * The static default-folder getter stands apart and works under the local application data folder.
 */
using System;
using System.IO;
namespace DorviRel.LocalDB
{
    public class LocalSavePathManager
    {
        /// <summary>
        /// The only constructor always overwrites this value, so the getters never see the
        /// initializer.
        /// </summary>
        private string UserPath = "REMOVED_TEXT_";
        /// <summary>
        /// Private, so CreateInstance is the only way to obtain an instance.
        /// </summary>
        LocalSavePathManager(string userPath)
        {
            UserPath = userPath;
        }

        /// <summary>
        /// Volatile, so a thread that reads it outside the lock sees the instance only once it is
        /// fully constructed.
        /// </summary>
        private static volatile LocalSavePathManager _instance = null;
        private static readonly object lockHelper = new object();
        /// <summary>
        /// Double-checked locking: the outer test skips the lock once the instance exists, and the
        /// inner test stops two racing threads from both constructing one. Only the first call's
        /// userPath is kept; for example, CreateInstance(a) followed by CreateInstance(b) returns
        /// the manager for a both times.
        /// </summary>
        public static LocalSavePathManager CreateInstance(string userPath)
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                        _instance = new LocalSavePathManager(userPath);
                }
            }

            return _instance;
        }

        /// <summary>
        /// Creates the folder, with any missing parents, when it is absent and returns the path
        /// unchanged, so on success the caller gets a folder that exists.
        /// </summary>
        private string CreateUserDirectory()
        {
            string userDir = UserPath;
            if (!Directory.Exists(userDir))
            {
                Directory.CreateDirectory(userDir);
            }
            return userDir;
        }

        /// <summary>
        /// 获取系统的默认文件夹
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultDirectory()
        {
            // Environment.SpecialFolder.LocalApplicationData " 值指定用户本地用的应用程序数据。
            string defaultDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "REMOVED_TEXT_");
            // Static and independent of any instance, so it can be called before CreateInstance
            // has ever run.
            if (!Directory.Exists(defaultDir))
            {
                Directory.CreateDirectory(defaultDir);
            }
            return defaultDir;
        }

        /// <summary>
        /// 返回当前登录用户进行用户缓存的文件夹
        /// </summary>
        /// <returns></returns>
        public string GetCurrentUserDirectory()
        {
            return CreateUserDirectory();
        }

        /// <summary>
        /// 创建一个指定名称的目录下的数据库
        /// </summary>
        /// <returns></returns>
        public string GetDataDirectory()
        {
            // Goes through GetCurrentUserDirectory first, so the parent user folder exists before
            // the subfolder path is built from it.
            string userDirectory = GetCurrentUserDirectory();
            string dir = string.Format("REMOVED_TEXT_", userDirectory, "REMOVED_TEXT_");
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return dir;
        }

        /// <summary>
        /// 返回压缩日志的保存路径
        /// </summary>
        /// <returns></returns>
        public string GetZipLogDirectory()
        {
            string userDirectory = GetCurrentUserDirectory();
            // The zip-log folder comes from the user folder through its own format string and is
            // created apart from the data folder.
            string dir = string.Format("REMOVED_TEXT_", userDirectory, "REMOVED_TEXT_");
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return dir;
        }

        #region DB
        /// <summary>
        /// Each path getter below resolves its folder again on every call, so a folder removed
        /// while the program runs is recreated on the next request; only the folder is created, and
        /// the returned file path is left untouched.
        /// </summary>
        public string GetChatItemSavePath()
        {
            string dir = GetDataDirectory();
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return string.Format("REMOVED_TEXT_", dir, LocalDBManager.ChatItemDB);
        }

        public string GetChatMsgSavePath()
        {
            string dir = GetDataDirectory();
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return string.Format("REMOVED_TEXT_", dir, LocalDBManager.ChatDB);
        }

        public string GetGroupUserSavePath()
        {
            string dir = GetDataDirectory();
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return string.Format("REMOVED_TEXT_", dir, LocalDBManager.GroupUserDB);
        }

        public string GetMallUserSavePath()
        {
            string dir = GetDataDirectory();
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return string.Format("REMOVED_TEXT_", dir, LocalDBManager.MallUserDB);
        }

        public string GetFileSavePath()
        {
            string dir = GetDataDirectory();
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return string.Format("REMOVED_TEXT_", dir, LocalDBManager.FileDB);
        }

        public string GetZipFilesSavePath()
        {
            // Takes its folder from the zip-log directory instead of the data directory, but names
            // the file with the same FileDB constant that GetFileSavePath uses.
            string dir = GetZipLogDirectory();
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return string.Format("REMOVED_TEXT_", dir, LocalDBManager.FileDB);
        }

        public string GetBrokerMallSavePath()
        {
            string dir = GetDataDirectory();
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return string.Format("REMOVED_TEXT_", dir, LocalDBManager.BrokerMallDB);
        }

        public string GetAgentMallSavePath()
        {
            string dir = GetDataDirectory();
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return string.Format("REMOVED_TEXT_", dir, LocalDBManager.AgentMallDB);
        }

        public string GetFriendSavePath()
        {
            string dir = GetDataDirectory();
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return string.Format("REMOVED_TEXT_", dir, LocalDBManager.UserDB);
        }

        public string GetExpressionSavePath()
        {
            string dir = GetDataDirectory();
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return string.Format("REMOVED_TEXT_", dir, LocalDBManager.ExpressionDB);
        }

        public string GetNotificationSavePath()
        {
            string dir = GetDataDirectory();
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return string.Format("REMOVED_TEXT_", dir, LocalDBManager.NotificationDB);
        }

        public string GetSetttingSavePath()
        {
            string dir = GetDataDirectory();
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return string.Format("REMOVED_TEXT_", dir, LocalDBManager.SettingDB);
        }
        #endregion
    }
}
