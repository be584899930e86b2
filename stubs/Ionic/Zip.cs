/*
 * Stand-in for the part of the zip library's Ionic.Zip namespace that src/Ionic and the program
 * use; it is not that library. ZipInputStream lists the entries of an archive through
 * System.IO.Compression.ZipArchive.
 */
using System.IO;
using System.IO.Compression;

namespace Ionic.Zip
{
    public enum ZipProgressEventType
    {
        Error_Saving,
    }

    public class ZipEntry
    {
        public string LocalFileName { get; set; }
    }

    public class ZipProgressEventArgs : System.EventArgs
    {
        internal ZipProgressEventArgs()
        {
        }

        public ZipProgressEventType EventType { get; set; }
        public string ArchiveName { get; set; }
        public ZipEntry CurrentEntry { get; set; }
    }

    public class ZipInputStream : System.IDisposable
    {
        private ZipArchive archive;
        private int nextIndex;

        public ZipInputStream(Stream stream, bool leaveOpen)
        {
            archive = new ZipArchive(stream, ZipArchiveMode.Read, leaveOpen);
        }

        /// <summary>
        /// The next entry of the archive, or null after the last one.
        /// </summary>
        public ZipEntry GetNextEntry()
        {
            if (nextIndex >= archive.Entries.Count)
                return null;
            ZipEntry entry = new ZipEntry();
            entry.LocalFileName = archive.Entries[nextIndex++].FullName;
            return entry;
        }

        public void Close()
        {
            archive.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
