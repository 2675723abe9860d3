using DORLELIO.Cliptest.Interfaces;

namespace Cliptest.Tests;

public class Loader2Tests
{
    [Fact]
    public void ServiceLoaderFindsThePlugInsByTheirNames()
    {
        var loader = new ProductionInterfaceLoader();
        // Import must succeed before any lookup. Each name has to match exactly what a plug-in
        // reports.
        Assert.True(loader.DoImport(out _));

        foreach (var name in new[] { "DRARIVEX4", "DRARIVEX Automation", "DRARIVEX NonJIT", "DRARIVEX NonJIT OpcUA", "R2D2" })
        {
            Assert.NotNull(loader.GetComponentByName(name));
        }
    }
}
