// Stand-in for the Windows Service Control Manager: creates PrintProcessorServiceClass, calls OnStart as the SCM
// does, and OnStop on Ctrl+C (or SIGTERM under Mono). Nothing more.
// Usage: mono ServiceHost.PrintProcessor.exe   (runs in this folder, beside DORLELIO.PrintProcessor.Service.exe)
using System;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using DORLELIO.PrintProcessor.Service;

internal static class Program
{
    private static void Main(string[] args)
    {
        ServiceBase service = new PrintProcessorServiceClass();
        Call(service, "OnStart", new object[] { args });
        Console.WriteLine($"{service.ServiceName} started. Ctrl+C stops it.");
        WaitForStop();
        Call(service, "OnStop", new object[0]);
        Console.WriteLine($"{service.ServiceName} stopped.");
        Environment.Exit(0);
    }

    private static void Call(ServiceBase service, string method, object[] args)
    {
        typeof(ServiceBase).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, args);
    }

    private static void WaitForStop()
    {
        // Under Mono, Mono.Posix's UnixSignal catches SIGINT and SIGTERM; elsewhere Ctrl+C is taken as the stop.
        Type signalType = Type.GetType("Mono.Unix.UnixSignal, Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
        Type signumType = Type.GetType("Mono.Unix.Native.Signum, Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
        if (signalType != null && signumType != null)
        {
            Array signals = Array.CreateInstance(signalType, 2);
            signals.SetValue(Activator.CreateInstance(signalType, Enum.Parse(signumType, "SIGINT")), 0);
            signals.SetValue(Activator.CreateInstance(signalType, Enum.Parse(signumType, "SIGTERM")), 1);
            signalType.GetMethod("WaitAny", new[] { signals.GetType() }).Invoke(null, new object[] { signals });
            return;
        }
        var stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
        stop.Wait();
    }
}
