/*
 * Contract for saving the file at a URL into a folder under a given filename, with completion
 * reported through an event.
 */
using System;

namespace AutoServicio.Helpers
{
    public interface IDownloader
    {
        void DownloadFile(string url, string folder, string filename);

        event EventHandler<DownloadEventArgs> OnFileDownloaded;
    }
}
