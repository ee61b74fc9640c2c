/*
 * Downloads a fixed PDF when the page is tapped, showing a busy indicator and toast meanwhile,
 * then reports the result in an alert. DownloadFile starts the file on a background task and polls
 * IsDownloading until its status leaves the in-progress set, then hides the indicators. The
 * started file is kept in File so AbortDownloading can cancel it.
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
    public partial class math2 : ContentPage
    {
        /// <summary>
        /// Set when a download starts; AbortDownloading passes whatever this holds to the manager.
        /// </summary>
        public IDownloadFile File;

        public math2()
        {
            InitializeComponent();

            BindingContext = new MainPageViewModel();

            // Stays hidden until the tap handler starts a download.
            BusyRow.IsVisible = false;

            CrossDownloadManager.Current.CollectionChanged += (sender, e) =>
            {
            };
        }

        public async void DownloadFile(string FileName)
        {
            // Lets the tap handler return before the download work begins.
            await Task.Yield();

            var status = await Task.Run(() =>
            {
                var dlm = CrossDownloadManager.Current;
                // Assigns both the local and the field, so the page can later abort this download.
                var file = File = dlm.CreateDownloadFile(FileName);
                dlm.Start(file, true);

                var isDownloading = true;
                // Keeps checking on the background thread until the status is final; PAUSED counts
                // as in progress, so a paused file keeps this running.
                while (isDownloading)
                {
                    isDownloading = IsDownloading(file);
                }
                return file.Status;
            });
            activityIndicator.IsRunning = false;
            BusyRow.IsVisible = false;
            activityIndicator.IsVisible = false;

            // Only COMPLETED counts as success; CANCELED and FAILED both show the failure alert.
            if (status == DownloadFileStatus.COMPLETED)
                await DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
            else
                await DisplayAlert("Failed", "The file could not be downloaded", "OK");
        }

        public bool IsDownloading(IDownloadFile File)
        {
            // A null file counts as finished, which ends the polling loop.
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
                    // Any unlisted status throws, faulting the background task.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void AbortDownloading()
        {
            CrossDownloadManager.Current.Abort(File);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            var FileName="http://notes-host.example/wp-content/uploads/2018/10/2MAT.pdf";
            DownloadFile(FileName);
        }
    }
}
