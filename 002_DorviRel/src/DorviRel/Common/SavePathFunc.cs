/*
 * Builds the client's local data folder tree under the per-Windows-user local application data
 * folder and returns folder paths, creating each folder on first request. Every getter goes
 * through GetCurrentUserDirectory, which ensures the root exists before a subfolder is combined
 * onto it, so callers need no setup order. The audio folder also reads StaticVariable.FXCode, so
 * its path changes with the login state that has been set. The methods keep no state of their own,
 * so any instance gives the same results.
 */
using System;
using System.IO;

namespace DorviRel.Common
{
    public class SavePathFunc
    {
        /// <summary>
        /// Filled by CreateInstance. The constructor is public, so other instances can still be
        /// made with new, and they behave identically.
        /// </summary>
        private static volatile SavePathFunc _instance = null;
        private static readonly object lockHelper = new object();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SavePathFunc()
        {

        }

        /// <summary>
        /// 创建SavePathFunc实例
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static SavePathFunc CreateInstance()
        {
            // Same double-checked locking as in GlobalUtils: an unlocked test for speed, then a
            // locked retest so only one thread creates the shared object.
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new SavePathFunc();
                    }
                }
            }
            return _instance;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string CreateDefaultDirectory()
        {
            // Every path below is rooted at %LOCALAPPDATA%\DorviRel. It is the same for every
            // logged-in account on one Windows user, not per client user.
            string dirPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "DorviRel");
            // Directory.CreateDirectory also succeeds on an existing folder and makes any missing
            // parent folders; the Exists test just skips that call. Each call of a getter still
            // touches the disk.
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            return dirPath;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetCurrentUserDirectory()
        {
            // A thin alias. Every getter below builds on it, so changing the root here moves the
            // whole tree.
            return CreateDefaultDirectory();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetLogDirectory()
        {
            // Example: a root of ...\AppData\Local\DorviRel gives ...\AppData\Local\DorviRel\Logs.
            string dirPath = System.IO.Path.Combine(GetCurrentUserDirectory(), "Logs");
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            return dirPath;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetAudioDirectory()
        {
            // Goes through the shared instance rather than this object; the result is the same
            // root either way.
            string paramDataPath = SavePathFunc.CreateInstance().GetCurrentUserDirectory();
            // A null FXCode turns into an empty string through Nullable ToString, so the folder
            // falls back to today's date as yyyyMMdd, and a new folder appears each day. The
            // default value 0 is not null and gives a folder named "0".
            string strTime = string.IsNullOrEmpty(StaticVariable.FXCode.ToString()) ? System.DateTime.Now.ToString("yyyyMMdd") : StaticVariable.FXCode.ToString();
            // Layout example: with FXCode 1024 the path is ...\DorviRel\1024\AudioMessage.
            string dirPath = System.IO.Path.Combine(paramDataPath, strTime, "AudioMessage");
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            return dirPath;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetHeadImageDataDirectory()
        {
            // Path.Combine with three parts builds root\ImageData\HeadImageData. CreateDirectory
            // makes the ImageData level too if it is missing, so the image getters can be called
            // in any order.
            string dirPath = System.IO.Path.Combine(GetCurrentUserDirectory(), "ImageData", "HeadImageData");
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            return dirPath;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetOtherImageDirectory()
        {
            string dirPath = System.IO.Path.Combine(GetCurrentUserDirectory(), "ImageData", "OtherImageData");
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            return dirPath;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetExpressionDataDirectory()
        {
            string dirPath = System.IO.Path.Combine(GetCurrentUserDirectory(), "ImageData", "EmoticonData");
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            return dirPath;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetChatImageDirectory()
        {
            string dirPath = System.IO.Path.Combine(GetCurrentUserDirectory(), "ImageData", "ChatImageData");
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            return dirPath;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetDefaultFileDirectory()
        {
            // DefaultFileData and DefaultCaptureData sit directly under the root, not under
            // ImageData.
            string audioPath = System.IO.Path.Combine(GetCurrentUserDirectory(), "DefaultFileData");
            if (!Directory.Exists(audioPath))
            {
                Directory.CreateDirectory(audioPath);
            }
            return audioPath;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetDefaultCaptureDirectory()
        {
            string audioPath = System.IO.Path.Combine(GetCurrentUserDirectory(), "DefaultCaptureData");
            if (!Directory.Exists(audioPath))
            {
                Directory.CreateDirectory(audioPath);
            }
            return audioPath;
        }
    }
}
