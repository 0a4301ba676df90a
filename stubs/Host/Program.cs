/*
 * Stand-in for the capture host program, and the program's start:
 *   mono Host.exe CAPTURE_FILE [PREFERENCES_FOLDER]
 * It loads the plug-ins of its own folder, prints each output module, runs every output module
 * that takes the capture's kind of file on it, as the module's ThreadingMode asks, and prints the
 * results. Host.exe.config points the Relay plug-in at stubs/CloudServer.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObsaDex.ExtensibilityFramework.Plugins;
using ObsaDex.ExtensibilityFramework.Plugins.Output;

namespace Stubs.Host
{
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            if (args.Length < 1 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: Host.exe CAPTURE_FILE [PREFERENCES_FOLDER]");
                return 2;
            }

            var hostPath = typeof(Program).Assembly.Location;
            var preferences = args.Length > 1 ? args[1] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CaptureHost", "Plugins");
            var features = PluginLoader.Load(Path.GetDirectoryName(hostPath), preferences, hostPath);

            FileMetadata capture;
            try
            {
                capture = Describe(Path.GetFullPath(args[0]));
            }
            catch (Exception e)
            {
                // System.Drawing reports a file that is no image as out of memory, among others.
                Console.Error.WriteLine("Not an image or video capture: {0} ({1})", args[0], e.Message);
                return 2;
            }

            foreach (var output in features.GetModules<ObsaDexOutput>())
            {
                Console.WriteLine("Output: {0} ({1}; images {2}, videos {3})", output.Name, output.Description, output.SupportsImages, output.SupportsVideos);
                if (!output.SupportedFileFormats.Contains(capture.Format))
                {
                    continue;
                }

                var results = output.ThreadingMode == OutputThreadingMode.OutputUsingAsyncAwait
                    ? await output.TryOutputAsync(new[] { capture }, null, CancellationToken.None)
                    : output.TryOutput(new[] { capture }, null, CancellationToken.None);
                foreach (var result in results)
                {
                    Console.WriteLine("  {0}: {1} {2}", result.Result, result.Message, result.ClipboardData);
                }
            }

            return 0;
        }

        private static FileMetadata Describe(string path)
        {
            var format = FileFormatUtils.GetFileFormatFromExtension(Path.GetExtension(path));
            var size = new FileInfo(path).Length;
            if (format.IsOfType(FileFormatType.Video))
            {
                return new VideoMetadata(path, TimeSpan.Zero, size, new System.Windows.Size(0, 0), format);
            }

            using (var image = Image.FromFile(path))
            {
                return new ImageMetadata(path, size, new System.Windows.Size(image.Width, image.Height), format);
            }
        }
    }
}
