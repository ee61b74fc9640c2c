/*
 * A page with two tap handlers that each show a busy indicator and download one fixed PDF URL.
 * DownloadFile gives the URL to the cross-platform download manager on a background task and polls
 * IsDownloading until the file leaves the active states. It then hides the indicator and shows a
 * success or failure alert. The last file started is kept in File so that AbortDownloading can
 * target it.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.Connectivity;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;

namespace MyVTUCSE.subject.Second
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class chemistry : ContentPage
    {
        /// <summary>
        /// Set by DownloadFile and replaced by each new download. AbortDownloading reads it.
        /// </summary>
        public IDownloadFile File;

        public chemistry()
		{
			InitializeComponent();

			BindingContext = new MainPageViewModel();

			// Stays hidden until a tap handler starts a download.
			BusyRow.IsVisible = false;

			CrossDownloadManager.Current.CollectionChanged += (sender, e) => {

			};
		}

		public async void DownloadFile(string FileName)
		{

			// Returns control to the tap handler before the download work begins.
			await Task.Yield();

			var status = await Task.Run(() =>
			{

				var DownloadManager = CrossDownloadManager.Current;

				var file = File = DownloadManager.CreateDownloadFile(FileName);

						DownloadManager.Start(file, true);
						var isDownloading = true;
						// Repeats the status check until a terminal status. PAUSED counts as
						// active, so a paused file keeps this loop running.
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

		public bool IsDownloading(IDownloadFile File)
		{
			if (File == null)
			{
				return false;
			}

			// Any status not listed below throws instead of returning.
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
			
			// Targets only the most recently started file. File is null until DownloadFile has
			// run.
			CrossDownloadManager.Current.Abort(File);
		}

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
			activityIndicator.IsVisible = true;
			BusyRow.IsVisible = true;
			activityIndicator.IsRunning = true;
			DependencyService.Get<Toast>().Show("Downloading...");
			var FileName = "http://notes.example/wp-content/uploads/2018/10/Chem_Part1.pdf";
			DownloadFile(FileName);
		}

        void TapGestureRecognizer_Tapped_1(System.Object sender, System.EventArgs e)
        {
			activityIndicator.IsVisible = true;
			BusyRow.IsVisible = true;
			activityIndicator.IsRunning = true;
			DependencyService.Get<Toast>().Show("Downloading...");
			var FileName = "http://notes.example/wp-content/uploads/2018/10/Chem_Part2.pdf";
			DownloadFile(FileName);
		}
    }
}
