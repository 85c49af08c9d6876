// Stand-in for the Xam.Plugins.DownloadManager package (not served by any registry here): a
// download is fetched over HTTP for real into the temporary folder, its status moving from
// INITIALIZED through RUNNING to COMPLETED or FAILED.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Plugin.DownloadManager.Abstractions;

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
        FAILED,
    }

    public interface IDownloadFile
    {
        string Url { get; }

        IDictionary<string, string> Headers { get; }

        DownloadFileStatus Status { get; }
    }

    public interface IDownloadManager
    {
        event NotifyCollectionChangedEventHandler CollectionChanged;

        IDownloadFile CreateDownloadFile(string url, IDictionary<string, string> headers);

        void Start(IDownloadFile file, bool fullOutput);
    }
}

namespace Plugin.DownloadManager
{
    public static class CrossDownloadManager
    {
        public static IDownloadManager Current { get; } = new DownloadManagerImplementation();
    }

    public class DownloadFile : IDownloadFile
    {
        public DownloadFile(string url, IDictionary<string, string> headers)
        {
            Url = url;
            Headers = headers;
        }

        public string Url { get; }

        public IDictionary<string, string> Headers { get; }

        /// <summary>
        /// Status changes here raise no PropertyChanged, unlike the plugin's download file, which
        /// notifies on each change.
        /// </summary>
        public DownloadFileStatus Status { get; set; } = DownloadFileStatus.INITIALIZED;

        public string DestinationPath { get; set; }
    }

    public class DownloadManagerImplementation : IDownloadManager
    {
        readonly List<IDownloadFile> queue = new List<IDownloadFile>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public IDownloadFile CreateDownloadFile(string url, IDictionary<string, string> headers) => new DownloadFile(url, headers);

        public void Start(IDownloadFile file, bool fullOutput)
        {
            var download = (DownloadFile)file;
            lock (queue)
            {
                queue.Add(file);
            }
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, file));
            download.Status = DownloadFileStatus.PENDING;
            Task.Run(async () =>
            {
                try
                {
                    download.Status = DownloadFileStatus.RUNNING;
                    using (var client = new HttpClient())
                    {
                        // These headers are not sent, unlike the plugin, which adds each one to
                        // the request.
                        var bytes = await client.GetByteArrayAsync(download.Url);
                        var name = download.Headers != null && download.Headers.TryGetValue("filename", out var filename) ? filename : Path.GetFileName(new Uri(download.Url).LocalPath);
                        // The plugin asks the manager's PathNameForDownloadedFile function for the
                        // path; here it is the temporary folder plus a "filename" header or the
                        // URL's file name.
                        download.DestinationPath = Path.Combine(Path.GetTempPath(), name);
                        File.WriteAllBytes(download.DestinationPath, bytes);
                    }
                    download.Status = DownloadFileStatus.COMPLETED;
                }
                catch (Exception)
                {
                    download.Status = DownloadFileStatus.FAILED;
                }
                lock (queue)
                {
                    queue.Remove(file);
                }
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, file));
            });
        }
    }
}
