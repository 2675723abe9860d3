/*
 * A named connection that Start opens asynchronously on a port and Stop closes, giving a bool and
 * error text as an out value.
 */
using System.Threading.Tasks;


namespace DORLELIO.Cliptest.Base.Interfaces;

public interface IClientConnection
{
    string Name { get; }

    Task Start(int port);

    bool Stop(out string error);

}
