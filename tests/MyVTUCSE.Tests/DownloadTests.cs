/*
 * Runs the app in-process through the host against a shared notes server and taps through screens
 * by their printed labels. It checks downloads end to end: the bytes on disk, the toast and alert
 * text, and the busy indicators hidden afterwards. Further tests abort one of two running
 * downloads, make every subject page fail on a missing file, and check each page's IsDownloading
 * answer for every status.
 */
using System;
using System.IO;
using System.Linq;
using FormsHost;
using MyVTUCSE.subject.First;
using MyVTUCSE.subject.Second;
using Plugin.DownloadManager.Abstractions;
using Xamarin.Forms;
using Xunit;

namespace MyVTUCSE.Tests
{
    /// <summary>
    /// xUnit creates one NotesServerFixture for all tests of this class and passes it to each
    /// constructor.
    /// </summary>
    public class DownloadTests : IClassFixture<NotesServerFixture>
    {
        /// <summary>
        /// Alert lines as the host prints them: title, message and the button chosen.
        /// </summary>
        const string Stored = "(alert) Success: Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS [OK]";
        const string Failed = "(alert) Failed: The file could not be downloaded [OK]";
        readonly NotesServerFixture server;

        public DownloadTests(NotesServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void TappingAPartDownloadsItsNotes()
        {
            // A fixed seed gives the same 100,000 bytes on each run. The old copy is deleted, so a
            // file left from an earlier run can't satisfy the comparison.
            var notes = new byte[100_000];
            new Random(7).NextBytes(notes);
            server.Serve("Physics.pdf", notes);
            Directory.CreateDirectory("downloads");
            File.Delete("downloads/Physics.pdf");
            var output = Steps.Start();
            Steps.Tap("ENGINEERING PHYSICS");
            Host.WaitIdle();

            // The host lists tappable images by file name; tapping this one starts the download
            // checked below.
            Steps.Tap("oneone.jpg");
            Host.WaitIdle();

            Assert.Contains("(toast) Downloading...", output.ToString());
            Assert.Equal(notes, File.ReadAllBytes("downloads/Physics.pdf"));
            AssertFinished((physics)Steps.CurrentPage, output, Stored);
            Assert.Equal(DownloadFileStatus.COMPLETED, ((physics)Steps.CurrentPage).File.Status);
        }

        [Fact]
        public void AbortDownloadingCancelsTheRunningDownloadAndTheOtherPartGoesOn()
        {
            var notes = new byte[10_000];
            new Random(3).NextBytes(notes);
            server.Serve("Chem_Part1.pdf", notes);
            server.Serve("Chem_Part2.pdf", new byte[10]);
            Directory.CreateDirectory("downloads");
            File.Delete("downloads/Chem_Part1.pdf");
            var output = Steps.Start();
            Steps.Tap("Second.png");
            Host.WaitIdle();
            Steps.Tap("ENGINEERING CHEMISTRY");
            Host.WaitIdle();
            var page = (chemistry)Steps.CurrentPage;
            // A stopped server takes the requests and never answers, so the downloads keep running.
            Steps.Run("kill", $"-STOP {server.Server.Id}");
            try
            {
                Steps.Tap("oneone.jpg");
                Steps.WaitUntil(() => page.File?.Status == DownloadFileStatus.RUNNING);
                // The next tap replaces page.File, so first keeps the earlier transfer while
                // page.File names the later one.
                var first = page.File;
                Steps.Tap("oneone.jpg", 1);
                Steps.WaitUntil(() => page.File != first && page.File.Status == DownloadFileStatus.RUNNING);

                // Only the later file is aborted: it turns CANCELED and the page shows the failure
                // alert while first stays RUNNING. Once the server resumes, first completes with
                // its bytes and the success alert.
                Host.Invoke(page.AbortDownloading);

                Assert.Equal(DownloadFileStatus.CANCELED, page.File.Status);
                Steps.WaitUntil(() => output.ToString().Contains(Failed));
                Assert.Equal(DownloadFileStatus.RUNNING, first.Status);
                Assert.DoesNotContain(Stored, output.ToString());
            }
            finally
            {
                // Resumes the server even when an assertion fails, so it isn't left stopped for
                // the other tests.
                Steps.Run("kill", $"-CONT {server.Server.Id}");
            }
            Host.WaitIdle();
            AssertFinished(page, output, Stored);
            Assert.Equal(notes, File.ReadAllBytes("downloads/Chem_Part1.pdf"));
        }

        [Fact]
        public void AFileTheServerLacksFailsOnEverySubjectPage()
        {
            // Empties the served folder so that every request gets 404.
            foreach (var served in Directory.GetFiles(server.Folder, "*", SearchOption.AllDirectories))
                File.Delete(served);
            var output = Steps.Start();
            var pages = 0;
            foreach (var semester in new[] { "First.png", "Second.png", "third.png", "fort.png" })
            {
                Steps.Tap(semester);
                Host.WaitIdle();
                string screen = null;
                Host.Invoke(() => screen = Host.Screen());
                // Subject rows are the numbered lines after the drawer's closing "--". For "[12]
                // CIVIL ENGINEERING", IndexOf(']') is 3, so the name starts at index 5.
                var subjects = screen.Split(Environment.NewLine).SkipWhile(l => l != "--").Where(l => l.StartsWith("[")).Select(l => l.Substring(l.IndexOf(']') + 2));
                foreach (var subject in subjects.ToList())
                {
                    Steps.Tap(subject);
                    Host.WaitIdle();
                    // Clears the capture so that the alert checked below is this page's own.
                    output.GetStringBuilder().Clear();

                    Steps.Tap("one.jpg");
                    Host.WaitIdle();

                    var page = (ContentPage)Steps.CurrentPage;
                    // Uses dynamic because the subject pages share no declared type here that
                    // exposes File.
                    IDownloadFile file = ((dynamic)page).File;
                    Assert.Equal(DownloadFileStatus.FAILED, file.Status);
                    AssertFinished(page, output, Failed);
                    Assert.DoesNotContain(Stored, output.ToString());
                    Host.Command("back");
                    Host.WaitIdle();
                    pages++;
                }
            }
            // The four semester lists hold 5, 4, 6 and 6 subjects, 21 in all.
            Assert.Equal(21, pages);
        }

        [Fact]
        public void EverySubjectPageMapsEachStatus()
        {
            // Finds every ContentPage subclass in the subject namespaces; the count must match the
            // 21 pages reached by tapping.
            var pages = typeof(App).Assembly.GetTypes().Where(t => t.Namespace?.StartsWith("MyVTUCSE.subject.") == true && t.IsSubclassOf(typeof(ContentPage)));
            Assert.Equal(21, pages.Count());
            foreach (var type in pages)
            {
                dynamic page = null;
                Host.Invoke(() => page = Activator.CreateInstance(type));
                // The four unfinished statuses count as downloading, while the three final ones
                // and null don't. An undefined value such as 99 must throw.
                foreach (var status in new[] { DownloadFileStatus.INITIALIZED, DownloadFileStatus.PAUSED, DownloadFileStatus.PENDING, DownloadFileStatus.RUNNING })
                    Assert.True(page.IsDownloading(new Fixed(status)), $"{type.Name} {status}");
                foreach (var status in new[] { DownloadFileStatus.COMPLETED, DownloadFileStatus.CANCELED, DownloadFileStatus.FAILED })
                    Assert.False(page.IsDownloading(new Fixed(status)), $"{type.Name} {status}");
                Assert.False(page.IsDownloading(null));
                Assert.Throws<ArgumentOutOfRangeException>(() => page.IsDownloading(new Fixed((DownloadFileStatus)99)));
            }
        }

        /// <summary>
        /// Reads the spinner and BusyRow on the UI thread, where Forms elements are touched, and
        /// then checks the captured alert.
        /// </summary>
        static void AssertFinished(ContentPage page, StringWriter output, string alert)
        {
            Host.Invoke(() =>
            {
                Assert.False(page.FindByName<ActivityIndicator>("activityIndicator").IsVisible);
                Assert.False(page.FindByName<StackLayout>("BusyRow").IsVisible);
            });
            Assert.Contains(alert, output.ToString());
        }

        class Fixed : IDownloadFile
        {
            public Fixed(DownloadFileStatus status) => Status = status;

            public DownloadFileStatus Status { get; }
        }
    }
}
