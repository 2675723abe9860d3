// Stand-in for the Windows Service Control Manager: creates CliptestService from the service's assembly and
// calls OnStart as the SCM does, then OnStop on Ctrl+C or SIGTERM. Nothing more.
// Usage: dotnet ServiceHost.dll   (in this folder, beside DORLELIO.Cliptest.Service.dll and the plug-ins)
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;

var service = (ServiceBase)Activator.CreateInstance(Assembly.Load("DORLELIO.Cliptest.Service").GetType("DORLELIO.Cliptest.Service.CliptestService", true)!)!;
Call("OnStart", new object[] { args });
Console.WriteLine($"{service.ServiceName} started. Ctrl+C or SIGTERM stops it.");

var stop = new ManualResetEventSlim();
using var sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.Set(); });
using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); });
stop.Wait();

Call("OnStop", Array.Empty<object>());
Console.WriteLine($"{service.ServiceName} stopped.");

void Call(string method, object[] arguments) =>
    typeof(ServiceBase).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(service, arguments);
