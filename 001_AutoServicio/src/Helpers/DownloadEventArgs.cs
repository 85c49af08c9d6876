/*
 * Event arguments carrying a single flag for whether a file was saved.
 */
using System;

namespace AutoServicio.Helpers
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
