using System;
using System.IO;
using System.Linq;
using FormsHost;
using MyVTUCSE.subject.First;
using Plugin.DownloadManager.Abstractions;
using Xamarin.Forms;
using Xunit;

namespace MyVTUCSE.Tests
{
    public class DownloadTests : IClassFixture<NotesServerFixture>
    {
        const string Stored = "(alert) Success: Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS [OK]";
        readonly NotesServerFixture server;

        public DownloadTests(NotesServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void TappingAPartDownloadsItsNotes()
        {
            var notes = new byte[100_000];
            new Random(7).NextBytes(notes);
            server.Serve("Physics.pdf", notes);
            Directory.CreateDirectory("downloads");
            File.Delete("downloads/Physics.pdf");
            var output = Steps.Start();
            Steps.Tap("ENGINEERING PHYSICS");
            Host.WaitIdle();

            Steps.Tap("oneone.jpg");
            Host.WaitIdle();

            Assert.Contains("(toast) Downloading...", output.ToString());
            Assert.Equal(notes, File.ReadAllBytes("downloads/Physics.pdf"));
            AssertFinished((physics)Steps.CurrentPage, output);
            Assert.Equal(DownloadFileStatus.COMPLETED, ((physics)Steps.CurrentPage).File.Status);
        }

        [Fact]
        public void AbortDownloadingCancelsTheRunningDownload()
        {
            server.Serve("civil_Part1.pdf", new byte[10]);
            var output = Steps.Start();
            Steps.Tap("CIVIL ENGINEERING");
            Host.WaitIdle();
            var page = (civil)Steps.CurrentPage;
            // A stopped server takes the request and never answers, so the download keeps running.
            Steps.Run("kill", $"-STOP {server.Server.Id}");
            try
            {
                Steps.Tap("oneone.jpg");
                Steps.WaitUntil(() => page.File?.Status == DownloadFileStatus.RUNNING);

                Host.Invoke(page.AbortDownloading);

                Assert.Equal(DownloadFileStatus.CANCELED, page.File.Status);
                Host.WaitIdle();
                AssertFinished(page, output);
            }
            finally
            {
                Steps.Run("kill", $"-CONT {server.Server.Id}");
            }
        }

        [Fact]
        public void AFileTheServerLacksFailsAndThePageFinishes()
        {
            var output = Steps.Start();
            Steps.Tap("ENGINEERING MATHEMATICS-I");
            Host.WaitIdle();

            Steps.Tap("oneone.jpg");
            Host.WaitIdle();

            var page = (math1)Steps.CurrentPage;
            Assert.Equal(DownloadFileStatus.FAILED, page.File.Status);
            AssertFinished(page, output);
        }

        [Fact]
        public void EverySubjectPageMapsEachStatus()
        {
            var pages = typeof(App).Assembly.GetTypes().Where(t => t.Namespace?.StartsWith("MyVTUCSE.subject.") == true && t.IsSubclassOf(typeof(ContentPage)));
            Assert.Equal(21, pages.Count());
            foreach (var type in pages)
            {
                dynamic page = null;
                Host.Invoke(() => page = Activator.CreateInstance(type));
                foreach (var status in new[] { DownloadFileStatus.INITIALIZED, DownloadFileStatus.PAUSED, DownloadFileStatus.PENDING, DownloadFileStatus.RUNNING })
                    Assert.True(page.IsDownloading(new Fixed(status)), $"{type.Name} {status}");
                foreach (var status in new[] { DownloadFileStatus.COMPLETED, DownloadFileStatus.CANCELED, DownloadFileStatus.FAILED })
                    Assert.False(page.IsDownloading(new Fixed(status)), $"{type.Name} {status}");
                Assert.False(page.IsDownloading(null));
                Assert.Throws<ArgumentOutOfRangeException>(() => page.IsDownloading(new Fixed((DownloadFileStatus)99)));
            }
        }

        static void AssertFinished(ContentPage page, StringWriter output)
        {
            Host.Invoke(() =>
            {
                Assert.False(page.FindByName<ActivityIndicator>("activityIndicator").IsVisible);
                Assert.False(page.FindByName<StackLayout>("DownlaodName").IsVisible);
            });
            Assert.Contains(Stored, output.ToString());
        }

        class Fixed : IDownloadFile
        {
            public Fixed(DownloadFileStatus status) => Status = status;

            public DownloadFileStatus Status { get; }
        }
    }
}
