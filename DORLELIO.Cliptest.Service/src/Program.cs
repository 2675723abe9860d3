/*
 * Runs the process as a Windows service, handing one CliptestService to the service control
 * manager.
 */
using System.Runtime.CompilerServices;
using System.ServiceProcess;

namespace DORLELIO.Cliptest.Service;

internal static class Program
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void Main(string[] args)
    {
        ServiceBase.Run(new ServiceBase[] { new CliptestService() });
    }
}
