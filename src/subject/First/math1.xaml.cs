/*
 * Downloads one of two PDF files when the user taps, and shows a busy row and an activity
 * indicator while the download runs. Each tap handler shows the indicator and a toast, then calls
 * DownloadFile. DownloadFile starts the download on a background task and polls IsDownloading
 * until the status is no longer active. The last file started is kept in File, which
 * AbortDownloading uses. When polling ends, the indicator is hidden and an alert reports the
 * outcome.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyVTUCSE;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
namespace MyVTUCSE.subject.First
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class math1 : ContentPage
    {
        public IDownloadFile File;
        public math1()
        {
            InitializeComponent();
            BusyRow.IsVisible = false;
            BindingContext = new MainPageViewModel();
            CrossDownloadManager.Current.CollectionChanged += (sender, e) => {

            };
            
        }
        public async void DownloadFile(string FileName)
        {
            // Yielding hands control back to the tap handler at once, and the polling runs on a
            // thread-pool thread so it does not block the UI.
            await Task.Yield();
            var status = await Task.Run(() =>
            {
                var downloadManager = CrossDownloadManager.Current;
                // Storing the file in the field lets AbortDownloading reach it, and a second tap
                // replaces the earlier file.
                var file = File = downloadManager.CreateDownloadFile(FileName);
                downloadManager.Start(file, true);
                var isDownloading = true;
                // The loop spins with no delay, and PAUSED counts as active, so a paused download
                // keeps it running.
                while (isDownloading)
                {
                    isDownloading = IsDownloading(file);
                }
                return file.Status;
            
            });
            // After the await the code resumes on the captured UI context, which is why it can
            // change the controls here.
            activityIndicator.IsRunning = false;
            BusyRow.IsVisible = false;
            activityIndicator.IsVisible = false;
            // The loop only ends on leaving an active status; only COMPLETED is reported as
            // stored.
            if (status == DownloadFileStatus.COMPLETED)
                await DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
            else
                await DisplayAlert("Failed", "The file could not be downloaded", "OK");
        }
        /// <summary>
        /// A null file counts as not downloading, and an unlisted status throws, which would
        /// surface at the await in DownloadFile.
        /// </summary>
        public bool IsDownloading(IDownloadFile File)
        {
            if (File == null)
                return false;
            switch (File.Status)
            {
                case DownloadFileStatus.INITIALIZED:
                case DownloadFileStatus.PENDING:
                case DownloadFileStatus.RUNNING:
                case DownloadFileStatus.PAUSED:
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
            activityIndicator.IsRunning = true;
            BusyRow.IsVisible = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            string url = "http://notes-host.example/wp-content/uploads/2018/10/M1_Part1.pdf";
            DownloadFile(url);
        }

        /// <summary>
        /// This does the same as the handler above and differs only in which file it requests.
        /// </summary>
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;
            BusyRow.IsVisible = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            string url = "http://notes-host.example/wp-content/uploads/2018/10/M1_Part2.pdf";
            DownloadFile(url);
        }
    }
}
