using DORLELIO.Cliptest.Interfaces;
using System;

namespace DORLELIO.Cliptest.Service.Backend.Sql
{
    public partial class SqlBackend : IBackend, IDisposable
    {
    }
}
