/*
 * Downloads online videos to disk with YoutubeExplode. DownloaderModel only serves the page on
 * GET. YTubeDownloaderService writes to fixed file names in a folder. It prefers a stream that
 * already holds both video and audio. Otherwise it fetches separate video and audio streams and
 * joins them with ffmpeg through Xabe.FFmpeg. YouTubeVideoDownloader saves only the muxed stream
 * under a cleaned-up title, or a given name, and returns the path. The two classes share no state,
 * and each creates its own YoutubeClient.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Threading.Tasks;
using YoutubeExplode;
using YoutubeExplode.Videos.Streams;
using YoutubeExplode.Videos;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

using Xabe.FFmpeg;


namespace ZenbeRio.Pages.HouseKeep.YTubeDownloader
{
    public class DownloaderModel : PageModel
    {
        public void OnGet() { }
    }

    public class YTubeDownloaderService
    {

        public async Task DownloadVideoAsync(string videoUrl, string outputFolder)
        {
            

            // These names are fixed, so each call into the same folder overwrites the previous
            // output and temp files.
            string finalOutputPath = Path.Combine(outputFolder, "output.mp4");
            string tempVideoPath = Path.Combine(outputFolder, "temp_video.mp4");
            string tempAudioPath = Path.Combine(outputFolder, "temp_audio.mp3");

            try
            {
                var youtube = new YoutubeClient();
                var videoId = VideoId.Parse(videoUrl);
                StreamManifest streamManifest = await youtube.Videos.Streams.GetManifestAsync(videoId);

                // Try to get muxed (video+audio) stream first
                var muxedStream = streamManifest.GetMuxedStreams().GetWithHighestVideoQuality();
                // A muxed stream already holds audio, so it is written straight to output.mp4 and
                // the method ends without using ffmpeg.
                if (muxedStream != null)
                {
                    await youtube.Videos.Streams.DownloadAsync(muxedStream, finalOutputPath);
                    return;
                }

                // Otherwise get video-only and audio-only streams and mux manually
                var videoStream = streamManifest.GetVideoOnlyStreams().GetWithHighestVideoQuality();
                var audioStream = streamManifest.GetAudioOnlyStreams().GetWithHighestBitrate();

                // The streams are downloaded and joined only when both are present. Otherwise the
                // method finishes without writing output.mp4.
                if (videoStream != null && audioStream != null)
                {
                    // Download video
                    await youtube.Videos.Streams.DownloadAsync(videoStream, tempVideoPath);
                    // Download audio
                    await youtube.Videos.Streams.DownloadAsync(audioStream, tempAudioPath);

                    // Set path to ffmpeg executable
                    FFmpeg.SetExecutablesPath(@"C:\ffmpeg\bin", "ffmpeg", "ffprobe");

                    // Mux video and audio into final output
                    var conversion = FFmpeg.Conversions.New()
                        .AddParameter($"-i \"{tempVideoPath}\" -i \"{tempAudioPath}\" -c:v copy -c:a aac \"{finalOutputPath}\"");

                    // Start runs ffmpeg with both temp files as inputs. It copies the video track
                    // as it is, encodes the MP3 audio to AAC, and writes output.mp4.
                    await conversion.Start();

                    // Clean up temp files
                    SafeDelete(tempVideoPath);
                    // The temp files are deleted only after the awaited conversion, because ffmpeg
                    // reads both files until it finishes.
                    SafeDelete(tempAudioPath);
                }

            }
            catch (Exception ex)
            {
                // Errors are written to the console and rethrown, so the caller sees the failure.
                Console.WriteLine("Error: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Checking for the file first means a path with no file is skipped.
        /// </summary>
        private void SafeDelete(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }
    }
    /// <summary>
    /// Reuses one YoutubeClient for all calls on the instance and downloads only the muxed stream.
    /// </summary>
    public class YouTubeVideoDownloader
    {
        private readonly YoutubeClient _youtube;

        public YouTubeVideoDownloader()
        {
            _youtube = new YoutubeClient();
        }

        public async Task<string> DownloadVideoAsync(string videoUrl, string saveFolder, string? fileName = null)
        {
            // The video metadata is fetched only for its title, which is used when no fileName is
            // given.
            var video = await _youtube.Videos.GetAsync(videoUrl);
            var streamManifest = await _youtube.Videos.Streams.GetManifestAsync(videoUrl);
            var streamInfo = streamManifest.GetMuxedStreams().GetWithHighestVideoQuality();

            // Characters that Windows forbids in file names become underscores. For example, the
            // title "A/B: C?" becomes "A_B_ C_".
            fileName = Regex.Replace(fileName ?? video.Title, @"[\\/:*?""<>|]", "_");
            // The .mp4 extension is always appended to the cleaned name.
            var filePath = Path.Combine(saveFolder, fileName + ".mp4");

            await _youtube.Videos.Streams.DownloadAsync(streamInfo, filePath);
            // Returns the full path so the caller can find the saved file.
            return filePath;
        }
    }

}
