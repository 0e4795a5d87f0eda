/*
 * Extracts and creates zip archives with the DotNetZip library. ExtractArchive checks each entry's
 * resolved path against the destination before extracting it, overwrites existing files, and uses
 * the password only when one is given; CreateArchive puts a single file at the root of a new
 * archive. Both call FileHelper.CleanFileForOperations on their paths before and after the work.
 */
using System;
using System.IO;
using Ionic.Zip;

namespace FenteLio
{
    public class CompressionHelper
    {
        /// <summary>
        /// Extract zip archive
        /// </summary>
        /// <param name="sourceFileName">Source file name</param>
        /// <param name="destinationDirectory">Destination directory name</param>
        /// <param name="zipPassword">password</param>
        public void ExtractArchive(string sourceFileName, string destinationDirectory, string zipPassword = "") 
        {
            using (ZipFile zip = ZipFile.Read(sourceFileName))
            {
                FileHelper fHelper = new FileHelper();
                //remove read onlyattributes if present
                fHelper.CleanFileForOperations(sourceFileName);
                foreach (ZipEntry ze in zip)
                {
                    // An exception thrown here stops the loop, but entries already extracted stay
                    // on disk.
                    if (!IsInsideDirectory(destinationDirectory, ze.FileName))
                        throw new IOException("Zip entry '" + ze.FileName + "' would be extracted outside of the destination directory.");

                    if (zipPassword.Equals(string.Empty))
                        ze.Extract(destinationDirectory, ExtractExistingFileAction.OverwriteSilently);
                    else
                        ze.ExtractWithPassword(destinationDirectory, ExtractExistingFileAction.OverwriteSilently, zipPassword);
                }
                //remove read only attributes if present
                fHelper.CleanFileForOperations(sourceFileName);
                fHelper.CleanFileForOperations(destinationDirectory);
            }
        }

        /// <summary>
        /// Resolves both paths to full form and accepts the entry only if it lands under the
        /// directory or is the directory itself, comparing case-insensitively; an empty directory
        /// name means the current directory. The base gets a trailing separator so a sibling such
        /// as C:\out2 does not pass as inside C:\out. Directory C:\out with entry ../x.txt resolves
        /// to C:\x.txt and is refused, while sub/a.txt resolves to C:\out\sub\a.txt and is
        /// accepted.
        /// </summary>
        private static bool IsInsideDirectory(string directory, string entryName)
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string targetPath = Path.GetFullPath(Path.Combine(basePath, entryName));
            return targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)
                || string.Equals(targetPath + Path.DirectorySeparatorChar, basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Create Zip archive
        /// </summary>
        /// <param name="sourceFileName">Source file name</param>
        /// <param name="destinationFileName">Destination file name</param>
        /// <param name="zipPassword">Zip password, optional</param>
        public void CreateArchive(string sourceFileName, string destinationFileName, string zipPassword = "")
        {
            using (ZipFile zip = new ZipFile())
            {
                FileHelper fHelper = new FileHelper();
                //remove read onlyattributes if present
                fHelper.CleanFileForOperations(sourceFileName);
                // The password is set before AddFile so that it applies to the entry being added.
                if (! zipPassword.Equals(string.Empty))
                {
                    zip.Password = zipPassword;
                }
                zip.AddFile(sourceFileName, string.Empty);
                zip.Save(destinationFileName);

                //remove read only attributes if present
                fHelper.CleanFileForOperations(sourceFileName);
                fHelper.CleanFileForOperations(destinationFileName);
            }
        }

    }
}
