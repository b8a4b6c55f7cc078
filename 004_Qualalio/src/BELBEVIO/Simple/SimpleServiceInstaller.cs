using System.Configuration.Install;
using System.ServiceProcess;
using System.ComponentModel;
using System.IO;
using System.Reflection;

namespace BELBEVIO.Simple
{
    // SimpleServiceInstaller - to install the service, use command line:
    // installutil -I YOUR_SERVICE.EXE

    [RunInstaller(true)]
    public class SimpleServiceInstaller : Installer
    {
        /// <summary>
        /// Both values come from the assembly that holds this installer, so the install utility,
        /// which loads it into its own process, registers the service under this program's name
        /// and path.
        /// </summary>
        private static string m_serviceName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
        private static string m_servicePath = Assembly.GetExecutingAssembly().Location;
        private ServiceInstaller m_serviceInstaller;
        private ServiceProcessInstaller m_processInstaller;

        public static string ServiceName
        {
            get { return m_serviceName; }
        }

        public static string ServicePath
        {
            get { return m_servicePath; }
        }

        #region Constructor
        public SimpleServiceInstaller()
        {
            m_processInstaller = new ServiceProcessInstaller();
            // LocalSystem is the account the session helpers in ProcessUtilities expect when they
            // query the logged-on user's token.
            m_processInstaller.Account = ServiceAccount.LocalSystem;

            Installers.Add(m_processInstaller);

            m_serviceInstaller = new ServiceInstaller();
            // Automatic start brings the monitor up at boot, before anyone logs on.
            m_serviceInstaller.StartType = ServiceStartMode.Automatic;
            m_serviceInstaller.ServiceName = SimpleServiceInstaller.ServiceName;
            m_serviceInstaller.DisplayName = SimpleServiceInstaller.ServiceName;
            m_serviceInstaller.Description = SimpleServiceInstaller.ServicePath;

            Installers.Add(m_serviceInstaller);
        }
        #endregion
    }
}
