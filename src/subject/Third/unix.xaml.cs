/*
 * Lets taps on two page elements each start a PDF download through the cross-platform download
 * manager. A tap shows the busy row and spinner, shows a toast, and calls DownloadFile.
 * DownloadFile starts the download on a background task and polls IsDownloading until the status
 * is final. Back on the page, it hides the busy indicators and shows an alert reporting success or
 * failure. The File field holds the latest download so AbortDownloading can target it.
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
	public partial class unix : ContentPage
	{
        /// <summary>
        /// Each DownloadFile call overwrites this, so after a second tap AbortDownloading reaches
        /// only the newest download.
        /// </summary>
        public IDownloadFile File;
        public unix ()
		{
			InitializeComponent ();
			BindingContext = new MainPageViewModel();
            BusyRow.IsVisible = false;

            CrossDownloadManager.Current.CollectionChanged += (sender, e) =>
            {
            };
        }
        public async void DownloadFile(string FileName)
        {
            // Yields so the tap handler returns before any download work begins.
            await Task.Yield();

            var status = await Task.Run(() =>
            {
                //the code that you want to run goes here

                IDownloadManager manager = CrossDownloadManager.Current;
                IDownloadFile file = File = manager.CreateDownloadFile(FileName);
                manager.Start(file, true);

                var isDownloading = true;
                // Polls with no delay on a pool thread. PAUSED counts as active, so the loop keeps
                // going until the status is COMPLETED, CANCELED or FAILED.
                while (isDownloading)
                {
                    isDownloading = IsDownloading(file);
                }
                return file.Status;
            });

            // Runs after the await on the captured context, so the page controls are updated from
            // there.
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

            switch (File.Status)
            {
                case DownloadFileStatus.INITIALIZED:
                case DownloadFileStatus.PENDING:
                case DownloadFileStatus.RUNNING:
                case DownloadFileStatus.PAUSED:
                    return true;

                case DownloadFileStatus.COMPLETED:
                case DownloadFileStatus.CANCELED:
                case DownloadFileStatus.FAILED:
                    return false;

                default:
                    // Any status other than the seven listed throws here. Inside DownloadFile this
                    // faults the task, and the exception comes out of the async void method.
                    throw new ArgumentOutOfRangeException();
            }
        }
        public void AbortDownloading()
        {
            // Aborts the file that DownloadFile started last.
            CrossDownloadManager.Current.Abort(File);
        }

        private void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            // These stay visible until DownloadFile finishes and hides them.
            activityIndicator.IsRunning = true;

            DependencyService.Get<Toast>().Show("Downloading...");
            var url = "http://notes.example/wp-content/uploads/2018/10/unix_Part1.pdf";
            DownloadFile(url);
        }

        private void TapGestureRecognizer_Tapped_1(object sender, System.EventArgs e)
        {
            BusyRow.IsVisible = true;
            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;

            DependencyService.Get<Toast>().Show("Downloading...");
            var url = "http://notes.example/wp-content/uploads/2018/10/unix_Part2.pdf";
            DownloadFile(url);
        }

    }
}
