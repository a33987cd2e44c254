using System;
using System.IO;

namespace ZalneZa.MobilityMonitoring
{
    /// <summary>
    /// Tells whether a file can be written into a folder, by creating and deleting a temporary file
    /// there.
    /// </summary>
    public static class FolderAccessChecker
    {
        public static bool CanWriteFile(string folderPath)
        {
            try
            {
                if (!Directory.Exists(folderPath))
                    return false;
                string testFile = Path.Combine(folderPath, Path.GetRandomFileName());
                using (new FileStream(testFile, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose))
                {
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
