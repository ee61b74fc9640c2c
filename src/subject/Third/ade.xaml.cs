/*
 * Downloads one fixed PDF when the page is tapped and reports whether it finished. The tap handler
 * shows a busy indicator and a toast, then calls DownloadFile. DownloadFile creates and starts the
 * download on a worker thread and polls IsDownloading until the status stops changing. It stores
 * the file in the File field so AbortDownloading can cancel it. When the loop ends it hides the
 * indicator and shows a success or failure alert.
 */
using System;
using System.Runtime.CompilerServices;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyVTUCSE.subject.Third
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ade : ContentPage
    {
        /// <summary>
        /// Set by DownloadFile once the download is created, so it stays null until the first tap;
        /// AbortDownloading passes it to the manager.
        /// </summary>
        public IDownloadFile File;
        public ade()
        {
            InitializeComponent();
            this.BindingContext = new MainPageViewModel();
            BusyRow.IsVisible = false;
            CrossDownloadManager.Current.CollectionChanged += (sender, e) =>
            {
            };
        }
        /// <summary>
        /// async void lets the tap handler return at once while the indicator runs; the polling
        /// happens inside Task.Run, off the UI thread.
        /// </summary>
        public async void DownloadFile(string FileName)
        {
            await Task.Yield();
            var status = await Task.Run(() =>
            {
                var manager = CrossDownloadManager.Current;
                var file = manager.CreateDownloadFile(FileName);
                File = file;
                var isDownloading = true;
                manager.Start(file, true);
                // Spins with no delay until the status becomes COMPLETED, CANCELED or FAILED; a
                // PAUSED download keeps the loop running.
                while (isDownloading)
                {
                    isDownloading = IsDownloading(file);

                }              
                return file.Status;
            });
            // Resets the indicator whichever final status ended the loop.
            activityIndicator.IsRunning = false;
            BusyRow.IsVisible = false;
            activityIndicator.IsVisible = false;
            if (status == DownloadFileStatus.COMPLETED)
                await DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
            else
                await DisplayAlert("Failed", "The file could not be downloaded", "OK");
        }
        /// <summary>
        /// A null file counts as not downloading; any status outside the seven listed throws.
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
            CrossDownloadManager.Current.Abort(File);
        }
        /// <summary>
        /// The indicator and busy row are shown here before the download starts, and DownloadFile
        /// hides them when it ends.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            String FileName = "http://notes.example/wp-content/uploads/2018/10/adecomplete.pdf";
            DownloadFile(FileName);
        }
    }
}
