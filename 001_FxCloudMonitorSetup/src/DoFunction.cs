/*
 * Brings one Windows service up to date and running: it removes a fixed legacy service, replaces
 * the installed service executable when a copy under the Source folder has a higher file version,
 * then installs or restarts the named service. StartService is the only public entry and runs
 * those three steps in that order. Every path is resolved against the application's base
 * directory, and most failures are written to the console or discarded rather than thrown to the
 * caller.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.ServiceProcess;
using System.IO;
using System.Threading;
using System.Diagnostics;

namespace FxCloudMonitorSetup
{
    public class DoFunction
    {
        /// <summary>
        /// The legacy service name and its executable, which are uninstalled on every run before
        /// the requested service is handled.
        /// </summary>
        private const string oldService = "FxCloudMonitor";
        private const string oldfile="wscs.exe";
        public DoFunction()
        {
        }

        public void StartService(string serviceName, string fileName,string servicePath)
        {
            // The legacy executable is looked up directly in the base directory, not under
            // servicePath.
            Uninstall(oldService, Path.Combine(AppDomain.CurrentDomain.BaseDirectory , oldfile));//卸载
            // The installed copy is at BaseDirectory\servicePath\fileName and the candidate at
            // BaseDirectory\Source\fileName; checking first means Start installs or restarts
            // whichever file the copy left in place.
            CheckVersion(serviceName, Path.Combine(AppDomain.CurrentDomain.BaseDirectory , servicePath, fileName), Path.Combine(AppDomain.CurrentDomain.BaseDirectory , @"Source", fileName));//检查版本
            Start(serviceName,fileName,servicePath);//启动
        }
    

        //启动
        private void Start(string serviceName, string fileName,string servicePath)
        {
            ServiceController service = new ServiceController(serviceName);
            try
            {

                //判断服务是否已安装
                if (!ServiceIsExisted(serviceName))
                {
                    //安装服务
                    Hashtable states = new Hashtable();
                    // Install and Commit share one state table, and the installer runs in a fresh
                    // context, so each run gets its own install context.
                    AssemblyInstaller installer = new AssemblyInstaller()
                    {
                        UseNewContext = true,
                        Path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, servicePath, fileName),
                    };
                    installer.Install(states);
                    installer.Commit(states);
                    installer.Dispose();

                    //启动服务
                    service.Start();
                }
                else
                {
                    //判断服务是否正在运行
                    if (service.CanStop)
                    {
                        //停止服务
                        service.Stop();
                        // WaitForStatus is given no timeout, so this blocks until the service
                        // reports Stopped.
                        service.WaitForStatus(ServiceControllerStatus.Stopped);
                    }
                    // CanStop is read again after the wait and is false once the service has
                    // stopped. A running service is therefore stopped and then started again, and
                    // a service that was already stopped is simply started.
                    if (!service.CanStop)
                    {
                        //启动服务
                        service.Start();
                        service.WaitForStatus(ServiceControllerStatus.Running);
                    }
                    service.Close();
                }

            }
            catch (Exception ex)
            {
                // The retry only installs when the service is still absent; an existing service
                // that failed to stop or start is left as it is, and any error in the retry is
                // dropped.
                Console.WriteLine(ex.Message);
                try
                {
                    //判断服务是否已安装
                    if (!ServiceIsExisted(serviceName))
                    {
                        //安装服务
                        Hashtable states = new Hashtable();
                        AssemblyInstaller installer = new AssemblyInstaller()
                        {
                            UseNewContext = true,
                            Path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, servicePath, fileName),
                        };
                        installer.Install(states);
                        installer.Commit(states);
                        installer.Dispose();

                        //启动服务
                        service.Start();
                    }
                }
                catch
                {
                }
            }
            finally
            {
                // Every path, an install or an error among them, lets the controller's handle go.
                service.Dispose();
            }
        }

        //判断服务是否已安装
        private bool ServiceIsExisted(string serviceName)
        {
            // The match is an exact, case-sensitive comparison against each service's ServiceName.
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController s in services)
            {
                if (s.ServiceName == serviceName)
                {
                    return true;
                }
            }
            return false;
        }

        //检查版本
        private void CheckVersion(string serviceName, string ufile, string nfile)
        {
            // If either file is missing, nothing is replaced, for example on a first install where
            // nothing has been placed under servicePath yet.
            if (File.Exists(ufile) && File.Exists(nfile))
            {
                Version uver = new Version(FileVersionInfo.GetVersionInfo(ufile).FileVersion);
                Version nver = new Version(FileVersionInfo.GetVersionInfo(nfile).FileVersion);

                if (uver < nver)
                {
                    //停止服务
                    Stop(serviceName, ufile);
                    // A one-second pause after the stop, before the executable is overwritten.
                    Thread.Sleep(1000);
                    try
                    {
                        //新版本较高时替换旧文件
                        File.Copy(nfile, ufile, true);
                    }
                    catch (Exception ex)
                    {
                        // A failed copy is only printed; Start still runs against the file that is
                        // already installed.
                        Console.WriteLine(ex.Message);
                    }
                }
            }
        }

        private void Stop(string serviceName, string servicePath)
        {
            try
            {
                // Only an existing service that reports CanStop is stopped; in every other case
                // this does nothing.
                if (ServiceIsExisted(serviceName))
                {

                    ServiceController service = new ServiceController(serviceName);
                    if (service.CanStop)
                    {
                        //停止服务
                        service.Stop();
                        service.WaitForStatus(ServiceControllerStatus.Stopped);
                    }
                    service.Dispose();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void Uninstall(string serviceName, string servicePath)
        {
            try
            {
                if (ServiceIsExisted(serviceName))
                {
                    Hashtable states = new Hashtable();
                    AssemblyInstaller installer = new AssemblyInstaller()
                    {
                        UseNewContext = true,
                        Path = servicePath,
                    };
                    // The uninstall runs through the assembly at servicePath, so if that file is
                    // missing the exception is caught and printed.
                    installer.Uninstall(null);
                    installer.Dispose();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

    }
}
