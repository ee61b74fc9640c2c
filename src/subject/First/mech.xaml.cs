/*
 * Downloads one of two PDF files when the user taps them. Each tap handler shows the busy
 * indicator and a toast, then calls DownloadFile with its URL. DownloadFile creates and starts the
 * download through the shared download manager. It then polls IsDownloading on a background thread
 * until the status is terminal, hides the indicator and reports the outcome. The download started
 * last is kept in File so AbortDownloading can cancel it.
 */
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyVTUCSE.subject.First
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class mech : ContentPage
    {
        /// <summary>
        /// Assigned inside DownloadFile's background task, so each call replaces it with the newest
        /// download.
        /// </summary>
        public IDownloadFile File;
        public mech()
        {
            InitializeComponent();
            // Hidden until a tap handler shows it; DownloadFile hides it again when the download
            // ends.
            BusyRow.IsVisible = false;
            BindingContext = new MainPageViewModel();
            CrossDownloadManager.Current.CollectionChanged += (sender, e) =>
            {

            };
        }

        public async void DownloadFile(string FileName)
        {

            // Lets the tap handler return before any download work begins.
            await Task.Yield();
            var status = await Task.Run(() =>
            {

                var manager = CrossDownloadManager.Current;

                var file = File = manager.CreateDownloadFile(FileName);
                manager.Start(file, true);
                var isDownloading = true;
                // Re-reads the status with no delay until it leaves the active states; running
                // this inside Task.Run keeps the page's thread free meanwhile.
                while (isDownloading)
                {
                    isDownloading = IsDownloading(file);
                }
                return file.Status;

            });
            // Runs after the await, undoing the three visibility changes the tap handler made.
            activityIndicator.IsRunning = false;
            BusyRow.IsVisible = false;
            activityIndicator.IsVisible = false;
            // Shown once the loop ends; a failed or canceled download gets the failure alert.
            if (status == DownloadFileStatus.COMPLETED)
                await DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
            else
                await DisplayAlert("Failed", "The file could not be downloaded", "OK");
        }


        /// <summary>
        /// A null file counts as not downloading. A paused file counts as active, so DownloadFile
        /// keeps waiting on it, and any status outside the seven listed throws.
        /// </summary>
        public bool IsDownloading(IDownloadFile File)
        {
            if (File == null)
            {
                return false;
            }

            switch (File.Status)
            {
                case DownloadFileStatus.INITIALIZED:
                case DownloadFileStatus.PAUSED:
                case DownloadFileStatus.PENDING:
                case DownloadFileStatus.RUNNING:
                    return true;

                case DownloadFileStatus.CANCELED:
                case DownloadFileStatus.COMPLETED:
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
            string SourceUrl = "http://notes.example/wp-content/uploads/2018/10/emefinal_Part1.pdf";
            DownloadFile(SourceUrl);
        }

        /// <summary>
        /// Same steps as the first handler, differing only in the file URL.
        /// </summary>
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;
            BusyRow.IsVisible = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            string SourceUrl = "http://notes.example/wp-content/uploads/2018/10/emefinal_Part2.pdf";
            DownloadFile(SourceUrl);

        }
    }
}
