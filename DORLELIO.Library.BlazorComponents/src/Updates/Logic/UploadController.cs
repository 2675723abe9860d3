using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace DORLELIO.Library.BlazorComponents.Updates.Logic;

/// <summary>
/// Upload controller.
/// </summary>
[Route("api/[controller]/[action]")]
public class UploadController : Controller
{
    /// <summary>
    /// Gets or sets the hosting environment.
    /// </summary>
    /// <value>
    /// The hosting environment.
    /// </value>
    public IWebHostEnvironment HostingEnvironment { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="UploadController"/> class.
    /// </summary>
    /// <param name="hostingEnvironment">The hosting environment.</param>
    public UploadController(IWebHostEnvironment hostingEnvironment)
    {
        HostingEnvironment = hostingEnvironment;
    }

    /// <summary>
    /// Save the uploaded file.
    /// </summary>
    /// <param name="file">The file to save.</param>
    /// <returns>An empty result</returns>
    [HttpPost]
    public async Task<IActionResult> Save(IFormFile file)
    {
        if (file != null)
        {
            try
            {
                // The folder is created on first upload, so it need not exist beforehand.
                if (!Directory.Exists(UpdateHelper.UploadFolder))
                {
                    Directory.CreateDirectory(UpdateHelper.UploadFolder);
                }

                var fileContent = ContentDispositionHeaderValue.Parse(file.ContentDisposition);
                // Quotes are trimmed from the header's file name, and only its last path segment
                // is kept before it is combined with UploadFolder.
                var fileName = Path.GetFileName(fileContent.FileName.Trim('"'));
                // FileMode.Create replaces an earlier upload with the same name.
                var physicalPath = Path.Combine(UpdateHelper.UploadFolder, fileName);
                using FileStream fileStream = new FileStream(physicalPath, FileMode.Create);

                await file.CopyToAsync(fileStream); // Copy the file to the given physical path asynchronously.
            }
            catch
            {
                // A failure yields status 500 with fixed text, and the exception is neither logged
                // nor returned.
                Response.StatusCode = 500;
                await Response.WriteAsync("some error message"); // Write the error message to the response.
            }
        }
        // A request with no file also gets this empty result with a success status.
        return new EmptyResult(); // Return empty result
    }

    /// <summary>
    /// Remove the uploaded file.
    /// </summary>
    /// <param name="fileToRemove">The file to remove.</param>
    /// <returns>An empty result</returns>
    [HttpPost]
    public ActionResult Remove(string fileToRemove)
    {
        if (fileToRemove != null)
        {
            try
            {
                // Only the last path segment of the given name is combined with UploadFolder.
                var fileName = Path.GetFileName(fileToRemove); // Get the file name from the provided info.
                var physicalPath = Path.Combine(UpdateHelper.UploadFolder, fileName); // Initialize the phisical path for the server.
                // A file that does not exist is not an error, and the response is the same empty
                // result.
                if (System.IO.File.Exists(physicalPath))
                {
                    System.IO.File.Delete(physicalPath); // Delete the file.
                }
            }
            catch
            {
                Response.StatusCode = 500;
                Response.WriteAsync("some error message"); // Write the error message to the response.
            }
        }
        return new EmptyResult(); // Return empty result
    }

    /// <summary>
    /// Downloads the specified name.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns>A file</returns>
    [HttpGet]
    [Route("{name}")]
    public ActionResult Download(string name)
    {
        // Files are read from UpdateFolder, not UploadFolder, and only the last segment of name is
        // used. FileMode.Open throws when the file does not exist, and FileStreamResult disposes
        // the stream after writing it.
        var stream = new FileStream(Path.Combine(UpdateHelper.UpdateFolder, Path.GetFileName(name)), FileMode.Open);
        var resultUpload = new FileStreamResult(stream, "text/plain")
        {
            FileDownloadName = name
        };

        return resultUpload;
    }
}
