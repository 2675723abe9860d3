using System.Collections.Generic;

namespace DORLELIO.Cliptest.Interface.Ceres;

/// <summary>
/// Start-item result: item, board, machine and a ProcessData list, which stays null until assigned.
/// </summary>
public class StartItemResult : CeresResultBase
{
    public ResultItem Item { get; set; }
    public Board Board { get; set; }
    public Machine Machine { get; set; }
    public List<ProcessData> ProcessDatas { get; set; }
}
