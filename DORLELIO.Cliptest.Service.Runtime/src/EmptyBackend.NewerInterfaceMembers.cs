using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Entities;

namespace DORLELIO.Cliptest.Service.Runtime;

/// <summary>
/// Members of 038's IBackend that the older EmptyBackend lacks: nothing stored, nothing found.
/// </summary>
public partial class EmptyBackend
{
    public void CheckConfigChanged()
    {
    }

    public IEnumerable<int> GetClipsToTest(string variant, string boardTitle, string workplace, bool filterClipsByWorkplace) => GetClipsToTest(variant, boardTitle);

    public ClientSetting? GetBackendClientSetting(string clientId) => null;

    public bool DeleteClientId(string clientId, out string? error)
    {
        error = string.Empty;
        return true;
    }

    public Task<IEnumerable<ADAT_TestData>> GetAdatTestData(DateTime? from, DateTime? to, CancellationToken cancellationToken, IProgress<(int, int)>? progress) => Task.FromResult<IEnumerable<ADAT_TestData>>(new List<ADAT_TestData>());

    public Task<IEnumerable<ClipLog>> GetClipLog(DateTime? from, DateTime? to, CancellationToken cancellationToken, IProgress<(int, int)>? progress) => Task.FromResult<IEnumerable<ClipLog>>(new List<ClipLog>());
}

/// <summary>
/// Members of 038's IProductionServer that the older EmptyProductionServer lacks: no server, nothing to do.
/// </summary>
public partial class EmptyProductionServer
{
    public void CheckSettingsChanged(DORLELIO.Cliptest.Interfaces.IBackend backend)
    {
    }

    public void OperatorChanged(string clientId, string operatorName)
    {
    }

    public void UnregisterAllClients()
    {
    }
}
