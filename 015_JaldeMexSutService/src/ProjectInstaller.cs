/*
 * Registers the service with Windows at install time, to run under LocalSystem and start
 * automatically, under the same service name SutService sets.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace JaldeMex.SutService
{
	/// <summary>
	/// RunInsaller(true) lets installation tools find and run this installer.
	/// </summary>
	[RunInstaller(true)]
	public class ProjectInstaller : Installer
	{
		private IContainer components;

		public ProjectInstaller()
		{
			InitializeComponent();
		}
	    protected override void Dispose(bool disposing)
	    {
	        if (disposing)
	        {
	            if (components != null)
	            {
	                components.Dispose();
	            }
	        }
	        base.Dispose(disposing);
	    }

        private void InitializeComponent()
		{
            serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();
            // 
            // serviceProcessInstaller1
            // 
            serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            serviceProcessInstaller1.Password = null;
            serviceProcessInstaller1.Username = null;
            // 
            // serviceInstaller1
            // 
            serviceInstaller1.Description = "SUT Service for JaldeMex Software Update";
            serviceInstaller1.DisplayName = "JaldeMex SUT Service";
            serviceInstaller1.ServiceName = "JaldeMex SUT Service";
            serviceInstaller1.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            Installers.AddRange(new System.Configuration.Install.Installer[] {
            serviceProcessInstaller1,
            serviceInstaller1});

		}

        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller serviceInstaller1;

	}
}
