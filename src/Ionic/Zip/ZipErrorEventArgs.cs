/*
 * Describes an error raised while saving an archive. The private constructor leaves Saving as the
 * only way to create one, and Saving fills in the error event type, archive name, entry and
 * exception; FileName reads the local file name from that entry.
 */
namespace Ionic.Zip
{
    public class ZipErrorEventArgs : ZipProgressEventArgs
    {
        private System.Exception _exc;

        private ZipErrorEventArgs()
        {
        }

        internal static ZipErrorEventArgs Saving(string archiveName, ZipEntry entry, System.Exception exception)
        {
            ZipErrorEventArgs args = new ZipErrorEventArgs
            {
                EventType = ZipProgressEventType.Error_Saving,
                ArchiveName = archiveName,
                CurrentEntry = entry,
                _exc = exception
            };
            return args;
        }

        public System.Exception Exception
        {
            get { return _exc; }
        }

        public string FileName
        {
            get { return CurrentEntry.LocalFileName; }
        }
    }
}
