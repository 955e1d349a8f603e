// Stand-in for Xabe.FFmpeg: only FFmpeg.SetExecutablesPath, FFmpeg.Conversions.New().AddParameter(...) and
// .Start(), which runs the ffmpeg program with the given parameters.
using System.Diagnostics;

namespace Xabe.FFmpeg
{
    public static class FFmpeg
    {
        internal static string ExecutablePath { get; private set; } = "ffmpeg";

        public static Conversions Conversions { get; } = new();

        // The executable in the given folder, else the one of that name on PATH.
        public static void SetExecutablesPath(string directoryWithFFmpegAndFFprobe, string ffmpegExecutableName = "ffmpeg", string ffprobeExecutableName = "ffprobe")
        {
            var inFolder = Path.Combine(directoryWithFFmpegAndFFprobe, ffmpegExecutableName);
            ExecutablePath = File.Exists(inFolder) ? inFolder : ffmpegExecutableName;
        }
    }

    public class Conversions
    {
        public Conversion New() => new();
    }

    public class Conversion
    {
        readonly List<string> parameters = new();

        public Conversion AddParameter(string parameter)
        {
            parameters.Add(parameter);
            return this;
        }

        // Runs ffmpeg (-n: an existing output file is never overwritten) and throws with its error output when it fails.
        public async Task Start()
        {
            var info = new ProcessStartInfo(FFmpeg.ExecutablePath, "-n " + string.Join(" ", parameters)) { RedirectStandardError = true };
            using var process = Process.Start(info)!;
            var errors = process.StandardError.ReadToEndAsync();
            await process.WaitForExitAsync();
            if (process.ExitCode != 0)
                throw new InvalidOperationException(await errors);
        }
    }
}
