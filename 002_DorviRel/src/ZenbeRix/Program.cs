using System.ServiceProcess;

namespace ZenbeRix
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            // Hands the process to the service control manager; it returns only after the service
            // stops.
            ServiceBase.Run(new ServiceBase[] { new CloudService() });
        }
    }
}
