/*
 * Gives the tests a local Azure Storage emulator. StartAsync either finds one already answering on
 * the blob port and returns an instance that owns no process, or walks up from the test binaries
 * to the folder holding Milefen.sln, starts the azurite script found there, drains its output, and
 * waits until the blob and table ports accept connections. Dispose stops only a process this
 * instance started.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Galsavel.Milefen.Tests
{
    /// <summary>
    /// Azurite (blob 10000, queue 10001, table 10002, kept in memory) from the web site's
    /// node_modules, for the settings' development storage; one already listening is reused.
    /// </summary>
    public sealed class AzuriteProcess : IDisposable
    {
        private Process _process;

        public static async Task<AzuriteProcess> StartAsync()
        {
            var azurite = new AzuriteProcess();
            // Nothing is started here, so _process stays null and Dispose leaves the running
            // emulator alone.
            if (Listening(10000)) return azurite;
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Milefen.sln"))) root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            var start = new ProcessStartInfo(Path.Combine(root, "src/Galsavel/Milefen/UI/WebAdmin/node_modules/.bin/azurite"),
                "--silent --inMemoryPersistence --blobHost 127.0.0.1 --queueHost 127.0.0.1 --tableHost 127.0.0.1 --skipApiVersionCheck --disableTelemetry")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            azurite._process = Process.Start(start);
            // The handlers do nothing, but BeginOutputReadLine and BeginErrorReadLine keep reading
            // both redirected pipes, so a full pipe buffer cannot block the emulator.
            azurite._process.OutputDataReceived += (s, e) => { };
            azurite._process.ErrorDataReceived += (s, e) => { };
            azurite._process.BeginOutputReadLine();
            azurite._process.BeginErrorReadLine();
            // Polls up to 150 times at 200 ms, about 30 seconds. After that it returns anyway and
            // throws nothing; a slow start only shows up later as failing storage calls.
            for (var i = 0; i < 150 && !(Listening(10000) && Listening(10002)); i++) await Task.Delay(200);
            return azurite;
        }

        private static bool Listening(int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    // A refused connection throws SocketException, which counts as not listening.
                    client.Connect("127.0.0.1", port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            // Kill(true) ends the process together with its descendants.
            if (_process != null && !_process.HasExited) _process.Kill(true);
            _process?.Dispose();
        }
    }
}
