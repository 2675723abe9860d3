using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using Telerik.Blazor.Components;
using Telerik.Blazor;
using Microsoft.AspNetCore.Components.Web;
using Telerik.SvgIcons;

namespace DORLELIO.Library.BlazorComponents.SAPConnection
{
    public partial class SAPConnection
    {
    }
}
