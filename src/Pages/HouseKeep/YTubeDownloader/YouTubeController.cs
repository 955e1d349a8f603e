using Microsoft.AspNetCore.Mvc;
using Microsoft.Net.Http.Headers;

namespace ZenbeRio.Pages.HouseKeep.YTubeDownloader
{
    // Serves the Downloader page's script: the video file with its name, or the error as plain text.
    [ApiController]
    [Route("api/youtube")]
    public class YouTubeController : ControllerBase
    {
        [HttpGet("download")]
        public async Task<IActionResult> Download(string url, string? name)
        {
            try
            {
                var filePath = await new YouTubeVideoDownloader().DownloadVideoAsync(url, Directory.CreateTempSubdirectory().FullName, name);
                // The script reads the name from a plain filename= parameter.
                Response.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = Path.GetFileName(filePath) }.ToString();
                return File(new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.DeleteOnClose), "video/mp4");
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }
    }
}
