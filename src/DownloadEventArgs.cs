/*
 * Event data reporting whether a downloaded file was saved.
 */
using System;
namespace MyVTUCSE
{
    public class DownloadEventArgs : EventArgs
    {
        public bool FileSaved;
        public DownloadEventArgs(bool fileSaved)
        {
            FileSaved = fileSaved;
        }
    }
}
