/*
 * Returns a plain-text or JSON reply for the /api/{command} route, and the whole rendered output
 * is the Response string set during initialization. An empty command lists the known command
 * names. A name that parses as CommandEnum is answered from the processor's service status. Any
 * other text is handed to the processor's HTTP message handler and acknowledged with a fixed
 * message.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.GUI.MvvmLib;
using DORLELIO.Cliptest.Service.Runtime;
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace DORLELIO.Cliptest.Web.Pages {
    [Route("/api/{command}")]
    public class Api : ComponentBase
    {
        private const string DefaultErrorMessage = "No command specified - use commands for eventing or one of the following: ";
        private enum CommandEnum { 
            status,
            uptime
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.AddContent(0, Response);
        }

        [CascadingParameter(Name = "MainLayout")] public Shared.MainLayout MainLayout { get; set; }

        [Parameter] 
        public string Command { get; set; }

        private string Response { get; set; }

        protected override async Task OnInitializedAsync()
        {
            if (string.IsNullOrEmpty(Command))
            {
                // Enum.GetNames returns the names in order of value, so an empty command yields
                // the message followed by "status, uptime".
                Response = DefaultErrorMessage + string.Join(", ", Enum.GetNames(typeof(CommandEnum)));
                return;
            }

            // Parsing ignores case and also accepts numeric text. "0" selects status, while "7"
            // parses to an undefined value and lands in the default case.
            if (Enum.TryParse<CommandEnum>(Command, true, out var command))
            {
                switch (command)
                {
                    case CommandEnum.status:
                        var status = StaticProcessor.GetInstance().GetServiceStatus();
                        var json = System.Text.Json.JsonSerializer.Serialize(status);
                        Response = json ?? string.Empty;
                        break;
                    case CommandEnum.uptime:
                        // The value comes from the first status detail keyed ServiceUptime across
                        // all status messages. If no such detail exists, the JSON string "Not
                        // available" is returned.
                        var uptimeInfo = StaticProcessor.GetInstance().GetServiceStatus().StatusMessages
                                                                       .SelectMany(sm => sm.StatusDetails)
                                                                       .FirstOrDefault(sd => sd.Key == StatusDetailKeys.ServiceUptime)?.Value;
                        Response = System.Text.Json.JsonSerializer.Serialize(uptimeInfo??"Not available");
                        break;
                    default:
                        Response = System.Text.Json.JsonSerializer.Serialize($"Command {Command} not supported");
                        break;
                }
            }
            else
            {
                // Text that is not a command name is forwarded as an event. The success reply is
                // set whenever this call returns without throwing.
                StaticProcessor.GetInstance().HttpMessageReceived(Command);
                Response = $"Processed command {Command} successfully";
            }
        }
    }
}
