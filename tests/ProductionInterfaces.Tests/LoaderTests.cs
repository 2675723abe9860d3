/*
 * Checks that the production interface loader imports its plug-ins and that each of five display
 * names finds a component, so a misspelled or unregistered name fails the assert.
 */
using DORLELIO.Cliptest.Interfaces;

namespace Cliptest.Tests;

public class LoaderTests
{
    [Fact]
    public void ServiceLoaderFindsThePlugInsByTheirNames()
    {
        var loader = new ProductionInterfaceLoader();
        Assert.True(loader.DoImport(out _));

        foreach (var name in new[] { "ZALTATEC GROUP", "ZALTATEC GROUP - BATCH PRODUCTION", "Ceres", "CONTOSO WIRING", "SOLVIVIA GROUP" })
        {
            Assert.NotNull(loader.GetComponentByName(name));
        }
    }
}
