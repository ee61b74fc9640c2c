/*
 * Downloads one of two PDF files when a tap target is hit, with a busy row and activity indicator
 * shown while it runs. A tap handler turns the indicators on, shows a toast and calls
 * DownloadFile. DownloadFile starts the download through the shared download manager on a
 * background task and polls IsDownloading until the status ends. It then hides the indicators and
 * shows an alert saying whether the download completed. The started download is kept in File so
 * AbortDownloading can cancel it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using System.IO;
using System.Threading.Tasks;

namespace MyVTUCSE.subject.Third
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataStructuresPage : ContentPage
    {
        /// <summary>
        /// Each DownloadFile call overwrites this, so AbortDownloading only ever targets the latest
        /// download.
        /// </summary>
        public IDownloadFile File;
        public DataStructuresPage()
        {
            InitializeComponent();
            BusyRow.IsVisible = false;
            BindingContext = new MainPageViewModel();
            CrossDownloadManager.Current.CollectionChanged += (sender, e) =>
            {
            };
        }
        public async void DownloadFile(string FileName)
        {
            // Yielding lets the tap handler return before the download work begins.
            await Task.Yield();
            var status = await Task.Run(() =>
            {
                var downloadManager = CrossDownloadManager.Current;
                var file = File = downloadManager.CreateDownloadFile(FileName);

                downloadManager.Start(file, true);
                var isDownloading = true;
                // Busy-polls with no delay; running inside Task.Run keeps this loop off the UI
                // thread.
                while (isDownloading)
                {
                    isDownloading = IsDownloading(file);
                }
                return file.Status;
            });
            // These run back on the calling context after the await, so the indicator is hidden
            // there; the alert then says whether the file was stored.
            activityIndicator.IsRunning = false;
            BusyRow.IsVisible = false;
            activityIndicator.IsVisible = false;
            if (status == DownloadFileStatus.COMPLETED)
                await DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
            else
                await DisplayAlert("Failed", "The file could not be downloaded", "OK");
        }

        /// <summary>
        /// INITIALIZED, PAUSED, PENDING and RUNNING count as in progress, so a paused file keeps
        /// the poll loop running. A null file counts as finished, and any other status throws.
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
        public void AbortDownloading()
        {
            // Aborts whatever download File last held.
            CrossDownloadManager.Current.Abort(File);
        }

        /// <summary>
        /// The two tap handlers differ only in the URL; DownloadFile later switches off the
        /// indicators turned on here.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            var FileName = "http://notes-host.example/wp-content/uploads/2018/10/dsc_Part1.pdf";
            
            // Not awaited, so this handler returns while the download is still running.
            DownloadFile(FileName);
        }

        void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            var FileName = "http://notes-host.example/wp-content/uploads/2018/10/dsc_Part2.pdf";                       
            DownloadFile(FileName);
        }
    }
}
