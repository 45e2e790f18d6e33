/*
 * Watcher the factory returns for Windows 6.3 and for any version it does not list. initLogs runs
 * the inherited registry search and then the inherited folder scan, so regmods is filled before
 * folder names are mapped. The two private search methods here are self-contained variants that
 * write to logPaths directly.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using System.IO;
using ZenbeRix.Win32;
using WSFXCloudService;
using WSFXCloudService.Model;
using ZenbeRix.FileMonitor;
using FenroDex;
using DorviRel.LocalDB.Model.LocalMt4;
using System.Collections.Concurrent;

namespace ZenbeRix.Factory
{
    public class Win10Watcher : BaseWatcher
    {
        /// <summary>
        /// 初始化8位logs
        /// </summary>
        /// <param name="brokerNames"></param>
        public override void initLogs(string[] brokerNames)
        {
            // The order matters: SearchByRegedit fills regmods, and SearchByApp relies on it when
            // replacing folder names with display names.
            SearchByRegedit(brokerNames);
            SearchByApp();
        }

        /// <summary>
        /// 搜索注册表
        /// </summary>
        private void SearchRegedit(string[] brokerNames)
        {
            // Unlike the base search, this opens uninstall keys through Registry.LocalMachine in
            // the process's default view, one requested name at a time.
            string softPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";
            string regPath = string.Empty;
            string path = string.Empty;
            foreach (var item in brokerNames)
            {
                // Each name in brokerNames is used directly as the uninstall subkey name and later
                // as the broker name.
                regPath = Path.Combine(softPath, item);
                RegistryKey reg = Registry.LocalMachine.OpenSubKey(regPath);
                if (null != reg)
                {
                    try
                    {
                        // Only the install-path value is needed here; the display-name value is
                        // not read.
                        if (null != reg.GetValue(SystemStaticInfo.RegPathKey))
                        {
                            path = Path.Combine(reg.GetValue(SystemStaticInfo.RegPathKey).ToString(), SystemStaticInfo.LogPath);
                            // Add throws if the path is already present, and the empty catch
                            // swallows it, so the first name stored for a path is kept.
                            if (Directory.Exists(path))
                                logPaths.Add(path, item);
                        }
                    }
                    catch
                    { }
                }
            }
        }

        /// <summary>
        /// 搜寻目录
        /// </summary>
        private void SearchByLocal()
        {
            string root = StaticInfo.CreateInstance().GetAppPath();
            if (!string.IsNullOrEmpty(root))
            {
                string appRoot = Path.Combine(root, SystemStaticInfo.AppPath);
                if (Directory.Exists(appRoot))
                {
                    DirectoryInfo dro = new DirectoryInfo(appRoot);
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
                                // Same marker-file test as in the base SearchByApp.
                                iniFileInfo = item.GetFiles().Where(x => x.Name.Contains(SystemStaticInfo.IniLogSearchKey)).FirstOrDefault();
                                if (null != iniFileInfo)
                                {
                                    brokerName = File.ReadAllText(iniFileInfo.FullName, Encoding.ASCII);
                                    // The text after the last dot is used as the name with no
                                    // registry lookup, so it is never mapped to a display name.
                                    brokerName = brokerName.Substring(brokerName.LastIndexOf(".")+1);
                                    logPath = Path.Combine(item.FullName, SystemStaticInfo.LogPath);
                                    if (!Directory.Exists(logPath))
                                        Directory.CreateDirectory(logPath);
                                    // A duplicate path makes Add throw, and the empty catch skips
                                    // that folder silently, though its log directory may already
                                    // have been created.
                                    logPaths.Add(logPath, brokerName);
                                }
                            }
                            catch
                            { }
                        }
                    }
                }
            }
        }
    }
}
