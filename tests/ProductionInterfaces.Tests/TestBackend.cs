using System.Reflection;
using DORLELIO.Cliptest.Interfaces;

namespace Cliptest.Tests;

// In-test IBackend: the members a test sets in Calls answer, every call is recorded, the rest return defaults.
public class TestBackend : DispatchProxy
{
    public Dictionary<string, Func<object[], object>> Calls = new();
    public List<(string Name, object[] Args)> Received = new();

    public static (IBackend Backend, TestBackend Proxy) Create()
    {
        var backend = DispatchProxy.Create<IBackend, TestBackend>();
        return (backend, (TestBackend)(object)backend);
    }

    protected override object Invoke(MethodInfo method, object[] args)
    {
        lock (Received) Received.Add((method.Name, args));
        if (Calls.TryGetValue(method.Name, out var call)) return call(args);
        return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }
}
