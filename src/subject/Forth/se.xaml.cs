/*
 * Downloads one of two fixed PDF links when its tap target is pressed, then reports the result in
 * an alert. Each tap handler shows the busy row, spinner and a toast, then calls DownloadFile,
 * which waits on a worker thread until the download ends. The busy UI is hidden again afterwards.
 * The last created file is kept in File so AbortDownloading can cancel it.
 */
using System;
using System.CodeDom.Compiler;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.DownloadManager.Abstractions;
using Plugin.DownloadManager;

namespace MyVTUCSE.subject.Forth
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class se : ContentPage
	{
        /// <summary>
        /// The file that DownloadFile started last, which AbortDownloading aborts.
        /// </summary>
        public IDownloadFile File;

        public se()
		{
			InitializeComponent();

            BindingContext = new MainPageViewModel();

            // Stays hidden until a tap handler shows it; DownloadFile hides it again when the
            // download ends.
            BusyRow.IsVisible = false;
            CrossDownloadManager.Current.CollectionChanged += (sender, e) =>
            {
            };
        }
        public async void DownloadFile(string FileName)
        {
            // Returns control to the tap handler at once, so the handler finishes before the
            // download work starts.
            await Task.Yield();

            var status = await Task.Run(() =>
             {
                 //Get the Current instance of the DownloadManager.
                 var downloadManager = CrossDownloadManager.Current;
                 //Create the file
                 var file = File = downloadManager.CreateDownloadFile(FileName);
                 //Start the download
                 downloadManager.Start(file, true);

                 var isDownloading = true;
                 // Spins with no delay until the file reaches COMPLETED, CANCELED or FAILED, and
                 // hands that status to the alert.
                 while (isDownloading)
                 {
                     isDownloading = IsDownloading(file);
                 }
                 return file.Status;
             } 
             );

            // The await resumes on the UI thread that called DownloadFile, so the controls can be
            // changed here.
            activityIndicator.IsRunning = false;
            BusyRow.IsVisible = false;
            activityIndicator.IsVisible = false;

            if (status == DownloadFileStatus.COMPLETED)
                await this.DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
            else
                await this.DisplayAlert("Failed", "The file could not be downloaded", "OK");
        }
        public bool IsDownloading(IDownloadFile File)
		{
			if (File == null)
			{
				return false;
			}

			switch (File.Status)
			{
				// PAUSED counts as in progress, so a paused download keeps the polling loop
				// running.
				case DownloadFileStatus.INITIALIZED:
				case DownloadFileStatus.PAUSED:
				case DownloadFileStatus.RUNNING:
				case DownloadFileStatus.PENDING: return true;
				case DownloadFileStatus.COMPLETED:
				case DownloadFileStatus.CANCELED:
				case DownloadFileStatus.FAILED: return false;
			}
			// Any status outside the seven listed ones throws, which faults the Task.Run task and
			// rethrows at its await.
			throw new ArgumentOutOfRangeException();
		}

		public void AbortDownloading()
		{
			// Reaches only the most recently started file, because each DownloadFile call
			// overwrites File.
			CrossDownloadManager.Current.Abort(File);
		}

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;

            DependencyService.Get<Toast>().Show("Downloading...");

            string FileName = "http://notes.example/wp-content/uploads/2018/10/se_Part1.pdf";
            DownloadFile(FileName);
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            activityIndicator.IsVisible = true;
            BusyRow.IsVisible = true;
            activityIndicator.IsRunning = true;

            DependencyService.Get<Toast>().Show("Downloading...");

            // Same steps as the first handler; only the URL differs.
            string FileName = "http://notes.example/wp-content/uploads/2018/10/se_Part2.pdf";
            DownloadFile(FileName);
        }
    }
}
