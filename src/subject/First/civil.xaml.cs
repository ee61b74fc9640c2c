/*
 * Downloads one of two PDFs from fixed URLs when the user taps, showing a busy row, an activity
 * indicator and a toast while the download runs. Each tap handler turns these on and calls
 * DownloadFile. DownloadFile starts the file through the cross-platform download manager, then
 * polls its status on a background thread until it leaves the active states. The file started last
 * is kept in the File field, which AbortDownloading uses.
 */
using System;
using System.Threading.Tasks;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyVTUCSE.subject.First
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class civil : ContentPage
	{
		public IDownloadFile File;

		public civil()
		{
			InitializeComponent();

			BusyRow.IsVisible = false;
			BindingContext = new MainPageViewModel();
			CrossDownloadManager.Current.CollectionChanged += (sender, e) => { };
		}

		public async void DownloadFile(string FileName)
		{
			// Makes the async void method return to the tap handler before the download is
			// created.
			await Task.Yield();
			var status = await Task.Run(() =>
			{
				var manager=CrossDownloadManager.Current;
				// Also stores the file in the field so AbortDownloading can reach it; a second tap
				// replaces the earlier file there.
				var file = File = manager.CreateDownloadFile(FileName);
				manager.Start(file, true);
				var isDownloading = true;
				// Polls with no delay until the status is final; a PAUSED file keeps the loop
				// going.
				while (isDownloading)
				{
					isDownloading=IsDownloading(file);
				}
				return file.Status;
			});

			// Runs after the background loop ends, so the indicator hides on COMPLETED, CANCELED
			// and FAILED alike; the success alert is shown only for COMPLETED.
			activityIndicator.IsRunning = false;
			BusyRow.IsVisible=false;
			activityIndicator.IsVisible=false;

			if (status == DownloadFileStatus.COMPLETED)
				await DisplayAlert("Success", $"Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
			else
				await DisplayAlert("Failed", "The file could not be downloaded", "OK");
		}

		public bool IsDownloading(IDownloadFile File)
		{
			// A null file counts as finished, so the polling loop ends.
			if (File == null)
				return false;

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
				// Any status other than the seven listed throws instead of returning.
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public void AbortDownloading()
		{
			// Aborts the file that DownloadFile started last.
			CrossDownloadManager.Current.Abort(File);
		}

		void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
		{
			// Handle the tap
			BusyRow.IsVisible=true;
			activityIndicator.IsVisible=true;
			activityIndicator.IsRunning=true;
			DependencyService.Get<Toast>().Show($"Downloading...");

			var url= "http://downloads.example/wp-content/uploads/2018/10/civil_Part1.pdf";
			DownloadFile(url);
		}

		/// <summary>
		/// Same steps as the first handler, but for the second part's URL.
		/// </summary>
		void TapGestureRecognizer_Tapped_1(object sender, System.EventArgs e)
		{
			// Handle the tap
			BusyRow.IsVisible=true;
			activityIndicator.IsVisible=true;
			activityIndicator.IsRunning=true;
			DependencyService.Get<Toast>().Show($"Downloading...");
			var url= "http://downloads.example/wp-content/uploads/2018/10/civil_Part2.pdf";
			DownloadFile(url);
		}
	}
}
