/*
 * Serves the global print processor configuration over HTTP. GET serializes Settings.Configuration
 * to JSON, and POST passes the posted model to Settings.Configuration.FromJson. Both actions
 * answer with a Result envelope, where Error 0 means success and -1 means failure.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using DORLELIO.PrintProcessor.Base.DataTypes.Settings;
using DORLELIO.PrintProcessor.Base.DataTypes.Web;
using DORLELIO.PrintProcessor.Base.Misc;

namespace DORLELIO.PrintProcessor.WebInterface.Controllers
{
    public class ConfigurationController : Controller
    {
        [HttpGet]
        public IActionResult GetConfiguration()
        {
            // The JSON text becomes the Data string of a second serialized Result, so clients must
            // decode the response twice. A null or empty string is treated as a failed load.
            var request = Settings.Configuration.ToJson();

            // Was not able to get a valid json string
            if (string.IsNullOrEmpty(request))
                return BadRequest((JsonConvert.SerializeObject(new Result { Error = -1, Data = "Settings could not be loaded." }))); 
            
            // Able to get the json return to user
            return Ok(JsonConvert.SerializeObject(new Result { Error = 0, Data = request }));
        }

        /// <summary>
        /// Success depends only on the boolean returned by FromJson.
        /// </summary>
        [HttpPost]
        public IActionResult SetConfiguration([FromBody]ConfigModel args)
        {
            // Set configuration ok
            if(Settings.Configuration.FromJson(args))
                return Ok(JsonConvert.SerializeObject(new Result { Error = 0, Data = "Settings could be written successfully" }));

            // Unable to set configuration
            return BadRequest(new Result { Error = -1, Data = "Settings could not be written to service" }); 
        }
    }
}
