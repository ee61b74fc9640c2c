/*
 * Downloads one PDF when the page is tapped. The tap handler shows the busy indicators and a
 * toast, then DownloadFile creates and starts a download through the shared download manager. It
 * polls the download's status on a background thread until the status leaves the active states. It
 * then hides the indicators and reports success or failure in an alert. The most recent download
 * is kept in File so AbortDownloading can cancel it.
 */
using Plugin.Connectivity;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyVTUCSE.subject.Third
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComputerOrganizationPage : ContentPage
    {
        /// <summary>
        /// Overwritten each time DownloadFile creates a download, and AbortDownloading passes it to
        /// the manager.
        /// </summary>
        public IDownloadFile File;

        public ComputerOrganizationPage()
        {
            
            InitializeComponent();
            BindingContext = new MainPageViewModel();
            // Stays hidden until a tap starts a download.
            BusyRow.IsVisible = false;
            CrossDownloadManager.Current.CollectionChanged += (sender, e) =>
            {

            };
        }

        public async void DownloadFile(string FileName)
        {
            // Yielding first lets the tap handler return before the download work starts.
            await Task.Yield();
            var status = await Task.Run(() =>
            {
                var manager = CrossDownloadManager.Current;
                var file = File = manager.CreateDownloadFile(FileName);
                manager.Start(file);
                // One flag per download, so another download's loop can't end this one.
                var isDownloading = true;
                // Spins until IsDownloading reports a final state, so a paused download keeps this
                // loop running.
                while (isDownloading)
                {
                    isDownloading = IsDownloading(file);
                }
                return file.Status;
            });
            // Runs once the awaited task finishes, after the download has reached a final state.
            activityIndicator.IsRunning = false;
            BusyRow.IsVisible = false;
            activityIndicator.IsVisible = false;
            if (status == DownloadFileStatus.COMPLETED)
                await DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
            else
                await DisplayAlert("Failed", "The file could not be downloaded", "OK");

        }

        public bool IsDownloading(IDownloadFile File)
        {
            if (File == null)
            {
                return false;
            }

            // Initialized, paused, pending and running count as active, while canceled, completed
            // and failed end the polling. Any other value throws.
            switch (File.Status)
            {
                case DownloadFileStatus.INITIALIZED:
                case DownloadFileStatus.PAUSED:
                case DownloadFileStatus.PENDING:
                case DownloadFileStatus.RUNNING:
                    {
                        return true;
                    }
                case DownloadFileStatus.CANCELED:
                case DownloadFileStatus.COMPLETED:
                case DownloadFileStatus.FAILED:
                    {
                        return false;
                    }
            }

            throw new ArgumentOutOfRangeException();
        }

        public void AbortDownloading()
        {

            {
                CrossDownloadManager.Current.Abort(File);
            }
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            var url ="http://downloads.example/wp-content/uploads/2018/10/CO.pdf";
            // This call is not awaited, and DownloadFile hides the indicators shown above once the
            // download ends.
            DownloadFile(url);

        }

    }
}
