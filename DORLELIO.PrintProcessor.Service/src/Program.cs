using System.ServiceProcess;

namespace DORLELIO.PrintProcessor.Service
{
    internal static class Program
    {
        /// <summary>
        ///The main entry point for the application.
        /// </summary>
        private static void Main()
        {
            // Blocks until the service stops, and expects to be launched by the service control
            // manager.
            ServiceBase.Run(new ServiceBase[]
            {
                new PrintProcessorServiceClass()
            });
        }
    }
}
