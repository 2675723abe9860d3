/*
 * Fills a printing bookmark with text, either from a test view model and a timestamp or from a
 * scanner message. Each overload switches on the bookmark. A bookmark it doesn't handle comes back
 * as its bracketed name, and an exception thrown while reading becomes a fixed error text.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using System.Globalization;
namespace DORLELIO.Cliptest.ViewClient.GUI.Enums;
using System;using System.Linq;
/// <summary>
/// Only the Date bookmarks read dateTime. A null test or member that throws lands in the catch.
/// </summary>
public static class PrintingBookmarksMethods{[MethodImpl(MethodImplOptions.NoInlining)]public static string GetValue(this PrintingBookmarks bm, CliptestViewModel test, DateTime dateTime){try{var e=$"";switch(bm){

case PrintingBookmarks.TestStateString:e=test.State.TestState.ToString();break;
case PrintingBookmarks.TestType:e=test.Type.ToString();break;

case PrintingBookmarks.ClipsCount:e=$"{test.Clips.Count()}";break;
case PrintingBookmarks.Date:e=$"{dateTime:yyyy-MM-dd HH:mm:ss}";break;
case PrintingBookmarks.StartTime:e=test.State.StartTime.ToString(CultureInfo.InvariantCulture);break;
// Counts the finished clips: Ok, and the Missing, Canceled or NotTested ends that TestProgress counts; clips still None,
// Prepared or Testing are not done.
case PrintingBookmarks.DoneClipsCount:e=$"{test.Clips.Count(c=>(c.TestState is ClipTestState.Ok||c.TestState is ClipTestState.Missing||c.TestState is ClipTestState.Canceled||c.TestState is ClipTestState.NotTested))}";break;
// hh is the hours part without days, so 1 day 2:03:04 prints "02:03:04".
case PrintingBookmarks.ElapsedTime:e=test.State.ElapsedTime.ToString(@"hh\:mm\:ss");break;
// Counts Testing, Missing, Canceled and NotTested clips; Ok clips are left out.
case PrintingBookmarks.TestProgress:e=$"{test.Clips.Count(c=>c.TestState is ClipTestState.Testing||c.TestState is ClipTestState.Missing||c.TestState is ClipTestState.Canceled||c.TestState is ClipTestState.NotTested)}";break;
case PrintingBookmarks.RemainingTime:e=$"{test.State.RemainingTime}";break;
case PrintingBookmarks.OrderNumber:e=test.OrderNumber;break;
case PrintingBookmarks.OrderType:e=test.OrderType;break;
case PrintingBookmarks.PieceMark:e=test.CurrentBoard.Title;break;
case PrintingBookmarks.TestResultString:e=test.Result.ToString();break;
// Two-digit padding turns 7 into "07"; the year is not padded.
case PrintingBookmarks.Date_Day:e=$"{dateTime.Day:00}";break;
case PrintingBookmarks.Username:e=!string.IsNullOrEmpty(test.Username)?test.Username:string.Empty;break;
case PrintingBookmarks.Date_Month:e=$"{dateTime.Month:00}";break;
case PrintingBookmarks.Date_Year:e=$"{dateTime.Year}";break;
case PrintingBookmarks.Date_Hour:e=$"{dateTime.Hour:00}";break;
case PrintingBookmarks.Date_Minute:e=$"{dateTime.Minute:00}";break;
case PrintingBookmarks.Date_Second:e=$"{dateTime.Second:00}";break;
// Lowercase "true" only for TestResult.IO, "false" for every other result.
case PrintingBookmarks.TestResult:e=test.Result==TestResult.IO?"true":"false";break;
default:e=$"[{bm}]";break;}
return e;}catch{return $"Can not resolve bookmark";}}

[MethodImpl(MethodImplOptions.NoInlining)]
public static string GetValue(this PrintingBookmarks bm, ScannerMessage scannerMessage){try{
var e=$"";
switch(bm){
case PrintingBookmarks.ScannerData:{
string? data=scannerMessage.Data;
if(data!=null){
return $"{data}";}e=string.Empty;break;}
default:e=$"[{bm}]";break;}
return e;}catch{return $"Can not resolve bookmark";}}}
