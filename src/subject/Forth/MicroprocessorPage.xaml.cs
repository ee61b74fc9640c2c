/*
 * Lets the user tap to download one of two PDF files from fixed URLs through the cross-platform
 * download manager, with a busy indicator shown while it runs. Each tap handler shows the
 * indicator and a toast, then calls DownloadFile. DownloadFile starts the download on a background
 * task and polls IsDownloading until the status stops changing, then hides the indicator and shows
 * the result. The most recent download is kept in File, which AbortDownloading hands to the
 * manager.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;

namespace MyVTUCSE.subject.Forth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MicroprocessorPage : ContentPage
    {
        /// <summary>
        /// Overwritten by every DownloadFile call, so if two downloads are in flight, only the
        /// later one can be aborted.
        /// </summary>
        public IDownloadFile File;
        public MicroprocessorPage()
        {

            InitializeComponent();
            BindingContext = new MainPageViewModel();

            BusyRow.IsVisible = false;

            CrossDownloadManager.Current.CollectionChanged += (sender, e) =>
            {

            };

        }


        /// <summary>
        /// Because it is async void, the tap handlers cannot await it and return as soon as it
        /// first yields.
        /// </summary>
        public async void DownloadFile(string FileName)
        {
            await Task.Yield();

            var status = await Task.Run(() =>
            {
                var downloadManager = CrossDownloadManager.Current;

                var file = File = downloadManager.CreateDownloadFile(FileName);

                downloadManager.Start(file, true);

                var isDownloading = true;

                // Re-checks the status with no delay until a terminal state is reached; Task.Run
                // keeps this loop off the UI thread.
                while (isDownloading)
                {
                    isDownloading = IsDownloading(file);
                }
                return file.Status;
            });
            // Reached after the loop ends, whether the file completed, was canceled or failed; the
            // success alert shows only for a completed file.
            activityIndicator.IsRunning = false;
            BusyRow.IsVisible = false;
            activityIndicator.IsVisible = false;

            if (status == DownloadFileStatus.COMPLETED)
                await DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
            else
                await DisplayAlert("Failed", "The file could not be downloaded", "OK");

        }
        /// <summary>
        /// A paused file counts as still downloading, so the loop keeps waiting on it; null gives
        /// false, and a status outside the seven listed throws.
        /// </summary>
        public bool IsDownloading(IDownloadFile File)
        {

            if (File == null)
                return false;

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
        /// <summary>
        /// Targets only the last download created; before any tap, File is null.
        /// </summary>
        public void AbortDownloading()
        {
            CrossDownloadManager.Current.Abort(File);
        }

        /// <summary>
        /// Differs from the second handler only in its URL; DownloadFile hides the indicator and
        /// busy row again when it finishes.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;

            BusyRow.IsVisible = true;

            activityIndicator.IsRunning = true;


            DependencyService.Get<Toast>().Show("Downloading...");

            string FileName = "http://notes-host.example/wp-content/uploads/2018/10/MP_Part1.pdf";
            DownloadFile(FileName);
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;

            BusyRow.IsVisible = true;

            activityIndicator.IsRunning = true;


            DependencyService.Get<Toast>().Show("Downloading...");

            string FileName = "http://notes-host.example/wp-content/uploads/2018/10/MP_Part2.pdf";
            DownloadFile(FileName);
        }
    }
}
