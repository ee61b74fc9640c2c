/*
 * Contract for downloading a URL into a folder, with an event reporting downloaded files.
 */
using System;

namespace MyVTUCSE
{
    public interface IDownloader
    {
        void DownloadFile(string url, string folder);

        event EventHandler<DownloadEventArgs> OnFileDownloaded;
    }
}
