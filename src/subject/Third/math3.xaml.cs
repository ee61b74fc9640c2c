/*
 * Downloads one of two PDF files when its tap target is tapped, then reports the result in an
 * alert. Each tap handler shows the busy row, the activity indicator and a toast before calling
 * DownloadFile with a fixed URL. DownloadFile starts the download through the shared download
 * manager on a background task and polls IsDownloading until the status is no longer in progress.
 * It then hides the busy indicators and shows success only for COMPLETED.
 */
using System;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyVTUCSE;

namespace MyVTUCSE.subject.Third
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class math3 : ContentPage
    {
        

        /// <summary>
        /// Holds the most recently started download, which AbortDownloading acts on; each
        /// DownloadFile call overwrites it.
        /// </summary>
        public IDownloadFile File;
        public math3()
        {
             
            InitializeComponent();
            BindingContext = new MainPageViewModel();
            // Starts hidden; the tap handlers show it and DownloadFile hides it again once the
            // download ends.
            BusyRow.IsVisible = false;
            CrossDownloadManager.Current.CollectionChanged += (sender, e) =>
            {
            };

        }


        public async void DownloadFile(string FileName)
        {
            // Yielding returns control to the tap handler before the download work is queued.
            await System.Threading.Tasks.Task.Yield();
            var status = await System.Threading.Tasks.Task.Run(() =>
            {
                

                var manager = CrossDownloadManager.Current;
                var file = File = manager.CreateDownloadFile(FileName);
                manager.Start(file, true);

                var isDownloading = true;
                // Polls without delay until the status is CANCELED, COMPLETED or FAILED; PAUSED
                // counts as in progress, so a paused file keeps the loop running.
                while (isDownloading)
                {
                    isDownloading = IsDownloading(file);
                }
                return file.Status;



            });
            activityIndicator.IsRunning = false;
            BusyRow.IsVisible = false;
            activityIndicator.IsVisible = false;
            // CANCELED and FAILED both lead to the failure alert.
            if (status == DownloadFileStatus.COMPLETED)
                await DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
            else
                await DisplayAlert("Failed", "The file could not be downloaded", "OK");
        }
        public bool IsDownloading(IDownloadFile File)
        {
            // Return true if the download is currently in progress
            if (File == null) return false;
            switch (File.Status)
            {
                // Not downloading
                case DownloadFileStatus.CANCELED:
                case DownloadFileStatus.COMPLETED:
                case DownloadFileStatus.FAILED:
                    return false;
                // In progress 
                case DownloadFileStatus.INITIALIZED:
                case DownloadFileStatus.PENDING:
                case DownloadFileStatus.RUNNING:
                case DownloadFileStatus.PAUSED:
                    return true;
                default:
                    // Inside the polling loop this exception faults the task that DownloadFile
                    // awaits.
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
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            string fileName = "http://notes-files.example/wp-content/uploads/2018/10/3MAT_Part1.pdf";
            DownloadFile(fileName);
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;
            DependencyService.Get<Toast>().Show("Downloading...");
            string fileName = "http://notes-files.example/wp-content/uploads/2018/10/3MAT_Part2.pdf";
            DownloadFile(fileName);
        }
    }
}
