/*
 * Declares AiChat as a plain ComponentBase subclass with no members of its own. It therefore runs
 * ComponentBase's default lifecycle and produces no rendered output from this code. It carries no
 * Route attribute, so it appears only where another component places it.
 */
using Microsoft.AspNetCore.Components;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.File;
using DORLELIO.Cliptest.Base.GUI.Utils;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Base.GUI.TreeView;
using DORLELIO.Cliptest.Base.File;
using DORLELIO.Cliptest.Web.Data;
using DORLELIO.Cliptest.Web.Shared;
using DORLELIO.Cliptest.Web.Support;
using DORLELIO.Library.BlazorComponents.FileSystem;
using DORLELIO.Cliptest.Base.File.Paths;
using DirectoryNode = DORLELIO.Cliptest.Base.GUI.TreeView.DirectoryNode;
using FileNode = DORLELIO.Cliptest.Base.GUI.TreeView.FileNode;
using DORLELIO.Cliptest.Service.Runtime.Password;
using System.Security.Cryptography;
using Telerik.Blazor.Components;
using DORLELIO.Cliptest.Service.Runtime.ChatAI;
using DORLELIO.Cliptest.Base.File.GPT;
using DORLELIO.Cliptest.Base.Interfaces.OpenAI;


namespace DORLELIO.Cliptest.Web.Pages
{
    public class AiChat : ComponentBase
    {
    }
}
