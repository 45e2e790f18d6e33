/*
 * Keeps one process-wide monitor that fetches the broker list and starts a file watcher for those
 * brokers. Start resets the broker list and the stopped flag, ensures a folder under the local app
 * path exists, and calls LoadApi. The BrokerApi callback splits the broker names and, under
 * lockHelper, builds a watcher from WatcherFactory and starts it. Dispose takes the same lock to
 * set stopped and dispose the watcher, so a stop and a late start cannot run at once. On a bad
 * broker reply or a watcher failure, the Action stored by the last Start is called.
 */
using DorviRel.API.Broker;
using DorviRel.Contract;
using DorviRel.Model;
using DorviRel.Model.Broker;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZenbeRix.Factory;
using ZenbeRix.Win32;
using FenroDex;

namespace ZenbeRix
{
    public class FXCloudFileMonitor
    {
        /// <summary>
        /// volatile lets the unlocked first null check in CreateInstance see a fully built
        /// instance; lockHelper also guards watcher start and Dispose.
        /// </summary>
        private static volatile FXCloudFileMonitor _instance;
        private static readonly object lockHelper = new object();

        /// <summary>
        /// Emptied at every Start, so a restart watches only the brokers of the latest list.
        /// </summary>
        private ConcurrentBag<string> listBrokers;
        private IWatcher iWatcher;
        /// <summary>
        /// Called from the broker callback, so it must stay set until that callback runs; each
        /// Start replaces it.
        /// </summary>
        private Action failStart;
        /// <summary>
        /// Set by Dispose and cleared by Start, so a broker reply that comes after a stop starts no
        /// watcher.
        /// </summary>
        private bool stopped;

        private FXCloudFileMonitor()
        {
            listBrokers = new ConcurrentBag<string>();
        }

        public static FXCloudFileMonitor CreateInstance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new FXCloudFileMonitor();
                    }
                }
            }
            return _instance;
        }

        public void Start(Action _failStart)
        {
            try
            {
                failStart = _failStart;
                listBrokers = new ConcurrentBag<string>();
                stopped = false;

                var appPath = StaticInfo.CreateInstance().GetLocalAppPath();
                // With no app path the error is only reported: no folder is made, LoadApi is
                // skipped and failStart is not called.
                if (string.IsNullOrEmpty(appPath))
                {
                    var localData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    ErrorHandle.ShowError(new Exception($"{appPath} is NullOrEmpty.\nGetFolderPath from Environment.SpecialFolder.LocalApplicationData {localData}"));
                }
                if (!string.IsNullOrEmpty(appPath))
                {
                    appPath = Path.Combine(appPath, "BrabeRio Wealth");

                    if (!Directory.Exists(appPath))
                    {
                        Directory.CreateDirectory(appPath);
                    }

                    LoadApi();
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.ShowError(ex);
            }
        }

        private void LoadApi()
        {
            BrokerApi.CreateInstance().GetAllBroker((rm) =>
            {
                // Only code "1006" with a body is handled as a broker list; any other reply is
                // reported with the whole serialized reply and calls failStart.
                if (rm.code == "1006" && rm.bodyMessage != null)
                {
                    var brokerModels = JsonConvert.DeserializeObject<List<BrokerModel>>(rm.bodyMessage.ToString());
                    if (brokerModels?.Count > 0)
                    {
                        foreach (var broker in brokerModels)
                        {
                            if (!string.IsNullOrEmpty(broker.brokerFullName))
                            {
                                // A name such as "A|B" adds "A" and "B", and "A||B" adds the same
                                // two because empty parts are dropped. IndexOf must be above 0, so
                                // "|A" has its pipe at index 0 and is added whole as "|A".
                                if (broker.brokerFullName.IndexOf("|") > 0)
                                {
                                    var arr = broker.brokerFullName.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                                    foreach (var item in arr)
                                    {
                                        listBrokers.Add(item);
                                    }
                                }
                                else
                                {
                                    listBrokers.Add(broker.brokerFullName);
                                }
                            }
                        }
                        try
                        {
                            // The watcher needs the logs set up by initLogs before LoadOther and
                            // startWatcher run. Dispose waits for the lock, so it stops a watcher
                            // started here.
                            lock (lockHelper)
                            {
                                // stopped is read under the lock Dispose sets it under, so a reply
                                // that arrives after Dispose leaves iWatcher unset.
                                if (listBrokers?.Count > 0 && !stopped)
                                {
                                    iWatcher = WatcherFactory.CreateInstance().GetWatcher();
                                    iWatcher.initLogs(listBrokers.ToArray());
                                    iWatcher.LoadOther();

                                    iWatcher.startWatcher();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorHandle.ShowError(ex);
                            // A throw from initLogs, LoadOther or startWatcher leaves iWatcher
                            // assigned to the half-started watcher, which a later Dispose still
                            // disposes.
                            failStart();
                        }
                    }
                }
                else
                {
                    ErrorHandle.ShowError(new Exception($"BrokerApi null {JsonConvert.SerializeObject(rm)}"));
                    failStart();
                }
            });
        }

        private void LoadOther()
        {
        }

        /// <summary>
        /// Never resets _instance, so the next CreateInstance().Start reuses this object and clears
        /// stopped again.
        /// </summary>
        public void Dispose()
        {
            lock (lockHelper)
            {
                stopped = true;
                iWatcher?.Dispose();
            }
        }
    }
}
