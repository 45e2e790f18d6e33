/*
 * Registers the service named "ZenbeRix" for installation under the LocalSystem account with
 * automatic start. RunInstaller(true) makes installer tools pick this class up, and the
 * ServiceName must match the one CloudService sets.
 */
using System.Collections.Generic;
using System.Configuration.Install;
using System.ServiceProcess;

namespace ZenbeRix
{
    [System.ComponentModel.RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private System.ComponentModel.IContainer components = null;

        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller FxCloudService;
        
        public ProjectInstaller()
        {
            InitializeComponent();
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
            this.serviceProcessInstaller1 = new ServiceProcessInstaller();
            this.FxCloudService = new ServiceInstaller();
            
            this.serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;

            this.FxCloudService.Description = "ZenbeRix电子交易筛查系统监控";
            this.FxCloudService.ServiceName = "ZenbeRix";
            this.FxCloudService.StartType = System.ServiceProcess.ServiceStartMode.Automatic;

            this.Installers.AddRange(new Installer[] {
            this.serviceProcessInstaller1,
            this.FxCloudService});
        }
    }
}
