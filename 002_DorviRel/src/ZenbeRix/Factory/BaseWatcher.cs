/*
 * Gathers log directories into logPaths, which maps each directory path to a broker name, and then
 * runs one DoFileWatcher per directory. Paths come from three sources. LoadOther reads a local
 * database. SearchByRegedit matches requested names against HKLM uninstall entries in both
 * registry views. SearchByApp scans subfolders of an application root for a marker file.
 * SearchByRegedit also fills regmods, which ReBrokerName consults, so it must run before
 * SearchByApp for names to be mapped. The first source to add a path keeps its name, and
 * startWatcher has to follow the searches.
 */
using FenroDex;
using DorviRel.LocalDB.Model.LocalMt4;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ZenbeRix.FileMonitor;
using ZenbeRix.Win32;
using DorviRel.Contract;
using WSFXCloudService;
using WSFXCloudService.Model;

namespace ZenbeRix.Factory
{

    /// <summary>
    /// 监控工厂
    /// </summary>
    public class BaseWatcher : IWatcher
    {

        /// <summary>
        /// 存储路径
        /// </summary>
        public Dictionary<string, string> logPaths { get; set; }

        /// <summary>
        /// 监控集合
        /// </summary>
        private List<DoFileWatcher> Watchers { get; set; }

        /// <summary>
        /// 注册表项集合
        /// </summary>
        public ConcurrentBag<RegModel> regmods;

        /// <summary>
        /// Creates all three collections up front, so the search and watcher methods can use them
        /// without null checks.
        /// </summary>
        public BaseWatcher()
        {
            regmods = new ConcurrentBag<RegModel>();
            logPaths = new Dictionary<string, string>();
            Watchers = new List<DoFileWatcher>();
        }

        /// <summary>
        /// 初始化监控
        /// </summary>
        /// <param name="brokerNames"></param>
        public virtual void initLogs(string[] brokerNames)
        {
        }

        /// <summary>
        /// 加载其它
        /// </summary>
        public void LoadOther()
        {
            // Builds the database file path from the local app path plus two configured segments.
            var localmt4db = Path.Combine(StaticInfo.CreateInstance().GetLocalAppPath(), SystemStaticInfo.FXCloudLocalPath, SystemStaticInfo.LocalDatabaseName);
            List<LocalMt4Model> localmodels = Localmt4Repository.CreateInstance().GetLocalModels(localmt4db);
            // The null-conditional count test skips both a null result and an empty list.
            if (localmodels?.Count > 0)
            {
                foreach (LocalMt4Model model in localmodels)
                {
                    // An entry is kept only if it has a non-empty name and log path, its directory
                    // exists, and the path is not already in logPaths; an earlier entry for the
                    // same path keeps its name.
                    if (!string.IsNullOrEmpty(model.Mt4Name) && !string.IsNullOrEmpty(model.LogPath) && Directory.Exists(model.LogPath) && !logPaths.ContainsKey(model.LogPath))
                        logPaths.Add(model.LogPath, model.Mt4Name);
                }
            }
        }

