/*
 * Writes overlap records to a text file as three lines each: the caption, then the left sequence,
 * then the right sequence. Close must be called to flush buffered lines and release the file.
 */
using System.IO;

namespace GardaNix.GSLib
{
    class FastaOverlapWriter
    {
        private StreamWriter sw;
        public FastaOverlapWriter(string filename)
        {
            sw = new StreamWriter(filename);
        }

        public void OutputOverlap(string caption, string left, string right)
        {
            sw.WriteLine(caption);
            sw.WriteLine(left);
            sw.WriteLine(right);
        }

        public void Close()
        {
            sw.Flush();
            sw.Close();
        }
    }
}
