/*
 * Downloads one of two PDF files, shows a busy indicator meanwhile, then reports the outcome. Each
 * tap handler shows the indicator and passes a fixed URL to DownloadFile, which starts the
 * download on a background task and polls IsDownloading until the status stops being active. The
 * latest download is kept in File for AbortDownloading.
 */
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyVTUCSE.subject.Forth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class math4 : ContentPage
    {
        /// <summary>
        /// Replaced on each DownloadFile call, so only the latest download is kept.
        /// </summary>
        public IDownloadFile File;

        public math4()
        {
            InitializeComponent();
            BindingContext = new MainPageViewModel();
            BusyRow.IsVisible = false;
            CrossDownloadManager.Current.CollectionChanged += (sender, e) =>
            {
            };

        }

        /// <summary>
        /// Takes a full URL, not a file name; success is reported only when the download completed.
        /// </summary>
        public async void DownloadFile(string FileName)
        {
            await Task.Yield();

            // Polls off the UI thread and returns the status seen once polling stops.
            var status = await Task.Run(() => {
                var manager = CrossDownloadManager.Current;
                var file = File = manager.CreateDownloadFile(FileName);
                manager.Start(file, true);

                var isDownloading = true;
                // Loops while the status is active. RUNNING keeps it going, while COMPLETED,
                // CANCELED or FAILED ends it.
                while (isDownloading)
                {
                    isDownloading = IsDownloading(file);
                }
                return file.Status;
            });

            // Runs after the awaited task finishes, so the indicator is reset only once polling
            // has ended.
            activityIndicator.IsRunning = false;
            BusyRow.IsVisible= false;
            activityIndicator.IsVisible = false;
            if (status == DownloadFileStatus.COMPLETED)
                await DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
            else
                await DisplayAlert("Failed", "The file could not be downloaded", "OK");
        }

        public bool IsDownloading(IDownloadFile File)
        {
            // A null file counts as not downloading, which ends the polling loop at once.
            if (File == null)
                return false;

            switch (File.Status)
            {
                case DownloadFileStatus.INITIALIZED:
                // PAUSED counts as active, so a paused download keeps the loop polling.
                case DownloadFileStatus.PAUSED:
                case DownloadFileStatus.PENDING:
                case DownloadFileStatus.RUNNING:

                    return true;

                case DownloadFileStatus.COMPLETED:
                case DownloadFileStatus.CANCELED:
                case DownloadFileStatus.FAILED:

                    return false;

                default:
                    // A status not listed here throws, and inside DownloadFile that surfaces at
                    // the await.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Aborting Download Task
        /// </summary>
        public void AbortDownloading()
        {
            // Passes whichever download DownloadFile stored last.
            CrossDownloadManager.Current.Abort(File);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            string FileName = "http://notes-host.example/wp-content/uploads/2018/10/M4_Part1.pdf";
            // Not awaited, so the handler returns while the download runs.
            DownloadFile(FileName);
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            string FileName2 = "http://notes-host.example/wp-content/uploads/2018/10/M4_Part2.pdf";
            DownloadFile(FileName2);
        }
    }
}
