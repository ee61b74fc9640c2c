/*
 * Downloads a file when one of the tap handlers fires, first showing a busy row, an activity
 * indicator and a toast. DownloadFile creates and starts the download on a background task, then
 * polls IsDownloading until the status leaves the in-progress states. Back on the UI, it hides the
 * busy views and shows a success or failure alert. The latest download is kept in File so
 * AbortDownloading can abort it.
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
    public partial class AlgorithmsDownloadPage : ContentPage
    {
        /// <summary>
        /// Set inside DownloadFile's background task to each newly created download, so when
        /// downloads overlap it holds only the latest one.
        /// </summary>
        public IDownloadFile File;

        public AlgorithmsDownloadPage()
        {
            InitializeComponent();

            BindingContext = new MainPageViewModel();
            // Stays hidden until a tap handler starts a download; DownloadFile hides it again when
            // the download ends.
            BusyRow.IsVisible = false;
            CrossDownloadManager.Current.CollectionChanged += (sender, e) => {  };
        }
        public async void DownloadFile(string FileName)
        {
            // Hands control back to the tap handler before any download work begins.
            await Task.Yield();
            // One flag per download, so another download's loop can't end this one.
            var isDownloading = true;
            var status = await Task.Run(() =>
            {
                var manager = CrossDownloadManager.Current;
                var file = File = manager.CreateDownloadFile(FileName);
               
                manager.Start(file, true);
                // Spins on the status, for example RUNNING keeps looping while COMPLETED, CANCELED
                // or FAILED ends the loop and that status is returned.
                while (isDownloading)
                {
                    isDownloading = IsDownloading(file);
                 
                }
                return file.Status;

            });
            // Runs after the awaited Task.Run, back on the captured UI context, so the views can
            // be touched here. The success alert shows only when the download ended as COMPLETED.
            activityIndicator.IsRunning = false;
            BusyRow.IsVisible = false;
            activityIndicator.IsVisible = false;
            if (status == DownloadFileStatus.COMPLETED)
                await DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
            else
                await DisplayAlert("Failed", "The file could not be downloaded", "OK");
        }
        /// <summary>
        /// A null file counts as finished, and PAUSED counts as still downloading, so a paused
        /// download keeps DownloadFile's loop going. An unlisted status throws, which faults the
        /// task DownloadFile awaits.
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
            // Aborts the file that DownloadFile started last.
            CrossDownloadManager.Current.Abort(File);
        }
        /// <summary>
        /// Shows the busy views first because DownloadFile hides them again on either outcome.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;
            BusyRow.IsVisible = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            string DownloadFileName = "http://notes.example/wp-content/uploads/2018/10/DAA_Part1.pdf";
            DownloadFile(DownloadFileName);
        }

        /// <summary>
        /// Does the same as the first handler, but for the second part's file.
        /// </summary>
        void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;
            BusyRow.IsVisible = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            string DownloadFileName = "http://notes.example/wp-content/uploads/2018/10/DAA_Part2.pdf";
            DownloadFile(DownloadFileName);
        }
    }
}
