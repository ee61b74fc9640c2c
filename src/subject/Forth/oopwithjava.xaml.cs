/*
 * Downloads one of two PDF files when the user taps, shows a busy indicator while the download
 * runs, and then reports success or failure in an alert. Each tap handler turns the indicator and
 * busy row on, shows a toast and passes a fixed URL to DownloadFile. DownloadFile starts the
 * download, stores it in the shared File field, and polls its status on a background thread until
 * IsDownloading reports a finished state. It then hides the indicator. AbortDownloading cancels
 * whichever download File last held.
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
    public partial class oopwithjava : ContentPage
    {
        /// <summary>
        /// Each call to DownloadFile overwrites this field, so AbortDownloading only reaches the
        /// most recently started download.
        /// </summary>
        public IDownloadFile File;
        public oopwithjava()
        {
            InitializeComponent();
            BindingContext = new MainPageViewModel();
            // Hidden at start so the busy row shows only while a download is in progress.
            BusyRow.IsVisible = false;
            CrossDownloadManager.Current.CollectionChanged += (sender, e) =>
           {
        
           };
        }
        public async void DownloadFile(string FileName)
        {
            // Yielding first returns control to the tap handler before any download work begins.
            await Task.Yield();
            // The status loop runs on a thread-pool thread, and the UI updates after this await
            // resume on the page's context.
            var status = await Task.Run(async () =>
            {
   

                var downloadManager = CrossDownloadManager.Current;
                var file = File = downloadManager.CreateDownloadFile(FileName);
                downloadManager.Start(file,true);

                var isDownloading = true;
                // The loop re-reads Status without any delay until the state becomes COMPLETED,
                // CANCELED or FAILED. A PAUSED download keeps the loop running.
                while (isDownloading)
                {
                    isDownloading = IsDownloading(file);
                }
                return file.Status;
            });

            activityIndicator.IsRunning = false;
   
            BusyRow.IsVisible = false;
            activityIndicator.IsVisible = false;
            if (status == DownloadFileStatus.COMPLETED)
                await DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
            else
                await DisplayAlert("Failed", "The file could not be downloaded", "OK");
        }
        /// <summary>
        /// A null file counts as not downloading. INITIALIZED, PAUSED, PENDING and RUNNING count as
        /// still in progress, and any status not listed here throws.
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
            // File stays null until the first download has started.
            CrossDownloadManager.Current.Abort(File);

        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;
            // The Toast implementation is resolved from the platform project through
            // DependencyService.
            DependencyService.Get<Toast>().Show("Downloading...");
            string FileUrl = "http://notes-files.example/wp-content/uploads/2018/10/OOC_Part1.pdf";
           DownloadFile(FileUrl);
        }

        /// <summary>
        /// Same steps as the first handler, but for the second file's URL.
        /// </summary>
        void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            string FileUrl = "http://notes-files.example/wp-content/uploads/2018/10/OOC_Part2.pdf";
            DownloadFile(FileUrl);
        }
    }
}
