/*
 * Tests that CompressionHelper archives a file with or without a password and extracts it again.
 * They also check that read-only attributes are cleared on the source and in the destination
 * folder, that a wrong password throws BadPasswordException, and that an entry whose path leaves
 * the destination is refused. Each test works in its own temporary folder, which Dispose deletes
 * recursively.
 */
using System;
using System.IO;
using Ionic.Zip;
using Xunit;

namespace FenteLio.Tests
{
    public class CompressionTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets a fresh folder and fixed
        /// names such as "out" cannot collide between tests.
        /// </summary>
        private readonly string mFolder = Directory.CreateTempSubdirectory("fentelio").FullName;

        public void Dispose()
        {
            Directory.Delete(mFolder, true);
        }

        [Fact]
        public void ReadOnlyFileIsZippedAndExtractedWithPassword()
        {
            string source = Path.Combine(mFolder, "note.txt");
            File.WriteAllText(source, "Bonjour");
            // Marking the source read-only lets the test see that CreateArchive clears the
            // attribute on the file it archives.
            File.SetAttributes(source, FileAttributes.ReadOnly);
            string archive = Path.Combine(mFolder, "note.zip");
            CompressionHelper helper = new CompressionHelper();

            helper.CreateArchive(source, archive, "secret");

            Assert.False(File.GetAttributes(source).HasFlag(FileAttributes.ReadOnly));
            string destination = Path.Combine(mFolder, "out");
            Directory.CreateDirectory(destination);
            string kept = Path.Combine(destination, "kept.txt");
            File.WriteAllText(kept, "");
            File.SetAttributes(kept, FileAttributes.ReadOnly);
            helper.ExtractArchive(archive, destination, "secret");
            Assert.Equal("Bonjour", File.ReadAllText(Path.Combine(destination, "note.txt")));
            // The destination folder is cleaned after the extraction, files already there included.
            Assert.False(File.GetAttributes(kept).HasFlag(FileAttributes.ReadOnly));

            // A separate "bad" folder is used so the failed extraction cannot touch the files
            // checked above.
            Assert.Throws<BadPasswordException>(() => helper.ExtractArchive(archive, Path.Combine(mFolder, "bad"), "wrong"));
        }

        [Fact]
        public void ArchiveWithoutPasswordRoundTrips()
        {
            string source = Path.Combine(mFolder, "plain.txt");
            File.WriteAllText(source, "sans mot de passe");
            string archive = Path.Combine(mFolder, "plain.zip");
            CompressionHelper helper = new CompressionHelper();

            helper.CreateArchive(source, archive);
            helper.ExtractArchive(archive, Path.Combine(mFolder, "out"));

            Assert.Equal("sans mot de passe", File.ReadAllText(Path.Combine(mFolder, "out", "plain.txt")));
        }

        [Fact]
        public void EntryLeavingTheDestinationIsRefused()
        {
            string archive = Path.Combine(mFolder, "evil.zip");
            using (ZipFile zip = new ZipFile())
            {
                // "../x" resolves to x directly in mFolder, one level above "out", which is
                // exactly where the last assertion checks that nothing was written.
                zip.AddEntry("../x", "outside");
                zip.Save(archive);
            }
            string destination = Path.Combine(mFolder, "out");

            Assert.Throws<IOException>(() => new CompressionHelper().ExtractArchive(archive, destination));
            Assert.False(File.Exists(Path.Combine(mFolder, "x")));
        }
    }
}
