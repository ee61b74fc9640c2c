/*
 * Starts a PDF download when a row on this Xamarin.Forms page is tapped, and shows a busy row and
 * spinner while it runs. The work runs through the cross-platform download manager. The file's
 * status is polled on a background task until it reaches a final state. The page then hides the
 * busy indicators and shows a success or failure alert. The last started download is kept in File
 * so that AbortDownloading can cancel it.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;

using Plugin.Connectivity;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using System.IO;

namespace MyVTUCSE.subject.Second
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DownloadPage : ContentPage
    {
        /// <summary>
        /// Set inside the background task in DownloadFile and read by AbortDownloading; it stays
        /// null until the first tap.
        /// </summary>
        public IDownloadFile File;
        public DownloadPage()
        {
            InitializeComponent();
            this.BindingContext = new MainPageViewModel();
            BusyRow.IsVisible = false;

            CrossDownloadManager.Current.CollectionChanged += (sender, e) =>
            {
            };

        }
        /// <summary>
        /// Called without awaiting from the tap handlers; awaiting Task.Run keeps the UI thread
        /// free during polling, and the code after it resumes on the caller's context to update the
        /// controls.
        /// </summary>
        public async void DownloadFile(string FileName)
        {
            await Task.Yield();
            var status = await Task.Run(() =>
            {
                var manager = CrossDownloadManager.Current;
                var file = File = manager.CreateDownloadFile(FileName);
                manager.Start(file, true);

                var isDownloading = true;
                // Re-reads the status with no delay until IsDownloading reports COMPLETED,
                // CANCELED or FAILED.
                while (isDownloading)
                {
                    isDownloading = IsDownloading(file);
                }
                return file.Status;


            });

            // Runs after the poll loop ends whether the file COMPLETED, was CANCELED or FAILED; the
            // success alert shows only for COMPLETED.
            activityIndicator.IsRunning = false;

            BusyRow.IsVisible = false;
            activityIndicator.IsVisible = false;
            if (status == DownloadFileStatus.COMPLETED)
                await DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
            else
                await DisplayAlert("Failed", "The file could not be downloaded", "OK");

        }
        /// <summary>
        /// A null file counts as not downloading; the four in-progress states give true, the three
        /// final states give false, and any other value throws.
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

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // The busy row and spinner are shown before the download starts; DownloadFile hides
            // them again when polling ends.
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;
            DependencyService.Get<Toast>().Show("Downloading...");

            string PdfUrl = "http://downloads.example/wp-content/uploads/2018/10/cpl_Part1.pdf";

            DownloadFile(PdfUrl);
        }

        /// <summary>
        /// Same as the handler above apart from the file URL.
        /// </summary>
        void TapGestureRecognizer_Tapped_1(System.Object sender, System.EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;
            DependencyService.Get<Toast>().Show("Downloading...");

            string PdfUrl = "http://downloads.example/wp-content/uploads/2018/10/cpl_Part2.pdf";

            DownloadFile(PdfUrl);
        }
    }
}
