using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using FormsHost;
using Xamarin.Forms;
using Xunit;

// The app's platform, its UI thread and the console are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyVTUCSE.Tests
{
    /// <summary>
    /// What a user does and sees through the stand-in host.
    /// </summary>
    static class Steps
    {
        /// <summary>
        /// Starts the app in the host, with what the host prints from now on caught in the result.
        /// </summary>
        public static StringWriter Start()
        {
            var output = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(output));
            Host.Start();
            return output;
        }

        /// <summary>
        /// Taps the first item of the current screen whose line holds the text, or the one after
        /// as many such items as skip says.
        /// </summary>
        public static void Tap(string text, int skip = 0)
        {
            string screen = null;
            Host.Invoke(() => screen = Host.Screen());
            var line = screen.Split(Environment.NewLine).Where(l => l.StartsWith("[") && l.Contains(text)).ElementAt(skip);
            Host.Command(line.Substring(1, line.IndexOf(']') - 1));
        }

        public static MainPage Drawer => (MainPage)Host.App.MainPage;

        public static Page CurrentPage => ((NavigationPage)Drawer.Detail).CurrentPage;

        public static void WaitUntil(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(30), "timed out");
                Thread.Sleep(20);
            }
        }

        public static void Run(string file, string arguments)
        {
            using var process = Process.Start(file, arguments);
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }
    }

    /// <summary>
    /// The stand-in notes server on a free port of 127.0.0.1, serving a folder of this test's own,
    /// and set as this process's http_proxy.
    /// </summary>
    public sealed class NotesServerFixture : IDisposable
    {
        public readonly string Folder = Directory.CreateTempSubdirectory().FullName;
        public readonly Process Server;

        public NotesServerFixture()
        {
            var listening = new ManualResetEventSlim();
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "NotesServer.dll"));
            start.ArgumentList.Add(Folder);
            start.ArgumentList.Add("0");
            Server = new Process { StartInfo = start };
            Server.OutputDataReceived += (sender, e) =>
            {
                var at = e.Data?.IndexOf("http://127.0.0.1:") ?? -1;
                if (at >= 0 && !listening.IsSet)
                {
                    Environment.SetEnvironmentVariable("http_proxy", e.Data.Substring(at));
                    listening.Set();
                }
            };
            Server.Start();
            Server.BeginOutputReadLine();
            Assert.True(listening.Wait(TimeSpan.FromSeconds(30)), "the notes server did not start");
        }

        /// <summary>
        /// Serves the bytes at /wp-content/uploads/2018/10/NAME, where the pages' URLs point.
        /// </summary>
        public void Serve(string name, byte[] bytes)
        {
            var path = Path.Combine(Folder, "wp-content", "uploads", "2018", "10", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }

        public void Dispose()
        {
            Server.Kill();
            Server.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }
}
