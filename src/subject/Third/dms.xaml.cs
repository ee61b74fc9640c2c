/*
 * A page whose tap handlers show a busy indicator and a toast, then pass a fixed PDF address to
 * DownloadFile. DownloadFile starts the download through the cross-platform download manager on a
 * background task. It polls IsDownloading until the file's status leaves the in-progress states.
 * It then hides the indicator and reports the outcome in an alert. The File field holds the most
 * recently created download, which AbortDownloading targets.
 */
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyVTUCSE.subject.Third
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class dms : ContentPage
    {
        /// <summary>
        /// Overwritten by each DownloadFile run before its download starts, so it refers only to
        /// the latest file; null until the first run.
        /// </summary>
        public IDownloadFile File;
        public dms()
        {
            InitializeComponent();
            // Hidden at start; the tap handlers show it and DownloadFile hides it again when a
            // download ends.
            BusyRow.IsVisible = false;
            BindingContext = new MainPageViewModel();
            CrossDownloadManager.Current.CollectionChanged += (sender, e) =>
            {

            };
        }

        /// <summary>
        /// Runs from tap handlers as async void, so an exception escaping it is not observed by the
        /// caller; two taps start two overlapping runs, each with its own isDownloading flag.
        /// </summary>
        public async void DownloadFile(string FileName)
        {
            await Task.Yield();
            // The polling loop runs inside Task.Run to keep it off the UI thread; after the await,
            // the following lines resume on the captured UI context, so they can touch the
            // controls.
            var status = await Task.Run(() =>
            {
                var manager = CrossDownloadManager.Current;
                var file = File = manager.CreateDownloadFile(FileName);
                manager.Start(file, true);
                var isDownloading = true;
                while (isDownloading)
                {
                    // Keeps looping until the status is COMPLETED, CANCELED or FAILED; a PAUSED
                    // download keeps the loop going.
                    isDownloading = IsDownloading(file);

                }
                return file.Status;
            });
            activityIndicator.IsRunning = false;
            BusyRow.IsVisible = false;
            activityIndicator.IsVisible = false;

            // The success alert is shown only when the download completed.
            if (status == DownloadFileStatus.COMPLETED)
                await DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
            else
                await DisplayAlert("Failed", "The file could not be downloaded", "OK");
        }

        public bool IsDownloading(IDownloadFile File)
        {
            // A null file counts as not downloading, which would end the polling loop at once.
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
                case DownloadFileStatus.COMPLETED:
                case DownloadFileStatus.CANCELED:
                case DownloadFileStatus.FAILED:
                    return false;
                // A status outside the seven listed ones throws; inside Task.Run, this surfaces at
                // the await in DownloadFile.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void AbortDownloading()
        {
            // Aborts the file that DownloadFile started last.
            CrossDownloadManager.Current.Abort(File);
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            var FileName = "http://velrinia.com/wp-content/uploads/2018/10/dms_Part1.pdf";
            // Not awaited, so the handler returns while the download continues.
            DownloadFile(FileName);
        }
        void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            var FileName = "http://velrinia.com/wp-content/uploads/2018/10/dms_Part2.pdf";
            DownloadFile(FileName);
        }
    }
}
