/*
 * Downloads one of two PDF notes on a tap and shows a busy row and a spinner until the download
 * ends. Each tap handler shows the indicators and a toast, then calls DownloadFile. DownloadFile
 * starts the file through the cross-platform download manager and, on a background thread, polls
 * IsDownloading until the file leaves every active state. It then hides the indicators and shows a
 * success or failure alert based on the final status. The file started last is kept in File so
 * AbortDownloading can cancel it.
 */
using System;
using System.Threading.Tasks;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyVTUCSE.subject.Second
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class electronics : ContentPage
    {
        /// <summary>
        /// Set by DownloadFile each time a download starts, so a second tap replaces the first file
        /// here.
        /// </summary>
        public IDownloadFile File;
        public electronics()
        {
            InitializeComponent();
            BindingContext = new MainPageViewModel();
            // Hidden at start; the tap handlers show it and DownloadFile hides it again.
            BusyRow.IsVisible = false;
            CrossDownloadManager.Current.CollectionChanged += (sender, e) =>
            {
            };
        }

        public async void DownloadFile(string FileName)
        {
            // Hands control back to the tap handler first, so the indicators it just turned on are
            // not held up by the work below.
            await Task.Yield();
            var status = await Task.Run(() =>
            {
                var downloadManager = CrossDownloadManager.Current;
                var file = File = downloadManager.CreateDownloadFile(FileName);
                downloadManager.Start(file, true);
                var isDownloading = true;
                // Re-reads the status with no delay until it is final; this runs inside Task.Run,
                // so the page is not blocked while it spins.
                while (isDownloading)
                {
                    isDownloading = IsDownloading(file);
                }
                return file.Status;
            });
            // Runs after the background loop ends, whatever the final status; canceled or failed
            // downloads get the failure alert.
            activityIndicator.IsRunning = false;
            BusyRow.IsVisible = false;
            activityIndicator.IsVisible = false;
            if (status == DownloadFileStatus.COMPLETED)
                await DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
            else
                await DisplayAlert("Failed", "The file could not be downloaded", "OK");
        }

        public bool IsDownloading(IDownloadFile File)
        {
            // A null file has no status, so it counts as not downloading.
            if (File == null)
            {
                return false;
            }

            // PAUSED counts as active, so a paused download keeps the loop waiting. Any status not
            // listed throws inside Task.Run and comes back out at the await in DownloadFile.
            switch (File.Status)
            {
                case DownloadFileStatus.INITIALIZED:
                case DownloadFileStatus.PAUSED:
                case DownloadFileStatus.PENDING:
                case DownloadFileStatus.RUNNING:
                    return true;
                case DownloadFileStatus.COMPLETED:
                case DownloadFileStatus.CANCELED:
                case DownloadFileStatus.FAILED:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        public void AbortDownloading()
        {
            // Aborts the file that DownloadFile started last.
            CrossDownloadManager.Current.Abort(File);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            string url = "http://notes-host.example/wp-content/uploads/2018/10/electronics_Part1.pdf";
            DownloadFile(url);
        }

        /// <summary>
        /// Same steps as the first handler, but for the second part of the notes.
        /// </summary>
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            string url = "http://notes-host.example/wp-content/uploads/2018/10/electronics_Part2.pdf";
            DownloadFile(url);
        }
    }
}
