/*
 * Found by the installation tools because it is marked RunInstaller(true). It registers an
 * automatically starting service named CytaRexService that runs as LocalSystem, so no username or
 * password is needed.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace WMSISTOCKWinService
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller serviceInstaller1;
        private IContainer components = null;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            serviceProcessInstaller1 = new ServiceProcessInstaller();
            serviceInstaller1 = new ServiceInstaller();
            serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
            serviceProcessInstaller1.Password = null;
            serviceProcessInstaller1.Username = null;
            serviceInstaller1.Description = "WMS自动处理任务服务 ";
            serviceInstaller1.DisplayName = "CytaRexService";
            serviceInstaller1.ServiceName = "CytaRexService";
            serviceInstaller1.StartType = ServiceStartMode.Automatic;
            Installers.AddRange(new Installer[] { serviceProcessInstaller1, serviceInstaller1 });
        }
    }
}