        /// <summary>
        /// 根据服务器名称搜寻
        /// </summary>
        /// <param name="brokerNames"></param>
        protected virtual void SearchByRegedit(string[] brokerNames)
        {
            try
            {
                // With no broker names the registry is not read. regmods then stays as it was,
                // empty unless an earlier call filled it, and ReBrokerName returns names
                // unchanged.
                if (null != brokerNames && 0 != brokerNames.Length)
                {
                    // Both views are read because an uninstall entry may sit under either the
                    // 32-bit or the 64-bit key. Entries present in both are added to regmods
                    // twice, and the lookups below simply take one of them.
                    this.SearchRegedit(RegistryView.Registry32);
                    this.SearchRegedit(RegistryView.Registry64);

                    if (regmods.Count > 0)
                    {
                        string path = string.Empty;
                        foreach (var item in brokerNames)
                        {
                            // A requested name matches either the uninstall subkey name or its
                            // display name; whichever match the bag yields first is used.
                            RegModel model = regmods.Where(x => x.KeyName == item || x.DisName == item).FirstOrDefault();
                            if (null != model)
                            {
                                // The log folder is looked for inside the install directory and
                                // must already exist; unlike in SearchByApp, it is not created
                                // here.
                                path = Path.Combine(model.InstallPath, SystemStaticInfo.LogPath);
                                if (Directory.Exists(path))
                                {
                                    // The stored name is the registry display name, even when the
                                    // match was made on the subkey name.
                                    if (!logPaths.ContainsKey(path))
                                        logPaths.Add(path, model.DisName);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is reported and ends the whole search; paths added before it stay
                // in logPaths.
                ErrorHandle.ShowError(ex);
            }
        }

        /// <summary>
        /// 搜索注册表
        /// </summary>
        private void SearchRegedit(RegistryView regView)
        {
            try
            {
                // Opens HKEY_LOCAL_MACHINE in the requested view, so each uninstall list is read
                // regardless of the process bitness.
                RegistryKey regLocalMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, regView);
                if (regLocalMachine != null)
                {
                    RegistryKey uninstall = regLocalMachine.OpenSubKey(SystemStaticInfo.UninstallRegPath);
                    if (null != uninstall)
                    {
                        string[] strKeyNames = uninstall.GetSubKeyNames();
                        if (null != strKeyNames && 0 != strKeyNames.Length)
                        {
                            // Drops subkeys whose name starts with FX_; a name containing FX_
                            // further in, or not at all, is kept.
                            strKeyNames = strKeyNames.Where(x => x.IndexOf("FX_") != 0).ToArray();
                            if (null != strKeyNames && 0 != strKeyNames.Length)
                            {
                                foreach (var item in strKeyNames)
                                {
                                    RegistryKey reg = uninstall.OpenSubKey(item);
                                    // Only subkeys that carry both the display-name value and the
                                    // install-path value are recorded, so every RegModel added
                                    // here has non-null DisName and InstallPath.
                                    if (null != reg && null != reg.GetValue(SystemStaticInfo.RegDisKey) && null != reg.GetValue(SystemStaticInfo.RegPathKey))
                                        regmods.Add(new RegModel() { KeyName = item, DisName = reg.GetValue(SystemStaticInfo.RegDisKey).ToString(), InstallPath = reg.GetValue(SystemStaticInfo.RegPathKey).ToString() });
                                    // Each subkey is closed after use, including those that lacked
                                    // the needed values.
                                    reg?.Close();
                                }
                            }
                        }
                        uninstall.Close();
                    }
                    regLocalMachine.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and swallowed, so a failure in one view still lets the
                // caller go on to the other view.
                ErrorHandle.ShowError(ex);
            }
        }

        /// <summary>
        /// 搜寻目录
        /// </summary>
        protected virtual void SearchByApp()
        {
            // Without an application path nothing is scanned.
            string root = StaticInfo.CreateInstance().GetAppPath();
            if (!string.IsNullOrEmpty(root))
            {
                string appRoot = Path.Combine(root, SystemStaticInfo.AppPath);
                if (Directory.Exists(appRoot))
                {
                    DirectoryInfo dro = new DirectoryInfo(appRoot);
                    // Only the immediate subfolders of the app root are examined.
                    DirectoryInfo[] allDirectory = dro.GetDirectories();
                    if (0 != allDirectory.Length)
                    {
                        string logPath = string.Empty;
                        string brokerName = string.Empty;
                        FileInfo iniFileInfo;
                        foreach (var item in allDirectory)
                        {
                            try
                            {
                                // A subfolder counts only if one of its top-level files has a name
                                // containing the configured search key; the first such file is
                                // used.
                                iniFileInfo = item.GetFiles().Where(x => x.Name.Contains(SystemStaticInfo.IniLogSearchKey)).FirstOrDefault();
                                if (null != iniFileInfo)
                                {
                                    // The whole file is read as ASCII, and the name is the text
                                    // after its last dot: "a.b.Demo" gives "Demo". With no dot,
                                    // LastIndexOf returns -1, the start index becomes 0, and the
                                    // whole text is kept.
                                    brokerName = File.ReadAllText(iniFileInfo.FullName, System.Text.Encoding.ASCII);
                                    brokerName = brokerName.Substring(brokerName.LastIndexOf(".")+1);
                                    // The name is replaced by a registry display name when some
                                    // regmods entry has it as its key name.
                                    brokerName = ReBrokerName(brokerName);
                                    logPath = Path.Combine(item.FullName, SystemStaticInfo.LogPath);
                                    // A missing log folder is created, so any folder holding the
                                    // marker file gets a watchable path.
                                    if (!Directory.Exists(logPath))
                                        Directory.CreateDirectory(logPath);
                                    // A path already added by an earlier source keeps its first
                                    // name.
                                    if (!logPaths.ContainsKey(logPath))
                                        logPaths.Add(logPath, brokerName);
                                }
                            }
                            catch (Exception ex)
                            {
                                // The try sits inside the loop, so an unreadable folder or file is
                                // reported and the remaining folders are still scanned.
                                ErrorHandle.ShowError(ex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 重新获取名称
        /// </summary>
        /// <returns></returns>
        private string ReBrokerName(string name)
        {
            // Matches on subkey name only, not on display name; with no registry data or no match,
            // the input is returned unchanged.
            if (null != regmods && 0 < regmods.Count)
            {
                RegModel model = regmods.Where(x => x.KeyName == name).FirstOrDefault();
                if (null != model)
                    return model.DisName;
            }
            return name;
        }

        /// <summary>
        /// 开启事件
        /// </summary>
        public virtual void startWatcher()
        {
            if (null != logPaths && 0 != logPaths.Count)
            {
                foreach (var kv in logPaths)
                {
                    try
                    {
                        // Existence is checked again because a directory may have been removed
                        // since it was collected.
                        if (!string.IsNullOrEmpty(kv.Key) && Directory.Exists(kv.Key))
                        {
                            DoFileWatcher watcher = new DoFileWatcher(kv.Value, kv.Key);
                            // The watcher is stored before DoWatcher runs, so Dispose still
                            // reaches it if starting throws.
                            Watchers.Add(watcher);
                            watcher.DoWatcher();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures are caught per path, so one bad directory does not stop the
                        // watchers for the rest.
                        ErrorHandle.ShowError(ex);
                    }
                }
            }
        }

        /// <summary>
        /// 关闭watcher
        /// </summary>
        public void Dispose()
        {
            if (null != Watchers && 0 != Watchers.Count)
            {
                // Watchers are disposed concurrently, and the null-conditional call tolerates null
                // entries.
                Parallel.ForEach(Watchers, w => { w?.Dispose(); });
                // Clearing the list makes a second Dispose call do nothing.
                Watchers.Clear();
            }
        }
    }
}
