/*
 * Downloads one fixed PDF when the page is tapped. The tap handler shows the busy row, the
 * activity indicator and a toast, then calls DownloadFile. DownloadFile creates and starts the
 * download through the shared download manager, keeps it in File, and polls IsDownloading on a
 * worker thread until the status is final. It then hides the busy UI and shows a success or
 * failure alert. AbortDownloading cancels whichever download File holds.
 */
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyVTUCSE.subject.Forth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataCommunicationsPage : ContentPage
    {
        /// <summary>
        /// Set by DownloadFile so AbortDownloading can reach the current download; null before the
        /// first tap.
        /// </summary>
        public IDownloadFile File;

        public DataCommunicationsPage()
        {
            InitializeComponent();
            this.BindingContext = new MainPageViewModel();
            BusyRow.IsVisible = false;
            CrossDownloadManager.Current.CollectionChanged += (sender, e) => { };
        }

        public async void DownloadFile(string FileName)
        {
            // Yields first, so the tap handler returns to the UI before the download starts.
            await Task.Yield();

            var status = await Task.Run(() =>
            {
                var manager = CrossDownloadManager.Current;
                var file = File = manager.CreateDownloadFile(FileName);
                manager.Start(file, true);
                var isDownloading = true;
                while (isDownloading)
                {
                    // PAUSED counts as still downloading, so a paused file keeps this loop
                    // running.
                    isDownloading = IsDownloading(file);
                }
                return file.Status;
            });
            // The code after the await resumes on the captured context, so the UI is updated from
            // there.
            activityIndicator.IsRunning = false;
            BusyRow.IsVisible = false;
            activityIndicator.IsVisible = false;
            // FAILED and CANCELED get the failure alert.
            if (status == DownloadFileStatus.COMPLETED)
                await DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
            else
                await DisplayAlert("Failed", "The file could not be downloaded", "OK");
        }

        public bool IsDownloading(IDownloadFile File)
        {
            // A null file counts as not downloading, which would end the polling loop.
            if (File == null)
                return false;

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
            }

            // Reached only for a status outside the seven listed above.
            throw new ArgumentOutOfRangeException();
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

            string fileName = "http://notes.example/wp-content/uploads/2018/10/DCN.pdf";
            DownloadFile(fileName);
        }
    }
}
