/*
 * Lets a page download one of two documents on a tap, showing a busy row, an activity indicator
 * and a toast while the download runs, then reporting the result in an alert. DownloadFile starts
 * the download and polls its status through IsDownloading on a background task. The most recently
 * started download is kept in File so AbortDownloading can act on it.
 */
using System;

using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace MyVTUCSE.subject.First
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class electrical : ContentPage
	{
		/// <summary>
		/// Each DownloadFile call overwrites this, so after two quick taps it refers only to the
		/// second download.
		/// </summary>
		public IDownloadFile File;
		public electrical()
		{
			InitializeComponent();
			BusyRow.IsVisible = false;
			BindingContext = new MainPageViewModel();
			CrossDownloadManager.Current.CollectionChanged += (sender, e) =>
			{
			};
		}
		public async void DownloadFile(string FileName)
		{
			await Task.Yield();
			// The loop re-reads the status on a pool thread with no delay until IsDownloading
			// reports a finished state. A PAUSED download keeps it spinning.
			var status = await Task.Run(() =>
			{
				var manager = CrossDownloadManager.Current;
				var file = File = manager.CreateDownloadFile(FileName);
				manager.Start(file, true);
				var isDownloading = true;
				while (isDownloading)
				{
					isDownloading = IsDownloading(file);
				}
				return file.Status;

			});
			// These run after the await and undo what the tap handlers made visible, whatever the
			// outcome.
			activityIndicator.IsRunning = false;
			BusyRow.IsVisible = false;
			activityIndicator.IsVisible = false;
			if (status == DownloadFileStatus.COMPLETED)
				await DisplayAlert("Success", "Files are stored on InternalStorage/Android/data/com.VTU_CSE_Notes_CBCS", "OK");
			else
				await DisplayAlert("Failed", "The file could not be downloaded", "OK");
		}
		/// <summary>
		/// Null counts as not downloading, which ends the polling loop. Any status outside the
		/// seven listed throws.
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
			// Aborts the file that DownloadFile started last.
			CrossDownloadManager.Current.Abort(File);
		}

		/// <summary>
		/// The two handlers differ only in the document they request. DownloadFile is async void,
		/// so the handler returns while the download is still running.
		/// </summary>
		void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
		{
			activityIndicator.IsVisible = true;
			activityIndicator.IsRunning = true;
			BusyRow.IsVisible = true;
			DependencyService.Get<Toast>().Show("Downloading...");
			string Filename = "http://notes-host.example/wp-content/uploads/2018/10/electrical_Part1.pdf";
			DownloadFile(Filename);
		}

		void TapGestureRecognizer_Tapped_1(object sender, System.EventArgs e)
		{
			activityIndicator.IsVisible = true;
			BusyRow.IsVisible = true;
			activityIndicator.IsRunning = true;
			DependencyService.Get<Toast>().Show("Downloading...");
			string Filename = "http://notes-host.example/wp-content/uploads/2018/10/electrical_Part2.pdf";
			DownloadFile(Filename);
		}
		
	}
}
