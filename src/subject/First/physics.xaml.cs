/*
 * Page that downloads one PDF through the cross-platform download manager when a tap gesture
 * fires. The tap handler shows the busy row, the activity indicator and a toast, then calls
 * DownloadFile. DownloadFile starts the download on a background task and polls IsDownloading
 * until the status leaves the active states. It then hides the busy indicators and shows a success
 * or failure alert. The most recently started download is kept in the File field so
 * AbortDownloading can pass it to the manager.
 */
using System;
using System.Threading.Tasks;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace MyVTUCSE.subject.First
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class physics : ContentPage
    {
        /// <summary>
        /// Assigned when a download starts, so it always refers to the latest download.
        /// </summary>
        public IDownloadFile File;
        public physics()
        {
            InitializeComponent();
            // Hidden until a tap starts a download.
            BusyRow.IsVisible = false;
            BindingContext = new MainPageViewModel();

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
                var manager = CrossDownloadManager.Current;
                var file = File = manager.CreateDownloadFile(FileName);
                manager.Start(file, true);
                var isDownloading = true;
                while (isDownloading)
                {
                    isDownloading = IsDownloading(file);
                }
                return file.Status;
            });

            activityIndicator.IsRunning = false;
            BusyRow.IsVisible = false;
            activityIndicator.IsVisible = false;
            // Completed, canceled and failed downloads all end the loop; only a completed one
            // gets the success alert.
            if (status == DownloadFileStatus.COMPLETED)
                await DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
            else
                await DisplayAlert("Failed", "The file could not be downloaded", "OK");
        }

        public bool IsDownloading(IDownloadFile File)
        {
            if (File == null)
                return false;

            // Initialized, paused and pending count as still downloading, so a paused download
            // keeps the wait loop running. Any unlisted status throws.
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
            CrossDownloadManager.Current.Abort(File);
        }


        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;
            BusyRow.IsVisible = true;
            // Looks up the Toast implementation through DependencyService.
            DependencyService.Get<Toast>().Show("Downloading...");
            string FilePath = "http://notes.example/wp-content/uploads/2018/10/Physics.pdf";
            DownloadFile(FilePath);
        }


    }
}
