/*
 * Contract for showing or opening local files, where OpenFile takes the file's name and its path
 * as separate arguments.
 */
namespace AutoServicio.Interfaces
{
    public interface IFileViewer
    {
        void ShowPDFTXTFromLocal(string filename);
        void OpenFile(string filename, string filePath);
    }
}
