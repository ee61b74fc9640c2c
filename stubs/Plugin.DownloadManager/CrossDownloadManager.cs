// Stand-in for the Plugin.DownloadManager package, which is not served here. It fetches each file
// with HttpClient, which takes its proxy from http_proxy, and writes it under the URL's last
// segment into the folder "downloads" in the working directory. Like a phone's download manager it
// goes on with a started transfer when the page stops waiting, and the process lasts until it ends.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Plugin.DownloadManager.Abstractions;

namespace Plugin.DownloadManager
{
    public static class CrossDownloadManager
    {
        static readonly Lazy<IDownloadManager> implementation =
            new Lazy<IDownloadManager>(() => new DownloadManagerImplementation());

        public static IDownloadManager Current => implementation.Value;
    }

    class DownloadManagerImplementation : IDownloadManager
    {
        const string Folder = "downloads";
        static readonly HttpClient client = new HttpClient();
        readonly ObservableCollection<IDownloadFile> queue = new ObservableCollection<IDownloadFile>();

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { queue.CollectionChanged += value; }
            remove { queue.CollectionChanged -= value; }
        }

        public IDownloadFile CreateDownloadFile(string url) => new DownloadFile(url);

        public void Start(IDownloadFile file, bool mobileNetworkAllowed = true)
        {
            var download = (DownloadFile)file;
            lock (queue)
                queue.Add(download);
            download.SetStatus(DownloadFileStatus.PENDING);
            // A foreground thread waits for each transfer, so the process ends only once it has.
            new Thread(() => Fetch(download).Wait()).Start();
        }

        public void Abort(IDownloadFile file)
        {
            var download = (DownloadFile)file;
            download.SetStatus(DownloadFileStatus.CANCELED);
            download.Cancellation.Cancel();
            lock (queue)
                queue.Remove(download);
        }

        static async Task Fetch(DownloadFile file)
        {
            var result = DownloadFileStatus.FAILED;
            try
            {
                file.SetStatus(DownloadFileStatus.RUNNING);
                var token = file.Cancellation.Token;
                using (var response = await client.GetAsync(file.Url, HttpCompletionOption.ResponseHeadersRead, token))
                {
                    response.EnsureSuccessStatusCode();
                    Directory.CreateDirectory(Folder);
                    using (var body = await response.Content.ReadAsStreamAsync())
                    using (var output = File.Create(Path.Combine(Folder, Path.GetFileName(new Uri(file.Url).LocalPath))))
                        await body.CopyToAsync(output, 81920, token);
                }
                result = DownloadFileStatus.COMPLETED;
            }
            catch (Exception)
            {
                // An HTTP error status, a failed connection or an abort ends the transfer.
            }
            file.SetStatus(result);
        }
    }

    class DownloadFile : IDownloadFile
    {
        volatile DownloadFileStatus status = DownloadFileStatus.INITIALIZED;

        public DownloadFile(string url)
        {
            Url = url;
        }

        public string Url { get; }

        public CancellationTokenSource Cancellation { get; } = new CancellationTokenSource();

        public DownloadFileStatus Status => status;

        // A canceled file keeps that status, whatever its transfer reports afterwards.
        public void SetStatus(DownloadFileStatus next)
        {
            lock (this)
                if (status != DownloadFileStatus.CANCELED)
                    status = next;
        }
    }
}

namespace Plugin.DownloadManager.Abstractions
{
    public enum DownloadFileStatus
    {
        INITIALIZED,
        PENDING,
        RUNNING,
        PAUSED,
        COMPLETED,
        CANCELED,
        FAILED
    }

    public interface IDownloadFile
    {
        DownloadFileStatus Status { get; }
    }

    public interface IDownloadManager
    {
        event NotifyCollectionChangedEventHandler CollectionChanged;

        IDownloadFile CreateDownloadFile(string url);

        void Start(IDownloadFile file, bool mobileNetworkAllowed = true);

        void Abort(IDownloadFile file);
    }
}
