/*
 * Wraps a FileSystemWatcher for one folder and name filter, optionally with its subfolders. It
 * forwards the created, changed, deleted and renamed notifications to this class's own events.
 * Nothing is raised until Start, and Stop ends watching for good.
 */
using System.IO;

namespace ZenbeRix.FileWatcher
{
    /// <summary>
    /// 目录监听
    /// </summary>
    public class FileSysWatcher
    {
        private FileSystemWatcher watcher;

        public event FileSystemEventHandler OnCreated;
        public event FileSystemEventHandler OnChanged;
        public event FileSystemEventHandler OnDeleted;
        public event RenamedEventHandler OnRenamed;

        public FileSysWatcher(string path, string filter, bool includeSubdirectories)
        {
            watcher = new FileSystemWatcher(path, filter) { IncludeSubdirectories = includeSubdirectories };
            // Each lambda reads the event field when the notification fires, so handlers added
            // after construction still receive it, and a notification with no handlers does
            // nothing.
            watcher.Created += (s, e) => OnCreated?.Invoke(s, e);
            watcher.Changed += (s, e) => OnChanged?.Invoke(s, e);
            watcher.Deleted += (s, e) => OnDeleted?.Invoke(s, e);
            watcher.Renamed += (s, e) => OnRenamed?.Invoke(s, e);
        }

        /// <summary>
        /// 开始监听
        /// </summary>
        public void Start()
        {
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// 停止监听并释放
        /// </summary>
        public void Stop()
        {
            watcher.EnableRaisingEvents = false;
            // Stop disposes the inner watcher, so to watch again after Stop, build a new instance.
            watcher.Dispose();
        }
    }
}
