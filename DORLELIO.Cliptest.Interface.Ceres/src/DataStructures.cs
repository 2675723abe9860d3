/*
 * Plain property-only types that the request and result classes nest, plus CeresResultBase, whose
 * Context holds an error message. No type here has logic or initializers, so every reference
 * property, including each List, stays null until a caller assigns it, and Guid and int properties
 * start at Guid.Empty and zero.
 */
using System;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.Interface.Ceres;

public class Board
{
    public string BoardCode { get; set; }
    public Guid BoardId { get; set; }
    public string Instance { get; set; }
}

public class Item
{
    public string ExItemCode { get; set; }
    public string ExItemCodeName { get; set; }
    public string Instance { get; set; }
    public string ItemCode { get; set; }
    /// <summary>
    /// Nullable, unlike ResultItem.ItemId, so a request item can carry no id at all instead of
    /// Guid.Empty.
    /// </summary>
    public Guid? ItemId { get; set; }
    public string UnknownCode { get; set; }
}

public class Machine
{
    public string Facility { get; set; }
    public string Attributes { get; set; }
}

public class User
{
    public string ScanCode { get; set; }
    public string UserName { get; set; }
}

public class Context
{
    public string ErrorMessage { get; set; }
}

public class ResultItem
{
    public DateTime? DeliveryDate { get; set; }
    public string Instance { get; set; }
    public string ItemCode { get; set; }
    public string ItemCode01 { get; set; }
    public string ItemCode02 { get; set; }
    public string ItemCode03 { get; set; }
    public string ItemCode04 { get; set; }
    public string ItemCode05 { get; set; }
    /// <summary>
    /// Not nullable, so when unassigned it reads as Guid.Empty, just as ItemQuantity reads as 0.
    /// </summary>
    public Guid ItemId { get; set; }
    public int ItemQuantity { get; set; }
    public string OrderNumber { get; set; }
    public string OrderType { get; set; }
    public string OrderVariant { get; set; }
    public DateTime? PlanningDate { get; set; }
    public int? PlanningIndex { get; set; }
    public string WorkFlow { get; set; }
    public string WorkJob { get; set; }
    public string WorkStep { get; set; }
    
}

public class ProcessData
{
    public string Data { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// Null unless assigned, as is Values below, so check both before iterating.
    /// </summary>
    public List<ParameterEntry> Parameters { get; set; }
    public string Type { get; set; }
    public List<string> Values { get; set; }
}

public class ParameterEntry
{
    public string Name { get; set; }
    public string Value { get; set; }
}


public class CeresResultBase
{
    /// <summary>
    /// Inherited by both StartItemResult and CompleteItemResult as their shared error holder.
    /// </summary>
    public Context Context { get; set; }
}

public class ProcessInfo
{
    public int? ErrorCode { get; set; }
    public string ErrorText { get; set; }
    /// <summary>
    /// This property is a plain string, not the ProcessData class above; lists of that class appear
    /// in StartItemResult.ProcessDatas.
    /// </summary>
    public string ProcessData { get; set; }
    public string QualityData { get; set; }
    public int? ResultCode { get; set; }
    /// <summary>
    /// Each entry is a name, type and data string triple.
    /// </summary>
    public List<RequestResultData> ResultDatas { get; set; }
}

public class RequestResultData
{
    public string DataName { get; set; }
    public string DataType { get; set; }
    public string Data { get; set; }
}

public class ServerInfo
{
    public string ServiceName { get; set; }
    public string ApplicationVersion { get; set; }
    public string ApplicationName { get; set; }
    public DateTime? ServerStarted { get; set; }
}

public class CompleteItemResult : CeresResultBase
{
    /// <summary>
    /// Uses ResultItem rather than the request-side Item, which adds order, planning and work
    /// fields.
    /// </summary>
    public ResultItem Item { get; set; }
    public Machine Machine { get; set; }
}
