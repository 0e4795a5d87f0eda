using System.Collections.Generic;
using System.IO;

namespace FenteLio
{
    public class FileHelper
    {
        /// <summary>
        /// Clears the read-only attribute of a file, or of a directory and of every file and folder
        /// under it. A path that does not exist, the empty string among them, is left alone.
        /// </summary>
        public void CleanFileForOperations(string path)
        {
            if (!File.Exists(path) && !Directory.Exists(path))
                return;

            List<string> paths = new List<string> { path };
            if (Directory.Exists(path))
                paths.AddRange(Directory.GetFileSystemEntries(path, "*", SearchOption.AllDirectories));

            foreach (string entry in paths)
                File.SetAttributes(entry, File.GetAttributes(entry) & ~FileAttributes.ReadOnly);
        }
    }
}
