/*
 * Runs as a Windows service that hosts the broker-file monitor singleton. OnStart hands the
 * monitor a failure callback that posts an error report and stops the service, and OnStop disposes
 * the monitor. Custom command 168 restarts the monitor while the service keeps running. Unhandled
 * exceptions anywhere in the process are passed to ErrorHandle.ShowError.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using DorviRel.API.Ocs;
using ZenbeRix.Win32;
using FenroDex;

namespace ZenbeRix
{
    public class CloudService : ServiceBase
    {
        private IContainer components = null;
        
        public CloudService()
        {
            InitializeComponent();
            // The handler is attached to the whole AppDomain, so exceptions from callback threads
            // are caught as well as those from the service thread.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // ExceptionObject can be a non-Exception object; such objects are not reported.
                // The empty catch stops a failing report from throwing inside the handler.
                if (e.ExceptionObject != null && e.ExceptionObject is Exception)
                {
                    ErrorHandle.ShowError(e.ExceptionObject as Exception);
                }
            }
            catch { }
        }

        protected override void OnStart(string[] args)
        {
            FXCloudFileMonitor.CreateInstance().Start(failStart);
        }

        private void failStart()
        {
            OCSErrorApi.CreateInstance().PostError(new Exception("启动服务失败, 90秒后将自动重新启动服务"), "");
            this.Stop();
        }

        private void RetryStart()
        {
            this.Stop();
        }

        protected override void OnStop()
        {
            FXCloudFileMonitor.CreateInstance().Dispose();
        }

        protected override void OnCustomCommand(int command)
        {
            // Windows delivers user-defined service commands in the range 128 to 255; values in
            // that range other than 168 are ignored.
            if (command >= 128 && command <= 255)
            {
                try
                {
                    if (command == 168)
                    {
                        this.OnStop();
                        // RetryStart replaces failStart for this restart, so a later failure stops
                        // the service without posting the start-failure report. Start catches its
                        // own exceptions and loads brokers through a callback, so the success
                        // message is posted as soon as Start returns.
                        FXCloudFileMonitor.CreateInstance().Start(RetryStart);

                        OCSErrorApi.CreateInstance().PostError(new Exception("fmp感知服务手动重启成功!"), "");
                    }
                }
                catch (Exception ex)
                {
                    OCSErrorApi.CreateInstance().PostError(ex, "");
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "ZenbeRix";
        }
    }
}
